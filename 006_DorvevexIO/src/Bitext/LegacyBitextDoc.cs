/*
 * Reads and writes bitext documents in the legacy format. Loading gets the file content from the
 * content parser and takes the document's two languages from its first segment. Saving picks a
 * writer by output format: legacy, XML, TMX with a conversion note, or tabbed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using T = Dorvevex.IO;

namespace Dorvevex.IO.Bitext {
	
	public class LegacyBitextDoc: BitextDoc {
		/// <summary>
		/// The first segment is read here to learn both languages and is added to Segments at once,
		/// so the reader is returned already past it. Content without a first record closes the
		/// reader and throws.
		/// </summary>
		internal override BitextReader LoadReader(string filePath) {
			string docContent;
			string errorMessage = T.ContentParser.GetLegacyBitextContent(filePath, out docContent);
			if (errorMessage.Length > 0) {
				throw new Exception(errorMessage);
			}
            LegacyBitextReader reader =  LegacyBitextReader.Create(docContent);
			if(reader.Read()){
				Segment seg = reader.CurrentSegment();
				this.SrcLang = seg.SrcLang;
				this.TgtLang = seg.TgtLang;
				this.Segments.Add(seg);
			}else{
				reader.Close();
				throw new Exception("Error parsing bitext document. No end of record symbol (\"[~]\") found.");
			}
			return reader;
		}

		internal override BitextWriter LoadWriter(string filePath) {
			return LegacyBitextWriter.Create(filePath, this.SrcLang, this.TgtLang, false);
		}

		internal override BitextWriter LoadSaveAsWriter(string filePath, OutputFormat format) {
			// One timestamp is used for both the XML datebtx property and the TMX header note.
			string idDocument = DateTime.Now.ToString(BitextDoc.DefaultDTFormat);

			switch (format){
				case (OutputFormat.HTM_BILINGUAL):
					return LoadWriter(filePath);
				case (OutputFormat.TBX):
					Dictionary<string, string> docPropertiesXml = new Dictionary<string, string>();
					docPropertiesXml.Add("segmrules", "");
					docPropertiesXml.Add("filtering", "");
					docPropertiesXml.Add("namesrc", "");
					docPropertiesXml.Add("nametgt", "");
					docPropertiesXml.Add("datesrc", "");
					docPropertiesXml.Add("datetgt", "");
					docPropertiesXml.Add("datebtx", idDocument);
					return XmlBitextWriter.Create(filePath, this.SrcLang, this.TgtLang, docPropertiesXml); 

				case (OutputFormat.TBX_BILINGUAL):
					// Segment codes are converted on this document before the TMX writer is
					// created for it.
					TmxifySegmentCodes();
					Dictionary<string, string> docPropertiesTmx = new Dictionary<string, string>();
					docPropertiesTmx.Add("segtype", "block");
					docPropertiesTmx.Add("o-tmf", "LogiTerm HTML Bitext");
					AssemblyName assemblyName = BitextDoc.GetAssemblyName();
					List<string> headerNotes = new List<string>();
					headerNotes.Add("Converted from LogiTerm HTML Bitext fortmat by " + assemblyName.Name + " " + assemblyName.Version + " on " + idDocument);
					DocumentPropertyCollection notes = new DocumentPropertyCollection();
					return TmxBitextWriter.Create(filePath,this.SrcLang, this.TgtLang, docPropertiesTmx, headerNotes, notes);

				case (OutputFormat.TABBED):
					return TabBitextWriter.Create(filePath, this.SrcLang, this.TgtLang);
				// Unlisted formats return null rather than throwing, so callers must check the
				// result.
				default:
					return null;
			}
		}
	}

}
