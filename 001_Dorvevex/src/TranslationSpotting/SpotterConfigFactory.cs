/*
 * Hands out SpotterConfig instances keyed by source language, target language and the performance
 * measure to optimize. A static dictionary is filled lazily on the first MakeConfig call. It holds
 * three en-fr presets (precision, recall and fMeasure) plus a "generic" fallback. Every lookup
 * returns a copy, so the cached presets are never changed by callers.
 */
using System.Collections.Generic;

namespace Dorvevex.TranslationSpotting
{
    public static class SpotterConfigFactory
    {
        /// <summary>
        /// Stays null until SetAllConfigs runs. After that it maps ConfigKey strings, and the
        /// literal "generic", to preset configs.
        /// </summary>
        static Dictionary<string,SpotterConfig> allConfigs;

        /// <summary>
        /// The measure defaults to fMeasure. For example, ("en","fr",recall) finds "en-fr-recall"
        /// directly, while ("de","en",recall) has no entry and falls back to the generic preset.
        /// </summary>
        public static SpotterConfig MakeConfig(string sourceLang, string targetLang, PerformanceMeasures measureToOptimize=PerformanceMeasures.fMeasure)
        {
            SetAllConfigs();

            string configKey = ConfigKey(sourceLang, targetLang, measureToOptimize);

            if (!allConfigs.ContainsKey(configKey))
            {
                // Any pair other than en-fr, and any measure without a preset, gets the generic
                // config whatever measure was asked for.
                configKey = "generic"; // return "global" config.
            }

            return allConfigs[configKey].Copy(); // Return a copy so client can modify it as he wants.
        }

        public static void SetAllConfigs()
        {
            // Because of this guard, the dictionary is built only once per process. Later calls
            // return at once, and entries added directly to the dictionary are kept.
            if (allConfigs != null) return;

            allConfigs = new Dictionary<string,SpotterConfig>();

            SpotterConfig newConfig;

            string sourceLang = "en";
            string targetLang = "fr";
            PerformanceMeasures measureToOptimize = PerformanceMeasures.precision;

            string configKey;

            // ONLY EN/FR for now.

            configKey = ConfigKey(sourceLang, targetLang, measureToOptimize);
            // For this preset maxNgramLength is not set, so it keeps the field initializer value
            // of 3.
            newConfig = new SpotterConfig(true);

            newConfig.topNgramListLength = 1;
            newConfig.minSentences = 3;
            newConfig.forbidTrailingAndTailingStopwordsInSpottedTranslation = true;
            newConfig.forbidNgramsThatDoNotContainAnyAlphabeticCharacters = false;
            newConfig.ngramLengthNormalizationPolicy = LengthNormalizationPolicy.Quadratic;
            newConfig.ignoreStopWordsInNgramLength = true;
            newConfig.stemmingPolicy = NgramStemmingPolicy.Snowball;
            newConfig.ngramFrequencyWeight = 0.3;
            newConfig.ngramHighlightingPolicy = NgramHighlightingPolicy.StopAfterFirstSuccessfulHighlight;
            newConfig.ngramScoreAggregationPolicy = ScoreAggregationPolicy.GeometricMean;

            allConfigs[configKey] = newConfig;



            configKey = ConfigKey(sourceLang, targetLang, PerformanceMeasures.recall);
            newConfig = new SpotterConfig(true); 

            newConfig.topNgramListLength = 100;
            newConfig.maxNgramLength = 5;
            newConfig.minSentences = 2;
            newConfig.forbidTrailingAndTailingStopwordsInSpottedTranslation = false;
            newConfig.forbidNgramsThatDoNotContainAnyAlphabeticCharacters = false;
            newConfig.ngramLengthNormalizationPolicy = LengthNormalizationPolicy.Exponential;
            newConfig.ignoreStopWordsInNgramLength = true;
            newConfig.stemmingPolicy = NgramStemmingPolicy.Greedy4;
            newConfig.ngramFrequencyWeight = 0.2;
            newConfig.ngramHighlightingPolicy = NgramHighlightingPolicy.StopBeforeAddingANonOverlappingHighlight;
            newConfig.ngramScoreAggregationPolicy = ScoreAggregationPolicy.GeometricMean;

            allConfigs[configKey] = newConfig;


            
            configKey = ConfigKey(sourceLang, targetLang, PerformanceMeasures.fMeasure);
            newConfig = new SpotterConfig(true);

            newConfig.topNgramListLength = 20;
            newConfig.maxNgramLength = 3;
            newConfig.minSentences = 5;
            newConfig.forbidTrailingAndTailingStopwordsInSpottedTranslation = true;
            newConfig.forbidNgramsThatDoNotContainAnyAlphabeticCharacters = true;
            newConfig.ngramLengthNormalizationPolicy = LengthNormalizationPolicy.Quadratic;
            newConfig.ignoreStopWordsInNgramLength = true;
            newConfig.stemmingPolicy = NgramStemmingPolicy.Greedy4;
            newConfig.ngramFrequencyWeight = 0.3;
            newConfig.ngramHighlightingPolicy = NgramHighlightingPolicy.StopBeforeAddingANonOverlappingHighlight;
            newConfig.ngramScoreAggregationPolicy = ScoreAggregationPolicy.GeometricMean;

            allConfigs[configKey] = newConfig;

            // The generic preset is a separate copy of the en-fr fMeasure preset. Changing its
            // stemming policy to Greedy therefore leaves the fMeasure entry on Greedy4.
            SpotterConfig enfrfMeasureConfig = allConfigs[ConfigKey("en", "fr", PerformanceMeasures.fMeasure)].Copy();

            enfrfMeasureConfig.stemmingPolicy = NgramStemmingPolicy.Greedy;
            allConfigs["generic"] = enfrfMeasureConfig;
        } // SetAllConfigs

        public static string ConfigKey(string sourceLang, string targetLang, PerformanceMeasures measureToBeOptimized)
        {
            // Enum ToString gives the member name, so ("en","fr",PerformanceMeasures.fMeasure)
            // becomes "en-fr-fMeasure".
            return string.Format("{0}-{1}-{2}", sourceLang, targetLang, measureToBeOptimized.ToString());
        } // ConfigKey

    } // class SpotterConfigFactory
} // namespace
