/*
 * Read-only selection of one value from each filter enum, plus a numeric CustomScore.
 * LengthDifferenceFilter serves two checks, one on string length and one on alpha length.
 */
namespace Dorvevex.Alignment
{
    public interface IFilterOptions
    {
        OneSideEmptyFilter OneSideEmpty { get; }
        SameTextFilter SameText { get; }
        RepeatSegmentFilter RepeatSegment { get; }
        LengthDifferenceFilter StringLengthDifference { get; }
        LengthDifferenceFilter AlphaLengthDifference { get; }
        SegmentRatioFilter SegmentRatio { get; }
        SegmentScoreFilter SegmentScore { get; }
        RatioDifferenceFilter RatioDifference { get; }
        int CustomScore { get; }
    }
}
