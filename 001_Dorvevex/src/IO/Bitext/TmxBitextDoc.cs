using System;
using System.Collections.Generic;
using System.IO;

namespace Dorvevex.IO.Bitext {
	/// <summary>
	/// A TMX bitext document.
	/// </summary>
	public class TmxBitextDoc : BitextDoc {
		/// <summary>
		/// attributes of the header
		/// </summary>
		private Dictionary<string, string> _docAttrs;
		/// <summary>
		/// header notes
		/// </summary>
		private ICollection<string> _docNotes;
		/// <summary>
		/// header collection of document properties
		/// </summary>
		private DocumentPropertyCollection _docProps;
		/// <summary>
		/// whether the segment codes have already been converted from TMX
		/// </summary>
		private bool _segCodesConverted;
		/// <summary>
		/// Special override for defined BitextDoc.LoadReader method; sets up the class and returns the bitext reader based on the tmx-based document type
		/// </summary>
		/// <param name="filePath">Path; file name and location of file to load</param>
		/// <returns>newly configured and initiated <see cref="TmxBitextReader"/></returns>
		internal override BitextReader LoadReader(string filePath) {
			TextReader tr = null;
			TmxBitextReader bitextReader = null;
			try {
				tr = new StreamReader(filePath);
				bitextReader = TmxBitextReader.Create(tr);
				// The first segment is read here and added directly, because the header data is
				// filled in only by the first Read; Load then continues from the second segment.
				if(bitextReader.Read()) {
					Segments.Add(bitextReader.CurrentSegment());
					this.SrcLang = bitextReader.SrcLang;
					this.TgtLang = bitextReader.TgtLang;
					this._docAttrs = bitextReader.Attributes;
					this._docNotes = bitextReader.Notes;
					this._docProps = bitextReader.Properties;
				} else {
					// A file without any segment is rejected.
					throw new BitextParsingException("TMX file contains no useful data to display.");
				}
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
		/// Special override for defined BitextDoc.LoadWriter method; sets up the class and returns the bitext writer based on the tmx format
		/// </summary>
		/// <param name="filePath">filename and path of file to write to</param>
		/// <returns>newly configured and initiated <see cref="TmxBitextWriter"/></returns>
		internal override BitextWriter LoadWriter(string filePath) {
			// Codes turned back by an XML or HTML save are made TMX codes again.
			TmxifySegmentCodes();
			_segCodesConverted = false;
			return TmxBitextWriter.Create(filePath, SrcLang, TgtLang, _docAttrs, _docNotes, _docProps);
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
					FromTmxSegmentCodes();
					return LegacyBitextWriter.Create(filePath, SrcLang, TgtLang, false);
				case OutputFormat.Xml:
					// The flag keeps repeated XML saves from converting the codes again.
					if(!_segCodesConverted) {
						FromTmxSegmentCodes();
						_segCodesConverted = true;
					}
					var docOptions = new Dictionary<string, string>();
					// Missing properties come back as empty strings, so the XML header gets empty
					// values instead of throwing; _docProps must not be null.
					docOptions.Add("segmrules", _docProps.GetValue("lt-segmrules"));
					docOptions.Add("globalscore", _docProps.GetValue("lt-globalscore"));
					docOptions.Add("filtering", _docProps.GetValue("lt-filtering"));
					docOptions.Add("namesrc", _docProps.GetValue("lt-namesrc"));
					docOptions.Add("nametgt", _docProps.GetValue("lt-nametgt"));
					docOptions.Add("datesrc", _docProps.GetValue("lt-datesrc"));
					docOptions.Add("datetgt", _docProps.GetValue("lt-datetgt"));
					string x = _docProps.GetValue("lt-datebtx");
					// A missing bitext date is replaced by the current time.
					if(x.Length == 0) {
						x = DateTime.Now.ToString(DefaultDTFormat);
					}
					docOptions.Add("datebtx", x);
					return XmlBitextWriter.Create(filePath, SrcLang, TgtLang, docOptions);
				case OutputFormat.Tmx:
					return LoadWriter(filePath);
				case OutputFormat.Tab:
					return TabBitextWriter.Create(filePath, SrcLang, TgtLang);
				default:
					return null;
			}
		}
		/// <summary>
		/// Constructor implicitly calls the overloaded constructor of the parent class <see cref="BitextDoc"/>
		/// </summary>
		public TmxBitextDoc() {
		}
	}
}
