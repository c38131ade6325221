/*
 * Reads TMX content through an XmlReader: first the header, whose srclang is required, along with
 * its attributes, notes and props, and then one translation unit for each ReadSegment call. Each
 * call resets the text buffers, gathers the attributes, notes and props of the unit into a fresh
 * collection, and hands the variants to _readSegMethod. That delegate starts as ReadFirstSeg,
 * which picks source and target among the two variants of the first unit and so fixes both
 * languages. It then replaces itself with ReadNextSeg, which sorts the variants of later units by
 * those languages. CurrentSegment turns the buffers into a Segment whose codes are whole TMX
 * elements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Dorvevex.Globalization;
using Dorvevex.ContentParsing;

namespace Dorvevex.IO.Bitext
{
    class TmxBitextReader:BitextReader
    {
        /// <summary>
        /// Created in Init over Stream; every read method moves this one cursor, so each depends on
        /// where the previous one left it.
        /// </summary>
        XmlReader _xmlReader;

        private Dictionary<string, string> _docAttrs;
        public Dictionary<string, string> Attributes
        {
            get
            {
                return _docAttrs;
            }
        }

        private List<string> _docNotes;
        public ICollection<string> Notes
        {
            get
            {
                return _docNotes;
            }
        }

        private DocumentPropertyCollection _docProps;
        public DocumentPropertyCollection Properties
        {
            get
            {
                return _docProps;
            }
        }

        /// <summary>
        /// Hold the language and current text of each side; the languages are set by the header and
        /// the first unit, and the texts are reset for each unit.
        /// </summary>
        TuvData _srcTuv;
        TuvData _tgtTuv;
        SegmentAttributeCollection _attrBuf; // the attribute collection to store segment level attributes

        /// <summary>
        /// After the first unit this is the language of that unit's source variant, which may
        /// differ from the header srclang when no variant matched it exactly.
        /// </summary>
        public Language SrcLang
        {
            get
            {
                return _srcTuv.Language;
            }
        }
        /// <summary>
        /// Null until the first unit has been read, since TuvData starts with no language.
        /// </summary>
        public Language TgtLang
        {
            get
            {
                return _tgtTuv.Language;
            }
        }

        public override Language SourceLang
        {
            get { return SrcLang; }
        }

        public override Language TargetLang
        {
            get { return TgtLang; }
        }

        public override string SourceData
        {
            get { return _srcTuv.TextData.Text; }
        }
        public override string TargetData
        {
            get { return _tgtTuv.TextData.Text; }
        }
        public override SegmentAttributeCollection CurrentAttributes
        {
            get { return _attrBuf; }
        }

		public static TmxBitextReader Create(TextReader stream)
		{
			return Create(stream, 0, 0);
		}

		public static TmxBitextReader Create(TextReader stream, int fileCrc, int subModId)
		{
			return new TmxBitextReader(stream, fileCrc, subModId);
		}

		public static TmxBitextReader Create(string content)
		{
			return Create(content, 0, 0);
		}

		/// <summary>
		/// Fields are set through the parameterless constructor before Init runs, because Init
		/// builds the XmlReader over Stream; if Init throws, for example on a missing header, the
		/// instance is disposed and the exception is rethrown.
		/// </summary>
		public static TmxBitextReader Create(string content, int fileCrc, int subModId)
		{
			TmxBitextReader instance = null;
			try
			{
				instance = new TmxBitextReader();
				instance.Stream = new StringReader(content);
				instance.FileCrcHash = fileCrc;
				instance.SubModuleId = subModId;
				instance.Init();
				return instance;
			}
			catch
			{
				if (instance != null)
					instance.Dispose();
				throw;
			}
		}

        private TmxBitextReader() { }
		private TmxBitextReader(TextReader reader, int fileCrc, int subModId) : base(reader, fileCrc, subModId)
        {
            Init();
        }

        private void Init()
        {
            _srcTuv = new TuvData();
            _tgtTuv = new TuvData();
            _attrBuf = new SegmentAttributeCollection();

            XmlReaderSettings settings = new XmlReaderSettings();

            // saves from the invalid XmlChar exceptions
            settings.CheckCharacters = false;

            // a veracode scan caught the Xxe "cwe-611-c-23"
            // This option needs setting or there is XML External Entiy attack possibe (if this 
            // sofware allowed users to upload TMX files)
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;

            // Whitespace nodes are dropped so that the Name checks made right after a Read, such
            // as the body test, land on the next element.
            settings.IgnoreWhitespace = true;
            _xmlReader = XmlReader.Create(Stream, settings);
            _docAttrs = new Dictionary<string, string>();
            _docNotes = new List<string>();
            _docProps = new DocumentPropertyCollection();

            // reading the header
            if (_xmlReader.ReadToFollowing("header"))
            {
                // reading the header attributes
                if (_xmlReader.HasAttributes)
                {
                    while (_xmlReader.MoveToNextAttribute())
                    {
                        _docAttrs.Add(_xmlReader.Name, _xmlReader.Value);
                    }
                    //move back to the element
                    _xmlReader.MoveToElement();
                }

                if (_docAttrs.ContainsKey("srclang"))
                {
                    string langAlias = _docAttrs["srclang"];
                    _srcTuv.Language = Languages.Ref[langAlias];
                }
                else
                {
                    // The srclang atrribute is required, if its missing throw an exception
                    throw new BitextParsingException("Invalid TMX content. (required attribute \"srclang\" is not found in the \"header\" node)");
                }

                // advance the reader
                _xmlReader.Read();
				// When the header is empty and body follows it, the Read lands on body and the
				// header loop is skipped; otherwise the children are walked up to the closing
				// header tag.
				if (_xmlReader.Name != "body")
				{
					while ((_xmlReader.NodeType != XmlNodeType.EndElement) || (_xmlReader.Name != "header"))
					{
						// Look for noteNodes
						if (_xmlReader.NodeType == XmlNodeType.Element)
						{
							if (_xmlReader.Name == "note")
							{
								_docNotes.Add(_xmlReader.ReadElementContentAsString());
							}
							// The next node should be the prop
							else if (_xmlReader.Name == "prop")
							{
								// The type attribute is read first because
								// ReadElementContentAsString moves the reader past the element.
								string propType = _xmlReader.GetAttribute("type");
								string propVal = _xmlReader.ReadElementContentAsString();
								_docProps.AddProperty(propType, propVal);
							}
							else
							{
								_xmlReader.Read();
							}
						}
						else if (!_xmlReader.Read())
						{
							// The input ended inside the header; the body search below then fails
							// and throws.
							break;
						}
					}

					if (!_xmlReader.ReadToFollowing("body"))
					{
						throw new BitextParsingException("Invalid TMX content. (no \"body\" node found)");
					}
				}
            }
            else
            {
                throw new BitextParsingException("Invalid TMX content. (no \"header\" node found)");
            }
            _readSegMethod = ReadFirstSeg;
        }

        /// <summary>
        /// A positive CurrentSegmentId means a unit is loaded. Each call builds a new Segment with
        /// score 0 and IsTmxCodes set, since its codes are whole TMX elements. The segment shares
        /// the attribute collection, which the next ReadSegment replaces rather than clears.
        /// </summary>
        public override Segment CurrentSegment()
        {
            if (CurrentSegmentId > 0)
            {// if there's an active segment
                return new Segment(CurrentSegmentId, 0, _srcTuv.TextData, _tgtTuv.TextData, _srcTuv.Language, _tgtTuv.Language, CurrentAttributes, TaggedTextParsingTool.Xliff) { IsTmxCodes = true };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Resetting the texts keeps a unit with an empty or unmatched variant from showing the
        /// text of the previous unit, and the new attribute collection leaves the attributes of
        /// earlier segments unchanged. Returns false once no tu element follows.
        /// </summary>
        protected override bool ReadSegment()
        {
            _srcTuv.TextData = FormattedText.Empty;
            _tgtTuv.TextData = FormattedText.Empty;
            _attrBuf = new SegmentAttributeCollection();
            if (_xmlReader.ReadToFollowing("tu"))
            {
                int tuDepth = _xmlReader.Depth;
                // process the TU attributes into the segment attributes
                if (_xmlReader.HasAttributes)
                {
                    while (_xmlReader.MoveToNextAttribute())
                    {
                        // TU attributes keep their names behind the tmxattr- prefix, so srclang on
                        // a tu becomes tmxattr-srclang.
                        _attrBuf.AddAttribute("tmxattr-" + _xmlReader.Name, _xmlReader.Value);
                    }
                    //move back to the element
                    _xmlReader.MoveToElement();
                }

                // move forward
                _xmlReader.Read();
                // read until we get to the first TUV element
                while (_xmlReader.Name != "tuv" && _xmlReader.Depth > tuDepth)
                {
                    // Stops at the first tuv, or when the reader climbs back to the tu depth,
                    // which means the unit had no tuv and the check below throws.
                    switch (_xmlReader.Name)
                    {
                        case "note":
                            _attrBuf.AddAttribute("tmxnote", _xmlReader.ReadElementContentAsString());
                            break;
                        case "prop":
                            string segPropName = TmxCharMap.Neutralize(_xmlReader.GetAttribute("type"));
                            // A neutralized type that starts with ltattr- loses those 7
                            // characters, so ltattr-client becomes client; any other type gets the
                            // tmxprop- prefix.
                            if (segPropName.StartsWith("ltattr-", StringComparison.Ordinal))
                            {
                                segPropName = segPropName.Substring(7);
                            }
                            else
                            {
                                segPropName = "tmxprop-" + segPropName;
                            }
                            _attrBuf.AddAttribute(segPropName, _xmlReader.ReadElementContentAsString());
                            break;
                        default:
                            _xmlReader.Read();
                            break;
                    }
                }
                if (_xmlReader.Depth <= tuDepth)
                {
                    throw new BitextParsingException("Invalid TMX content. (a translation unit has no \"tuv\" node)");
                }
                // find the current tuv data
                _readSegMethod();
                return true;
            }
            else
            {
                return false;
            }
        }

        ReadSegDelegate _readSegMethod;
		private delegate void ReadSegDelegate();

        /// <summary>
        /// Runs with the reader on the first tuv of the unit. Each of the two variants is placed by
        /// comparing its xml:lang language with the fixed source and target languages, so their
        /// order in the file does not matter; a variant that matches neither is ignored. An empty
        /// seg leaves that side's text empty and, when its language is not the source language,
        /// makes that language the target language. A missing second variant throws, and any
        /// variants after the second are passed over by the next tu search.
        /// </summary>
        void ReadNextSeg()
        {
            string attr = _xmlReader.GetAttribute("xml:lang");
            Language lang = Languages.Ref[attr];
            _xmlReader.ReadToFollowing("seg");
            if (_xmlReader.IsEmptyElement)
            { // if the TUV contains an empty seg element
                if (lang != _srcTuv.Language)
                {
                    _tgtTuv.Language = lang;
                }
                _xmlReader.Read();
            }
            else if (lang == _srcTuv.Language)
            {
                _srcTuv.TextData = ParseXmlSegData("seg", _xmlReader);
            }
            else if (lang == _tgtTuv.Language)
            {
                _tgtTuv.TextData = ParseXmlSegData("seg", _xmlReader);
            }
            // Skips whatever follows the seg so that ReadToNextSibling starts from the closing tuv
            // tag.
            while (!(_xmlReader.Name == "tuv" && _xmlReader.NodeType == XmlNodeType.EndElement))
            {
                _xmlReader.Read();
            }
            if (_xmlReader.ReadToNextSibling("tuv"))
            {
                attr = _xmlReader.GetAttribute("xml:lang");
                lang = Languages.Ref[attr];
                _xmlReader.ReadToFollowing("seg");
                if (_xmlReader.IsEmptyElement)
                { // if the TUV contains an empty seg element
                    if (lang != _srcTuv.Language)
                    {
                        _tgtTuv.Language = lang;
                    }
                    _xmlReader.Read();
                }
                else if (lang == _srcTuv.Language)
                {
                    _srcTuv.TextData = ParseXmlSegData("seg", _xmlReader);
                }
                else if (lang == _tgtTuv.Language)
                {
                    _tgtTuv.TextData = ParseXmlSegData("seg", _xmlReader);
                }
            }
            else
            {
                throw new BitextParsingException("Invalid TMX content. (translation unit #" +
                    CurrentSegmentId.ToString() + " is missing its second variant)");
            }
        }

        /// <summary>
        /// Reads the first two variants and picks the source: first a variant whose language equals
        /// the header language, then one whose LangCode equals it, and failing both, the first
        /// variant. The chosen TuvData objects replace the buffers, so their languages hold for
        /// every later unit. For example, if neither variant's LangCode matches the header, the
        /// first variant is the source.
        /// </summary>
        void ReadFirstSeg()
        {
            TuvData tempTuv = ReadTuv(_xmlReader);

			while (!(_xmlReader.Name == "tuv" && _xmlReader.NodeType == XmlNodeType.EndElement))
            {
                _xmlReader.Read();
            }
            if (_xmlReader.ReadToNextSibling("tuv"))
            {
                TuvData nextTuv = ReadTuv(_xmlReader);

                // find out which one is the source and which one is the target
                // 1st choice, if either one of the TUV has correct source language
                if (tempTuv.Language == _srcTuv.Language)
                {
                    // first one is source
                    _srcTuv = tempTuv;
                    _tgtTuv = nextTuv;
                }
                else if (nextTuv.Language == _srcTuv.Language)
                {
                    // second one is source
                    _srcTuv = nextTuv;
                    _tgtTuv = tempTuv;
                }
                // 2nd choice, maybe only differ on the region code, if either one of the TUV has the
                // same language code (vlanguage + region) as the source language
                else if (tempTuv.Language.LangCode == _srcTuv.Language.LangCode)
                {
                    _srcTuv = tempTuv;
                    _tgtTuv = nextTuv;
                }
                else if (nextTuv.Language.LangCode == _srcTuv.Language.LangCode)
                {
                    _srcTuv = nextTuv;
                    _tgtTuv = tempTuv;
                }
                // 3rd choice, assume first translation unit is the source
                else
                {
                    _srcTuv = tempTuv;
                    _tgtTuv = nextTuv;
                }
            }
            else
            {
                // if there's only one translation unit defined, throw exception
                throw new BitextParsingException("Invalid TMX content. (the first translation unit is " +
                    "missing its second variant)");
            }
            // Later units are read with the languages now fixed.
            _readSegMethod = ReadNextSeg;
        }

        /// <summary>
        /// xml:lang is read before moving, since ReadToFollowing leaves the tuv element; an empty
        /// seg gives empty text, and the reader is moved past it.
        /// </summary>
        static TuvData ReadTuv(XmlReader r)
        {
            // assume it's pointing at a "tuv" element
            string attr = r.GetAttribute("xml:lang");
            r.ReadToFollowing("seg");
            FormattedText tuvData;
            if (r.IsEmptyElement)
            {
                r.Read();
                tuvData = FormattedText.Empty;
            }
            else
            {
                tuvData = ParseXmlSegData("seg", r);
            }
            return new TuvData(tuvData, Languages.Ref[attr]);
        }

        /// <summary>
        /// Starts on the seg start tag and ends past its closing tag. Text nodes form the plain
        /// text, with each tab turned into one space so that offsets do not shift. Each child
        /// element is taken whole by ReadOuterXml as one code at the current text length, and other
        /// node types are skipped. For Hi &lt;ph x="1"/&gt;there, the text is Hi there and the code
        /// sits at 3.
        /// </summary>
        static FormattedText ParseXmlSegData(string segName, XmlReader r)
        {
            StringBuilder result = new StringBuilder();
            List<FormatCode> codes = new List<FormatCode>();
            r.Read();
            while (!(r.NodeType == XmlNodeType.EndElement && r.Name == segName))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // ReadOuterXml also moves the reader past the element, so this case needs
                        // no extra Read.
                        string formatElement = r.ReadOuterXml();
                        codes.Add(new FormatCode(result.Length, formatElement));
                        break;
                    case XmlNodeType.Text:
                        result.Append(r.Value.Replace('\t', ' '));
                        r.Read();
                        break;
                    default:
                        r.Read();
                        break;
                }
            }
            r.Read();
            return new FormattedText(result.ToString(), codes);
        }

        /// <summary>
        /// Takes the matched tags two at a time, and each pair, together with whatever lies between
        /// its two tags, becomes one code at the current text length; text outside the pairs is
        /// copied as it stands. For a&lt;bpt i="1"&gt;x&lt;/bpt&gt;b, the text is ab and the whole
        /// bpt element is one code at 1.
        /// </summary>
        public static FormattedText ParseRawSegData(string data, MatchCollection tags)
        {
            StringBuilder result = new StringBuilder();
            FormatCode[] codes = new FormatCode[tags.Count / 2];
            int overallPos = 0;
            for (int i = 0; i < tags.Count; i += 2)
            {
                int tempI = i + 1;
                int boldTagIndex = i / 2;
                result.Append(data.Substring(overallPos, tags[i].Index - overallPos));
                

                codes[boldTagIndex] = new FormatCode(result.Length,
                    data.Substring(tags[i].Index,
                        tags[i].Length + (tags[tempI].Index - (tags[i].Index + tags[i].Length))
                            + tags[tempI].Length));

                overallPos = tags[tempI].Index + tags[tempI].Length;
            }
            result.Append(data.Substring(overallPos, data.Length - overallPos));

           

            return new FormattedText(result.ToString(), codes);
        }

        /// <summary>
        /// The XmlReader is closed before the base Close runs.
        /// </summary>
        public override void Close()
        {
            _xmlReader.Close();
            base.Close();
        }

        class TuvData
        {
			public TuvData()
			{
				TextData = FormattedText.Empty;
				Language = null;
			}

			public TuvData(FormattedText textData, Language lang)
            {
                TextData = textData;
                Language = lang;
            }

            public FormattedText TextData { get; set; }

            public Language Language { get; set; }
        }

		
	}
}
