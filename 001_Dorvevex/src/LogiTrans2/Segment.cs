/*
 * Wraps a segment XML element and an optional span-marks element. Id, PId and OriginalText are
 * re-read from the XML on every access, while source spans are parsed once in the constructor into
 * _srcSpans, keyed by span id. AppliedText is read lazily and cached, and assigning it writes back
 * into the same XML, creating the AppliedText and span nodes as needed. Matches starts empty and
 * is filled by subclasses; applied text of type Reference indexes into it, so Matches must be
 * filled before AppliedText is first read.
 */
using System;
using Dorvevex.ContentParsing;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.LogiTrans2
{
    internal class Segment : ISegment, ISpannedText
    {
        /// <summary>
        /// _spansNode may be null until SetAppliedSpans creates one.
        /// </summary>
        protected XmlElement _segNode, _spansNode;
        /// <summary>
        /// Parsed from the semicolon-separated rpt-pid attribute; subclasses may replace it.
        /// </summary>
        public int[] SiblingPIds { get; protected set; }
        public int[] CousinPIds { get; }
        public IReadOnlyList<Term> Terms { get; }
        protected Func<SpanStyle, bool> _isFieldSpan;
        /// <summary>
        /// Id and PId parse their attribute on each access and throw if it is missing or not an
        /// integer.
        /// </summary>
        public int Id => int.Parse(_segNode.Attributes["id"].Value);
        public int PId => int.Parse(_segNode.Attributes["pid"].Value);
        public virtual int SourcePId => PId;
        /// <summary>
        /// True only when the segment element sits directly under an element named "Queries".
        /// </summary>
        public bool Highlighted => _segNode.ParentNode.Name == "Queries";
        public virtual bool IsRepeat => false;
        public virtual string OriginalText => _segNode["OriginalText"].InnerText;
        private AppliedText _appliedText;
        /// <summary>
        /// The getter caches on first read. The setter writes to the XML before updating the cache,
        /// so if writing throws the old value stays.
        /// </summary>
        public AppliedText AppliedText
        {
            get
            {
                if (_appliedText == null)
                    _appliedText = GetAppliedText();
                return _appliedText;
            }
            set
            {
                if (_appliedText != value)
                {
                    SetAppliedText(value);
                    _appliedText = value;
                }
            }
        }
        IAppliedText ISegment.AppliedText { get => AppliedText; }
        /// <summary>
        /// Three cases: no AppliedText node gives the original text and spans as type Original; a
        /// Reference node gives the translation of the match it indexes; anything else gives the
        /// node's text with its saved applied spans.
        /// </summary>
        private AppliedText GetAppliedText()
        {
            var appliedNode = _segNode["AppliedText"];
            if (appliedNode == null)
                return new AppliedText(OriginalText, AppliedTextType.Original, Spans, _isFieldSpan);
            if (AppliedText.GetTypeFromAttributeValue(appliedNode.Attributes["type"].Value) == AppliedTextType.Reference)
            {
                // The node text is a match index, e.g. "1" selects Matches[1].MatchedTranslation.
                var matchId = int.Parse(appliedNode.InnerText);
                return new AppliedText(Matches[matchId].MatchedTranslation, matchId);
            }
            return new AppliedText(appliedNode.InnerText, GetAppliedSpans(), _isFieldSpan);
            // Reads spans saved under the AppliedText child of the spans node; field spans may
            // take their tags from the source spans.
            List<FormatSpan> GetAppliedSpans()
            {
                List<FormatSpan> appliedSpans = new List<FormatSpan>();
                if (_spansNode != null && _spansNode["AppliedText"] != null)
                    foreach (var span in _spansNode["AppliedText"].OfType<XmlElement>().Select(s => GetAppliedSpanFromNode(s)))
                        appliedSpans.Add(span);
                return appliedSpans;
            }
        }
        private void SetAppliedText(AppliedText applied)
        {
            var doc = _segNode.OwnerDocument;
            var appliedNode = _segNode["AppliedText"];
            if (appliedNode == null)
            {
                appliedNode = doc.CreateElement("AppliedText");
                // Placed directly after OriginalText so the element order stays OriginalText,
                // AppliedText.
                _segNode.InsertAfter(appliedNode, _segNode["OriginalText"]);
            }
            appliedNode.SetAttribute("type", AppliedText.GetAttributeValueFromType(applied.Type));
            if (applied.Type == AppliedTextType.Reference)
                appliedNode.InnerText = applied.MatchIndex.ToString();
            else
            {
                appliedNode.InnerText = applied.Data;
                // With no spans, old applied span nodes are cleared so they are not read back on
                // the next load.
                if (applied.Spans.Count > 0)
                    SetAppliedSpans();
                else
                    _spansNode?["AppliedText"]?.RemoveAll();
            }
            // Creates the spans node on demand as a Query element carrying this segment's id and
            // pid, appended to the SpanMarks child of the segment's grandparent.
            void SetAppliedSpans()
            {
                if (_spansNode == null)
                {
                    _spansNode = doc.CreateElement("Query");
                    _spansNode.SetAttribute("id", Id.ToString());
                    _spansNode.SetAttribute("pid", PId.ToString());
                    _segNode.ParentNode.ParentNode["SpanMarks"].AppendChild(_spansNode);
                }
                var spansNode = _spansNode["AppliedText"];
                if (spansNode == null)
                {
                    spansNode = doc.CreateElement("AppliedText");
                    _spansNode.AppendChild(spansNode);
                }
                else
                    spansNode.RemoveAll();
                foreach (var span in applied.Spans)
                {
                    var tSpanNode = doc.CreateElement("Span");
                    tSpanNode.SetAttribute("id", span.Id.ToString());
                    tSpanNode.SetAttribute("pos", span.Coordinate.Start.ToString());
                    tSpanNode.SetAttribute("len", span.Coordinate.Length.ToString());
                    tSpanNode.SetAttribute("style", span.StyleName);
                    // An out-of-scope start is saved as "start" and an out-of-scope end as "end",
                    // the values GetSpanFromNode reads back; if both markers are out of scope, the
                    // later call leaves "end".
                    if (span.StartMark is OutOfScopeMarker)
                        tSpanNode.SetAttribute("oos", "start");
                    if (span.EndMark is OutOfScopeMarker)
                        tSpanNode.SetAttribute("oos", "end");
                    spansNode.AppendChild(tSpanNode);
                }
            }
        }
        /// <summary>
        /// Returns a new list on each call, so changes to it never reach _srcSpans.
        /// </summary>
        public IReadOnlyList<FormatSpan> Spans
        {
            get => new List<FormatSpan>(_srcSpans.Values);
        }
        public IList<ReferenceMatch> Matches { get; }
        /// <summary>
        /// Spans under the OriginalText child, keyed by id; a repeated id makes Add throw.
        /// </summary>
        private Dictionary<int, FormatSpan> GetSpans()
        {
            Dictionary<int, FormatSpan> spans = new Dictionary<int, FormatSpan>();
            if (_spansNode != null && (_spansNode["OriginalText"] != null))
                foreach (var span in _spansNode["OriginalText"].OfType<XmlElement>().Select(s => GetSpanFromNode(s)))
                    spans.Add(span.Id, span);
            return spans;
        }
        /// <summary>
        /// _spansNode must be assigned before GetSpans runs, because GetSpans reads it.
        /// </summary>
        public Segment(XmlElement segNode, XmlElement spansNode, IReadOnlyList<Term> terms, Func<SpanStyle, bool> isFieldSpan)
        {
            _segNode = segNode;
            SiblingPIds = GetPIds(segNode.Attributes["rpt-pid"]);
            CousinPIds = GetPIds(segNode.Attributes["sim-pid"]);
            _isFieldSpan = isFieldSpan;
            _spansNode = spansNode;
            _srcSpans = GetSpans();
            Terms = terms;
            Matches = new List<ReferenceMatch>();
        }

        /// <summary>
        /// "3;5" gives [3, 5]; a missing attribute gives an empty array, and every part must parse
        /// as an integer.
        /// </summary>
        private static int[] GetPIds(XmlAttribute pidsAttr) =>
            (pidsAttr != null)
            ? (pidsAttr.Value.Split(';').Select(i => int.Parse(i)).ToArray())
            : (new int[0]);
        /// <summary>
        /// Builds a <see cref="FormatSpan"/> object from XML node.
        /// </summary>
        /// <remarks>
        /// Span node may contain Start and/or End elements to store original tags.
        /// A span of zero length without 'oos' attribute is read as a placeholder.
        /// If 'oos' attribute is missing, it means that the span is NOT out of scope.
        /// 'oos' attribute could have two right values - 'start' of 'end'.
        /// If 'oos' is set to 'start', then start tag is out of scope and therefore end tag data should be read from End element of span node.
        /// If 'oos' is set to 'end', then end tag is out of scope and its data is read from Start element.
        /// <para />
        /// Sample span nodes:
        /// <code>
        ///     &lt;Span id="0" pos="2" len="2" style="mt-span"&gt;
        ///       &lt;Start&gt;<b>[B]</b>&lt;/Start&gt;
        ///       &lt;End&gt;<b>[/B]</b>&lt;/End&gt;
        ///     &lt;/Span&gt;
        ///     &lt;Span id="1" pos="10" len="11" style="mt-spo" oos="end"&gt;
        ///       &lt;Start&gt;<b>[I]</b>&lt;/Start&gt;
        ///     &lt;/Span&gt;
        ///     &lt;Span id="2" pos="7" len="8" style="mt-spo" oos="start"&gt;
        ///       &lt;End&gt;<b>[/I]</b>&lt;/End&gt;
        ///     &lt;/Span&gt;
        /// </code>
        /// </remarks>
        protected static FormatSpan GetSpanFromNode(XmlElement spanNode)
        {
            // The end marker sits at pos + len, e.g. pos 2 and len 2 put the start at 2 and the
            // end at 4. Any oos value other than "end" is read as an out-of-scope start, and a
            // zero-length span becomes a placeholder only when oos is absent.
            int gttId = int.Parse(spanNode.Attributes["id"].Value),
                gttPos = int.Parse(spanNode.Attributes["pos"].Value),
                gttLen = int.Parse(spanNode.Attributes["len"].Value);
            SpanStyle type = FormatSpan.GetFromName(spanNode.Attributes["style"].Value);
            SpanMarker start, end;
            if (spanNode.Attributes["oos"] == null)
            {
                start = new SpanMarker(gttPos, GetTagData(spanNode["Start"]), false);
                if (gttLen == 0)
                    return FormatSpan.CreatePlaceholder(gttId, start, type);
                end = new SpanMarker(gttPos + gttLen, GetTagData(spanNode["End"]), true);
            }
            else if (spanNode.Attributes["oos"].Value == "end")
            {
                start = new SpanMarker(gttPos, GetTagData(spanNode["Start"]), false);
                end = new OutOfScopeMarker(gttPos + gttLen, start);
            }
            else
            {
                end = new SpanMarker(gttPos + gttLen, GetTagData(spanNode["End"]), true);
                start = new OutOfScopeMarker(gttPos, end);
            }
            return FormatSpan.CreateSpan(gttId, start, end, type);
            // A missing Start or End element yields empty tag data.
            string GetTagData(XmlElement tag) => (tag != null) ? tag.InnerText : string.Empty;
        }

        /// <summary>
        /// For a field-style span whose id also exists among the source spans, position and length
        /// come from the applied node, while tags and style come from the source span; any other
        /// span is parsed like a source span.
        /// </summary>
        private FormatSpan GetAppliedSpanFromNode(XmlElement spanNode)
        {
            int gttId = int.Parse(spanNode.Attributes["id"].Value);
            SpanStyle type = FormatSpan.GetFromName(spanNode.Attributes["style"].Value);
            return ((_isFieldSpan(type)) && _srcSpans.ContainsKey(gttId))
                ? FormatSpan.Create(gttId, int.Parse(spanNode.Attributes["pos"].Value), int.Parse(spanNode.Attributes["len"].Value),
                                    _srcSpans[gttId].StartMark.Tag, _srcSpans[gttId].EndMark.Tag, _srcSpans[gttId].Style)
                : GetSpanFromNode(spanNode);
        }
        /// <summary>
        /// Filled once at construction; later changes to the span XML are not reflected here.
        /// </summary>
        private readonly Dictionary<int, FormatSpan> _srcSpans;
        /// <summary>
        /// Text follows OriginalText, so a repeated segment reports its source segment's text.
        /// </summary>
        public string Text { get => OriginalText; }
    }
}
