/*
 * Builds a segment whose reference matches are read from XML. The constructor first collects
 * optional per-match span lists from refSpansNode, keyed by their id attribute. Then, for each
 * Matches child, it looks up the weighted reference by RefId and builds a bitext segment from
 * RefSrc and RefTgt with that match's spans. It adds that segment to the reference document and
 * appends the resulting match to Matches.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.LogiTrans2
{
    internal class MatchedSegment : Segment
    {
        /// <summary>
        /// wRefs must hold every RefId found under Matches or the lookup throws, and each Document
        /// is cast to RefDoc below.
        /// </summary>
        public MatchedSegment(XmlElement segNode, XmlElement spansNode, IReadOnlyList<Term> terms, XmlElement refSpansNode, Dictionary<int, WeightedReference> wRefs,
            Language SrcLang, Language TgtLang, Func<SpanStyle, bool> isFieldSpan)
            : base(segNode, spansNode, terms, isFieldSpan)
        {
            // Span-list id to source and target spans; an id is the position of a match in
            // Matches, so id 0 belongs to the first Matches child.
            var matchSpans = new Dictionary<int, (IReadOnlyList<FormatSpan> src, IReadOnlyList<FormatSpan> tgt)>();
            // Only the first child of refSpansNode is scanned; without it every match gets empty
            // span lists.
            if (refSpansNode != null && (refSpansNode.FirstChild != null))
                foreach (var spansList in refSpansNode.FirstChild.ChildNodes.OfType<XmlElement>())
                {
                    // A missing id attribute throws here, and a repeated id makes Add throw below.
                    var spanId = int.Parse(spansList.Attributes["id"].Value);
                    var src = new List<FormatSpan>();
                    if (spansList["RefSrc"] != null)
                        foreach (var span in spansList["RefSrc"].OfType<XmlElement>().Select(s => Segment.GetSpanFromNode(s)))
                            src.Add(span);
                    var tgt = new List<FormatSpan>();
                    if (spansList["RefTgt"] != null)
                        foreach (var span in spansList["RefTgt"].OfType<XmlElement>().Select(s => Segment.GetSpanFromNode(s)))
                            tgt.Add(span);
                    matchSpans.Add(spanId, (src,tgt));
                }
            foreach (var matchNode in _segNode["Matches"].OfType<XmlElement>())
            {
                int refId = int.Parse(matchNode["RefId"].InnerText);
                // Matches.Count is the index this match is about to take, e.g. 2 for the third
                // Matches child, and picks its span lists.
                var seg = new Dorvevex.IO.Bitext.Segment(wRefs[refId].Document.Queriables.Count, matchNode["RefSrc"].InnerText, matchNode["RefTgt"].InnerText, SrcLang, TgtLang,
                    GetMatchSpanList(Matches.Count, matchSpans), GetMatchTgtSpanList(Matches.Count, matchSpans));
                ((RefDoc)wRefs[refId].Document).AddSegment(seg);
                // The match is built against this segment's original text and its source spans.
                Matches.Add(wRefs[refId].CreateMatch(new Sentence(OriginalText, SrcLang, Spans), wRefs[refId], seg.ID));
            }
            // Returns an empty array when no span list carries this index; the target variant
            // below does the same.
            IReadOnlyList<FormatSpan> GetMatchSpanList(int mId, Dictionary<int, (IReadOnlyList<FormatSpan> src, IReadOnlyList<FormatSpan> tgt)> mgtSpans)
            {
                if (matchSpans.ContainsKey(mId))
                    return mgtSpans[mId].src;
                return new FormatSpan[0];
            }
            IReadOnlyList<FormatSpan> GetMatchTgtSpanList(int mId, Dictionary<int, (IReadOnlyList<FormatSpan> src, IReadOnlyList<FormatSpan> tgt)> mgtSpans)
            {
                if (mgtSpans.ContainsKey(mId))
                    return mgtSpans[mId].tgt;
                return new FormatSpan[0];
            }
        }
    }
}
