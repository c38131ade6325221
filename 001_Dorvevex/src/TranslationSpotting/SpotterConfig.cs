/*
 * Holds the tuning knobs for translation spotting as public fields, with defaults set by field
 * initializers and the constructor. Copy duplicates every setting into a new instance, so callers
 * can change a config without touching the one it came from. DifferByAtMostNSettings counts how
 * many settings two configs disagree on and compares that count with a limit.
 */
namespace Dorvevex.TranslationSpotting
{
    public class SpotterConfig
    {
        public bool forbidTrailingAndTailingStopwordsInNgrams;

        public bool forbidNgramsThatDoNotContainAnyAlphabeticCharacters;
        public ScoreAggregationPolicy ngramScoreAggregationPolicy;
        /// <summary>
        /// The constructor always overwrites this initializer with its own topNgramListLength
        /// argument, which defaults to 999, so 50 never survives construction.
        /// </summary>
        public int topNgramListLength = 50;
        public int maxNgramLength = 3;
        public int minSentences = 2;

        public bool forbidTrailingAndTailingStopwordsInSpottedTranslation = true;
        public LengthNormalizationPolicy ngramLengthNormalizationPolicy = LengthNormalizationPolicy.Quadratic;
        public bool ignoreStopWordsInNgramLength = true;
        public NgramStemmingPolicy stemmingPolicy = NgramStemmingPolicy.Greedy4;
        public double ngramFrequencyWeight = 0.5;
        public NgramHighlightingPolicy ngramHighlightingPolicy = NgramHighlightingPolicy.StopBeforeAddingANonOverlappingHighlight;

        /// <summary>
        /// Both parameters have defaults, so new SpotterConfig() yields a spotted-translation
        /// stopword ban of true and a list length of 999.
        /// </summary>
        public SpotterConfig(bool trailingOrTailingStopwordsNotAllowedInSpottedTranslation = true, int topNgramListLength=999)
        {
            forbidTrailingAndTailingStopwordsInSpottedTranslation = trailingOrTailingStopwordsNotAllowedInSpottedTranslation;
            this.topNgramListLength = topNgramListLength;
        }

        public SpotterConfig Copy()
        {
            // The object initializer runs after the default constructor, so each of the twelve
            // fields is replaced by this instance's value. All fields are bools, ints, doubles or
            // enums, so the copy shares no state with the original.
            SpotterConfig newConfig = 
                new SpotterConfig() { ignoreStopWordsInNgramLength = this.ignoreStopWordsInNgramLength, 
                                    maxNgramLength = this.maxNgramLength, 
                                    forbidTrailingAndTailingStopwordsInSpottedTranslation = this.forbidTrailingAndTailingStopwordsInSpottedTranslation, 
                                    ngramFrequencyWeight = this.ngramFrequencyWeight, 
                                    ngramHighlightingPolicy = this.ngramHighlightingPolicy,
                                    ngramLengthNormalizationPolicy = this.ngramLengthNormalizationPolicy,
                                    stemmingPolicy = this.stemmingPolicy, 
                                    topNgramListLength = this.topNgramListLength,
                                    ngramScoreAggregationPolicy = this.ngramScoreAggregationPolicy,
                                    minSentences = this.minSentences,
                                    forbidNgramsThatDoNotContainAnyAlphabeticCharacters = this.forbidNgramsThatDoNotContainAnyAlphabeticCharacters,
                                    forbidTrailingAndTailingStopwordsInNgrams = this.forbidTrailingAndTailingStopwordsInNgrams };
            return newConfig;
        }

        /// <summary>
        /// Returns true when the number of differing settings is at most maxDiffsAllowed. For
        /// example, configs that differ only in minSentences and stemmingPolicy give diffCount 2,
        /// which passes with a limit of 2 and fails with 1.
        /// </summary>
        public bool DifferByAtMostNSettings(SpotterConfig config2, int maxDiffsAllowed)
        {
            bool result = true; // Changed below if we find more than maxDiffsAllowed different settings between the configs.
            int diffCount = 0;

            // Ten settings are counted. The two ngram filter flags
            // (forbidTrailingAndTailingStopwordsInNgrams and
            // forbidNgramsThatDoNotContainAnyAlphabeticCharacters) are not counted, so configs
            // that differ only there still pass with a limit of 0.
            if ( minSentences != config2.minSentences ) diffCount++;
            if ( maxNgramLength != config2.maxNgramLength ) diffCount++;
            if ( topNgramListLength != config2.topNgramListLength ) diffCount++;
            if ( forbidTrailingAndTailingStopwordsInSpottedTranslation != config2.forbidTrailingAndTailingStopwordsInSpottedTranslation ) diffCount++;
            if ( ngramLengthNormalizationPolicy != config2.ngramLengthNormalizationPolicy ) diffCount++;
            if ( ignoreStopWordsInNgramLength != config2.ignoreStopWordsInNgramLength ) diffCount++;
            if ( stemmingPolicy != config2.stemmingPolicy ) diffCount++;
            // This is an exact double comparison, so 0.3 and a value computed to be almost 0.3
            // count as a difference.
            if ( ngramFrequencyWeight != config2.ngramFrequencyWeight ) diffCount++;
            if ( ngramHighlightingPolicy != config2.ngramHighlightingPolicy ) diffCount++;
            if ( ngramScoreAggregationPolicy != config2.ngramScoreAggregationPolicy ) diffCount++;

            if (diffCount > maxDiffsAllowed) result = false;

            return result;
        } // DifferByAtMostNSettings
    } // class SpotterConfig
} // namespace
