using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Dorvevex.LogiTrans2.Sentences;
using System.Text.RegularExpressions;
using Dorvevex.ContentParsing;

namespace Dorvevex.LogiTrans2
{
    // Encapsulates text and spans and other types of formatted information
    // Currently used for text unit and reference data.
    // FormatSpans are used to represent any extra content delimited within the AppliedText.
    // We build a map containing StyleMarkers whised store the start or close position of a span along with its content.
    public class AppliedText : IEquatable<AppliedText>, IAppliedText, ISpannedText
    {
        /*
         * Regexes for cleaning up data for keys
         * These regexes handle entities that appear in text that is input from Microsoft Word.
         */
        static readonly Regex _footnoteRegex = new Regex(@"{§\d+}");
        static readonly Regex _hyperlinkReplaceRegex = new Regex(@"{¤([^¤]*)¤}");

        public static AppliedTextType GetTypeFromAttributeValue(string t)
        {
            // A null value throws. An empty value means Original, and unknown values fall back to
            // Text.
            switch (t.ToLower(CultureInfo.InvariantCulture))
            {
                case "":
                case "ori":
                    return AppliedTextType.Original;
                case "ref":
                    return AppliedTextType.Reference;
                case "txt":
                case "text":
                    return AppliedTextType.Text;
                case "rtf":
                    return AppliedTextType.Rtf;
                case "xaml":
                    return AppliedTextType.Xaml;
                default:
                    return AppliedTextType.Text;
            }
        }
        /// <summary>
        /// Text maps to "text", so "txt" does not round-trip. Original maps to the empty string,
        /// and values outside the listed cases give null.
        /// </summary>
        public static string GetAttributeValueFromType(AppliedTextType t)
        {
            switch (t)
            {
                case AppliedTextType.Reference:
                    return "ref";
                case AppliedTextType.Text:
                    return "text";
                case AppliedTextType.Xaml:
                    return "xaml";
                case AppliedTextType.Rtf:
                    return "rtf";
                case AppliedTextType.Original:
                    return String.Empty;
                default:
                    return null;
            }
        }

        // Type of applied text 
        public AppliedTextType Type { get; private set; }
        // The index into the tm match for a tu, or -1 if this is for a reference
        readonly int _refMatchId;
        /// <summary>
        /// This is -1 unless a match index was passed in.
        /// </summary>
        public int MatchIndex { get { return _refMatchId; } }
        // Textual data (without coded content)
        public string Data { get; private set; }

        // need dictionary if updating a FormatSpan
        private Dictionary<int, FormatSpan> _spans;
        private List<FormatSpan> _fieldSpans;

        // Method to update the information about the spans which have been replaced with MS Word spans.
        public void SetMsWordSpans(IEnumerable<FormatSpan> mswSpans, Func<SpanStyle, bool> isField)
        {
            // Existing and new spans are merged and sorted before the whole set and the field
            // predicate are replaced. An Id present in both throws.
            var spans = new List<FormatSpan>(_spans.Values);
            spans.AddRange(mswSpans);
            spans.Sort();
            SetSpanMarks(spans, isField);
        }
        
        // public accessor
        public IReadOnlyList<FormatSpan> Spans { get { return new List<FormatSpan>(_spans.Values); } }
        
        public IReadOnlyList<FormatSpan> FieldSpans => _fieldSpans;
        
        public IReadOnlyList<FormatSpan> GetMsWordSpans()
        {
            // The spans are filtered by FormatSpan equality, not by Id.
            var fieldIds = new HashSet<FormatSpan>(FieldSpans);
            var all = new List<FormatSpan>();
            foreach (var s in Spans)
            {
                if (!fieldIds.Contains(s))
                {
                    all.Add(s);
                }
            }
            return all;
        }

        string ISpannedText.Text => Data;
        IReadOnlyList<FormatSpan> ISpannedText.Spans => Spans;

        internal void SetSpanMarks(IEnumerable<FormatSpan> spans, Func<SpanStyle, bool> isField)
        {
            _isFieldSpan = isField;
            _spans = new Dictionary<int, FormatSpan>();
            _fieldSpans = new List<FormatSpan>();
            AddSpans(spans);
        }

        private void AddSpans(IEnumerable<FormatSpan> spans)
        {
            foreach (var span in spans)
            {
                // A duplicate span Id throws, leaving the spans before it already added.
                _spans.Add(span.Id, span);
                if (_isFieldSpan(span.Style))
                {
                    _fieldSpans.Add(span);
                }
            }
        }

        internal IDictionary<int, List<StyleMarker>> GetStyleMap()
        {
            return GetStyleMap(_spans.Values);
        }
        // Put style markers in the required order, taking into account spans that cause
        //  another to be opened and placeholder spans which can appear at the same position.

        // The method makes use of the fact that whenever a nested style occurs the ORIGINAL(this) will happen with 
        //   a BTI OPEN tag, and the overriding style will happen with a CTP SELECT tag and then a BTI OPEN
        //   That in order to ensure proper sort order we have to make sure that any BTI OPEN tags are closed before
        //   the CTP SELECT opens
        static public IDictionary<int, List<StyleMarker>> GetStyleMap(IEnumerable<FormatSpan> spans)
        {
            var openStack = new Stack<StyleMarker>();
            var styleMap = new SortedDictionary<int, List<StyleMarker>>();
            foreach (var s in spans)
            {
                var openMarker = new StyleMarker(s.StartMark.Position, s, false);
                var closeMarker = new StyleMarker(s.EndMark.Position, s, true);
                if (openStack.Count > 0)
                {
                    int stackPosition = openStack.Peek().Position;
                    // A placeholder starting at the stacked position keeps the pending close
                    // markers open. Any later start, or any non-placeholder span, flushes every
                    // one of them to the top marker's position.
                    if (openMarker.Position > stackPosition || !s.IsPlaceholder)
                    {
                        while (openStack.Count > 0)      // if a child is beginning
                        {
                            styleMap[stackPosition].Add(openStack.Pop());     // close the parent  
                        }
                    }
                }
                // Open markers are appended, so spans opening at one position keep their input
                // order.
                if (!styleMap.ContainsKey(openMarker.Position)) { styleMap.Add(openMarker.Position, new List<StyleMarker>() { openMarker }); }
                else { styleMap[openMarker.Position].Add(openMarker); }
                if (!s.IsPlaceholder)
                {
                    if (s.Coordinate.Length == 0)
                    {
                        openStack.Push(closeMarker);           // placeholder spans can't be open
                    }
                    else
                    {
                        if (!styleMap.ContainsKey(closeMarker.Position)) { styleMap.Add(closeMarker.Position, new List<StyleMarker>() { closeMarker }); }
                        else { styleMap[closeMarker.Position] = new List<StyleMarker>(new StyleMarker[] { closeMarker }.Concat(styleMap[closeMarker.Position])); }
                    }
                }
            }
            // Close markers still pending when the spans run out all land at the top marker's
            // position.
            if (openStack.Count > 0)
            {
                int last = openStack.Peek().Position;
                while (openStack.Count > 0) { styleMap[last].Add(openStack.Pop()); }
            }
            return styleMap;
        }

        public AppliedText(ISpannedText spannedText, Func<SpanStyle, bool> isFieldSpan)
            : this(spannedText.Text, spannedText.Spans, isFieldSpan)
        {
        }

        public AppliedText(string text)
            : this(text, AppliedTextType.Text)
        {
        }

        public AppliedText(string data, IEnumerable<FormatSpan> spans, Func<SpanStyle, bool> isFieldSpan)
            : this(data, AppliedTextType.Text, -1, spans, isFieldSpan)
        {
        }

        public AppliedText(string data, int matchNdx)
            : this(data, AppliedTextType.Reference, matchNdx)
        {
        }

        public AppliedText(ISpannedText matchedTranslation, int matchNdx)
            : this(matchedTranslation.Text, AppliedTextType.Reference, matchNdx, matchedTranslation.Spans, _ => true)
        {
        }

        public AppliedText(string data, AppliedTextType type)
            : this(data, type, -1)
        {
        }

        public AppliedText(string data, AppliedTextType type, IEnumerable<FormatSpan> spans, Func<SpanStyle, bool> isFieldSpan)
            : this(data, type, -1, spans, isFieldSpan) { }

        private AppliedText(string data, AppliedTextType type, int matchNdx, IEnumerable<FormatSpan> spans, Func<SpanStyle, bool> isFieldSpan)
            : this(data, type, matchNdx)
        {
            // This must run before AddSpans, which classifies each span with this predicate.
            // Otherwise the default set below would mark every span as a field.
            _isFieldSpan = isFieldSpan;
            AddSpans(spans);
        }

        private AppliedText(string data, AppliedTextType type, int matchNdx)
        {
            Type = type;
            if (Type == AppliedTextType.Reference)
            {
                // The key method is fixed by Type at construction.
                _toKeyMethod = AsKeyFromRef;
            }
            else
            {
                _toKeyMethod = AsKey;
            }
            _refMatchId = matchNdx;
            Data = data;
            _isFieldSpan = _ => true;
            _spans = new Dictionary<int, FormatSpan>();
            _fieldSpans = new List<FormatSpan>();
        }

        public override int GetHashCode()
        {
            // Only Type and Data feed the hash, which stays consistent with Equals because equal
            // objects share both. A null Data throws here.
            return (int)Type ^ Data.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // The exact runtime type must match, so a derived instance never equals a base
            // instance.
            return obj != null && obj.GetType() == GetType() && Equals((AppliedText)obj);
        }

        public bool Equals(AppliedText other)
        {
            // Type and data must match, and so must each span's coordinate and style.
            return other != (AppliedText)null && Type == other.Type && Data == other.Data && AreSameSpans(Spans, other.Spans);
        }

        public static bool AreSameSpans(IReadOnlyList<FormatSpan> theseSpans, IReadOnlyList<FormatSpan> otherSpans)
        {
            if (theseSpans == null || otherSpans == null || theseSpans.Count != otherSpans.Count)
                return false;
            for (var i = 0; i < theseSpans.Count; ++i)
            {
                // Spans are compared pair by pair at the same index, so equal sets listed in a
                // different order compare unequal.
                if (theseSpans[i].Coordinate.CompareTo(otherSpans[i].Coordinate) != 0 || theseSpans[i].Style != otherSpans[i].Style)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool operator ==(AppliedText t1, AppliedText t2)
        {
            if (ReferenceEquals(t1, t2))
            {
                return true;
            }
            return ReferenceEquals(t1, null) ? false : t1.Equals(t2);
        }

        public static bool operator !=(AppliedText t1, AppliedText t2)
        {
            return !(t1 == t2);
        }

        public override string ToString()
        {
            return Data;
        }

        private delegate string ToKeyDelegate();
        private ToKeyDelegate _toKeyMethod;
        public string ToKey()
        {
            return _toKeyMethod();
        }

        private string AsKey()
        {
            // Non-breaking spaces become plain spaces, so both kinds of space give the same key.
            return MSWordText(ToString()).Replace('\u00A0', ' ');
        }
        private string AsKeyFromRef()
        {
            // Reference keys skip the Word markup rewrite and only normalise non-breaking spaces.
            return ToString().Replace('\u00A0', ' ');
        }

        /*
         * Transform MS Word entities to literals
         */
        static private string MSWordText(string text)
        {
            // Hyperlink markup {¤text¤} is reduced to its text, footnote markers {§n} become
            // U+0002, and CRLF becomes U+000B. For example, "See {¤here¤}{§3}\r\n" becomes "See
            // here" + U+0002 + U+000B.
            return MSWordFootnoteText(MSWordHyperlinksText(text)).Replace("\r\n", "\u000B");  // replace match Word new line
        }

        private static string MSWordFootnoteText(string text)
        {
            return _footnoteRegex.Replace(text, "\u0002");    // Match the name of the const in FinalEdit with STX marker
        }

        private static string MSWordHyperlinksText(string text)
        {
            return _hyperlinkReplaceRegex.Replace(text, "$1");
        }

        private Func<SpanStyle, bool> _isFieldSpan;
    }
}
