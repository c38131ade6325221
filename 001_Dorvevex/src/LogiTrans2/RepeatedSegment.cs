/*
 * A segment standing for a repeat of another: it keeps its own XML and spans but takes terms,
 * original text and SourcePId from the source segment, and copies each of that segment's matches.
 */
using System;
using System.Xml;
using System.Linq;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.LogiTrans2
{
    internal class RepeatedSegment : Segment
    {
        public RepeatedSegment(XmlElement rptSegNode, XmlElement spansNode, Segment sourceSeg, Language SrcLang, Func<SpanStyle, bool> isFieldSpan)
            : base(rptSegNode, spansNode, sourceSeg.Terms, isFieldSpan)
        {
            _srcSeg = sourceSeg;
            // Runs after _srcSeg is set because SourcePId reads it. E.g. rpt-pid "3;5", own PId 5,
            // source PId 2 gives [3, 2]; Except also drops duplicate ids.
            SiblingPIds = SiblingPIds.Except(new int[1] { PId }).Concat(new int[1] { SourcePId }).ToArray();
            // Each copy reuses the same reference and RefId but is built from the source's text
            // with this segment's own spans.
            foreach (var match in _srcSeg.Matches)
                Matches.Add(match.RefDoc.CreateMatch(new Sentence(_srcSeg.OriginalText, SrcLang, Spans), match.RefDoc, match.RefId));
        }

        private Segment _srcSeg;
        public override int SourcePId => _srcSeg.PId;
        public override bool IsRepeat => true;
        public override string OriginalText => _srcSeg.OriginalText;
    }
}
