namespace Dorvevex.TranslationSpotting
{
    /// <summary>
    /// What a configuration is tuned for. The names are part of the configuration keys, such as
    /// "en-fr-fMeasure", so their casing matters.
    /// </summary>
    public enum PerformanceMeasures
    {
        precision,
        recall,
        fMeasure
    }

    /// <summary>
    /// How words are stemmed before n-grams are counted: not at all, with a Snowball stemmer, or
    /// by keeping a prefix (3 letters for Greedy, else the number given).
    /// </summary>
    public enum NgramStemmingPolicy
    {
        None,
        Snowball,
        Greedy,
        Greedy4,
        Greedy5,
        Greedy6
    }

    /// <summary>
    /// How the frequency and length scores of an n-gram are combined.
    /// </summary>
    public enum ScoreAggregationPolicy
    {
        ArithmeticMean,
        GeometricMean
    }

    /// <summary>
    /// How the distance between an n-gram's length and the term's length lowers its score.
    /// </summary>
    public enum LengthNormalizationPolicy
    {
        Linear,
        Quadratic,
        Exponential
    }

    /// <summary>
    /// When to stop adding highlights of top n-grams to a sentence.
    /// </summary>
    public enum NgramHighlightingPolicy
    {
        GreedyWithFrequenciesThatSumsTo1,
        StopBeforeAddingANonOverlappingHighlight,
        StopAfterFirstSuccessfulHighlight
    }
}
