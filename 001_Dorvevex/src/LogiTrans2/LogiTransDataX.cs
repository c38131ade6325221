/*
 * Holds one loaded LogiTrans data set: languages, break options, user settings, weighted
 * references keyed by id, segments keyed by id, and id lists that select the highlighted and blank
 * segments. LoadXmlFile opens the file and passes the stream to XmlX.LoadLogiTransXml, which
 * builds the instance, and the stream is closed before the data is returned. The constructor
 * creates the collections empty, and the internal fields let code in the same assembly fill them
 * directly. Each read of the two segment lists resolves their ids against _segments again.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml.XPath;
using Dorvevex.Text.Segmentation;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.ContentParsing;

namespace Dorvevex.LogiTrans2
{
    /// <summary>
    /// Temporary implementation of ILogiTransData which also exposes internal members. 
    /// </summary>
    internal class LogiTransDataX
        : ILogiTransData
        , ISourceData
    {
        public static LogiTransDataX LoadXmlFile(string path)
        {
            LogiTransDataX data;
            using (var stream = File.OpenRead(path))
            {
                data = XmlX.LoadLogiTransXml(stream);

            }
            return data;
        }

        /// <summary>
        /// Every collection is created here, so the collection getters are not null;
        /// XmlParsingRules and the two byte arrays stay null until they are set.
        /// </summary>
        internal LogiTransDataX()
        {
            _wRefDocs = new Dictionary<int, WeightedReference>();
            this._repeatPIds = new Dictionary<int, int[]>();
            this._similartPIds = new Dictionary<int, int[]>();
            this._segments = new SortedDictionary<int, SegmentX>();
            this._hlQueries = new List<int>();
            this._blQueries = new List<int>();
            this._blocks = new List<Block>();
        }

        public Language SrcLang { get => _srcLang; set => _srcLang = value; }

        public Language TgtLang { get => _tgtLang; set => _tgtLang = value; }

        public BreakOptions Bropt { get => _bropt; set => _bropt = value; }

        /// <summary>
        /// Both segmentation rule lists are always null.
        /// </summary>
        public IReadOnlyList<Rule> SrcSegRules => null;


        public IReadOnlyList<Rule> TgtSegRules => null;


        public bool Bookmarked { set; get; }

        public string SourceFilePath { get; set; }

        public UnixTimestamp SourceTimestamp { get; set; }

        /// <summary>Min user-configured score.</summary>
        public int MinScore { get; set; }

        /// <summary>Used when calculating reference order.</summary>
        public bool SortByRef { get; set; }

        /// <summary>Weighted dates? (rank 2003) (rank {refdate} instead of rank 0)</summary>
        public bool WeighRefsByDate { get; set; }

        /// <summary>User configured option indicating if the DB reference had priority over user ref, in ordering them.</summary>
        public bool ExternalRefPriority { get; set; }

        public bool IncludesNotes { get; set; }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the id is already present.
        /// </summary>
        public void AddRefDoc(int id, WeightedReference refDoc)
        {
            this._wRefDocs.Add(id, refDoc);
        }
        /// <summary>
        /// Throws KeyNotFoundException for an id that was never added.
        /// </summary>
        public WeightedReference this[int i] => _wRefDocs[i];

        public ICollection<WeightedReference> RefDocs => this._wRefDocs.Values;

        /// <summary>
        /// Yields segments in ascending id order because _segments is a SortedDictionary.
        /// </summary>
        public IEnumerable<ISegment> Segments => this._segments.Values;


        /// <summary>
        /// Copies the matching segments into a new array on each read, in _hlQueries order; an id
        /// with no entry in _segments throws KeyNotFoundException.
        /// </summary>
        public IEnumerable<ISegment> HighlightedSegments
        {
            get
            {
                int i = 0;
                var segs = new ISegment[this._hlQueries.Count];
                foreach (int id in this._hlQueries)
                {
                    segs[i++] = (this._segments[id]);
                }
                return segs;
            }
        }

        /// <summary>
        /// Performs the same lookup as HighlightedSegments, driven by _blQueries.
        /// </summary>
        public IEnumerable<ISegment> BlankSegments
        {
            get
            {
                int i = 0;
                var segs = new ISegment[this._blQueries.Count];
                foreach (int id in this._blQueries)
                {
                    segs[i++] = (this._segments[id]);
                }
                return segs;
            }
        }

        public IReadOnlyList<Block> Blocks => this._blocks;

        public bool EmbedDocs { get; set; }

        public byte[] UserDocBin { get; set; }

        public byte[] SourceDocBin { get; set; }

        public Dictionary<string, XmlTagType> XmlParsingRules { get; set; }

        /// <summary>repeatPId => pIds of peers.</summary>
        public Dictionary<int, int[]> _repeatPIds { get; }
        public Dictionary<int, int[]> _similartPIds { get; }
        private Language _srcLang;
        private Language _tgtLang;
        private BreakOptions _bropt;
        private Dictionary<int, WeightedReference> _wRefDocs;
        internal SortedDictionary<int, SegmentX> _segments;
        internal List<int> _hlQueries;
        internal List<int> _blQueries;
        internal List<Block> _blocks;
    }
}
