/*
 * Aligns the sentences of a source document with those of a target document and writes the pairs
 * to a bitext file. Job extracts each file's text, splits it with segmentation rules, and turns
 * every sentence into a MatchCandidate whose sorted four-letter phonetic tokens are written, one
 * line per sentence, to a working folder. An external aligner, either the robsfial process or the
 * in-process SfialAdapt, reads those files and writes lines of score, ratio and sentence ids,
 * which AlignmentMap turns back into SegmentBase pairs scored by FaireScore and passed through a
 * Filter. When ten or more of the first twenty pairs have an empty side, both input files are
 * reversed and aligned again. A line-by-line mode pairs lines directly without the aligner. The
 * accepted segments go to a BitextWriter supplied through Tools, and Run deletes the working
 * folder when it ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using CultureInfo = System.Globalization.CultureInfo;
using File = System.IO.File;
using Path = System.IO.Path;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Dorvevex.ContentParsing;
using Dorvevex.Globalization;
using Dorvevex.IO;
using Dorvevex.IO.Bitext;
using Dorvevex.Text.Segmentation;

namespace Dorvevex.Alignment
{
  /// <summary>
  /// State of one alignment of a file pair. ProduceEntries fills the candidate lists and aligner
  /// inputs, RunCoreProcess writes the aligner output, and ProduceOutput or FixBadAlignment read it
  /// into _segs for WriteToBitext, so these steps must run in that order inside the folder that Run
  /// creates.
  /// </summary>
  internal class Job
  {
    #region nested types

    /// <summary>
    /// Delegates supplied by the caller that decide the metadata, filter, writer creation and
    /// closing, and the form of the first segment. The Job constructor overwrites
    /// HandleDocPropsMethod on the instance it is given.
    /// </summary>
    public class Tools
    {
      /// <summary>
      /// Called once per write in getBitextWriter. "globalscore" and the document properties are
      /// then added with Dictionary.Add, so the returned dictionary must not already hold those
      /// keys or Add throws.
      /// </summary>
      public Func<Dictionary<string, string>> GetMetaMethod { get; private set; }

      /// <summary>
      /// Called once per gathering pass. Each call should return a fresh filter, because the Job
      /// subscribes to its RejectedSegment event every time.
      /// </summary>
      public Func<Filter> GetFilterMethod { get; private set; }

      /// <summary>
      /// Receives the bitext path and the finished metadata and returns the writer that writeBitext
      /// fills.
      /// </summary>
      public Func<string, Dictionary<string, string>, BitextWriter> GetWriterMethod { get; }

      /// <summary>
      /// Called from writeBitext's finally block, so it runs even when writing a segment throws.
      /// </summary>
      public Action<BitextWriter, IAlignmentData> CloseWriterMethod { get; private set; }

      /// <summary>
      /// Turns a file path into the text placed in the first segment, for example
      /// FormatFileNameOnly or FormatWholePath.
      /// </summary>
      public Func<string, string> FormatFileNameMethod { get; private set; }

      public Action<SegmentBase> FormatFirstSegmentMethod { get; private set; }

      /// <summary>
      /// Not set by the Tools constructor. Job assigns it according to the output format before any
      /// write.
      /// </summary>
      public Action<Dictionary<string, string>> HandleDocPropsMethod { get; internal set; }


      public Tools(Func<Dictionary<string, string>> getMetaMethod, Func<Filter> getFilterMethod, Func<string, Dictionary<string, string>, BitextWriter> getWriterMethod, Action<BitextWriter, IAlignmentData> closeWriterMethod, Func<string, string> formatFileNameMethod, Action<SegmentBase> formatFirstSegMethod)
      {
        GetMetaMethod = getMetaMethod;
        GetFilterMethod = getFilterMethod;
        GetWriterMethod = getWriterMethod;
        CloseWriterMethod = closeWriterMethod;
        FormatFileNameMethod = formatFileNameMethod;
        FormatFirstSegmentMethod = formatFirstSegMethod;
      }

      /// <summary>
      /// Keeps only the part after the last directory separator, so "C:\docs\a.docx" becomes
      /// "a.docx".
      /// </summary>
      public static string FormatFileNameOnly(string path)
      {
        return Path.GetFileName(path);
      }

      public static string FormatWholePath(string path)
      {
        return path;
      }

      public static void FormatFirstTmxSegment(SegmentBase seg)
      {
        seg.FormatAsFirstTmxSegement();
      }
      public static void FormatFirstSegment(SegmentBase seg)
      {
        seg.FormatAsFirstSegement();
      }
    }

    /// <summary>
    /// One line of aligner output, made of four tab-separated fields: score, ratio "n-m", source
    /// ids and target ids. The ids index the MatchCandidate lists, which are numbered in the order
    /// the candidates were written to the aligner input.
    /// </summary>
    private class AlignmentMap
    {
      /// <summary>
      /// Kept as the raw text of the ratio field, for example "2-1", and copied into each segment's
      /// "match" attribute.
      /// </summary>
      private string _matchRatio;
      private Func<int, double, FormattedText, FormattedText, SegmentAttributeCollection, SegmentBase> _createSegMethod;
      private Func<int[], List<MatchCandidate>, string> _getDataMethod;

      public static AlignmentMap FromSfialOutput(string sfialOutpuLine, bool isTmx, bool isReverse)
      {
        return new AlignmentMap(sfialOutpuLine, isTmx, isReverse);
      }

      public double Score { get; private set; }
      public int SrcCount { get; private set; }
      public int TgtCount { get; private set; }
      public int[] SrcIds { get; private set; }
      public int[] TgtIds { get; private set; }

      /// <summary>
      /// Picks the TMX or plain segment factory and the forward or reversed join once, so
      /// GetSegmentBase needs no flags.
      /// </summary>
      AlignmentMap(string sfialOutpuLine, bool isTmx, bool isReverse)
      {
        ParseLine(sfialOutpuLine);
        if (isTmx)
          _createSegMethod = CreateTmxSegment;
        else
          _createSegMethod = CreateSegment;
        if (isReverse)
          _getDataMethod = GetDataReverse;
        else
          _getDataMethod = GetData;
      }

      /// <summary>
      /// For " 87.5\t2-1\t 3 4\t 5" this gives Score 87.5, SrcCount 2, TgtCount 1, SrcIds [3,4] and
      /// TgtIds [5]. The score is parsed with the en-US culture, so '.' is the decimal separator. A
      /// line with fewer than four fields throws IndexOutOfRangeException.
      /// </summary>
      void ParseLine(string line)
      {
        string[] toks = line.Split('\t');

        Score = Double.Parse(toks[0].TrimStart(' '), _format);
        _matchRatio = toks[1];
        var sides = _matchRatio.Split('-');
        SrcCount = Int32.Parse(sides[0]);
        TgtCount = Int32.Parse(sides[1]);
        SrcIds = ParseIds(toks[2]);
        TgtIds = ParseIds(toks[3]);
      }

      /// <summary>
      /// An empty field gives an empty array, which is an empty side. Otherwise leading spaces are
      /// trimmed and the rest is split on single spaces, so " 3 4" becomes [3,4]. A doubled space
      /// would leave an empty piece, and Int32.Parse throws on it.
      /// </summary>
      static int[] ParseIds(string idstring)
      {
        string[] strings = idstring.Length > 0 ? idstring.TrimStart(' ').Split(' ') : new string[0];
        int[] ids = new int[strings.Length];
        for (int i = 0; i < strings.Length; i++)
          ids[i] = Int32.Parse(strings[i]);
        return ids;
      }


      /// <summary>
      /// Decided from the ratio counts and not from the id arrays. ProduceOutput uses it for its
      /// reliability count.
      /// </summary>
      public bool IsOneSideEmpty
      {
        get { return SrcCount == 0 || TgtCount == 0; }
      }

      /// <summary>
      /// Joins the sentences named by each id list and builds the pair with CreateSegmentBase. The
      /// id argument is the segment number chosen by the caller, not an aligner id.
      /// </summary>
      public SegmentBase GetSegmentBase(int id, List<MatchCandidate> srcSegs, List<MatchCandidate> tgtSegs, IReadOnlyDictionary<string, string> attributes, bool cleanHeadings)
      {
        string src = _getDataMethod(SrcIds, srcSegs);
        string tgt = _getDataMethod(TgtIds, tgtSegs);

        return CreateSegmentBase(id, src, tgt, cleanHeadings, attributes, _matchRatio, _createSegMethod);
      }


      /// <summary>
      /// Ids [3,4] give entries[3].Segment + " " + entries[4].Segment. An empty id list gives "".
      /// </summary>
      static string GetData(int[] ids, List<MatchCandidate> entries)
      {
        StringBuilder data = new StringBuilder();
        if (ids.Length > 0)
        {
          data.Append(entries[ids[0]].Segment);
          for (int i = 1; i < ids.Length; i++)
            data.Append(" " + entries[ids[i]].Segment);
        }

        return data.ToString();
      }

      /// <summary>
      /// Walks the ids from the last to the first, so [4,3] gives entries[3] then entries[4]. A
      /// group listed in the order of the reversed input files is therefore rejoined in ascending
      /// order.
      /// </summary>
      static string GetDataReverse(int[] ids, List<MatchCandidate> entries)
      {
        StringBuilder data = new StringBuilder();
        if (ids.Length > 0)
        {
          int end = ids.Length - 1;
          data.Append(entries[ids[end]].Segment);
          for (int i = end - 1; i >= 0; i--)
            data.Append(" " + entries[ids[i]].Segment);
        }
        return data.ToString();
      }
    }

    /// <summary>
    /// Text is the transliterated sentence. Length is a weighted length that is written to the
    /// aligner input, not Text.Length.
    /// </summary>
    private class TransliteratedSegment
    {
      public string Text { get; private set; }
      public int Length { get; private set; }

      internal TransliteratedSegment(string text, int len)
      {
        Text = text;
        Length = len;
      }
    }

    /// <summary>
    /// The buffer is reused on every call, so one instance must not be used by two threads at once.
    /// getMatchCandidates and FaireScore each create their own instance.
    /// </summary>
    private class Transliterator
    {
      private int _max;
      private char[] _buffer;

      public Transliterator(int bufSize)
      {
        _max = bufSize;
        _buffer = new char[_max];
      }

      /// <summary>
      /// Every input character adds to both the text and the weight. A supported character adds its
      /// replacement characters and 1 per replacement, a CJK character adds one space but counts 4,
      /// and any other character adds a space and counts 1. For example, two CJK characters give "
      /// " with Length 8.
      /// </summary>
      public TransliteratedSegment GetResult(string input)
      {
        int len = 0;
        int delta = 0;
        
        for (int i = 0; i < input.Length; i++)
        {
          char c = input[i];
          if (TransliterationMap.IsSupported(c))
          {
            foreach (var x in TransliterationMap.GetReplacements(c))
            {
              _buffer[len++] = x;
              delta++;
            }
          }
          else if (TransliterationMap.IsCJK(c))
          {
            _buffer[len++] = ' ';
            delta += 4;
          }
          else
          {
            _buffer[len++] = ' ';
            delta++;
          }

          if (len > _max)
            throw new Exception("Buffer overload in transliteration map!");
        }

        return new TransliteratedSegment(new string(_buffer, 0, len), delta);
      }
    }

    /// <summary>
    /// One sentence, kept with its list position, original text and the sorted token bag that the
    /// aligner compares.
    /// </summary>
    private class MatchCandidate
    {
      /// <summary>
      /// getMatchCandidates passes entries.Count, so this equals the candidate's position in the
      /// list that the aligner ids later index.
      /// </summary>
      private readonly int _ndx;
      private List<string> _tokens;
      private TransliteratedSegment _translit;

      public string Segment { get; private set; }

      public MatchCandidate(int ndx, string segment, TransliteratedSegment translit)
      {
        _ndx = ndx;
        Segment = segment;
        _translit = translit;
        LoadTokens();
      }

      /// <summary>
      /// LoadTokens adds an empty token when it finds nothing, so the list has at least one entry
      /// after construction.
      /// </summary>
      public bool HasTokens
      {
        get { return _tokens.Count > 0; }
      }

      /// <summary>
      /// Produces the six-digit index, a tab, the weighted length, three tabs and the space-joined
      /// tokens. Index 7, Length 23 and tokens "abcq" and "fila" give "000007\t23\t\t\tabcq fila".
      /// D6 pads to at least six digits and does not truncate longer numbers.
      /// </summary>
      public string GetSfialInput()
      {
        var sb = new StringBuilder();

        if (HasTokens)
        {
          sb.Append(_tokens[0]);
          for (int i = 1; i < _tokens.Count; i++)
            sb.Append(" " + _tokens[i]);
        }

        string input = String.Format("{0:D6}\t{1}\t\t\t{2}", _ndx, _translit.Length, sb.ToString());
        return input;
      }

      /// <summary>
      /// Lower-case words under four letters that are still kept as tokens. Because the
      /// alternatives share one group, the ^ and $ anchors apply to each of them and only whole
      /// words match.
      /// </summary>
      static string univAbbrevPattern = @"^(com|org|btu|v|fr|uk|exe|doc|txt" + //internet suffixes, office documents
                                               @"|khz|kpa|kv|kwh|mhz|ml|m|h|etc|ex" + //misc
                                               @"|gal|hz|ghz" +
                                               @"|psi" + //science
                                               @"|dpi" + //desktop publishing
                                               @"|esc|tab|alt" + //keyboard
                                               @"|km|kg|lb|lbs|mm|min|max|ohm|oz" + //metric
                                               @"|del" + //greek
                                               @"|ph" +
                                               @"|ii|iii|iv|vi|vii|ix|x|xi|xii|xiv|xv|xvi|xix|xx" + //roman numerals
                                               @"|ca|qc" + //states, provinces
                                               @"|pdf)$"; //Portable Document Format

      static Regex _univAbbrevRx = new Regex(univAbbrevPattern);
      /// <summary>
      /// Called only for words under four letters, so in practice it matches acronyms of one to
      /// three capitals such as "USA".
      /// </summary>
      static Regex _shortUCaseRx = new Regex(@"^\p{Lu}{1,4}$");
      static Regex _allAlphaRx = new Regex(@"^\p{L}+$");
      static Regex _allUnderscoreRx = new Regex("^_+$");
      static Regex _hasUnderscoreRx = new Regex("_+");
      static Regex _hasNumsRx = new Regex(@"\p{N}+");

      /// <summary>
      /// Splits on single non-word characters, and the capturing group keeps those characters as
      /// pieces. Whitespace pieces are then skipped. Short words are kept only as acronyms or
      /// listed abbreviations, padded with 'q' ("km" becomes "kmqq", "USA" becomes "usaq"). Longer
      /// words are phoneticized and cut or padded to four characters ("through" becomes "trough",
      /// then "trou"). Digit pieces are kept whole, underscores are normalized, © becomes "copy"
      /// and ® becomes "regd", and other pieces stay as they are.
      /// </summary>
      void LoadTokens()
      {
        string[] strings = Regex.Split(_translit.Text, @"(\W)");
        _tokens = new List<string>(strings.Length);
        foreach (string str in strings)
        {
          if (str.Length > 0 && !Char.IsWhiteSpace(str[0]))
          {
            string lower = str.ToLower();
            if (_allAlphaRx.IsMatch(str))
            {
              if (str.Length < 4)
              {
                if (_shortUCaseRx.IsMatch(str) || _univAbbrevRx.IsMatch(lower))
                  _tokens.Add(lower.PadRight(4, 'q'));
              }
              else
              {
                // Phoneticizing before cutting to four letters lets spelling variants such as
                // "coffee" and "cofee" both become "kofe".
                string translit = Phoneticizer.Phoneticize(lower);
                _tokens.Add(translit.Substring(0, translit.Length > 4 ? 4 : translit.Length).PadRight(4, 'q'));
              }
            }
            else if (_hasNumsRx.IsMatch(lower))
            {
              // Numbers are kept whole so that equal figures on both sides match exactly. Only
              // pieces longer than 255 characters are split into chunks.
              foreach (string seg in SplitOnSize(lower, 255))
                _tokens.Add(seg);
            }
            else if (_allUnderscoreRx.IsMatch(lower))
            {
              _tokens.Add("____");
            }
            else if (_hasUnderscoreRx.IsMatch(lower))
            {
              // Runs of underscores collapse to one, so "a___b" becomes "a_b".
              foreach (string seg in SplitOnSize(_hasUnderscoreRx.Replace(lower, "_"), 255))
                _tokens.Add(seg);
            }
            else if (str[0] == '\x00A9')
            {
              _tokens.Add("copy");
            }
            else if (str[0] == '\x00AE')
            {
              _tokens.Add("regd");
            }
            else
            {
              _tokens.Add(str);
            }
          }
        }

        // Ordinal sorting makes the token line independent of word order, so reordered
        // translations still compare as the same bag.
        _tokens.Sort(StringComparer.Ordinal);
        // Keeps at least one token, so an all-punctuation sentence still gets an aligner line with
        // an empty token field.
        if (_tokens.Count == 0)
          _tokens.Add("");
      }

      /// <summary>
      /// Cuts the text into fixed-size pieces with a shorter last piece: "abcdefg" with size 3
      /// gives "abc", "def", "g". An empty string gives an empty array.
      /// </summary>
      static string[] SplitOnSize(string data, int size)
      {
        List<string> segs = new List<string>();
        for (int i = 0; i < data.Length; i += size)
        {
          if (i + size > data.Length)
            segs.Add(data.Substring(i));
          else
            segs.Add(data.Substring(i, size));
        }
        return segs.ToArray();
      }
    }

    /// <summary>
    /// Rewrites a lower-case word into a rough phonetic spelling and collapses runs of the same letter.
    /// </summary>
    private static class Phoneticizer
    {
      static Regex _rxHardC = new Regex("c([aou])");
      static Regex _rxSoftC = new Regex("c([ei])");
      static Regex _rxSoftS = new Regex("([aeiou])s([aeiou])");
      static Regex _rxTio = new Regex("t(io|ien)");
      static Regex _rxGhG = new Regex("gh([aou])");
      static Regex _rxPhF = new Regex("ph");
      static Regex _rxThT = new Regex("th");
      static Regex _rxCkK = new Regex("ck");
      static Regex _rxQuK = new Regex("qu");
      static Regex _rxQK = new Regex("q");
      static Regex _rxYI = new Regex("y");
      static Regex _rxWV = new Regex("w");
      static Regex _dblRx = new Regex(@"(\p{L})\1+");

      /// <summary>
      /// The rules run in a fixed order. The c rules run before "ck", so in "quick" the c is left
      /// alone until "ck"→"k" and "qu"→"k" give "kik". The t-sound rule runs before the
      /// s-between-vowels rule, so "nation" becomes "nasion" and then "nazion". The doubled-letter
      /// collapse comes last, so "coffee" becomes "koffee" and then "kofe".
      /// </summary>
      public static string Phoneticize(string text)
      {
        text = _rxHardC.Replace(text, "k$1");
        text = _rxSoftC.Replace(text, "s$1");
        text = _rxTio.Replace(text, "s$1");
        text = _rxSoftS.Replace(text, "$1z$2");
        text = _rxGhG.Replace(text, "g$1");

        text = _rxPhF.Replace(text, "f");
        text = _rxThT.Replace(text, "t");
        text = _rxCkK.Replace(text, "k");
        text = _rxQuK.Replace(text, "k");
        text = _rxQK.Replace(text, "k");
        text = _rxYI.Replace(text, "i");
        text = _rxWV.Replace(text, "v");

        text = _dblRx.Replace(text, "$1");
        return text;
      }
    }

    #endregion

    /// <summary>
    /// en-US culture used to parse aligner scores and to format the -c factor, so the decimal
    /// separator is always '.'.
    /// </summary>
    private static CultureInfo _format = new CultureInfo("en-US");
    /// <summary>
    /// Folder name obtained in the constructor. Run creates the folder and Cleanup deletes it
    /// together with the aligner files.
    /// </summary>
    private string _wrkDir;
    private string _srcName;
    private string _tgtName;
    /// <summary>
    /// Aligner input written by getMatchCandidates. FixBadAlignment reverses this file in place.
    /// </summary>
    private string _srcRobsfialPath;
    private string _tgtRobsfialPath;
    /// <summary>
    /// Aligner output that ProduceOutput and FixBadAlignment read line by line.
    /// </summary>
    private string _sfialOutPath;
    /// <summary>
    /// Indexed by the source ids in the aligner output, so its order must match the order of the
    /// lines in _srcRobsfialPath.
    /// </summary>
    private List<MatchCandidate> _srcEntries;
    private List<MatchCandidate> _tgtEntries;
    private SegmentationRules _segRules;
    private IReadOnlyDictionary<string, string> _attributes;
    /// <summary>
    /// Base added to every segment number. The file-name segment takes this number, and the other
    /// segments continue from it.
    /// </summary>
    private int _start;

    private Tools _tools;
    private List<SegmentBase> _segs;
    /// <summary>
    /// Rounded mean score of the accepted segments, written as the "globalscore" metadata.
    /// </summary>
    private double _scoreGlobal;
    /// <summary>
    /// Formats the score attribute and the datesrc and datetgt metadata independently of the thread
    /// culture.
    /// </summary>
    private static CultureInfo _enCulture = new CultureInfo("en");

    // for heading cleanup
    private static Regex _listHeadRx = new Regex(@"^\s*\(?([MCDXVI]+|[mcdxvi]+|\p{Nd}+|\p{L})(\)|\.)\s+");
    /// <summary>
    /// Removes a leading number followed by a space, unless a digit follows that space. "12 Apples"
    /// becomes "Apples", while "12 3" is kept.
    /// </summary>
    private static Regex _smallNumHeadRx = new Regex(@"^\s*\p{Nd}+\s+(?!\p{N})");
    /// <summary>
    /// Removes dotted numbering, so "1.2.3 Title" and "1.2. Title" both become "Title".
    /// </summary>
    private static Regex _numberSeqHeadRx = new Regex(@"^\s*\p{Nd}+(\.\p{Nd}+)+\.?\s+");
    /// <summary>
    /// Removes a leading run of non-word characters followed by whitespace, such as "• " or "-- ".
    /// </summary>
    private static Regex _bulletHeadRx = new Regex(@"^\s*\W+\s+");
    private static readonly Regex _allAlphaRx = new Regex(@"^\p{L}+$");
    private static readonly Regex _allUnderscoreRx = new Regex("^_+$");
    /// <summary>
    /// Matches any digit anywhere in a token, so FaireScore keeps every token that contains a digit
    /// whole.
    /// </summary>
    private static readonly Regex _chiffre = new Regex(@"\d{1,10}");

    public IAlignmentData FileData { get; set; }
    public IAlignmentOptions Options { get; private set; }

    /// <summary>
    /// Raised for each segment a filter rejects, with the event's Alignment set to this job's
    /// FileData.
    /// </summary>
    public event EventHandler<RejectedSegmentEventArgs> RejectedSegment;

    void OnRejectedSegment(RejectedSegmentEventArgs e)
    {
      if (RejectedSegment != null)
      {
        e.Alignment = FileData;
        RejectedSegment(this, e);
      }
    }

    /// <summary>
    /// Passed to robsfial as -c. It is 0.4 by default and 0.9 for PDF input or the reversed retry.
    /// For sfial2, the only thing that matters is whether it equals 0.9.
    /// </summary>
    private float _sfiFactor = 0.4f;

    /// <summary>
    /// The document-properties handler depends on the output format. XmlBitext adds names, titles,
    /// dates and properties, Tmx adds only the prefixed properties, and other formats add nothing.
    /// </summary>
    public Job(IAlignmentData fileData, IAlignmentOptions options, SegmentationRules rules, Tools tools, IReadOnlyDictionary<string, string> attributes)
    {
      _segRules = rules;
      _tools = tools;
      if (options.OutputFormat == OutputFormat.XmlBitext)
        _tools.HandleDocPropsMethod = AddFilePropsToXmlBitextMeta;
      else if (options.OutputFormat == OutputFormat.Tmx)
        _tools.HandleDocPropsMethod = AddFilePropsToBitextMeta;
      else
        _tools.HandleDocPropsMethod = (d) => { };
      _attributes = attributes;
      Options = options;
      _wrkDir = Dorvevex.IO.Directory.CreateWorkingFolder();
      string srcExt = Path.GetExtension(fileData.SourcePath);
      string tgtExt = Path.GetExtension(fileData.TargetPath);
      // The comparison is ordinal, so only a lower-case ".pdf" extension raises the factor.
      if (srcExt == ".pdf" || tgtExt == ".pdf")
        _sfiFactor = 0.9f;

      FileData = fileData;
      _srcName = FileData.SourceName;
      _tgtName = FileData.TargetName;
      _srcRobsfialPath = Path.Combine(_wrkDir, "sfial.src.txt");
      _tgtRobsfialPath = Path.Combine(_wrkDir, "sfial.tgt.txt");
      _sfialOutPath = Path.Combine(_wrkDir, "sfial.out.txt");
    }

    /// <summary>
    /// Affects only the forward check in ProduceOutput. The reversed retry in FixBadAlignment
    /// always applies its check.
    /// </summary>
    public bool IgnoreReliabilityException { get; set; }

    /// <summary>
    /// When true, a BadAlignmentException from the forward pass is rethrown instead of triggering
    /// the reversed retry.
    /// </summary>
    public bool DisableReliabilityFix { get; set; }

    /// <summary>
    /// When not null, the in-process SfialAdapt aligner is used. When null, the robsfial executable
    /// at AlignmentEngine.SfialPath is used.
    /// </summary>
    public SfialConfig Sfial2Config { get; set; }

    public string SrcLang
    {
      get { return FileData.SourceLang.Generic.CultureName; }
    }

    public string TgtLang
    {
      get { return FileData.TargetLang.Generic.CultureName; }
    }

    /// <summary>
    /// Number of accepted pairs. It does not count the file-name segment.
    /// </summary>
    public int TotalSegments { get; private set; }

    /// <summary>
    /// Builds a pair whose texts are the two formatted file names, numbered segCount, and then lets
    /// the Tools delegate restyle it.
    /// </summary>
    private static SegmentBase GetFirstSegment(string srcPath, string tgtPath, int segCount, Tools tools)
    {
      string srcName = tools.FormatFileNameMethod(srcPath);
      string tgtName = tools.FormatFileNameMethod(tgtPath);
      var segment = new SegmentBase(segCount, srcName, tgtName);
      tools.FormatFirstSegmentMethod(segment);
      return segment;
    }

    /// <summary>
    /// The finally block deletes the working folder whether or not alignment succeeds, so the
    /// aligner files never outlive Run. CreateDirectory does nothing if the folder already exists.
    /// </summary>
    public int Run()
    {
      System.IO.Directory.CreateDirectory(_wrkDir);
      try
      {
        if (Options.BreakOptions == BreakOptions.LineBreakBySingleton)
        {
          return RunLineByLine();
        }
        return RunSequencial();
      }
      finally
      {
        Cleanup();
      }
    }

    /// <summary>
    /// Pairs line n of the source text with line n of the target text without calling the aligner,
    /// and gives each pair the ratio "1-1". Every pair is still scored, filtered and counted as in
    /// the aligned path.
    /// </summary>
    public int RunLineByLine()
    {
      Func<int, double, FormattedText, FormattedText, SegmentAttributeCollection, SegmentBase> createSegMethod;
      if (Options.OutputFormat == OutputFormat.Tmx)
        createSegMethod = CreateTmxSegment;
      else
        createSegMethod = CreateSegment;

      Filter filter = _tools.GetFilterMethod();
      filter.RejectedSegment += (o, e) => this.OnRejectedSegment(e);

      List<SegmentBase> segs = new List<SegmentBase>();
      double scoreSum = 0.0;
      int scored = 0;

      // The number is segs.Count + _start, so rejected pairs use no number. After a file-name
      // segment at _start, the first accepted pair gets _start + 1.
      void alignSegments(string srcData, string tgtData, string matchRatio)
      {
        SegmentBase seg = CreateSegmentBase(segs.Count + _start, srcData, tgtData, Options.RemoveBullets, _attributes, matchRatio, createSegMethod);
        if (filter.Accept(seg))
        {
          segs.Add(seg);
          scoreSum +=seg.Score;
          scored++;
        }
      }

      if (Options.InsertFileNameAsFirstSegment)
      {
        segs.Add(GetFirstSegment(FileData.SourcePath, FileData.TargetPath, _start, _tools));
      }

      try
      {
        // Opening each stream also stores that file's properties and last write time on FileData,
        // which the metadata handlers read later.
        Stream srcStream()
        {
          var getStreamResult = GetFileResourceStream(FileData.Alignment.SrcFile, FileData.SourceLang);
          FileData.SourceProperties = getStreamResult.Properties;
          FileData.SrcLastWrite = getStreamResult.LastWriteTime;
          return getStreamResult.Stream;
        }

        Stream tgtStream()
        {
          var getStreamResult = GetFileResourceStream(FileData.Alignment.TgtFile, FileData.TargetLang);
          FileData.TargetProperties = getStreamResult.Properties;
          FileData.TgtLastWrite = getStreamResult.LastWriteTime;
          return getStreamResult.Stream;
        }

        using (var srcIn = new StreamReader(srcStream()))
        using (var tgtIn = new StreamReader(tgtStream()))
        {
          // Stops as soon as either side runs out, so extra lines are handled only by the loops
          // below.
          while (srcIn.Peek() != -1 && tgtIn.Peek() != -1)
          {
            string src = srcIn.ReadLine();
            string tgt = tgtIn.ReadLine();
            alignSegments(src, tgt, "1-1");
          }

          // Unpaired trailing lines are kept, with ratios "1-0" and "0-1", only when the
          // OneSideEmpty filter option has its default value. Otherwise they are dropped.
          if (Options.FilterOptions.OneSideEmpty == default)
          {
            while (srcIn.Peek() != -1)
            {
              string src = srcIn.ReadLine();
              alignSegments(src, "", "1-0");
            }
            while (tgtIn.Peek() != -1)
            {
              string tgt = tgtIn.ReadLine();
              alignSegments("", tgt, "0-1");
            }
          }
        }

        // Thrown when every pair was rejected or no lines were read.
        if (scored == 0)
          throw new EmptyAlignmentException();

        // Math.Round uses rounding to even by default, so a mean of 82.5 becomes 82.
        var scoreGlobal = Math.Round(scoreSum / scored);
        var totalSegs = scored;

        (_segs, _scoreGlobal, TotalSegments) = (segs, scoreGlobal, totalSegs);
      }
      catch (AlignmentException e)
      {
        if (e is InputFileException inputException)
        {
          // The failing file is told by its path: FileData may build new resources on each access.
          if (inputException.File.Path == FileData.SourcePath)
            throw new AlignmentInputException(inputException, null, FileData);
          else
            throw new AlignmentInputException(null, inputException, FileData);
        }
        else
        {
          throw new AlignmentJobException(FileData, e);
        }
      }
      
      // Runs outside the try, so writer failures are wrapped by WriteToBitext and not by the
      // input-error mapping above.
      WriteToBitext();
      return TotalSegments;
    }

    /// <summary>
    /// Extracts and tokenizes both files, runs the aligner, and reads its output. A
    /// BadAlignmentException, found as the inner exception of AlignmentJobException, triggers the
    /// reversed retry unless DisableReliabilityFix is set.
    /// </summary>
    private int RunSequencial()
    {
      ProduceEntries();
      RunCoreProcess();
      try
      {
        ProduceOutput();
      }
      catch (AlignmentJobException ex)
      {
        if (ex.InnerException is BadAlignmentException && !DisableReliabilityFix)
          FixBadAlignment();
        else
          throw;
      }
      
      WriteToBitext();
      return TotalSegments;
    }

    /// <summary>
    /// Extracts both sides in parallel, and each task writes only its own list and error variable.
    /// Errors are caught inside the tasks so that both sides are reported together in one
    /// AlignmentInputException.
    /// </summary>
    public void ProduceEntries()
    {
      Exception srcErr = null;
      Exception tgtErr = null;

      var srcTask = Task.Run(() =>
      {
        try
        {
          _srcEntries = getMatchCandidates(() =>
          {
            var getStreamResult = GetFileResourceStream(FileData.Alignment.SrcFile, FileData.SourceLang);
            FileData.SourceProperties = getStreamResult.Properties;
            FileData.SrcLastWrite = getStreamResult.LastWriteTime;
            return getStreamResult.Stream;
          }, _srcRobsfialPath, _segRules.Src);
          // Thrown when extraction gave no sentence that passed the filters in getMatchCandidates.
          if (_srcEntries.Count == 0)
            throw new NoContentException(FileData.Alignment.SrcFile);
        }
        catch (Exception ex)
        {
          // This seems to be how we can tell internally if we have an unsupported format.
          if ((ex is ContentAccessException && ex.Message == "err=no filter available for this file type"))
          {
            srcErr = new UnsupportedFileFormatException(FileData.Alignment.SrcFile);
          }
          else
            srcErr = ex;
        }
      });

      var tgtTask = Task.Run(() =>
      {
        try
        {
          _tgtEntries = getMatchCandidates(() =>
          {
            var getStreamResult = GetFileResourceStream(FileData.Alignment.TgtFile, FileData.TargetLang);
            FileData.TargetProperties = getStreamResult.Properties;
            FileData.TgtLastWrite = getStreamResult.LastWriteTime;
            return getStreamResult.Stream;
          }, _tgtRobsfialPath, _segRules.Tgt);
          if (_tgtEntries.Count == 0)
            throw new NoContentException(FileData.Alignment.TgtFile);
        }
        catch (Exception ex)
        {
          // This seems to be how we can tell internally if we have an unsupported format.
          if ((ex is ContentAccessException && ex.Message == "err=no filter available for this file type"))
          {
            tgtErr = new UnsupportedFileFormatException(FileData.Alignment.TgtFile);
          }
          else
            tgtErr = ex;
        }
      });

      // The fields and error variables are read only after both tasks have finished.
      Task.WaitAll(srcTask, tgtTask);

      if (tgtErr != null || srcErr != null)
        throw new AlignmentInputException(srcErr, tgtErr, FileData);      
    }

    /// <summary>
    /// SfialAdapt receives the generic language names and a flag that is true only when the factor
    /// is 0.9f. Robsfial receives the factor itself. Engine failures come back wrapped in
    /// AlignmentJobException.
    /// </summary>
    public void RunCoreProcess()
    {
      try
      {
        if (Sfial2Config != null)
        {
          CallSfial2(Sfial2Config, SrcLang, TgtLang, _srcRobsfialPath, _tgtRobsfialPath, _sfialOutPath, FileData.BitextPath, _sfiFactor == 0.9f);
        }
        else
        {
          CallRobsfial(_sfiFactor, _srcRobsfialPath, _tgtRobsfialPath, _sfialOutPath);
        }
      }
      catch (SfialException e)
      {
        throw new AlignmentJobException(FileData, e);
      }
    }

    /// <summary>
    /// Reads the aligner output in order and builds and filters a pair for each line. The fields
    /// are assigned only when the whole pass succeeds, so a failure leaves earlier results
    /// untouched.
    /// </summary>
    public void ProduceOutput()
    {
      (List<SegmentBase> segs, double scoreGlobal, int totalSegs) GatherSegments()
      {
        double scoreTotal = 0.0;
        int scored = 0;
        bool isTmx = (Options.OutputFormat == OutputFormat.Tmx);

        var segs = new List<SegmentBase>();

        Filter filter = _tools.GetFilterMethod();
        filter.RejectedSegment += (o, e) => this.OnRejectedSegment(e);

        void AddBtSeg(AlignmentMap xmapEntry)
        {
          SegmentBase seg = xmapEntry.GetSegmentBase(segs.Count + _start, _srcEntries, _tgtEntries, _attributes, Options.RemoveBullets);
          if (filter.Accept(seg))
          {
            segs.Add(seg);
            scoreTotal += seg.Score;
            scored++;
          }
        }

        using (StreamReader sr = new StreamReader(_sfialOutPath))
        {
          if (Options.InsertFileNameAsFirstSegment)
          {
            segs.Add(GetFirstSegment(FileData.SourcePath, FileData.TargetPath, _start, _tools));
          }

          // Counts pairs with an empty side among the first 20 output lines, whether or not the
          // filter accepts them.
          int oneOneOneZero = 0;
          for (int i = 0; i < 20 && sr.Peek() != -1; i++)
          {
            var xmap = AlignmentMap.FromSfialOutput(sr.ReadLine(), isTmx, false);
            if (xmap.IsOneSideEmpty)
              oneOneOneZero++;
            AddBtSeg(xmap);
          }
          // Ten or more one-sided pairs in the first 20 lines, for example ten "1-0" lines, mark
          // the alignment as unreliable.
          if (!IgnoreReliabilityException && oneOneOneZero > 9)
            throw new BadAlignmentException();

          while (sr.Peek() != -1)
          {
            string line = sr.ReadLine();
            var xmap = AlignmentMap.FromSfialOutput(line, isTmx, false);
            AddBtSeg(xmap);
          }
        }

        if (scored == 0)
          throw new EmptyAlignmentException();

        return (segs, Math.Round(scoreTotal / scored), scored);
      }

      try
      {
        (_segs, _scoreGlobal, TotalSegments) = GatherSegments();
      }
      catch (AlignmentException e)
      {
        throw new AlignmentJobException(FileData, e);
      }
    }

    /// <summary>
    /// Reverses both aligner inputs, raises the factor to 0.9, aligns again, and reads the output
    /// as AlignmentMaps before building any segment. The list is then walked from its end, so
    /// segment numbers follow accepted order.
    /// </summary>
    public void FixBadAlignment()
    {
      // Each task rewrites one file in place. A failure surfaces from WaitAll as an
      // AggregateException.
      var srcTask = Task.Run(() => ReverseRobsfialInput(_srcRobsfialPath));
      var tgtTask = Task.Run(() => ReverseRobsfialInput(_tgtRobsfialPath));

      Task.WaitAll(srcTask, tgtTask);

      (List<SegmentBase> segs, double scoreGlobal, int totalSegs) GatherSegmentsReverse()
      {
        double scoreTotal = 0.0;
        int scored = 0;
        // Offsets the look-ahead limit when a file-name segment already occupies the first slot.
        int firstSegment = Options.InsertFileNameAsFirstSegment ? 1 : 0;
        bool isTmx = (Options.OutputFormat == OutputFormat.Tmx);

        var segList = new List<AlignmentMap>();

        Filter filter = _tools.GetFilterMethod();
        filter.RejectedSegment += (o, e) => this.OnRejectedSegment(e);

        using (StreamReader sr = new StreamReader(_sfialOutPath))
        {
          while (sr.Peek() != -1)
          {
            var xmap = AlignmentMap.FromSfialOutput(sr.ReadLine(), isTmx, true);
            // Segments are built and numbered only after the list is reversed, in accepted order.
            segList.Add(xmap);
          }
        }

        // Reversing the collected pairs restores document order before filtering and scoring.
        var segEnumerator = segList.Reverse<AlignmentMap>().GetEnumerator();

        var segs = new List<SegmentBase>(segList.Count + firstSegment);

        void AddSegment(SegmentBase seg)
        {
          if (filter.Accept(seg))
          {
            segs.Add(seg);
            scoreTotal += seg.Score;
            scored++;
          }
        }

        if (Options.InsertFileNameAsFirstSegment)
        {
          segs.Add(GetFirstSegment(FileData.SourcePath, FileData.TargetPath, _start, _tools));
        }

        int oneOneOneZero = 0;

        const int lookAhead = 20;
        const int maxErrCount = 9;
        // The loop runs while the accepted count is at most the limit, so it examines 21 accepted
        // pairs plus any rejected ones. With a file-name segment, the limit of 21 still leaves
        // room for 21 pairs.
        int limit = lookAhead + firstSegment;
        while (segs.Count <= limit && segEnumerator.MoveNext())
        {
          SegmentBase x = segEnumerator.Current.GetSegmentBase(segs.Count + _start, _srcEntries, _tgtEntries, _attributes, Options.RemoveBullets);
          // Unlike ProduceOutput, this checks the built texts after heading cleanup instead of the
          // ratio counts.
          if (x.SrcText.Length == 0 || x.TgtText.Length == 0)
            oneOneOneZero++;
          AddSegment(x);
        }

        // There is no IgnoreReliabilityException check here, so a second unreliable pass always
        // fails.
        if (oneOneOneZero > maxErrCount)
          throw new BadAlignmentException();

        while (segEnumerator.MoveNext())
          AddSegment(segEnumerator.Current.GetSegmentBase(segs.Count + _start, _srcEntries, _tgtEntries, _attributes, Options.RemoveBullets));

        if (scored == 0)
          throw new EmptyAlignmentException();

        return (segs, Math.Round(scoreTotal / scored), scored);
      }

      // Must be set before RunCoreProcess, which passes it to robsfial or turns it into the sfial2
      // flag.
      _sfiFactor = 0.9f;
      try
      {
        RunCoreProcess();
        (_segs, _scoreGlobal, TotalSegments) = GatherSegmentsReverse();
      }
      catch (AlignmentException e)
      {
        Trace.WriteLine("\terror on second try. (" + e.Message + ") throwing...");
        throw new AlignmentJobException(FileData, e);
      }
    }

    /// <summary>
    /// Wraps any failure while writing, including failures from the writer delegates, in
    /// AlignmentJobException.
    /// </summary>
    public void WriteToBitext()
    {
      try
      {
        writeBitext();
      }
      catch (Exception ex)
      {
        throw new AlignmentJobException(FileData, ex);
      }
    }

    #region private methods

    /// <summary>
    /// Returns the extracted text stream of a path resource or a data resource, together with its
    /// properties and last write time. Empty or whitespace-only content is closed and rejected with
    /// NoContentException.
    /// </summary>
    private (Stream Stream, Dictionary<string, string> Properties, DateTime LastWriteTime) GetFileResourceStream(IFileResource file, Dorvevex.Globalization.Language lang)
    {
      Stream content;
      Dictionary<string, string> props = null;
      DateTime lastWrite;

      // Right-to-left PDF text is extracted with an explicit encoding. Any extension starting with
      // ".XLS", such as ".XLSX", opens data only. The properties come back through the captured
      // props variable.
      Stream GetContentStream(string path)
      {
        string ext = Path.GetExtension(path).ToUpperInvariant();
        bool useExplicitEncoding = lang.IsRightToLeft && ext == ".PDF";
        bool openDataOnly = ext.StartsWith(".XLS");
        return Dorvevex.IO.Deformatage.Deformateur.ExtractToStream(
          path, out props, Options.ExtractPptNotes, Options.PreserveTextFormat, Options.ReadUnencodedHtmlAsUtf8, useExplicitEncoding, openDataOnly);
      }

      // Reads one byte at a time and tests each byte as a character, then rewinds to position 0 in
      // both outcomes. The stream must therefore be seekable.
      bool IsWhitespace(Stream s)
      {
        byte[] b = new byte[1];
        while (s.Read(b, 0, 1) == 1)
        {
          if (!Char.IsWhiteSpace((char)b[0]))
          {
            s.Position = 0;
            return false;
          }
        }
        s.Position = 0;
        return true;
      }

      if (file.Path != null)
      {
        lastWrite = File.GetLastWriteTime(file.Path);
        content = GetContentStream(file.Path);
      }
      else if (file.Url != null)
      {
        throw new NotImplementedException("urls are not yet implemented");
      }
      else if (file.Data != null)
      {
        // DateTime.MinValue is treated as no time given, and the current time is used instead.
        if (file.LastWriteTime == DateTime.MinValue)
          lastWrite = DateTime.Now;
        else
          lastWrite = file.LastWriteTime;
        //.PDF only gets extracted properly as a file path--(no data/pdfIndex overload)
        string dataDir = Dorvevex.IO.Directory.CreateWorkingFolder();
        // The data is written under the resource's own file name so that extraction can choose a
        // filter by its extension. The folder is deleted after extraction, and the returned stream
        // is used after that.
        string dataFile = Path.Combine(dataDir, Path.GetFileName(file.Name));
        File.WriteAllBytes(dataFile, file.Data);
        content = GetContentStream(dataFile);
        File.Delete(dataFile);
        System.IO.Directory.Delete(dataDir, true);
      }
      else  //This is a required parameter for all jobs. (data OR path)
      {
        throw new FileResourceException(file);
      }

      if (content.Length == 0 || IsWhitespace(content))
      {
        content.Close();
        throw new NoContentException(file);
      }

      return (content, props, lastWrite);
    }

    /// <summary>
    /// Runs the aligner in the same process, with the configured switches followed by the three
    /// paths as separate arguments so spaces in paths survive. Its console output is captured in
    /// memory. An error is read from sfial.Exception and not thrown by Run.
    /// </summary>
    private static void CallSfial2(SfialConfig config, string src, string tgt, string srcPath, string tgtPath, string outPath, string bitextPath, bool gcwFix)
    {
      string args = config.ToCommandParams(src, tgt, gcwFix).Trim();
      var argsArr = args.Split(' ').Concat(new[] { srcPath, tgtPath, outPath }).ToArray();

      using (MemoryStream stdOutData = new MemoryStream())
      {
        using (StreamWriter consoleWriter = new StreamWriter(stdOutData) { AutoFlush = true })
        {
          SFIadaptation2.SfialAdapt sfial = new SFIadaptation2.SfialAdapt(consoleWriter);
          SFIadaptation2.SfialAdapt.Run(sfial, argsArr);

          // Rewinds so the captured console output can be read from the start if KeepFiles asks
          // for it.
          stdOutData.Position = 0;

          if (config.KeepFiles)
          {
            // The debug folder sits next to the bitext with the extension "sfial", so "out/a.tmx"
            // gives "out/a.sfial".
            string debugDir = Path.ChangeExtension(bitextPath, "sfial");
            System.IO.Directory.CreateDirectory(debugDir);
            File.WriteAllText(Path.Combine(debugDir, "output.txt"), new StreamReader(stdOutData).ReadToEnd());
            File.Copy(srcPath, Path.Combine(debugDir, Path.GetFileName(srcPath)), true);
            File.Copy(tgtPath, Path.Combine(debugDir, Path.GetFileName(tgtPath)), true);
            if (sfial.Exception == null)
            {
              File.Copy(outPath, Path.Combine(debugDir, Path.GetFileName(outPath)), true);
            }
          }

          if (sfial.Exception != null)
          {
            Trace.WriteLine(sfial.Exception);
            throw new SfialException(sfial.Exception);
          }
        }
      }
    }

    /// <summary>
    /// Runs the sfial2 executable with the configured switches and the quoted paths. It collects
    /// standard output for the trace and turns a nonzero exit code into SfialException.
    /// </summary>
    private static void CallSfial2Exe(SfialConfig config, string src, string tgt, string srcPath, string tgtPath, string outPath, bool gcwFix)
    {
      string args = config.ToCommandParams(src, tgt, gcwFix) + "\"" + srcPath + "\" \"" + tgtPath + "\" \"" + outPath + "\"";

      StringBuilder outputData = new StringBuilder(4096);
      int rc = 0;
      using (Process p = new Process())
      {
        p.StartInfo = new ProcessStartInfo(AlignmentEngine.Sfial2Path, args) { CreateNoWindow = true, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        p.OutputDataReceived += (o, e) => { if (e.Data != null) outputData.AppendLine("\t" + e.Data); };
        p.Start();

        p.BeginOutputReadLine();
        p.BeginErrorReadLine();
        p.WaitForExit();
        Trace.WriteLine("SFIAL2 EXIT CODE IS " + p.ExitCode.ToString());
        rc = p.ExitCode;
      }
      if (outputData.Length > 0)
      {
        Trace.WriteLine("START OF SFIAL2 STD OUTPUT");
        Trace.Write(outputData.ToString());
        Trace.WriteLine("END OF SFIAL2 STD OUTPUT");
      }
      if (rc != 0)
        throw new SfialException(new ExitCodeException(rc));
    }

    /// <summary>
    /// Runs robsfial as "-v -c0.4 -w40" followed by the quoted source, target and output paths. The
    /// factor is formatted with en-US, so it reads "0.4" and not "0,4". Standard error is
    /// collected, and a nonzero exit code becomes SfialException.
    /// </summary>
    private static void CallRobsfial(float c, string srcPath, string tgtPath, string outpath)
    {
      string robsfialArgs = "-v -c" + c.ToString(_format) + " -w40 \"" + srcPath + "\" \"" + tgtPath + "\" \"" + outpath + "\"";
      string error = null;
      int rc = 0;
      StringBuilder errorData = new StringBuilder(4096);

      using (Process p = new Process())
      {
        p.StartInfo = new ProcessStartInfo(AlignmentEngine.SfialPath, robsfialArgs) { CreateNoWindow = true, UseShellExecute = false, RedirectStandardError = true };
        p.ErrorDataReceived += (o, e) => { if (e.Data != null) errorData.AppendLine(e.Data); };
        p.Start();

        p.BeginErrorReadLine();

        p.WaitForExit();
        Trace.WriteLine("ROBSFIAL EXIT CODE IS " + p.ExitCode.ToString());
        rc = p.ExitCode;
      }
      if (errorData.Length > 0)
      {
        error = errorData.ToString();
      }
      else
      {
        Trace.WriteLine("WARNING: sfial process produced no readable output.");
      }
      if (rc != 0)
        throw new SfialException(new ExitCodeException(rc));
    }

    /// <summary>
    /// Adds the file names or paths, depending on WritePathsInBitextMeta, then the titles and last
    /// write times, then the prefixed properties. Every key goes in with Add, so a key already
    /// present in the metadata throws ArgumentException.
    /// </summary>
    private void AddFilePropsToXmlBitextMeta(Dictionary<string, string> meta)
    {
      if (Options.WritePathsInBitextMeta)
      {
        meta.Add("namesrc", FileData.SourcePath);
        meta.Add("nametgt", FileData.TargetPath);
      }
      else
      {
        meta.Add("namesrc", FileData.SourceName);
        meta.Add("nametgt", FileData.TargetName);
      }

      IReadOnlyDictionary<string, string> srcProps = FileData.SourceProperties;
      IReadOnlyDictionary<string, string> tgtProps = FileData.TargetProperties;
      meta.Add("titlesrc", GetDocumentTitle(srcProps));
      meta.Add("titletgt", GetDocumentTitle(tgtProps));
      meta.Add("datesrc", (File.GetLastWriteTime(FileData.SourcePath)).ToString(_enCulture));
      meta.Add("datetgt", (File.GetLastWriteTime(FileData.TargetPath)).ToString(_enCulture));
      AddFilePropsToBitextMeta(meta);
    }

    /// <summary>
    /// The "srcProp-" and "tgtProp-" prefixes keep a property present in both files from clashing.
    /// The dictionaries are filled when each file's stream is opened.
    /// </summary>
    private void AddFilePropsToBitextMeta(Dictionary<string, string> meta)
    {
      foreach (var key in FileData.SourceProperties.Keys)
      {
        meta.Add("srcProp-" + key, FileData.SourceProperties[key]);
      }
      foreach (var key in FileData.TargetProperties.Keys)
      {
        meta.Add("tgtProp-" + key, FileData.TargetProperties[key]);
      }
    }

    /// <summary>
    /// Tries "TITLE", "Title" and "title" in that order and returns an empty string when none is
    /// present.
    /// </summary>
    private static string GetDocumentTitle(IReadOnlyDictionary<string, string> props)
    {
      if (props.ContainsKey("TITLE"))
      {
        return props["TITLE"];
      }
      else if (props.ContainsKey("Title"))
      {
        return props["Title"];
      }
      else if (props.ContainsKey("title"))
      {
        return props["title"];
      }
      return string.Empty;
    }

    /// <summary>
    /// Reads the extracted text line by line, skips empty lines, and splits each line with the SRX
    /// rules. Pieces made only of punctuation or whitespace and pieces of 32768 characters or more
    /// are dropped. Each remaining piece is written to the aligner input in list order, so line
    /// position, list index and candidate index agree.
    /// </summary>
    private static List<MatchCandidate> getMatchCandidates(Func<Stream> getTextStream, string sfialInputPath, IReadOnlyList<Rule> segRules)
    {
      List<MatchCandidate> entries = new List<MatchCandidate>();

      // 65536 characters leaves room for the largest accepted piece, which is under 32768, even
      // when replacements expand it.
      var transliterator = new Transliterator(1 << 16);
      // Matches pieces such as "...", "--" or an empty string, which carry nothing to align.
      Regex puncRx = new Regex(@"^[\s\p{P}]*$", RegexOptions.Compiled);

      using (StreamReader sr = new StreamReader(getTextStream()))
      using (StreamWriter sw = new StreamWriter(sfialInputPath))
      {
        while (sr.Peek() != -1)
        {
          string line = sr.ReadLine();
          if (line.Length == 0)
            continue;
          foreach (var item in Srx.Parse(line, segRules))
          {
            string text = item.Trim();
            if (puncRx.IsMatch(text))
              continue;
            text = text.Trim();
            if (text.Length >= 32 * 1024)
              continue;
            {
              var xtx = transliterator.GetResult(text);
              var cand = new MatchCandidate(entries.Count, text, xtx);
              if (cand.HasTokens)
              {
                sw.WriteLine(cand.GetSfialInput());
                entries.Add(cand);
              }
            }
          }
        }
      }

      return entries;   // may return an empty list if aligned file is not readable
    }

    /// <summary>
    /// Reverses the order of the lines in the sfial input file.
    /// </summary>
    internal static void ReverseRobsfialInput(string sfialInputPath)
    {
      // The whole file is read before the writer opens it, because opening a StreamWriter on the
      // path truncates the file.
      var lines = File.ReadAllLines(sfialInputPath);
      using (StreamWriter writer = new StreamWriter(sfialInputPath))
      {
        foreach (var line in lines.Reverse())
        {
          writer.WriteLine(line);
        }
      }
    }

    /// <summary>
    /// Writes every accepted segment in order, with or without path metadata depending on
    /// WritePathsInSegmentMeta. The writer is handed back to CloseWriterMethod even when a write
    /// throws.
    /// </summary>
    private void writeBitext()
    {
      BitextWriter writer = getBitextWriter();
      try
      {
        writer.SetSourceFilePair(FileData.SourcePath, FileData.TargetPath);
        Action<SegmentBase> writeSegment = (Options.WritePathsInSegmentMeta) ? (Action<SegmentBase>)writer.WriteTraceableSegment : writer.WriteSegment;
        foreach (SegmentBase seg in _segs)
          writeSegment(seg);
      }
      finally
      {
        _tools.CloseWriterMethod(writer, FileData);
      }
    }

    /// <summary>
    /// The metadata is built in a fixed order before the writer exists: the caller's entries, then
    /// globalscore, then the document properties.
    /// </summary>
    private BitextWriter getBitextWriter()
    {
      Dictionary<string, string> meta = _tools.GetMetaMethod();
      // The global score is already rounded to a whole number, so the current culture adds no
      // decimal separator.
      meta.Add("globalscore", _scoreGlobal.ToString());
      _tools.HandleDocPropsMethod(meta);
      return _tools.GetWriterMethod(FileData.BitextPath, meta);
    }

    /// <summary>
    /// Optionally strips heading markers, parses both sides into formatted text, and computes the
    /// score from the cleaned strings. It then adds the "match" and "score" attributes followed by
    /// the caller's attributes, and hands everything to the TMX or plain factory.
    /// </summary>
    private static SegmentBase CreateSegmentBase(int id, string srcData, string tgtData, bool cleanHeadings, IReadOnlyDictionary<string, string> attributes, string matchRatio, Func<int, double, FormattedText, FormattedText, SegmentAttributeCollection, SegmentBase> createSegMethod)
    {
      if (cleanHeadings)
      {
        srcData = CleanHeadings(srcData);
        tgtData = CleanHeadings(tgtData);
      }
      var srcFormattedText = SegmentBase.ParseSegData(SegmentBase.ParseMethod.LogiTerm, srcData);
      var tgtFormattedText = SegmentBase.ParseSegData(SegmentBase.ParseMethod.LogiTerm, tgtData);

      SegmentAttributeCollection allAttributes = new SegmentAttributeCollection();
      allAttributes.AddAttribute("match", matchRatio);
      double score = FaireScore(srcData, tgtData);
      allAttributes.AddAttribute("score", score.ToString(_enCulture.NumberFormat));
      foreach (var att in attributes)
        allAttributes.AddAttribute(att.Key, att.Value);

      return createSegMethod(id, score, srcFormattedText, tgtFormattedText, allAttributes);
    }

    // heading cleanup
    private static string CleanHeadings(string seg)
    {
      // Each pattern is anchored and applied once in this order, so "1. • Item" loses "1. " to the
      // list pattern and then "• " to the bullet pattern, leaving "Item". "1.2 Scope" is handled
      // only by the dotted-number pattern.
      seg = _listHeadRx.Replace(seg, String.Empty);
      seg = _smallNumHeadRx.Replace(seg, String.Empty);
      seg = _numberSeqHeadRx.Replace(seg, String.Empty);
      seg = _bulletHeadRx.Replace(seg, String.Empty);
      return seg;
    }

    /// <summary>
    /// Builds a plain segment and then converts its format codes for TMX output.
    /// </summary>
    private static SegmentBase CreateTmxSegment(int id, double score, FormattedText srcText, FormattedText tgtText, SegmentAttributeCollection allAttributes)
    {
      var seg = CreateSegment(id, score, srcText, tgtText, allAttributes);
      seg.TmxifyFormatCodes();
      return seg;
    }

    private static SegmentBase CreateSegment(int id, double score, FormattedText srcText, FormattedText tgtText, SegmentAttributeCollection allAttributes)
    {
      return new SegmentBase(id, score, srcText, tgtText, allAttributes, TaggedTextParsingTool.Default);
    }

    #region score

    /// <summary>
    /// Scores a pair from 0 to 100 by comparing token sets built differently from the aligner
    /// tokens. Words under five letters are dropped, longer words become four-letter phonetic
    /// prefixes, tokens with digits stay whole, and other pieces are cut to three characters. The
    /// value is the unmatched count times 0.15 plus the smaller count times 0.9, plus bonuses,
    /// divided by the larger count. Example: sets {a,b} and {a,c,d} give 1×0.15 + 2×0.9 + 0.1 =
    /// 2.05, and 2.05/3×100 rounds to 68.
    /// </summary>
    public static double FaireScore(string src, string tgt)
    {
      string SegToTok(string segment)
      {
        Transliterator x = new Transliterator(1 << 16);
        string[] strings = Regex.Split(x.GetResult(segment).Text, $"(\\W)");
        List<string> tokens = new List<string>();

        foreach (string str in strings)
        {
          if (str.Length > 0 && !Char.IsWhiteSpace(str[0]))
          {
            string lower = str.ToLower();
            if (_allAlphaRx.IsMatch(str))
            {
              if (str.Length < 5)
              {
                // Words under five letters are never added, so they play no part in the score.
                tokens.Remove(str);
              }
              else
              {
                string translit = Phoneticizer.Phoneticize(lower);
                tokens.Add(translit.Substring(0, translit.Length > 4 ? 4 : translit.Length));
              }
            }
            else if (_allUnderscoreRx.IsMatch(lower))
            {
              tokens.Add("____");
            }
            else
            {
              // © adds "copy" and then falls through, so its own piece is added as well.
              if (str[0] == '\x00A9')
                tokens.Add("copy");
              if (_chiffre.IsMatch(str))
                tokens.Add(str); // Eg. full date 2020/12/12
              else
                tokens.Add(str.Substring(0, lower.Length > 3 ? 3 : str.Length));
            }
          }
        }

        // An empty token list joins to "", which the checks below treat as an empty side.
        tokens.Sort();
        return String.Join(" ", tokens);
      }

      src = SegToTok(src);
      tgt = SegToTok(tgt);

      // Split() with no arguments splits on whitespace. An empty string still yields one empty
      // token, so each count is at least 1 and the later division never divides by zero.
      var tgttoks = tgt.Split().Distinct().ToList();
      var srctoks = src.Split().Distinct().ToList();

      int max = Math.Max(srctoks.Count(), tgttoks.Count());

      int match = 0;
      // The match count is simply the smaller token count. Actual equality is rewarded only
      // through the bonus loop below.
      if (src != "" && tgt != "")
      {
        match = Math.Min(srctoks.Count(), tgttoks.Count());
      }

      double val = (max - match) * 0.15;
      val += match * 0.9;

      double bonus = 0;
      if (src != "" && tgt != "")
      {
        // An exact match removes the target token, so it can earn 0.1 only once. Near matches
        // between four-letter tokens earn 0.05 and remove nothing, so one target token can add to
        // several source tokens.
        foreach (string stok in srctoks)
        {
          for (int j = 0; j < tgttoks.Count; j++)
          {
            if (stok.Length == 1 && tgttoks[j].Length == 1 && stok == tgttoks[j])
            {
              bonus += 0.1;
              tgttoks.Remove(tgttoks[j]);
              break;
            }
            if (stok.Length == 2 && tgttoks[j].Length == 2 && stok == tgttoks[j])
            {
              bonus += 0.1;
              tgttoks.Remove(tgttoks[j]);
              break;
            }
            if (stok.Length == 3 && tgttoks[j].Length == 3 && stok == tgttoks[j])
            {
              bonus += 0.1;
              tgttoks.Remove(tgttoks[j]);
              break;
            }
            // The near-match rules compare shared three-letter runs, or two letters plus one more
            // position, so "kofe" and "kofi" earn 0.05 from their common first three letters.
            if (stok.Length == 4 && tgttoks[j].Length == 4)
            {
              if (stok != tgttoks[j] && stok.Substring(0, 3) == tgttoks[j].Substring(0, 3))
              {
                bonus += 0.05;
                break;
              }
              if (stok != tgttoks[j] && stok.Substring(1, 3) == tgttoks[j].Substring(1, 3))
              {
                bonus += 0.05;
                break;
              }
              if (stok != tgttoks[j] && stok.Substring(0, 2) == tgttoks[j].Substring(0, 2) && stok[3] == tgttoks[j][3])
              {
                bonus += 0.05;
                break;
              }
              if (stok != tgttoks[j] && stok.Substring(2, 2) == tgttoks[j].Substring(2, 2) && stok[0] == tgttoks[j][0])
              {
                bonus += 0.05;
                break;
              }
              if (stok != tgttoks[j] && stok.Substring(0, 2) == tgttoks[j].Substring(0, 2) && stok[3] == tgttoks[j][2])
              {
                bonus += 0.05;
                break;
              }
              if (stok != tgttoks[j] && stok.Substring(0, 2) == tgttoks[j].Substring(0, 2) && stok[2] == tgttoks[j][3])
              {
                bonus += 0.05;
                break;
              }
              if (stok != tgttoks[j] && stok.Substring(1, 3) == tgttoks[j].Substring(0, 3) && stok[3] == tgttoks[j][2])
              {
                bonus += 0.05;
                break;
              }
              if (stok != tgttoks[j] && stok.Substring(0, 3) == tgttoks[j].Substring(1, 3))
              {
                bonus += 0.05;
                break;
              }
              if (stok == tgttoks[j])
              {
                bonus += 0.1;
                tgttoks.Remove(tgttoks[j]);
                break;
              }
            }
          }
        }
      }

      // Both sides empty after tokenizing gives a fixed 60. One empty side against a single token
      // gives 0.15/1×100, which is 15.
      if (src == "" && tgt == "")
      {
        val = 60;
      }
      else
      {
        val += bonus;
        val = val / max * 100;
      }

      if (val > 100)
        val = 100;

      // Rounds to a whole number using rounding to even, so 68.5 becomes 68.
      return Math.Round(val);
    }
    #endregion
    /// <summary>
    /// Deletes the working folder and everything in it, including the aligner inputs and output.
    /// </summary>
    public void Cleanup()
    {
      System.IO.Directory.Delete(_wrkDir, true);
    }

    #endregion

  }
}
