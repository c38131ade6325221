/*
 * Extension predicates on ISegment that classify a segment's applied text and test whether a
 * segment is its own source by comparing PId with SourcePId.
 */
using System;

namespace Dorvevex.LogiTrans2
{
    internal static class ISegmentExtensions
    {
        public static bool HasAppliedText(this ISegment s)
        {
            return s.AppliedText.Type != AppliedTextType.NotApplied;
        }

        public static bool HasUserAppliedText(this ISegment s)
        {
            return s.AppliedText.Type == AppliedTextType.Text;
        }

        public static bool IsSource(this ISegment s)
        {
            return s.PId == s.SourcePId;
        }
    }
}
