/*
 * LogiTransData wraps an XmlDocument whose root is LogiTransOutput and exposes its contents as
 * typed data. The constructor finds the child elements and creates any optional ones that are
 * missing, each after a fixed sibling. It then indexes the references, picks a span filter from
 * the source format, and finally builds every segment. Most properties read attributes or elements
 * from the XML on each access rather than caching them. The binary document setters write into the
 * same tree, which SaveXml serializes as a whole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dorvevex.Globalization;
using System.Xml;
using System.Linq;
using Dorvevex.Text.Segmentation;
using Dorvevex.LogiTrans2.Sentences;
using System.Text;
using Dorvevex.ContentParsing;

namespace Dorvevex.LogiTrans2
{
    /// <summary>
    /// Thrown by the constructor when the root element is not LogiTransOutput.
    /// </summary>
    public class LogiTransDataException : Exception { public LogiTransDataException(string msg) : base(msg) { } }

    /// <summary>
    /// LogiTrans LTX file segment container. Generates LogiTrans2.Segment objects from LogiTrans LTX files.
    /// </summary>
    internal class LogiTransData : ILogiTransData, ISourceData
    {

        /// <summary>
        /// Every element field below points into this document. Setters change it in place, and
        /// SaveXml writes it out.
        /// </summary>
        private XmlDocument _xmlDoc;
        private XmlElement _ltData;
        private XmlElement _refsNode;
        private XmlElement _segRules;
        private XmlElement _matchedSegs;
        private XmlElement _unmatchedSegs;
        private XmlElement _spansNode;
        private XmlElement _matchedSegsTermNode;
        private XmlElement _unmatchedSegsTermNode;
        private XmlElement _userDocNode;
        private XmlElement _srcDocNode;
        private XmlElement _xmlRuleSet;
        private XmlElement _refSpansNode;
        private XmlElement _blocks;
        /// <summary>
        /// Both maps are keyed by each reference's OutputId and are filled together in the
        /// constructor.
        /// </summary>
        private Dictionary<int, WeightedReference> _wRefs;
        private Dictionary<int, XmlElement> _refNodes;
        /// <summary>
        /// Pids of the Queries and BookmarkedQueries children, kept in file order. That order can
        /// differ from the ascending key order of Segments.
        /// </summary>
        private List<int> _matched;
        private List<int> _unmatched;
        /// <summary>
        /// Filled on the first read of Blocks and reused after that.
        /// </summary>
        private List<Block> _blockList;
        public static LogiTransData LoadXml(string path)
        {
            using (var s = File.OpenRead(path))
                return LogiTransData.LoadXml(s);
        }

        public static LogiTransData LoadXml(Stream stream)
        {
            var doc = new XmlDocument();
            // With a null resolver, external resources such as DTDs are not fetched while loading.
            doc.XmlResolver = null;
            doc.Load(stream);
            return new LogiTransData(doc);
        }

        public void SaveXml(string path)
        {
            // The file is overwritten, not appended, and written as UTF-8 with the helper's
            // indented settings.
            using (var fs = new StreamWriter(path, false, Encoding.UTF8))
            using (var w = XmlWriter.Create(fs, Helper.GetPrettyXmlSettings()))
            { _xmlDoc.Save(w); }
        }

        private LogiTransData(XmlDocument ltXmlDoc)
        {
            _xmlDoc = ltXmlDoc;
            // The element indexer returns the first child element with that name, or null if there
            // is none.
            _ltData = _xmlDoc["LogiTransOutput"];
            if (_ltData == null) { throw new LogiTransDataException("XML file contains no LogiTrans data (LogiTransOutput element not found)."); }

            // References is expected to exist. Each child becomes a WeightedReference.
            _refsNode = _ltData["References"];
            _wRefs = new Dictionary<int, WeightedReference>();
            _refNodes = new Dictionary<int, XmlElement>();
            foreach (XmlElement refnode in _refsNode)
            {
                // SrcLang and TgtLang read attributes of _refsNode, so the assignment above must
                // come before this loop.
                var r = WeightedReference.FromXmlElement(refnode, SrcLang, TgtLang);
                // Dictionary.Add throws if two references share an OutputId.
                _wRefs.Add(r.OutputId, r);
                _refNodes.Add(r.OutputId, refnode);
            }

            // Optional elements are created when missing. InsertAfter places each one after a
            // fixed sibling so the saved file keeps a consistent layout; a null sibling puts it
            // first.
            _segRules = _ltData["Segmentation"];
            if (_segRules == null)
            {
                _segRules = _xmlDoc.CreateElement("Segmentation");
                _ltData.InsertAfter(_segRules, _refsNode);
            }

            // These elements and the terminology elements are never created here, and LoadSegments
            // iterates their children, so the file must contain them.
            _matchedSegs = _ltData["Queries"];
            _unmatchedSegs = _ltData["BookmarkedQueries"];
            Segments = new SortedDictionary<int, Segment>();
            _matched = new List<int>();
            _unmatched = new List<int>();

            _spansNode = _ltData["SpanMarks"];
            if (_spansNode == null)
            {
                _spansNode = _xmlDoc.CreateElement("SpanMarks");
                _ltData.InsertAfter(_spansNode, _unmatchedSegs);
            }

            _matchedSegsTermNode = _ltData["Terminology"];
            _unmatchedSegsTermNode = _ltData["BookmarkedTerminology"];

            _userDocNode = _ltData["UserDocument"];
            if (_userDocNode == null)
            {
                _userDocNode = _xmlDoc.CreateElement("UserDocument");
                _ltData.InsertAfter(_userDocNode, _unmatchedSegsTermNode);
            }

            _srcDocNode = _ltData["SourceDocument"];
            if (_srcDocNode == null)
            {
                _srcDocNode = _xmlDoc.CreateElement("SourceDocument");
                _ltData.InsertAfter(_srcDocNode, _userDocNode);
            }

            _xmlRuleSet = _ltData["XmlRuleSet"];
            if (_xmlRuleSet == null)
            {
                _xmlRuleSet = _xmlDoc.CreateElement("XmlRuleSet");
                _ltData.InsertAfter(_xmlRuleSet, _srcDocNode);
            }

            _refSpansNode = _ltData["RefSpanMarks"];
            if (_refSpansNode == null)
            {
                _refSpansNode = _xmlDoc.CreateElement("RefSpanMarks");
                _ltData.InsertAfter(_refSpansNode, _xmlRuleSet);
            }

            _blocks = _ltData["ReinsertionBlocks"];
            if (_blocks == null)
            {
                _blocks = _xmlDoc.CreateElement("ReinsertionBlocks");
                // A new blocks element gets includes-notes="false" so that IncludesNotes can parse
                // it.
                _blocks.Attributes.Append(_xmlDoc.CreateAttribute("includes-notes"));
                _blocks.Attributes["includes-notes"].Value = "false";
                _ltData.InsertAfter(_blocks, _refSpansNode);
            }

            // MsWord sources keep only the spans for which IsField is true. Every other format
            // accepts all spans.
            switch (this.SourceFormat())
            {
                case SourceFormat.MsWord: FieldSpanFilter = s => (s.IsField()); break;
                default: FieldSpanFilter = s => true; break;
            }

            // Runs last because segment construction needs FieldSpanFilter, the languages and the
            // reference map set above.
            LoadSegments();
        }

        public Func<SpanStyle, bool> FieldSpanFilter { get; }

        private void LoadSegments()
        {
            //Preload spanmarks into a dictionary for faster access
            var spanIndex = new Dictionary<int, XmlElement>();
            foreach (XmlElement spanNode in _spansNode.ChildNodes.OfType<XmlElement>())
                spanIndex.Add(int.Parse(spanNode.Attributes["pid"].Value), spanNode);

            var refSpanIndex = new Dictionary<int, XmlElement>();
            foreach (XmlElement spanNode in _refSpansNode.ChildNodes.OfType<XmlElement>())
                refSpanIndex.Add(int.Parse(spanNode.Attributes["pid"].Value), spanNode);

            // termIndex maps a pid to its terms. srcIndex holds one Term per source text, so the
            // same Term object is shared across pids and across both terminology sections.
            var termIndex = new Dictionary<int, List<Term>>();
            var srcIndex = new Dictionary<string, Term>();

            XmlElement GetSpansNode(int pId) => spanIndex.ContainsKey(pId) ? spanIndex[pId] : null;
            XmlElement GetRefSpansNode(int pId) => refSpanIndex.ContainsKey(pId) ? refSpanIndex[pId] : null;

            void ProcessTermNode(XmlElement termNode)
            {
                // The pids attribute is a semicolon list: "3;7" gives [3, 7]. An empty entry, such
                // as from a trailing semicolon, makes int.Parse throw.
                int[] pIds = termNode.Attributes["pids"].Value
                                     .Split(';')
                                     .Select(u => int.Parse(u))
                                     .ToArray();

                string src = termNode["Source"].InnerText;

                // The first node with a given source text creates the Term. Later nodes with the
                // same text add their targets and pids to it.
                if (!srcIndex.ContainsKey(src))
                    srcIndex.Add(src, new Term(src));

                srcIndex[src].AddTargets(Term.SplitOldSchoolEntry(termNode["Target"].InnerText));
                srcIndex[src].AddPIds(pIds);
                foreach (var pId in pIds)
                {
                    if (!termIndex.ContainsKey(pId))
                        termIndex.Add(pId, new List<Term>());

                    termIndex[pId].Add(srcIndex[src]);
                }
            }

            // Pids without terms get an empty array, never null.
            IReadOnlyList<Term> GetTerms(int pId) => termIndex.ContainsKey(pId) ? termIndex[pId] : new Term[0];

            // Matched terminology is read before bookmarked terminology, and both feed the same
            // indexes.
            foreach (var termNode in _matchedSegsTermNode.ChildNodes.OfType<XmlElement>())
                ProcessTermNode(termNode);

            foreach (var termNode in _unmatchedSegsTermNode.ChildNodes.OfType<XmlElement>())
                ProcessTermNode(termNode);

            // Matched and unmatched segments share one dictionary, so a pid that appears in both
            // sections makes Add throw.
            foreach (var node in _matchedSegs.ChildNodes.OfType<XmlElement>())
            {
                var pId = int.Parse(node.Attributes["pid"].Value);
                // Without repeated-from, a full MatchedSegment is built with its terms, reference
                // spans and references. With it, a RepeatedSegment wraps the segment it repeats.
                if (node.Attributes["repeated-from"] == null)
                    Segments.Add(pId, new MatchedSegment(node, GetSpansNode(pId), GetTerms(pId), GetRefSpansNode(pId), _wRefs, SrcLang, TgtLang, FieldSpanFilter));
                else
                {
                    var repFrom = int.Parse(node.Attributes["repeated-from"].Value);
                    // The referenced pid must already be loaded, meaning it appears earlier in
                    // Queries. Otherwise the indexer throws KeyNotFoundException.
                    Segments.Add(pId, new RepeatedSegment(node, GetSpansNode(pId), Segments[repFrom], SrcLang, FieldSpanFilter));
                }
                _matched.Add(pId);
            }

            foreach (var node in _unmatchedSegs.ChildNodes.OfType<XmlElement>())
            {
                var pId = int.Parse(node.Attributes["pid"].Value);
                if (node.Attributes["repeated-from"] == null)
                    Segments.Add(pId, new Segment(node, GetSpansNode(pId), GetTerms(pId), FieldSpanFilter));
                else
                {
                    var repFrom = int.Parse(node.Attributes["repeated-from"].Value);
                    Segments.Add(pId, new RepeatedSegment(node, GetSpansNode(pId), Segments[repFrom], SrcLang, FieldSpanFilter));
                }
                _unmatched.Add(pId);
            }
        }


        #region Info
        public Language SrcLang
        {
            // The src attribute is required, because .Value on a missing attribute throws.
            get { return Languages.Ref[_refsNode.Attributes["src"].Value]; }
        }

        public Language TgtLang
        {
            // When tgt is absent, null is passed to the language lookup.
            get { return Languages.Ref[_refsNode.Attributes["tgt"]?.Value]; }
        }

        public BreakOptions Bropt
        {
            // The stored integer is cast directly to the BreakOptions enum.
            get { return (BreakOptions)int.Parse(_refsNode.Attributes["bropt"].Value); }
        }


        public IReadOnlyList<Rule> SrcSegRules
        {
            get
            {
                // Returns null, not an empty list, when Segmentation has no children, as with a
                // freshly created element. If it has children, a Source child must exist.
                if (!_segRules.HasChildNodes) return null;
                return _segRules["Source"].ChildNodes.OfType<XmlElement>()
                                                     .Select(n => Rule.FromXmlNode(n, true)).ToArray();
            }
        }

        public IReadOnlyList<Rule> TgtSegRules
        {
            get
            {
                if (!_segRules.HasChildNodes) return null;
                return _segRules["Target"].ChildNodes.OfType<XmlElement>()
                                                     .Select(n => Rule.FromXmlNode(n, true)).ToArray();
            }
        }


        public int Version
        {
            get
            {
                if (_ltData.Attributes["version"] != null)
                    return int.Parse(_ltData.Attributes["version"].Value);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Whether this document is bookmarked for reuse or a new document prepared for translation.
        /// </summary>
        public bool Bookmarked
        {
            // Only the attribute's presence counts: bookmarked="false" still yields true.
            get { return _ltData.Attributes["bookmarked"] != null; }
        }

        public string SourceFilePath
        {
            get { return _ltData.Attributes["filename"]?.Value; }
        }

        public UnixTimestamp SourceTimestamp
        {
            // A missing timestamp becomes 0.
            get { return (UnixTimestamp)(_ltData.Attributes["timestamp"] == null ? 0 : long.Parse(_ltData.Attributes["timestamp"].Value)); }
        }
        #endregion

        #region MatchCriteria
        /// <summary>
        /// Minimum score for a segment to be matched.
        /// </summary>
        public int MinScore
        {
            get
            {
                if (_refsNode.Attributes["minscore"] != null)
                    return int.Parse(_refsNode.Attributes["minscore"].Value);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Whether the sort option is set to reference.
        /// </summary>
        public bool SortByRef
        {
            get
            {
                // Case-insensitive prefix test: "Reference" and "refdate" both give true, and
                // "date" gives false.
                return _refsNode.Attributes["sort"] != null && _refsNode.Attributes["sort"].Value.ToUpper().StartsWith("REF");
            }
        }

        /// <summary>
        /// Whether references are weighted by date.
        /// </summary>
        public bool WeighRefsByDate
        {
            get
            {
                // bool.Parse accepts "true" or "false" in any letter case. Any other value throws
                // FormatException.
                return (_refsNode.Attributes["byrefdate"] != null && bool.Parse(_refsNode.Attributes["byrefdate"].Value));
            }
        }

        /// <summary>
        /// Whether external reference priority is enabled.
        /// </summary>
        public bool ExternalRefPriority
        {
            get
            {
                return (_refsNode.Attributes["xref"] != null && bool.Parse(_refsNode.Attributes["xref"].Value));
            }
        }
        #endregion

        /// <summary>
        /// Whether the output document should include translations of footnotes and endnotes.
        /// </summary>
        public bool IncludesNotes
        {
            get
            {
                // _blocks is never null after construction. A loaded ReinsertionBlocks element
                // without includes-notes makes .Value throw.
                return _blocks != null && bool.Parse(_blocks.Attributes["includes-notes"].Value);
            }
        }

        /// <summary>
        /// The reference documents used for the translation.
        /// </summary>
        public ICollection<WeightedReference> RefDocs { get { return _wRefs.Values; } }


        /// <summary>
        /// All matched and unmatched segments in translation order.
        /// </summary>
        internal SortedDictionary<int, Segment> Segments { get; }

        /// <summary>
        /// All matched and unmatched segments in translation order.
        /// </summary>
        IEnumerable<ISegment> ILogiTransData.Segments => Segments.Values;

        /// <summary>
        /// Only the matched segments in translation order.
        /// </summary>
        public IEnumerable<ISegment> HighlightedSegments
        {
            // Deferred query that follows the file order of Queries and is re-evaluated on each
            // enumeration.
            get { return _matched.Select(pId => Segments[pId]); }
        }

        /// <summary>
        /// Only the unmatched segments in translation order.
        /// </summary>
        public IEnumerable<ISegment> BlankSegments
        {
            get { return _unmatched.Select(pId => Segments[pId]); }
        }



        /// <summary>
        /// Blocks to be inserted into the final output document.
        /// </summary>
        public IReadOnlyList<Block> Blocks
        {
            get
            {
                // Because of the cache, later changes to the blocks XML are not seen.
                if (_blockList == null)
                    _blockList = new List<Block>(LoadBlocks());

                return _blockList;
            }
        }

        private IEnumerable<Block> LoadBlocks()
        {
            // Each child becomes one Block. A pids value of "ALL", in any letter case, takes every
            // loaded pid in ascending order. Otherwise it is split on semicolons with empty
            // entries dropped, so "4;;9;" gives [4, 9]. Empty inner text makes Data null.
            return _blocks.ChildNodes.OfType<XmlElement>()
                                     .Select(n =>
                                     {
                                         return new Block
                                         {
                                             Id = n.Attributes["id"].Value,
                                             PIDs = new List<int>(n.Attributes["pids"].Value.ToUpper() == "ALL" ?
                                                                      Segments.Keys :
                                                                      n.Attributes["pids"].Value
                                                                                          .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                                                                                          .Select(i => int.Parse(i))),
                                             Data = n.InnerText.Length == 0 ? null : n.InnerText
                                         };
                                     });
        }


        /// <summary>
        /// Binary user document.
        /// </summary>
        public byte[] UserDocBin
        {
            // Decodes the element's base64 text on each read. An empty element gives an empty
            // array.
            get { return Convert.FromBase64String(_userDocNode.InnerText); }
            // Replaces the element's text. The change reaches disk only through SaveXml.
            set { _userDocNode.InnerText = Convert.ToBase64String(value); }
        }

        /// <summary>
        /// Binary source document.
        /// </summary>
        public byte[] SourceDocBin
        {
            get { return Convert.FromBase64String(_srcDocNode.InnerText); }
            set { _srcDocNode.InnerText = Convert.ToBase64String(value); }
        }

        public Dictionary<string, XmlTagType> XmlParsingRules
        {
            get
            {
                // Maps each child element's name to the enum value parsed from its text. A new
                // dictionary is built on every read, and a repeated element name makes
                // ToDictionary throw.
                return _xmlRuleSet.ChildNodes.OfType<XmlElement>()
                                             .ToDictionary(n => n.Name, n => (XmlTagType)int.Parse(n.InnerText));
            }
        }
    }
}
