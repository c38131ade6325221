/*
 * These tests check the translation spotter and its helper classes. Spotter takes aligned source
 * and target sentences plus an optional source term, returns the target sentences with the found
 * translation in <b> tags, and exposes its translation counts and highlighted source sentences.
 * TermExtractor ranks recurring stemmed n-grams, and ExperimentRunner scores spotted spans against
 * expected ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorvevex.TranslationSpotting;
using Xunit;

namespace Dorvevex.Tests.Spotting
{
    public class SpotterTests
    {
        /// <summary>
        /// Zip stops at the shorter array, so a target list shorter than the sources silently drops
        /// the trailing pairs.
        /// </summary>
        private static List<Tuple<string, string>> Pairs(string[] source, string[] target)
        {
            return source.Zip(target, Tuple.Create).ToList();
        }

        [Fact]
        public void SpotterCountsTheSpottedTranslationsWithoutTheQuotesAroundThem()
        {
            // Every sentence is wrapped in guillemets and ends with punctuation, so the expected
            // key checks that neither is taken into the spotted translation.
            var source = new[] { "« The annual report. »", "« An annual report! »", "« Their annual report. »", "« Our annual report. »", "« This annual report. »" };
            var target = new[] { "« Le rapport annuel. »", "« Un rapport annuel ! »", "« Leur rapport annuel. »", "« Notre rapport annuel. »", "« Ce rapport annuel. »" };
            var spotter = new Spotter("en", "fr");

            var spotted = spotter.SpotTranslations(Pairs(source, target), "annual report", Tuple.Create("en", "fr"));

            Assert.Equal("« Le <b>rapport annuel</b>. »", spotted[0]);
            // Single also demands exactly one entry: all five pairs add up under the one key
            // "rapport annuel".
            Assert.Equal(new KeyValuePair<string, int>("rapport annuel", 5), spotter.spottedTranslations.Single());
            Assert.Equal("« The <b>annual report</b>. »", spotter.sourceSentencesWithHighlightedTerm[0]);
        }

        [Theory]
        // The fMeasure preset forbids n-grams without letters: a bare number is no translation.
        [InlineData("annual report", "Le rapport annuel 2023 est paru.|Le rapport annuel 2023 a été lu.|Nous aimons le rapport annuel 2023.|Le rapport annuel 2023 est long.|Envoyez le bilan, 2023.",
            4, "<b>Envoyez le bilan</b>, 2023.")]
        // Regex characters in the term are plain text, in the source and where the term stands in the target.
        [InlineData("C++11", "C++11 ajoute les lambdas.|Nous enseignons aujourd'hui.|Le compilateur est lent.|Les fils sont durs.|Les modèles mémoire comptent.",
            0, "<b>C++11</b> ajoute les lambdas.")]
        public void SpotterHighlightsWordsOnly(string term, string targets, int index, string expected)
        {
            // The pipe splits the data string into five target sentences.
            var target = targets.Split('|');
            // Each source holds the term once, as in "About C++11.", so the source highlight can
            // be checked the same way for every case.
            var source = target.Select(t => "About " + term + ".").ToArray();
            var spotter = new Spotter("en", "fr");

            var spotted = spotter.SpotTranslations(Pairs(source, target), term, Tuple.Create("en", "fr"));

            // The index picks the target sentence whose highlight is checked; in the first case it
            // is the one without "rapport annuel".
            Assert.Equal(expected, spotted[index]);
            Assert.Equal("About <b>" + term + "</b>.", spotter.sourceSentencesWithHighlightedTerm[0]);
        }

        /// <summary>Without a source term, frequency alone ranks the n-grams; the source sentences stay as they are.</summary>
        [Fact]
        public void SpotterWorksWithoutASourceTerm()
        {
            // Four phrases each recur in two sentences, so frequency gives them the edge over the
            // one-off words.
            var target = new[] { "Le rapport annuel est paru.", "Le budget fédéral est voté.", "Le plan vert est prêt.", "La loi sociale est lue.",
                "Le rapport annuel est lu.", "Le budget fédéral est lu.", "Le plan vert est lu.", "La loi sociale est parue." };
            var spotter = new Spotter("en", "fr");

            // Passing null as the term takes the frequency-only path, and every source is the same
            // filler sentence.
            var spotted = spotter.SpotTranslations(Pairs(target.Select(t => "About it.").ToArray(), target), null, Tuple.Create("en", "fr"));

            // More than three means at least one entry per recurring phrase.
            Assert.True(spotter.spottedTranslations.Count > 3);
            Assert.Equal("Le <b>rapport annuel</b> est paru.", spotted[0]);
            Assert.Equal("About it.", spotter.sourceSentencesWithHighlightedTerm[0]);
        }

        [Fact]
        public void TermExtractorRanksTheRecurringNgramFirst()
        {
            var extractor = new TermExtractor();

            extractor.AddDocument(SpotterProgramTests.English.ToList());

            // The terms are the spotter's stemmed n-grams, where * stands for the rest of a word.
            Assert.Equal("ann* rep*", extractor.ExtractTerms()[0]);
        }

        [Fact]
        public void ExperimentRunnerScoresTheSpottingsAgainstTheExpectedOnes()
        {
            // The reference targets mark every "rapport annuel" in bold.
            var expected = SpotterProgramTests.French.Select(s => s.Replace("rapport annuel", "<b>rapport annuel</b>")).ToList();
            // Widening the first expected span to take in "le" makes it differ from a plain
            // "rapport annuel" span, which gives one miss on each side.
            expected[0] = "Le comité a approuvé <b>le rapport annuel</b>.";
            var dataSet = new ExamplesDataSet();
            dataSet.AddExample(new Example(sentencePairs: Pairs(SpotterProgramTests.English, expected.ToArray()), sourceTerm: "annual report"));

            // The runner spots each example with the given spotter and compares the result with
            // the bold spans of the example's targets.
            var results = new ExperimentRunner().Run(dataSet, new Spotter("en", "fr"));

            // Four of the five spans found are expected, and four of the five expected are found.
            Assert.Equal(0.8, results.precision, 9);
            Assert.Equal(0.8, results.recall, 9);
            // F-measure is 2·0.8·0.8 / (0.8 + 0.8) = 0.8, and the last argument compares to nine
            // decimal places.
            Assert.Equal(0.8, results.fMeasure, 9);
        }
    }
}
