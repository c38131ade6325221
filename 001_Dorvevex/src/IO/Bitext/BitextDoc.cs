using System;
using System.Collections.Generic;
using System.Globalization;
using CultureInfo = System.Globalization.CultureInfo;
using System.Reflection;
using System.IO;
using System.Security;

using Dorvevex.Globalization;

namespace Dorvevex.IO.Bitext {
	/// <summary>
	/// This extension class assists in conversions for formatting representative files' extensions
	/// </summary>
	public static class OutputFormatExtensions {
		/// <summary>
		/// Maps an output format to its file extension.
		/// </summary>
		/// <param name="outputFormat">Output format to export bitext object to</param>
		/// <returns>An extension for files based on the out format declared in <paramref name="outputFormat"/></returns>
		public static string ToExtension(this OutputFormat outputFormat) {
			// Tab and any other unmapped format fall back to "xml".
			switch(outputFormat) {
				case OutputFormat.Htm:
					return "htm";
				case OutputFormat.Tmx:
					return "tmx";
				default:
					return "xml";
			}
		}
	}
	/// <summary>
	/// Abstract class representing the bitext document, providing functions that can be inherited for all descended classes to use
	/// </summary>
	public abstract class BitextDoc {
		private string _fileName;
		private string _filePath;
		private Language _srcLang;
		private Language _tgtLang;
		private List<Segment> _segments;

		internal abstract BitextReader LoadReader(string filePath);
		internal abstract BitextWriter LoadWriter(string filePath);
		internal abstract BitextWriter LoadSaveAsWriter(string filePath, OutputFormat format);

		/// <summary>
		/// Name of the entry assembly, or of this assembly when there is no entry assembly.
		/// </summary>
		protected static AssemblyName GetAssemblyName() {
			Assembly asm = Assembly.GetEntryAssembly();
			if(asm == null) {
				asm = Assembly.GetExecutingAssembly();
			}
			return asm.GetName();
		}
		/// <summary>
		/// The physical file name of the bitext document.
		/// </summary>
		public string FileName {
			get { return _fileName; }
			protected set { _fileName = value; }
		}
		/// <summary>
		/// The full path of the bitext document, including the document's name.
		/// </summary>
		public string FilePath {
			get { return _filePath; }
			protected set { _filePath = value; }
		}
		/// <summary>
		/// The bitext document's source language.
		/// </summary>
		public Language SrcLang {
			get { return _srcLang; }
			protected set { _srcLang = value; }
		}
		/// <summary>
		/// The bitext document's target language.
		/// </summary>
		public Language TgtLang {
			get { return _tgtLang; }
			protected set { _tgtLang = value; }
		}
		/// <summary>
		/// A collection of the document's translation units.
		/// </summary>
		public List<Segment> Segments {
			get { return _segments; }
		}
		/// <summary>
		/// Swap source and target languages, flipping translations on a segment-by-segment basis
		/// </summary>
		public void Flip() {
			var tempLang = SrcLang;
			SrcLang = TgtLang;
			TgtLang = tempLang;
			foreach(var seg in Segments) {
				seg.Flip();
			}
		}
		/// <summary>
		/// the default (English – United States) <see cref="DateTimeFormatInfo" />
		/// </summary>
		protected static DateTimeFormatInfo DefaultDTFormat {
			get { return _defaultDTFormat; }
		}
		/// <summary>
		/// initiates segments collection
		/// </summary>
		protected BitextDoc() {
			_segments = new List<Segment>();
		}
		/// <summary>
		/// loads the filepath parameter into the class, calls the abstract LoadReader and reads all segments of the document
		/// </summary>
		/// <param name="filePath">The full path, including the file name, of the bitext document. Will be stored in the <see cref="FilePath"/> property.</param>
		public virtual void Load(string filePath) {
			_filePath = filePath;
			_fileName = Path.GetFileName(_filePath);
			// Subclasses set the languages and header data inside LoadReader, so FilePath has to
			// be set before the call and the fields must not be read before it.
			BitextReader reader = LoadReader(_filePath);
			while(reader.Read()) {
				_segments.Add(reader.CurrentSegment());
			}
			// The reader is not closed if Read or CurrentSegment throws.
			reader.Close();
		}
		/// <summary>
		/// Merges new info regarding document into an already loaded, hopefully initially created, instance when loading multiple files at once.
		/// </summary>
		/// <param name="newDoc">A like document type to merge into the existing one loaded already.</param>
		public virtual void Merge(BitextDoc newDoc) {
			if(newDoc == null) {
				throw new ArgumentNullException("newDoc");
			}
			if(newDoc.SrcLang.Generic != SrcLang.Generic) {
				throw new Exception("Source language mismatch on file " + newDoc.FilePath + ". The file's source language is " + newDoc.SrcLang.Generic.DisplayName + ". The merged document expected " + SrcLang.Generic.DisplayName + ".");
			}
			if(newDoc.TgtLang.Generic != TgtLang.Generic) {
				throw new Exception("Target language mismatch on file " + newDoc.FilePath + ". The file's target language is " + newDoc.TgtLang.Generic.DisplayName + ". The merged document expected " + TgtLang.Generic.DisplayName + ".");
			}
			foreach(var seg in newDoc.Segments) {
				_segments.Add(seg);
			}
		}
		/// <summary>
		/// save the class's content to the documented file
		/// </summary>
		public virtual void Save() {
			Save(_filePath);
		}
		/// <summary>
		/// save as indicated file name
		/// </summary>
		/// <param name="filePath">The path to which the document should be saved.</param>
		public virtual void Save(string filePath) {
			BitextWriter writer = LoadWriter(filePath);
			WriteFile(writer, 0, _segments.Count);
		}
		/// <summary>
		/// save in the requested output format
		/// </summary>
		/// <param name="filePath">The path to which the document should be saved.</param>
		/// <param name="format">The desired output format.</param>
		public virtual void SaveAs(string filePath, OutputFormat format) {
			SaveAs(filePath, format, 0, _segments.Count);
		}
		/// <summary>
		/// save to the correct file type (TMX, HTML, XML) using the writer type defined using <paramref name="format"/>
		/// </summary>
		/// <param name="filePath">The path to which the document should be saved.</param>
		/// <param name="format">The desired output format.</param>
		/// <param name="start">The starting position, indexed from 0, at which to begin writing.</param>
		/// <param name="length">The number of segments to write.</param>
		public virtual void SaveAs(string filePath, OutputFormat format, int start, int length) {
			BitextWriter writer = LoadSaveAsWriter(filePath, format);
			WriteFile(writer, start, length);
		}
		/// <summary>
		/// Clamps the end to the segment count; for example start 8, length 5 with 10 segments
		/// writes indexes 8 and 9. A negative start is not checked.
		/// </summary>
		private void WriteFile(BitextWriter writer, int start, int length) {
			int end = start + length;
			int segCount = _segments.Count;
			if(end > segCount) {
				end = segCount;
			}
			for(int i = start; i < end; i++) {
				writer.WriteSegment(_segments[i]);
			}
			writer.Close();
		}
		/// <summary>
		/// tmxify the format codes within a segment for the source and target content
		/// </summary>
		protected void TmxifySegmentCodes() {
			foreach(var seg in _segments) {
				seg.TmxifyFormatCodes();
			}
		}
		/// <summary>
		/// convert the list of format codes passed in to the equivalent tmx-based bit spans and encode surrounding content for correct output
		/// </summary>
		/// <param name="codes">list of format codes to convert</param>
		/// <returns>array equivalent to the list of format codes passed in, but as tmx format codes</returns>
		internal static FormatCode[] TmxifyCodes(IList<FormatCode> codes) {
			// Convert list to array to allow for primary array maintenance outside of loop to increase performance here. Also I needed to be able to access this by index.
			var arrCodes = new FormatCode[codes.Count];
			int lt = 0; // A temporary count used for "i"d element inside tmx tag.
			for(int i = 0; i < codes.Count; i++) {
				// Data[1] is the character after the opening delimiter, so a code is expected to
				// look like "<b>" or "</b>".
				if(codes[i].Data[1] == '/') {
					// We're only converting leads. Ending pair codes will be processed when the "i"s are appropriately matched to their leads.
					continue;
				}
				char type = codes[i].Data[1];
				string pair;
				// Mapped types
				switch(type) {
					case 'b':
						pair = "bold";
						break;
					case 'i':
						pair = "italic";
						break;
					case 'u':
						pair = "ulined";
						break;
					default:
						// Unmapped types are written as bold.
						pair = "bold";
						break;
				}
				string formattedCode = "<bpt i=\"" + lt++ + "\" type=\"" + pair + "\">" + SecurityElement.Escape(codes[i].Data) + "</bpt>";
				arrCodes[i] = new FormatCode(codes[i].Position, formattedCode);
				// Advance until a matching slash tag is found.
				for(int j = i + 1; j < codes.Count; j++) {
					// Make sure paired formatting codes are found.
					if(codes[j].Data[2] != type || arrCodes[j] != null) {
						continue;
					}
					// lt has already been incremented, so lt - 1 is the id given to this lead's
					// bpt.
					formattedCode = "<ept i=\"" + (lt - 1) + "\">" + SecurityElement.Escape(codes[j].Data) + "</ept>";
					arrCodes[j] = new FormatCode(codes[j].Position, formattedCode);
					break;
				}
			}
			return arrCodes;
		}
		/// <summary>
		/// convert the segments of tmx-based format codes to the original style formatting codes; invokes appropriate segment functions to handle enclosing tmx-based code characters
		/// </summary>
		protected void FromTmxSegmentCodes() {
			foreach(var seg in _segments) {
				seg.FromTmxFormatCodes();
			}
		}
		private static DateTimeFormatInfo _defaultDTFormat = new CultureInfo("en-US", false).DateTimeFormat;
	}
}
