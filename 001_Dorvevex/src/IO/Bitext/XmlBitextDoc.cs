using System;
using System.Collections.Generic;
using System.IO;

namespace Dorvevex.IO.Bitext {
	/// <summary>
	/// A LogiTerm XML Bitext document.
	/// </summary>
	public class XmlBitextDoc : BitextDoc {
		private string _srcFileName;
		private string _tgtFileName;
		private string _title;
		/// <summary>
		/// The segmentation rule string sets the TMX segtype: rules starting ".?!" give sentence,
		/// "PARG" gives paragraph, anything else block.
		/// </summary>
		private string _segmrules;
		private string _docScore;
		private string _filtering;
		private string _srcTitle;
		private string _tgtTitle;
		private DateTime _datesrc;
		private DateTime _datetgt;
		private DateTime _datebtx;

		/// <summary>
		/// The original source path of the source text that was translated
		/// </summary>
		public string SrcPath {
			get { return this._srcFileName; }
		}
		/// <summary>
		/// Title of the source text
		/// </summary>
		public string SrcTitle {
			get { return this._srcTitle; }
		}
		/// <summary>
		/// The original source path of the target text that was created
		/// </summary>
		public string TgtPath {
			get { return this._tgtFileName; }
		}
		/// <summary>
		/// Title of the target text
		/// </summary>
		public string TgtTitle {
			get { return this._tgtTitle; }
		}
		/// <summary>
		/// Special override for defined BitextDoc.LoadReader method; sets up the class and returns the bitext reader based on the xml
		/// </summary>
		/// <param name="filePath">path of the file for the document to load</param>
		/// <returns>newly configured and initiated <see cref="XmlBitextReader"/></returns>
		internal override BitextReader LoadReader(string filePath) {
			TextReader tr = null;
			XmlBitextReader bitextReader = null;
			try {
				tr = new StreamReader(filePath);
				bitextReader = XmlBitextReader.Create(tr);
				SrcLang = bitextReader.SrcLang;
				TgtLang = bitextReader.TgtLang;
				_srcFileName = bitextReader.SrcFileName;
				_tgtFileName = bitextReader.TgtFileName;
				_title = bitextReader.Title;
				_segmrules = bitextReader.SegRules;
				_docScore = bitextReader.Score;
				_filtering = bitextReader.Filtering;
				_srcTitle = bitextReader.SrcTitle;
				_tgtTitle = bitextReader.TgtTitle;
				_datesrc = bitextReader.SrcDate;
				_datetgt = bitextReader.TgtDate;
				_datebtx = bitextReader.BtxDate;
			} catch {
				if(bitextReader != null)
					bitextReader.Dispose();
				else if(tr != null)
					tr.Dispose();
				throw;
			}
			return bitextReader;
		}
		/// <summary>
		/// Special override for defined BitextDoc.LoadWriter method; sets up the class and returns the bitext writer based on the xml
		/// </summary>
		/// <param name="filePath">path of the file to save the document to</param>
		/// <returns>newly configured and initiated <see cref="XmlBitextWriter"/></returns>
		internal override BitextWriter LoadWriter(string filePath) {
			var docOptions = new Dictionary<string, string>();
			docOptions.Add("segmrules", _segmrules);
			docOptions.Add("globalscore", _docScore);
			docOptions.Add("filtering", _filtering);
			docOptions.Add("namesrc", _srcFileName);
			docOptions.Add("nametgt", _tgtFileName);
			docOptions.Add("titlesrc", _srcTitle);
			docOptions.Add("titletgt", _tgtTitle);
			docOptions.Add("datesrc", _datesrc.ToString(DefaultDTFormat));
			docOptions.Add("datetgt", _datetgt.ToString(DefaultDTFormat));
			docOptions.Add("datebtx", _datebtx.ToString(DefaultDTFormat));
			return XmlBitextWriter.Create(filePath, SrcLang, TgtLang, docOptions);
		}
		/// <summary>
		/// return a writer based on the output format passed in; initializing the putput xml document to the format needed for the respecting document type (<see cref="OutputFormat"/>)
		/// </summary>
		/// <param name="filePath">file to output content to</param>
		/// <param name="format">what format the new writer should be output as</param>
		/// <returns>newly configured and initiated <see cref="OutputFormat"/>-based <see cref="BitextWriter"/></returns>
		internal override BitextWriter LoadSaveAsWriter(string filePath, OutputFormat format) {
			switch(format) {
				case OutputFormat.Htm:
					return LegacyBitextWriter.Create(filePath, SrcLang, TgtLang, false);
				case OutputFormat.Xml:
					return LoadWriter(filePath);
				case OutputFormat.Tmx:
					// Rewrites the codes of the segments in place, so this document's segments
					// stay in TMX form after a TMX save.
					TmxifySegmentCodes();
					var docOptions = new Dictionary<string, string>();
					if(_segmrules.StartsWith(".?!", StringComparison.Ordinal)) {
						docOptions.Add("segtype", "sentence");
					} else if(_segmrules == "PARG") {
						docOptions.Add("segtype", "paragraph");
					} else {
						docOptions.Add("segtype", "block");
					}
					docOptions.Add("o-tmf", "LogiTerm XML Bitext");
					var asm = GetAssemblyName();
					var notes = new List<string>();
					// The note records the converting assembly name, version and local time.
					notes.Add("Converted from LogiTerm XML Bitext fortmat by " + asm.Name + " " + asm.Version.ToString() + " on " + DateTime.Now.ToString());
					var docProps = new DocumentPropertyCollection();
					// The original header values are kept under "lt-" names, and the TMX document
					// reads them back when saving as XML.
					docProps.AddProperty("lt-title", _title);
					docProps.AddProperty("lt-segmrules", _segmrules);
					docProps.AddProperty("lt-globalscore", _docScore);
					docProps.AddProperty("lt-filtering", _filtering);
					docProps.AddProperty("lt-namesrc", _srcFileName);
					docProps.AddProperty("lt-nametgt", _tgtFileName);
					docProps.AddProperty("lt-titlesrc", _srcTitle);
					docProps.AddProperty("lt-titletgt", _tgtTitle);
					docProps.AddProperty("lt-datesrc", _datesrc.ToString(DefaultDTFormat));
					docProps.AddProperty("lt-datetgt", _datetgt.ToString(DefaultDTFormat));
					docProps.AddProperty("lt-datebtx", _datebtx.ToString(DefaultDTFormat));
					return TmxBitextWriter.Create(filePath, SrcLang, TgtLang, docOptions, notes, docProps);
				case OutputFormat.Tab:
					return TabBitextWriter.Create(filePath, SrcLang, TgtLang);
				default:
					return null;
			}
		}
		/// <summary>
		/// Constructor implicitly calls the overloaded constructor of the parent class <see cref="BitextDoc"/>
		/// </summary>
		public XmlBitextDoc() {
		}
	}
}
