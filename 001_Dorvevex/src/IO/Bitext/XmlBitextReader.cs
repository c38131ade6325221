/*
 * Reads a bitext from XML text: Init wraps the base Stream in one forward-only XmlReader, finds
 * the "bitext" element and parses the header children of its meta element into fields that the
 * read-only properties expose. After that, each ReadSegment call moves to the next "seg" element
 * and buffers its score, its other attributes, and source and target FormattedText built from its
 * "src" and "tgt" children. CurrentSegment packages the buffered values into a Segment. The
 * XmlReader is the one shared state, so the header must be parsed before any segment is read, and
 * Close closes it before the base reader.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Dorvevex.ContentParsing;
using Dorvevex.Globalization;

using Dorvevex.IO.ZetaLongPaths;
using Dorvevex.IO.ZetaLongPaths.Native;


namespace Dorvevex.IO.Bitext
{
	/// <summary>
	/// BitextReader implementation for the LogiTerm "XML Bitext" format.
	/// </summary>
	internal class XmlBitextReader : BitextReader
	{
		/// <summary>
		/// Header strings start empty, so these properties return an empty string when the header
		/// has no matching element.
		/// </summary>
		private string _title = string.Empty;
		public string Title
		{
			get { return this._title; }
		}

		private string _generator = string.Empty;
		public string Generator
		{
			get { return this._generator; }
		}

		private string _segmrules = string.Empty;
		public string SegRules
		{
			get { return this._segmrules; }
		}

		private string _docScore = string.Empty;
		public string Score
		{
			get { return _docScore; }
		}

		private string _filtering = string.Empty;
		public string Filtering
		{
			get { return this._filtering; }
		}

		private Language _srcLang;
		public Language SrcLang
		{
			get { return this._srcLang; }
		}

		private Language _tgtLang;

		public Language TgtLang
		{
			get { return this._tgtLang; }
		}

		private string _namesrc = string.Empty;
		public string SrcFileName
		{
			get { return this._namesrc; }
		}

		private string _nametgt = string.Empty;
		public string TgtFileName
		{
			get { return this._nametgt; }
		}

		private string _titlesrc = string.Empty;
		public string SrcTitle
		{
			get { return this._titlesrc; }
		}

		private string _titletgt = string.Empty;
		public string TgtTitle
		{
			get { return this._titletgt; }
		}

		/// <summary>
		/// Stays default(DateTime) when the "datesrc" element is missing or empty; the same holds
		/// for the target date.
		/// </summary>
		private DateTime _datesrc;
		public DateTime SrcDate
		{
			get { return this._datesrc; }
		}

		private DateTime _datetgt;
		public DateTime TgtDate
		{
			get { return this._datetgt; }
		}

		private DateTime _datebtx;
		public DateTime BtxDate
		{
			get { return this._datebtx; }
		}
		/// <summary>
		/// Create a new instance of XmlBitextReader with an associated stream.
		/// </summary>
		/// <param name="stream">The stream to read from.</param>
		/// <returns>A new instance of XmlBitextReader.</returns>
		public static XmlBitextReader Create(TextReader stream)
		{
			// Passes 0 for both the file hash and the sub-module ID.
			return Create(stream, 0, 0);
		}

		/// <summary>
		/// Create a new instance of XmlBitextReader with an associated stream.
		/// </summary>
		/// <param name="stream">The stream to read from.</param>
		/// <param name="fileCrc">The optional hash code of the file content used for segment ids.</param>
		/// <param name="subModId">The assigned sub-module ID used for segment ids.</param>
		/// <returns>A new instance of XmlBitextReader.</returns>
		public static XmlBitextReader Create(TextReader stream, int fileCrc, int subModId)
		{
			return new XmlBitextReader(stream, fileCrc, subModId);
		}

		/// <summary>
		/// Parses a XmlBitext in a string and create a new instance of XmlBitextReader.
		/// </summary>
		/// <param name="content">The string containing a XmlBitext.</param>
		/// <returns>A new instance of XmlBitextReader.</returns>
		public static XmlBitextReader Create(string content)
		{
			return Create(content, 0, 0);
		}

		/// <summary>
		/// Parses a XmlBitext in a string and create a new instance of XmlBitextReader.
		/// </summary>
		/// <param name="content">The string containing a XmlBitext.</param>
		/// <param name="fileCrc">The optional hash code of the file content used for segment ids.</param>
		/// <param name="subModId">The assigned sub-module ID used for segment ids.</param>
		/// <returns>A new instance of XmlBitextReader.</returns>
		public static XmlBitextReader Create(string content, int fileCrc, int subModId)
		{
			// If Init throws because the "bitext" or meta element is missing, the partly built
			// reader is disposed before the exception is rethrown.
			XmlBitextReader reader = null;
			try
			{
				reader = new XmlBitextReader();
				reader.Stream = new StringReader(content);
				reader.FileCrcHash = fileCrc;
				reader.SubModuleId = subModId;
				reader.Init();
			}
			catch
			{
				if (reader != null)
					reader.Dispose();
				throw;
			}
			return reader;
		}

		/// <summary>
		/// Used only by the string overload of Create, which sets Stream, FileCrcHash and
		/// SubModuleId itself before calling Init.
		/// </summary>
		private XmlBitextReader()
		{
		}

		/// <summary>
		/// Init runs inside the constructor, so a missing "bitext" or meta element surfaces as a
		/// BitextParsingException from Create.
		/// </summary>
		private XmlBitextReader(TextReader reader, int fileCrc, int subModId)
			: base(reader, fileCrc, subModId)
		{
			this.Init();
		}

		/// <summary>
		/// This one reader is advanced in turn by Init, ParseHeaderV10, ReadSeg and
		/// ParseXmlSegData, and each of them relies on where the previous one left it.
		/// </summary>
		private XmlReader _xmlReader;
		private FormattedText _srcData;
		private FormattedText _tgtData;

		// Will store segment attributes
		private SegmentAttributeCollection _attrBuf;
		// Will store segment score, must not be integer
		private double _segScore;

		// Initialization: will attempt to parse the XmlBitext header
		private void Init()
		{
			// CheckCharacters off lets characters that are invalid in XML through. DTDs are
			// parsed, but with no resolver external entities are not fetched. IgnoreWhitespace
			// drops whitespace-only nodes, so the Name checks in the loops land on elements.
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			readerSettings.CheckCharacters = false;
			readerSettings.DtdProcessing = DtdProcessing.Parse;
			readerSettings.XmlResolver = null; // Prevents accessing external entities. CA3075 CWE-611
			readerSettings.IgnoreWhitespace = true; // ignore new lines
			this._xmlReader = XmlReader.Create(this.Stream, readerSettings);

			if (_xmlReader.ReadToFollowing("bitext"))
			{
				// Version "1.3" puts the header in "bitext-meta"; any other version, or none, uses
				// "meta". ReadToFollowing scans forward to the first such element.
				var meta = (_xmlReader.GetAttribute("version") == "1.3") ? "bitext-meta" : "meta";
				if (this._xmlReader.ReadToFollowing(meta))
				{
					this.ParseHeaderV10();
                }
				else
					throw new BitextParsingException("Invalid LogiTerm XML Bitext content. (no \"meta\" node found)");
			}
			else
				throw new BitextParsingException("Invalid LogiTerm XML Bitext content. (no \"bitext\" node found)");
		}

		/// <summary>
		/// Its number format reads '.' as the decimal separator when segment scores are parsed.
		/// </summary>
		private static System.Globalization.CultureInfo _enCulture = System.Globalization.CultureInfo.GetCultureInfo("en");

		/// <summary>
		/// Source text.
		/// </summary>
		public override string SourceData
		{
			// Has a value only after at least one segment has been read.
			get { return this._srcData.Text; }
		}

		/// <summary>
		/// Target text.
		/// </summary>
		public override string TargetData
		{
			get { return this._tgtData.Text; }
		}

		/// <summary>
		/// Language of source text.
		/// </summary>
		public override Language SourceLang
		{
			get { return this._srcLang; }
		}

		/// <summary>
		/// Language of target text.
		/// </summary>
		public override Language TargetLang
		{
			get { return this._tgtLang; }
		}

		public override SegmentAttributeCollection CurrentAttributes
		{
			get { return this._attrBuf; }
		}

		/// <summary>
		/// Return the current Segment being parsed.
		/// </summary>
		/// <returns>The segment.</returns>
		public override Segment CurrentSegment()
		{
			// Only a positive segment ID yields a Segment. The Segment gets the current _attrBuf
			// instance, and ReadSeg replaces that buffer instead of clearing it, so a returned
			// segment keeps its own attributes.
			if (this.CurrentSegmentId > 0)
				return new Segment(
					CurrentSegmentId,
					_segScore,
					_srcData,
					_tgtData,
					_srcLang,
					_tgtLang,
					_attrBuf,
					TaggedTextParsingTool.Default);

			return null;
		}

		// Parse the header elements until the end of the "meta" element
		private void ParseHeaderV10()
		{
			// Steps off the meta start tag. ReadElementContentAsString consumes a whole element
			// and leaves the reader on the next node, so only the default case has to advance by
			// hand; it does so one node at a time through an unknown element's start tag, text and
			// end tag.
			this._xmlReader.Read();

			while ((this._xmlReader.Name != "meta" && this._xmlReader.Name != "bitext-meta") || this._xmlReader.NodeType != XmlNodeType.EndElement)
			{
				switch (this._xmlReader.Name)
				{
					case "title":
						this._title = this._xmlReader.ReadElementContentAsString();
						break;
					case "generator":
						this._generator = this._xmlReader.ReadElementContentAsString();
						break;
					case "segmrules":
						this._segmrules = this._xmlReader.ReadElementContentAsString();
						break;
					case "globalscore":
						this._docScore = this._xmlReader.ReadElementContentAsString();
						break;
					case "filtering":
						this._filtering = this._xmlReader.ReadElementContentAsString();
						break;
					case "langsrc":
						// The code is lowercased with the invariant culture before the lookup, so
						// "FR" and "fr" find the same entry.
						this._srcLang = Languages.Ref[this._xmlReader.ReadElementContentAsString().ToLower(System.Globalization.CultureInfo.InvariantCulture)];
						break;
					case "langtgt":
						this._tgtLang = Languages.Ref[this._xmlReader.ReadElementContentAsString().ToLower(System.Globalization.CultureInfo.InvariantCulture)];
						break;
					case "namesrc":
						this._namesrc = this._xmlReader.ReadElementContentAsString();
						break;
					case "nametgt":
						this._nametgt = this._xmlReader.ReadElementContentAsString();
						break;
					case "titlesrc":
						this._titlesrc = this._xmlReader.ReadElementContentAsString();
						break;
					case "titletgt":
						this._titletgt = this._xmlReader.ReadElementContentAsString();
						break;
					case "datesrc":
						string datestr = this._xmlReader.ReadElementContentAsString();
						// An empty element leaves the date at its default instead of being parsed.
						if (datestr.Length > 0)//Just in case
							this._datesrc = Dorvevex.Globalization.CultureInfo.MultiCultureDateParse(datestr);
						break;
					case "datetgt":
						string tgtdate = this._xmlReader.ReadElementContentAsString();
						if (tgtdate.Length > 0)//Just in case
							this._datetgt = Dorvevex.Globalization.CultureInfo.MultiCultureDateParse(tgtdate);
						break;
					case "datebtx":
						// Unlike the other two dates, this one is parsed even when its element is
						// empty.
						this._datebtx = Dorvevex.Globalization.CultureInfo.MultiCultureDateParse(this._xmlReader.ReadElementContentAsString());
						break;
					default:
						// If there is an unknown node we skip it
						this._xmlReader.Read();
						break;
				}
			}
		}

		protected override bool ReadSegment()
		{
			// Reading through the base class always gathers segment attributes.
			return this.ReadSeg(true);
		}

		private bool ReadSeg(bool gatherAttributes = false)
		{
			// Reset for every segment, so a segment with no score attribute gets 0 and never
			// inherits the previous segment's score or attributes.
			this._attrBuf = new SegmentAttributeCollection();
			this._segScore = 0;

			if (this._xmlReader.ReadToFollowing("seg"))
			{
				if (this._xmlReader.HasAttributes && this._xmlReader.GetAttribute("score") != null)
				{
					this._xmlReader.MoveToAttribute("score");
					// Commas become dots first, so both "0,75" and "0.75" parse as 0.75.
					this._segScore = double.Parse(this._xmlReader.ReadContentAsString().Replace(',', '.'),
						_enCulture.NumberFormat);
					// Returns to the seg element, so MoveToNextAttribute below starts again from
					// the first attribute. The score is therefore also stored as an attribute, and
					// only "id" is left out.
					this._xmlReader.MoveToElement();
				}

				if (gatherAttributes)
				{
					// Then we catch any other attribute found and add it to our temporary SegmentAttributeCollection
					// The id is left out, because the writer numbers the segments itself.
					while (this._xmlReader.MoveToNextAttribute()) {
						if (this._xmlReader.Name != "id")
							this._attrBuf.AddAttributes(this._xmlReader.Name, this._xmlReader.Value.Split(new char[] { '̸' }));
					}

					this._xmlReader.MoveToElement();
				}

				// Moves to the first child of seg. Each ParseXmlSegData call leaves the reader
				// just past the closing src or tgt tag, so the loop ends on the seg end tag.
				this._xmlReader.Read(); // Get to src element

				while (this._xmlReader.Name != "seg" || this._xmlReader.NodeType != XmlNodeType.EndElement)
				{
					switch (this._xmlReader.Name)
					{
						case "src":
							this._srcData = ParseXmlSegData("src", this._xmlReader);
							break;
						case "tgt":
							this._tgtData = ParseXmlSegData("tgt", this._xmlReader);
							break;
						default:
							// If there is an unknown node we skip it
							this._xmlReader.Read();
							break;
					}
				}
				return true;
			}

			// False once there are no more "seg" elements ahead in the input.
			return false;
		}

		/// <summary>
		/// Read a the content of a src or tgt node to build a formatted text
		/// </summary>
		/// <param name="segName">"src" or "tgt"</param>
		/// <param name="r">Reader set on a segment (src) element</param>
		/// <returns>FormattedText</returns>
		private static FormattedText ParseXmlSegData(string segName, XmlReader r)
		{
			// Collects plain text and formatting codes, each code placed at the text length when
			// its tag is met. For example, "a<b>bc</b>d" gives the text "abcd", the opening code
			// at offset 1 and "</b>" at offset 3.
			StringBuilder sb = new StringBuilder();
			List<FormatCode> codes = new List<FormatCode>();

			// An empty "<src/>" skips the loop and gives empty text with no codes.
			if (!r.IsEmptyElement)
			{
				while (r.Read() && (r.NodeType != XmlNodeType.EndElement || r.Name != segName))
				{
					switch (r.NodeType)
					{
						case XmlNodeType.Text:
							// Vertical tabs, tabs and newlines become spaces and carriage returns
							// are dropped, so "x\r\ny" becomes "x y". Code offsets count the text
							// after this change.
							sb.Append(r.Value.Replace('\v', ' ').Replace('\t', ' ').Replace('\n', ' ').Replace("\r", ""));
							break;
						// A self-closing inline element produces no EndElement node, so it adds
						// only the opening code.
						case XmlNodeType.Element:
							codes.Add(new FormatCode(sb.Length, GetTag(r)));
							break;
						case XmlNodeType.EndElement:
							codes.Add(new FormatCode(sb.Length, "</" + r.Name + ">"));
							break;
					}
				}
			}
			// Moves past the closing src or tgt tag, or past the empty element, so the caller's
			// loop sees the next sibling.
			r.Read();
			return new FormattedText(sb.ToString(), codes);
		}

		/// <summary>
		/// Close the reader and free resources
		/// </summary>
		public override void Close()
		{
			// The XML reader is closed first, then the base class closes the rest.
			this._xmlReader.Close();
			base.Close();
		}
	}
}
