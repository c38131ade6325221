/*
 * FilterOptions is a serializable bag of filter settings that Filter reads when it builds its
 * rules. XmlBitextFilterString summarizes the active settings as "Name = Value" entries separated
 * by spaces. HasFilters reports whether any setting differs from None.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Dorvevex.Alignment
{
    public static class FilterOptionsExtentions
    {
        /// <summary>
        /// Returns a filter string in the TeXt xml standard.
        /// </summary>
        public static string XmlBitextFilterString(this IFilterOptions opt)
        {
            // Each option above None adds one entry; the labels differ from the property names,
            // for example StringLengthDifference appears as LengthDivergence.
            var list = new List<String>();
            var res = new StringBuilder();
            if (opt.OneSideEmpty > OneSideEmptyFilter.None)
                list.Add("OneSideEmpty = " + opt.OneSideEmpty.ToString());
            if (opt.SameText > SameTextFilter.None)
                list.Add("BothSidesSame = " + opt.SameText.ToString());
            if (opt.StringLengthDifference > LengthDifferenceFilter.None)
                list.Add("LengthDivergence = " + opt.StringLengthDifference.ToString());
            if (opt.AlphaLengthDifference > LengthDifferenceFilter.None)
                list.Add("TooFewWords = " + opt.AlphaLengthDifference.ToString());
            if (opt.RepeatSegment > RepeatSegmentFilter.None)
                list.Add("Duplicates = " + opt.RepeatSegment.ToString());
            if (opt.SegmentScore > SegmentScoreFilter.None)
                list.Add("SegmentScore = " + opt.SegmentScore.ToString());
            if (opt.SegmentRatio > SegmentRatioFilter.None)
                list.Add("RatioAlignments = " + opt.SegmentRatio.ToString());
            // RatioDifference is left out of the string whenever SegmentRatio includes the
            // AllExceptOneToOne flag.
            if (opt.RatioDifference > RatioDifferenceFilter.None && !opt.SegmentRatio.HasFlag(SegmentRatioFilter.AllExceptOneToOne))
                list.Add("RatioDifference = " + opt.RatioDifference.ToString());

            // Entries are joined with single spaces and no trailing space, e.g. "OneSideEmpty =
            // NoText Duplicates = Exact"; with no entries an empty string is returned.
            var k = list.Count - 1;
            if (list.Count > 0)
            {
                for (int i = 0; i < k; i++)
                {
                    res.Append(list[i] + " ");
                }
                res.Append(list[k]);
                return res.ToString();
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// CustomScore is not considered on its own; it matters only together with SegmentScore set
        /// to Custom.
        /// </summary>
        public static bool HasFilters(this IFilterOptions opt) =>
                   opt.AlphaLengthDifference != LengthDifferenceFilter.None ||
                    opt.OneSideEmpty != OneSideEmptyFilter.None ||
                    opt.RepeatSegment != RepeatSegmentFilter.None ||
                    opt.SameText != SameTextFilter.None ||
                    opt.StringLengthDifference != LengthDifferenceFilter.None ||
                    opt.SegmentRatio != SegmentRatioFilter.None ||
                    opt.SegmentScore != SegmentScoreFilter.None ||
                    opt.RatioDifference != RatioDifferenceFilter.None;

    }

    #region IFilterOptions

    [DataContract]
    public class FilterOptions : IFilterOptions
    {
        [DataMember]
        public OneSideEmptyFilter OneSideEmpty { get; set; }
        [DataMember]
        public SameTextFilter SameText { get; set; }
        [DataMember]
        public RepeatSegmentFilter RepeatSegment { get; set; }
        [DataMember]
        public LengthDifferenceFilter StringLengthDifference { get; set; }
        [DataMember]
        public LengthDifferenceFilter AlphaLengthDifference { get; set; }
        [DataMember]
        public SegmentRatioFilter SegmentRatio { get; set; }
        [DataMember]
        public RatioDifferenceFilter RatioDifference { get; set; }
        [DataMember]
        public SegmentScoreFilter SegmentScore { get; set; }
        /// <summary>
        /// Compared against the segment's byte-parsed score only when SegmentScore is Custom.
        /// </summary>
        [DataMember]
        public int CustomScore { get; set; }
    }

    #endregion
}
