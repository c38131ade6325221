/*
 * Reads text files in whatever encoding EncodingAnalyzer.OpenTextFile detects and writes them back
 * out as UTF-8, either to a file or to an in-memory stream. It also flattens an XML bitext into a
 * plain format with two tagged lines per segment, and builds banner headers and output file names
 * for the flattened files. ParseAnyText is the line reader that both UTF-8 conversions go through.
 */
using System;
using System.IO;
using System.Text;

using Dorvevex.IO.Bitext;
using Dorvevex.Text;

namespace Dorvevex.ContentParsing
{
	public static partial class Legacy
	{
		public static void ForceUtf8(string inputFilePath, string outputFilePath)
		{
			// The output file is overwritten, not appended to. Because WriteLine is used, every
			// line ends with Environment.NewLine, whatever line terminators the source had.
			using (var writer = new StreamWriter(outputFilePath, false, Encoding.UTF8))
				ParseAnyText(inputFilePath, t => writer.WriteLine(t));
		}

		public static void ParseAnyText(string inputFilePath, Action<string> handleText)
		{
			using (var reader = EncodingAnalyzer.OpenTextFile(inputFilePath))
			{
				string tempStr;
				// ReadLine strips each line terminator and returns null at end of file. If
				// handleText is null, the file is still read to the end but nothing is done with
				// the lines.
				while ((tempStr = reader.ReadLine()) != null)
					handleText?.Invoke(tempStr);
			}
		}

		public static Stream ForceStreamAsUtf8(string inputFilePath)
		{
			var stream = new MemoryStream(65536);
			// The writer is flushed rather than disposed, because disposing it would also close
			// the memory stream. The stream is then rewound so the caller, who owns it, can read
			// from the start.
			var writer = new StreamWriter(stream);
			ParseAnyText(inputFilePath, t => writer.WriteLine(t));
			writer.Flush();
			stream.Position = 0;
			return stream;
		}

		public static string ReadAnyTextFile(string path)
		{
			using (var reader = EncodingAnalyzer.OpenTextFile(path))
				return reader.ReadToEnd();
		}

		public static string EcrireEntete(string sNomFichier)
		{
			return Environment.NewLine
				+ "*********************************************************************" + Environment.NewLine
				+ "***** " + sNomFichier + Environment.NewLine
				+ "*********************************************************************" + Environment.NewLine;
		}

		public static string NomSortieDeformatage(string sNomFichier, string sQuelChemin = "IDEM")
		{
			// For example, "dir/Doc.HTML" gives sExt "html" and the name "Doc(html)_DF.txt",
			// placed in "dir" or in sQuelChemin.
			string sExt = Path.GetExtension(sNomFichier).ToLower().TrimStart(new char[] { '.' });
			string sNomSansExt = Path.GetFileNameWithoutExtension(sNomFichier);
			string sRepertProjet = Path.GetDirectoryName(sNomFichier);

			sNomSansExt += "(" + sExt + ")_DF.txt";
			
			// "IDEM" means the input file's own directory; any other value is used as the target
			// directory.
			if (sQuelChemin == "IDEM")
				return Path.Combine(sRepertProjet, sNomSansExt);
			else
				return Path.Combine(sQuelChemin, sNomSansExt);
		}

		public static void DeformaterBitexteXML(string sFichierXML, string sFichierDeformate)
		{
			BitextDoc docXML = new XmlBitextDoc();
			docXML.Load(sFichierXML);

			// The file is opened in append mode, so successive calls add to the same UTF-8 output.
			using (var sw = new StreamWriter(sFichierDeformate, true, Encoding.UTF8))
			{
				string sTagSource = "[" + docXML.SrcLang.TxName + "] ";
				string sTagCible = "[" + docXML.TgtLang.TxName + "] ";
				foreach (Segment seg in docXML.Segments)
				{
					sw.WriteLine(sTagSource + seg.SrcText);
					// Each segment gives two lines, "[src] text" and "[tgt] text [~]". The target
					// line always ends with the [~] marker.
					sw.WriteLine(sTagCible + seg.TgtText + " [~]");
				}
			}
		}

		/// <summary>
		/// Writes the same two-line-per-segment format as DeformaterBitexteXML, but to a memory
		/// stream rewound to 0 for the caller.
		/// </summary>
		public static Stream StreamXmlBitextAsClassic(string xmlBitext)
		{
			var liaison = new XmlBitextDoc();
			liaison.Load(xmlBitext);
			var stream = new MemoryStream(65536);
			var streamWriter = new StreamWriter(stream);
			foreach (var segment in liaison.Segments)
			{
				streamWriter.WriteLine($"[{liaison.SrcLang.TxName}] {segment.SrcText}");
				streamWriter.WriteLine($"[{liaison.TgtLang.TxName}] {segment.TgtText} [~]");
			}
			streamWriter.Flush();
			stream.Position = 0;
			return stream;
		}
	}
}
