/*
 * Finds the likely translation of a source term in aligned source/target sentence pairs and marks
 * it in the target sentences with <b>…</b> tags. SpotTranslations drives a fixed sequence of
 * steps. It counts stemmed n-grams across the distinct target sentences, scores each by how many
 * sentences contain it and how close its word count is to the term's, ranks them and keeps the
 * best few. Each target sentence then gets the first top n-gram that can be marked; the marked
 * spans are gathered and counted by raw and stemmed form, and Surlignage2 re-marks sentences
 * toward the three most frequent spans and tidies the tags. All intermediate results live in
 * fields of the instance, so one instance handles one run at a time, and each run starts with
 * Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Dorvevex.TranslationSpotting.DevUtils;

namespace Dorvevex.TranslationSpotting
{
    public class Spotter : IDisposable
    {
        /// <summary>
        /// This initial value never survives construction, because the only constructor replaces it
        /// with the factory's config for the language pair and measure.
        /// </summary>
        public SpotterConfig config = new SpotterConfig(true, 999);

        /// <summary>
        /// Longest n-gram, in words, that ComputeTargetNgramFrequencies counts. PrepareToWorkOn
        /// assigns it on every run, so the constructor argument only holds until the first run.
        /// </summary>
        public int maxNgramLength;

        /// <summary>
        /// Item1 is the source language and Item2 the target; each SpotTranslations call replaces
        /// it with its own argument.
        /// </summary>
        public Tuple<string, string> languagePair;

        /// <summary>
        /// Wraps spans in &lt;b&gt; and &lt;/b&gt;. Several methods below also match these literal
        /// tags directly, so changing the tags here alone would put them out of step.
        /// </summary>
        private Highlighter highlighter = new Highlighter("<b>", "</b>", true);

        /// <summary>
        /// May be null; the length score, the n-gram length limit and source highlighting each fall
        /// back to a neutral behaviour when it is.
        /// </summary>
        public string sourceTerm;

        public List<string> sourceSentences;

        /// <summary>
        /// Target side as given, with duplicates and order kept; output sentences line up with it
        /// index for index.
        /// </summary>
        public List<string> targetSentencesOriginal;

        /// <summary>
        /// Target sentences with duplicates removed in first-seen order; n-gram counts and the
        /// frequency denominator both use this list.
        /// </summary>
        public List<string> UniqTargetSentences;

        public List<string> ALLsourceSentences;

        public List<string> ALLtargetSentences;

        public List<string> targetSentencesWithSpottings;

        /// <summary>
        /// For each n-gram key, the number of distinct target sentences that contain it at least
        /// once, stored as a double. Keys are space-joined stemmed words, where a trailing * marks
        /// a word that the stemmer changed.
        /// </summary>
        public Dictionary<string, double> ngramFrequencies = new Dictionary<string, double>();

        /// <summary>
        /// Aggregated score per n-gram, with the same keys as ngramFrequencies.
        /// </summary>
        public Dictionary<string, double> ngramScores = new Dictionary<string, double>();

        /// <summary>
        /// ngramScores as a list, best first, built by SortNgrams.
        /// </summary>
        public List<KeyValuePair<string, double>> ngramsSorted = new List<KeyValuePair<string, double>>();

        /// <summary>
        /// Ranked n-grams that pass the length and stop-word filter; empty when a run had too few
        /// distinct pairs.
        /// </summary>
        public List<string> topNgrams = new List<string>();

        /// <summary>
        /// Highlighted spans, lowercased with non-word runs turned into single spaces, paired with
        /// their raw counts and ordered by descending count at the end of a run; Surlignage2 reads
        /// its first three keys.
        /// </summary>
        public List<KeyValuePair<string, int>> spottedTranslations = new List<KeyValuePair<string, int>>();

        /// <summary>
        /// Stems of those spans, each with the summed count of every raw span sharing it, most
        /// frequent first and longer key first on ties.
        /// </summary>
        public List<KeyValuePair<string, int>> stemmedSpottedTranslations = new List<KeyValuePair<string, int>>();

        /// <summary>
        /// Raw span to count; rebuilt on every collection pass.
        /// </summary>
        private Dictionary<string, int> rawSpottedTranslationsDictionary = new Dictionary<string, int>();

        /// <summary>
        /// Stem to count; only Reset clears it, so a second collection without Reset would add to
        /// the old counts.
        /// </summary>
        private Dictionary<string, int> stemmedSpottedTranslationsDictionary = new Dictionary<string, int>();

        /// <summary>
        /// Normalized raw span to its stemmed form. Reset leaves it alone, so stems from earlier
        /// runs are reused, and the sort comparers rely on every raw key having an entry here.
        /// </summary>
        private Dictionary<string, string> cachedStemForRawSpottedTranslations = new Dictionary<string, string>();

        /// <summary>
        /// Scratch set of the n-grams already counted in the current sentence, cleared per sentence
        /// so that a repeated n-gram counts once.
        /// </summary>
        private HashSet<string> ngramsThisSentence = new HashSet<string>();

        /// <summary>
        /// When true, each run uses config.maxNgramLength unchanged; when false, the limit grows
        /// with the source term's length.
        /// </summary>
        public bool fixedMaxNgramLength;

        /// <summary>
        /// Built for the constructor's target language.
        /// </summary>
        public StopWordsScrubber swScrubber;

        /// <summary>
        /// Receives this instance when a run starts and ends, so it can read the fields; Reset
        /// resets it too.
        /// </summary>
        public SpotterObserver observer;

        /// <summary>
        /// Source sentences with the term wrapped in tags. Null source entries are skipped, so
        /// indexes can drift from sourceSentences.
        /// </summary>
        public List<string> sourceSentencesWithHighlightedTerm = new List<string>();

        /// <summary>
        /// The stop-word scrubber and the config are fixed here for this language pair, while
        /// SpotTranslations takes its own pair for stemming and word counting, so the two can
        /// differ if a caller passes another pair.
        /// </summary>
        public Spotter(string sourceLangID, string targetLangID, PerformanceMeasures optimizeWhat = PerformanceMeasures.fMeasure, int maxNgramLength = 3)
        {
            this.maxNgramLength = maxNgramLength;
            swScrubber = new StopWordsScrubber(targetLangID);
            languagePair = new Tuple<string, string>(sourceLangID, targetLangID);
            observer = new SpotterObserver();
            config = SpotterConfigFactory.MakeConfig(sourceLangID, targetLangID, optimizeWhat);
        }

        /// <summary>
        /// Drops every working collection and disposes the highlighter, scrubber and observer. Call
        /// it at most once and don't use the instance afterwards: the pipeline methods and a second
        /// Dispose dereference the nulled fields.
        /// </summary>
        public void Dispose()
        {
            languagePair = null;
            sourceTerm = null;
            sourceSentences = null;
            targetSentencesOriginal = null;
            UniqTargetSentences = null;
            targetSentencesWithSpottings = null;
            spottedTranslations = null;
            stemmedSpottedTranslations = null;
            config = null;
            rawSpottedTranslationsDictionary = null;
            stemmedSpottedTranslationsDictionary = null;
            cachedStemForRawSpottedTranslations = null;
            ngramsThisSentence = null;
            ngramFrequencies = null;
            ngramScores = null;
            ngramsSorted = null;
            topNgrams = null;
            highlighter.Dispose();
            highlighter = null;
            swScrubber.Dispose();
            swScrubber = null;
            observer.Dispose();
            observer = null;
        }

        /// <summary>
        /// Score, frequency and top lists get new instances, so lists a caller took from an earlier
        /// run keep their contents, while the raw and stemmed span counts are cleared in place. The
        /// stem cache is kept; ngramsSorted is replaced only when a run scores n-grams.
        /// </summary>
        public void Reset()
        {
            ngramScores = new Dictionary<string, double>();
            ngramFrequencies = new Dictionary<string, double>();
            topNgrams = new List<string>();
            rawSpottedTranslationsDictionary.Clear();
            stemmedSpottedTranslationsDictionary.Clear();
            observer.Reset();
        }

        /// <summary>
        /// Runs the whole pipeline and returns one highlighted target sentence per input pair, in
        /// input order and with duplicates included. The languagePair argument replaces the stored
        /// one for this and later calls.
        /// </summary>
        public List<string> SpotTranslations(List<Tuple<string, string>> sentencePairs, string sourceTerm, Tuple<string, string> languagePair)
        {
            // Tuple equality compares the items, so identical pairs collapse here; this list
            // serves only the size check below. Five pairs with two identical give a count of 4.
            List<Tuple<string, string>> listCP = new List<Tuple<string, string>>(sentencePairs).Distinct().ToList();

            Reset();
            observer.OnSpottingStart(this);
            // Passes the original list, duplicates included, which keeps the output aligned with
            // the input.
            PrepareToWorkOn(sentencePairs, sourceTerm, languagePair);
            

            // Below config.minSentences distinct pairs nothing is scored and topNgrams stays empty
            // after Reset. Target sentences then come out with their old tags stripped and none
            // added, collection finds no spans, and Surlignage2 does nothing.
            if (listCP.Count >= config.minSentences) {
                ComputeTargetNgramFrequencies();
                ComputeAggregateNgramScores();
                SortNgrams();
                KeepOnlyMostLikelyNgrams();
            }
           
            // Order matters here: collection reads targetSentencesWithSpottings, and Surlignage2
            // reads both that list and the ranking that collection builds.
            HighlightTargetSentences();
            HighlightSourceSentences();
            CollectSpottedTranslations();
            Surlignage2();
            observer.OnSpottingEnd(this);           
            return targetSentencesWithSpottings;
        }

        public void PrepareToWorkOn(List<Tuple<string, string>> SentencePairs, string sourceTerm, Tuple<string, string> languagePair)
        {
            // Both branches assign, so the value from the constructor is always replaced here.
            if (fixedMaxNgramLength) {
                maxNgramLength = config.maxNgramLength;
            }
            else {
                int numberOfWordsInTerm = 0;
                if (sourceTerm != null) {
                    numberOfWordsInTerm = TextUtils.CountWords(sourceTerm);
                }
                
                // Lets a longer term be matched by n-grams of up to twice its word count. With a
                // config value of 3 and a two-word term the limit is max(3, 4) = 4; with a null
                // term it stays at the config value.
                this.maxNgramLength = Math.Max(config.maxNgramLength, 2 * numberOfWordsInTerm);
            }

            // Splits the pairs into parallel lists, so that index i on each side comes from the
            // same pair.
            List<string> sourceSentences = new List<string>();
            List<string> targetSentences = new List<string>();
            foreach (Tuple<string, string> tuple in SentencePairs) {
                sourceSentences.Add(tuple.Item1);
                targetSentences.Add(tuple.Item2);
            }

            PrepareToWorkOn(sourceSentences, targetSentences, sourceTerm, languagePair);
        }

        /// <summary>
        /// Stores the caller's lists themselves, not copies, so later changes to them show up in
        /// the highlighting steps.
        /// </summary>
        public void PrepareToWorkOn(List<string> sourceSentences, List<string> targetSentences, string sourceTerm, Tuple<string, string> languagePair)
        {
            this.sourceTerm = sourceTerm;
            this.languagePair = languagePair;
            this.sourceSentences = sourceSentences;
            targetSentencesOriginal = targetSentences;
            // LINQ Distinct keeps first-seen order and compares strings exactly, so sentences that
            // differ only in case or tags stay separate entries.
            UniqTargetSentences = targetSentencesOriginal.Distinct().ToList();
        }

        /// <summary>
        /// Counts every run of 1 to maxNgramLength consecutive stemmed words by the number of
        /// distinct target sentences containing it. For the words [a, b, c] and a limit of 2, the
        /// candidates are a, a b, b, b c and c, and IgnoreNgram then filters each of them.
        /// </summary>
        public virtual void ComputeTargetNgramFrequencies()
        {
            foreach (string aSentence in UniqTargetSentences) {
                Tracer.trace("Spotter.ComputeTargetNgramFrequencies", ("aSentence=" + aSentence).FixNL());
                ngramsThisSentence.Clear();
                // Lowercasing first makes the counts ignore case; existing tags are then stripped
                // before the sentence is split into words.
                string tgtLower = aSentence.ToLower();
                tgtLower = highlighter.RemoveHighlights(tgtLower);
                string[] words = TextUtils.SplitIntoWords(tgtLower);
                // Stemming comes before n-grams are built, so inflected forms of the same words
                // share a key; changed words carry a trailing *.
                words = StemNgram(words);
                for (int startIndex = 0; startIndex < words.Count(); startIndex++) {
                    for (int len = 1; len <= this.maxNgramLength; len++) {
                        int endIndex = startIndex + len;
                        // Near the end of the sentence only the shorter n-grams that fit are
                        // produced.
                        if (endIndex > words.Count()) {
                            break;
                        }

                        string[] wordsInNgram = ArrayExtensions.Slice(words, startIndex, endIndex);
                        // A filtered n-gram is skipped, but longer n-grams starting at the same
                        // word are still tried.
                        if (IgnoreNgram(wordsInNgram)) { continue; }
                        string ngram = String.Join(" ", wordsInNgram);
                        UpdateNgramFrequency(ngram);
                    }
                }
            }
        }

        /// <summary>
        /// Applies up to three filters in order and returns true at the first match. The
        /// all-stop-words check always runs; the edge stop-word check and the digits-only check
        /// each run only when their config flag is set.
        /// </summary>
        public bool IgnoreNgram(string[] wordsInNgram)
        {
            bool result = false;
            if (swScrubber.IsAllStopWords(wordsInNgram)) {
                result = true;
            }
            else if (config.forbidTrailingAndTailingStopwordsInNgrams && swScrubber.StartsOrEndsWithStopWord(wordsInNgram)) {
                result = true;
            }
            else if (config.forbidNgramsThatDoNotContainAnyAlphabeticCharacters && this.DoesNotContainAnyAlphabeticCharacters(wordsInNgram)) {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// True when the n-gram, with its stem markers removed, holds only digits and whitespace.
        /// So 42 and 12 34 count, while any letter or punctuation, as in 12-3, makes it false; an
        /// empty join also matches.
        /// </summary>
        public bool DoesNotContainAnyAlphabeticCharacters(string[] words)
        {
            bool result = false;
            string ngram = String.Join(" ", words);
            // Removing the marker lets a marked word made of digits still count as digits only.
            ngram = ngram.Replace("*", "");
            var allMatches = TextUtils.FindAll(@"^[\d\s]*$", ngram);
            if (allMatches.Count() > 0) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Adds one only the first time an n-gram appears in the current sentence, which makes
        /// ngramFrequencies a count of sentences rather than of occurrences.
        /// </summary>
        public void UpdateNgramFrequency(string ngram)
        {
            if (!ngramsThisSentence.Contains(ngram)) {
                ngramsThisSentence.Add(ngram);
                double freq;
                if (!ngramFrequencies.TryGetValue(ngram, out freq)) {
                    freq = 0.0;
                }

                ngramFrequencies[ngram] = freq + 1.0;
            }
        }

        /// <summary>
        /// The frequency part is the share of distinct target sentences that contain the n-gram: 6
        /// of 8 sentences gives 0.75. The division can't be by zero, since counts exist only if
        /// some sentence produced them.
        /// </summary>
        public void ComputeAggregateNgramScores()
        {
            int numberOfSentences = UniqTargetSentences.Count();
            foreach (string ngram in ngramFrequencies.Keys.ToList()) {
                double frequencyScore = ngramFrequencies[ngram] / numberOfSentences;
                double lenghtDeviationScore = NgramLengthDeviationScore(ngram);
                double aggregatedScore = AggregateNgramScores(frequencyScore, lenghtDeviationScore);
                ngramScores[ngram] = aggregatedScore;
            }
        }

        /// <summary>
        /// Returns 1.0 without a source term; otherwise it returns c1 / (c1 + delta), with c1 the
        /// term's word count and delta the difference in word counts shaped by the policy. For a
        /// two-word term, a three-word n-gram scores 2/3 under Linear and Quadratic and 0.5 under
        /// Exponential; a four-word one scores 0.5, 2/6 and 2/6. Equal lengths always score 1.
        /// </summary>
        public double NgramLengthDeviationScore(string ngram)
        {
            double result = 1.0;
            if (sourceTerm != null) {
                string lang;
                lang = SourceLang();
                // Each side is counted with its own language passed to CountWords.
                int c1 = TextUtils.CountWords(sourceTerm, lang);
                double delta;
                lang = TargetLang();
                delta = Math.Abs(TextUtils.CountWords(ngram, lang) - c1);
                switch (config.ngramLengthNormalizationPolicy) {
                    case LengthNormalizationPolicy.Quadratic: {
                        delta = delta * delta;
                        break;
                    }

                    case LengthNormalizationPolicy.Exponential: {
                        // Keeps an exact length match at 0, since 2^0 would turn it into 1 and
                        // deny a perfect match its full score.
                        if (delta != 0) {
                            delta = Math.Pow(2, delta);
                        }

                        break;
                    }

                    case LengthNormalizationPolicy.Linear: {
                        break;
                    }
                }

                // c1 is an int but denom is a double, so this is not integer division. A zero
                // denominator happens only when a zero-word term meets a zero-word n-gram and
                // leaves 1.0; a zero-word term with any difference scores 0.
                double denom = c1 + delta;
                if (denom != 0.0) {
                    result = c1 / denom;
                }
            }

            return result;
        }

        /// <summary>
        /// Blends the two parts with the weight w = config.ngramFrequencyWeight. ArithmeticMean
        /// gives w*f + (1-w)*l, so w 0.7, f 0.75 and l 0.5 give 0.675. GeometricMean gives f^w *
        /// l^(1-w), about 0.664 for the same numbers, and drops to 0 when either part is 0. Any
        /// other policy leaves 0.
        /// </summary>
        public double AggregateNgramScores(double frequencyScore, double lenghtDeviationScrore)
        {
            double result = 0.0;
            switch (config.ngramScoreAggregationPolicy) {
                case ScoreAggregationPolicy.ArithmeticMean: {
                    result = (this.config.ngramFrequencyWeight * frequencyScore) + ((1 - this.config.ngramFrequencyWeight) * lenghtDeviationScrore);
                    break;
                }

                case ScoreAggregationPolicy.GeometricMean: {
                    result = Math.Pow(frequencyScore, this.config.ngramFrequencyWeight) * Math.Pow(lenghtDeviationScrore, 1 - this.config.ngramFrequencyWeight);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps ranked n-grams longer than two characters that aren't a listed stop word. The
        /// limit counts positions, not kept entries: with a limit of 5 and two of the first five
        /// rejected, only 3 survive.
        /// </summary>
        public virtual void KeepOnlyMostLikelyNgrams()
        {
            // Sorting here lets this method work without a prior SortNgrams call.
            SortNgrams();
            topNgrams = new List<string>();
            for (int i = 0; i < ngramsSorted.Count; i++) {
                if (i == this.config.topNgramListLength) {
                    break;
                }
                string qfrac = ngramsSorted[i].Key;
                // Compares the whole key, stem markers included, with the list entries.
                bool aStopWord = swScrubber.stopwords.wordsList.Contains(qfrac);
                if (ngramsSorted[i].Key.Length > 2 && !aStopWord) {
                    topNgrams.Add(ngramsSorted[i].Key);
                }
            }
        }

        /// <summary>
        /// Orders by descending score, and on equal scores puts the longer key first by character
        /// count. List.Sort is not stable, so entries equal in both score and length come out in no
        /// fixed order.
        /// </summary>
        public void SortNgrams()
        {
            var sorted = ngramScores.ToList();
            sorted.Sort((KeyValuePair<string, double> firstPair, KeyValuePair<string, double> nextPair) =>
            {
                if (nextPair.Value > firstPair.Value) {
                    return 1;
                }
                else if (nextPair.Value < firstPair.Value) {
                    return -1;
                }

                int byNgramLength = nextPair.Key.Length.CompareTo(firstPair.Key.Length);
                return byNgramLength;
            }
            );
            ngramsSorted = sorted;
            Tracer.trace("Spotter.SortNgrams", "sortedNgrams=" + ObjectPrettyPrinter.Dump(ngramsSorted, false).FixNL());
        }

        /// <summary>
        /// Builds one output per original target sentence, duplicates included. Existing tags are
        /// removed first, so a sentence's old marks never count as spottings.
        /// </summary>
        public void HighlightTargetSentences()
        {
            targetSentencesWithSpottings = new List<string>();
            foreach (string aSentence in targetSentencesOriginal) {
                string stripped = RemoveHighlights(aSentence);
                stripped = HihlightBestNgramsInSentence(stripped);
                targetSentencesWithSpottings.Add(stripped);
            }
        }

        /// <summary>
        /// Marks the term in each non-null source sentence after stripping old tags. The result is
        /// only stored; SpotTranslations doesn't return it.
        /// </summary>
        public void HighlightSourceSentences()
        {
            sourceSentencesWithHighlightedTerm = new List<string>();
            foreach (string aSentence in sourceSentences) {
                if (aSentence == null) { continue; }
                string stripped = RemoveHighlights(aSentence);
                // Without a source term there is nothing to highlight in the source.
                if (sourceTerm != null) stripped = highlighter.Highlight(sourceTerm, stripped);
                sourceSentencesWithHighlightedTerm.Add(stripped);
            }
        }

        public string RemoveHighlights(string sentenceWithHighlights)
        {
            // Literal, case-sensitive removal, so upper-case tags stay.
            return sentenceWithHighlights.Replace("<b>", "").Replace("</b>", "");
        }

        /// <summary>
        /// Tries the top n-grams in rank order on a tag-free copy of the sentence. The loop only
        /// tries while the sentence has no &lt;b&gt;, so the first n-gram that produces a tag is
        /// the only one applied, whatever the policy. With no top n-grams the sentence comes back
        /// stripped.
        /// </summary>
        public string HihlightBestNgramsInSentence(string sentence)
        {
            // This pattern also catches <B>, </B> and slash runs such as <//b>, which
            // RemoveHighlights leaves in place.
            string s2 = Regex.Replace(sentence, @"</*b>", "", RegexOptions.IgnoreCase);
            foreach (string ngram in topNgrams) {
                if (ngram.Length > 2 && !s2.Contains("<b>")) {
                    bool stop;
                    s2 = this.TryAddHighlight(ngram, s2, out stop);
                    if (stop) {
                        break;
                    }
                }
            }

            // Optionally moves stop words at the edges of the highlight outside the tags.
            if (config.forbidTrailingAndTailingStopwordsInSpottedTranslation) {
                s2 = RemoveLeadingAndTrailingStopwordsFromHighlights(s2);
            }

            return s2;
        }

        /// <summary>
        /// Counts opening tags before and after highlighting and reports through stop whether the
        /// caller should quit. GreedyWithFrequenciesThatSumsTo1 stops once any tag exists.
        /// StopBeforeAddingANonOverlappingHighlight undoes the attempt and stops when tags already
        /// existed and the attempt either added a separate tag or changed nothing. Any other policy
        /// never stops.
        /// </summary>
        public string TryAddHighlight(string ngram, string sentence, out bool stop)
        {
            stop = false;
            // The opening tag serves as a regex pattern; <b> contains no special characters.
            int matchCount = Regex.Matches(sentence, OpeningTag()).Count;
            string sentenceCopy = string.Copy(sentence);
            sentence = this.HighlightNgram(ngram, sentence);
            int matchCountNew = Regex.Matches(sentence, OpeningTag()).Count;
            switch (config.ngramHighlightingPolicy) {
                case NgramHighlightingPolicy.GreedyWithFrequenciesThatSumsTo1: {
                    if (matchCountNew > 0) {
                        stop = true;
                    }

                    break;
                }

                case NgramHighlightingPolicy.StopBeforeAddingANonOverlappingHighlight: {
                    if (matchCount > 0) {
                        if (matchCountNew > matchCount || sentenceCopy == sentence) {
                            sentence = sentenceCopy;
                            stop = true;
                        }
                    }

                    break;
                }
            }

            return sentence;
        }

        /// <summary>
        /// Runs three case-insensitive passes with the scrubber's stop-word pattern, whose first
        /// group must capture the stop word because the replacements refer to it. A highlight
        /// holding only a stop word loses its tags. A leading stop word moves before &lt;b&gt;
        /// (&lt;b&gt;the solar&lt;/b&gt; becomes the &lt;b&gt;solar&lt;/b&gt; when the matches) and
        /// a trailing one moves after &lt;/b&gt;. Each pass runs once, so a highlight starting with
        /// two stop words loses only the first.
        /// </summary>
        public string RemoveLeadingAndTrailingStopwordsFromHighlights(string highlightedSentence)
        {
            string _stopWords_anyTag = swScrubber.Regex();
            string s1 = highlightedSentence;
            string pattern1 = @"<b>" + _stopWords_anyTag + @"</b>";
            string s2 = Regex.Replace(s1, pattern1, "$1", RegexOptions.IgnoreCase);

            string pattern2 = @"<b>" + _stopWords_anyTag + @"(\W)";
            string s3 = Regex.Replace(s2, pattern2, @"$1$2<b>", RegexOptions.IgnoreCase);

            string pattern3 = @"(\W)" + _stopWords_anyTag + @"</b>";
            string s4 = Regex.Replace(s3, pattern3, @"</b>$1$2", RegexOptions.IgnoreCase);

            return s4;
        }

        /// <summary>
        /// Must follow HighlightTargetSentences, since it reads the spans that step produced.
        /// </summary>
        public void CollectSpottedTranslations()
        {
            CountRawAndStemmedSpottedTranslationFrequencies();
            SortRawAndStemmedSpottedTranslations();
        }

        /// <summary>
        /// Extracts the text between each &lt;b&gt; and the nearest following &lt;/b&gt; in every
        /// output sentence and counts it.
        /// </summary>
        public void CountRawAndStemmedSpottedTranslationFrequencies()
        {
            this.rawSpottedTranslationsDictionary = new Dictionary<string, int>();
            foreach (var aTranslation in targetSentencesWithSpottings) {
                var List = TextUtils.FindAll("<b>(.*?)</b>", aTranslation, aMatch => aMatch.Groups[1].Value);
                foreach (var p2 in List) {
                    AddSpottedTranslationOccurence(p2);
                }
            }
        }

        /// <summary>
        /// The stem list is ordered by count, longer first on ties. The raw list is ordered by its
        /// stem's total, then shorter forms first within one stem and longer forms first otherwise.
        /// It is then re-sorted ascending by its own count and reversed, so descending raw count
        /// decides the final order; raws x:3 and y:2 sharing a stem end as x, then y. Equal raw
        /// counts need not keep the earlier order, because List.Sort is not stable.
        /// </summary>
        public void SortRawAndStemmedSpottedTranslations()
        {
            this.stemmedSpottedTranslations = new List<KeyValuePair<string, int>>(this.stemmedSpottedTranslationsDictionary);
            this.stemmedSpottedTranslations.Sort((KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair) =>
            {
                if (nextPair.Value > firstPair.Value) {
                    return 1;
                }
                else if (nextPair.Value < firstPair.Value) {
                    return -1;
                }

                int byTranslationLength = nextPair.Key.Length.CompareTo(firstPair.Key.Length);
                return byTranslationLength;
            }
            );
            this.spottedTranslations = new List<KeyValuePair<string, int>>();
            var sortedRawTranslations = new List<KeyValuePair<string, int>>(this.rawSpottedTranslationsDictionary);
            sortedRawTranslations.Sort((KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair) =>
            {
                // Every raw key was cached by AddSpottedTranslationOccurence and its stem counted,
                // so these lookups find an entry.
                string nextRawStem = this.cachedStemForRawSpottedTranslations[nextPair.Key];
                int nextStemFrequency = this.stemmedSpottedTranslationsDictionary[nextRawStem];
                string firstRawStem = this.cachedStemForRawSpottedTranslations[firstPair.Key];
                int firstFrequency = this.stemmedSpottedTranslationsDictionary[firstRawStem];
                if (nextStemFrequency > firstFrequency) {
                    return 1;
                }
                else if (nextStemFrequency < firstFrequency) {
                    return -1;
                }
                else if (nextRawStem == firstRawStem) {
                    var byShorterTranslation = firstPair.Key.Length.CompareTo(nextPair.Key.Length);
                    return byShorterTranslation;
                }
                else {
                    // In theory, we want to favor long ngrams over short ones...
                    int byTranslationLength = nextPair.Key.Length.CompareTo(firstPair.Key.Length);
                    return byTranslationLength;
                }
            }
            );
            this.spottedTranslations = sortedRawTranslations;
            this.spottedTranslations.Sort((KeyValuePair<string, int> x, KeyValuePair<string, int> y) => { return x.Value.CompareTo(y.Value);});
            // Highest count first, which Surlignage2 relies on when it reads entries 0 to 2.
            this.spottedTranslations.Reverse();
        }

        /// <summary>
        /// Keeps only the first raw translation of each stem, counted with the stem's occurrences
        /// </summary>
        public void PruneSpottedTranslations()
        {
            // Walks spottedTranslations in its current order, so the raw form kept for each stem
            // is its highest-ranked one. With x:3 and y:2 sharing a stem counted 5, the result
            // holds x:5 and drops y.
            var prunedSpottingsList = new List<KeyValuePair<string, int>>();
            var seenCandidate = new HashSet<string>();
            foreach (var stemmedTranslation in spottedTranslations)
            {
                string rawTranslation = stemmedTranslation.Key;
                string stemEquivalent = cachedStemForRawSpottedTranslations[rawTranslation];
                if (!seenCandidate.Contains(stemEquivalent))
                {
                    int occurences = stemmedSpottedTranslationsDictionary[stemEquivalent];
                    prunedSpottingsList.Add(new KeyValuePair<string, int>(rawTranslation, occurences));
                    seenCandidate.Add(stemEquivalent);
                }
            }

            this.spottedTranslations = prunedSpottingsList;
        }

        /// <summary>
        /// Normalizes the span by lowercasing it and turning every run of non-word characters into
        /// one space, so "Solar-Panels," becomes "solar panels " with a trailing space. The stem is
        /// computed once per normalized form and cached, and then both the raw and the stem counter
        /// grow by one.
        /// </summary>
        public void AddSpottedTranslationOccurence(string rawTranslation)
        {
            rawTranslation = rawTranslation.ToLower();
            rawTranslation = Regex.Replace(rawTranslation, @"\W+", " ");
            string rawStem;
            if (!cachedStemForRawSpottedTranslations.TryGetValue(rawTranslation, out rawStem))
            {
                string[] words = TextUtils.SplitIntoWords(rawTranslation);
                string[] stemmedNGram = StemNgram(words);
                rawStem = string.Join(" ", stemmedNGram);
            }

            cachedStemForRawSpottedTranslations[rawTranslation] = rawStem;
            int stemCounter;
            if (!stemmedSpottedTranslationsDictionary.TryGetValue(rawStem, out stemCounter))
            {
                stemCounter = 0;
            }

            stemmedSpottedTranslationsDictionary[rawStem] = stemCounter + 1;
            int rawCount;
            if (!rawSpottedTranslationsDictionary.TryGetValue(rawTranslation, out rawCount))
            {
                rawCount = 0;
            }

            rawSpottedTranslationsDictionary[rawTranslation] = rawCount + 1;
        }

        public string HighlightNgram(string ngram, string sentence)
        {
            sentence = highlighter.Highlight(ngram, sentence);
            return sentence;
        }

        public string OpeningTag()
        {
            return highlighter.openingTag;
        }

        /// <summary>
        /// Both read the pair set by the latest PrepareToWorkOn, or the constructor's pair before
        /// any run.
        /// </summary>
        public string SourceLang()
        {
            return languagePair.Item1;
        }

        public string TargetLang()
        {
            return languagePair.Item2;
        }

        /// <summary>
        /// Builds a target-language stemmer on each call and appends * to every word the stemmer
        /// changed, leaving unchanged words bare. If a stemmer turns panels into panel, then panels
        /// gives panel* while panel gives panel, and the two don't share a key.
        /// </summary>
        public string[] StemNgram(string[] ngramWords)
        {
            List<string> stemmedNgramWords = new List<string>();
            string lang = TargetLang();
            IStemmer stemmer = MakeStemmer(lang);
            foreach (string word in ngramWords) {
                string stemmedWord = stemmer.stemWord(word);
                if (stemmedWord != word) {
                    stemmedWord += "*";
                }

                stemmedNgramWords.Add(stemmedWord);
            }

            return stemmedNgramWords.ToArray();
        }

        /// <summary>
        /// Maps the config's stemming policy to a stemmer; the greedy variants differ only in the
        /// number passed, 3 to 6. Any other policy value throws.
        /// </summary>
        public IStemmer MakeStemmer(string language)
        {
            IStemmer stemmer = null;
            switch (config.stemmingPolicy) {
                case NgramStemmingPolicy.None: {
                    stemmer = new StemmerNull();
                    break;
                }

                case NgramStemmingPolicy.Snowball: {
                    stemmer = new SnowballStemmer(language);
                    break;
                }

                case NgramStemmingPolicy.Greedy: {
                    stemmer = new StemmerGreedy(language, 3);
                    break;
                }

                case NgramStemmingPolicy.Greedy4: {
                    stemmer = new StemmerGreedy(language, 4);
                    break;
                }

                case NgramStemmingPolicy.Greedy5: {
                    stemmer = new StemmerGreedy(language, 5);
                    break;
                }

                case NgramStemmingPolicy.Greedy6: {
                    stemmer = new StemmerGreedy(language, 6);
                    break;
                }

                default: {
                    throw new Exception("Following policy is not yet supported: " + config.stemmingPolicy.ToString());
                }
            }

            return stemmer;
        }

        /// <summary>
        /// Accepts exactly three case-sensitive names; anything else, including other casing,
        /// throws.
        /// </summary>
        public static PerformanceMeasures PerformanceMeasureWithName(string name)
        {
            PerformanceMeasures perfMeasure;
            switch (name) {
                case "precision": {
                    perfMeasure = PerformanceMeasures.precision;
                    break;
                }

                case "recall": {
                    perfMeasure = PerformanceMeasures.recall;
                    break;
                }

                case "fMeasure": {
                    perfMeasure = PerformanceMeasures.fMeasure;
                    break;
                }

                default: {
                    throw new Exception("Bad measure name: " + name);
                }
            }

            return perfMeasure;
        }

        /// <summary>
        /// Reworks highlights toward the three top spotted translations when more than three exist,
        /// using nested checks on which keys each sentence and each existing highlight contain. It
        /// then applies the same number handling and tag cleanup as Surlignage2, including the
        /// rewrite of the sourceTerm field. SpotTranslations calls Surlignage2 rather than this
        /// method.
        /// </summary>
        public void Surlignage()
        {
            if (spottedTranslations.Count > 3)
            {
                for (int z = 0; z < targetSentencesWithSpottings.Count - 1; z++)
                {
                    var collationDesMots = TextUtils.FindAll("<b>(.*?)</b>", targetSentencesWithSpottings[z], aMatch => aMatch.Groups[1].Value);
                    if (collationDesMots.Count == 0) // permet de vérifier qu'il n'y pas de highlighting déjà présent 
                    {
                        if (targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[0].Key))
                        {
                            targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[0].Key, "<b>" + Regex.Match(targetSentencesWithSpottings[z], this.spottedTranslations[0].Key, RegexOptions.IgnoreCase) + "</b>", RegexOptions.IgnoreCase);
                        }
                    }
                    if (collationDesMots.Count == 0)
                    {
                        if (!targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[0].Key))
                        {
                            if (targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[1].Key))
                            {
                                targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[1].Key, "<b>" + Regex.Match(targetSentencesWithSpottings[z], this.spottedTranslations[1].Key, RegexOptions.IgnoreCase) + "</b>", RegexOptions.IgnoreCase);
                            }
                        }
                    }
                    if (collationDesMots.Count == 0)
                    {
                        if (!targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[0].Key))
                        {
                            if (!targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[1].Key))
                            {
                                if (targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[2].Key))
                                {
                                    targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[2].Key, "<b>" + Regex.Match(targetSentencesWithSpottings[z], this.spottedTranslations[2].Key, RegexOptions.IgnoreCase) + "</b>", RegexOptions.IgnoreCase);
                                }
                            }
                        }
                    }
                    // Each existing highlight may be swapped for the first, second or third key in
                    // turn; the four-character prefix comparisons keep highlights that start like
                    // the candidate key or the source term.
                    foreach (string highlight in collationDesMots)
                    {
                        if (highlight.ToLower() != this.spottedTranslations[0].Key)
                        {
                            if (targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[0].Key))
                            {

                                if (!highlight.ToLower().Contains(this.spottedTranslations[0].Key) && this.sourceTerm != highlight && highlight.Length > 3)
                                {
                                    if (this.spottedTranslations[0].Key.Length > 3)
                                    {
                                        var match = Regex.Match(targetSentencesWithSpottings[z], this.spottedTranslations[0].Key, RegexOptions.IgnoreCase);
                                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "<b>" + highlight + "</b>", highlight);
                                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[0].Key, "<b>" + match + "</b>", RegexOptions.IgnoreCase);
                                    }
                                }
                            }
                        }

                        if (highlight.ToLower() != this.spottedTranslations[0].Key)
                        {
                            if (highlight.ToLower() != this.spottedTranslations[1].Key)
                            {
                                if (this.spottedTranslations[0].Key.Length > 3 && highlight.Length > 3)  // evites les problèmes avec les petits mots
                                {
                                    if (!targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[0].Key))
                                    {
                                        if (targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[1].Key))
                                        {
                                            if (!highlight.Contains(this.spottedTranslations[1].Key))
                                            {
                                                if (highlight.Substring(0, 4) != this.spottedTranslations[0].Key.Substring(0, 4) && highlight.Length > 3)
                                                {
                                                    if (this.spottedTranslations[1].Key.Length > 3)
                                                    {
                                                        if (highlight.Substring(0, 4).ToLower() != this.spottedTranslations[1].Key.Substring(0, 4).ToLower())
                                                        {
                                                            var match = Regex.Match(targetSentencesWithSpottings[z], this.spottedTranslations[1].Key, RegexOptions.IgnoreCase);
                                                            targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "<b>" + highlight + "</b>", highlight);
                                                            targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[1].Key, "<b>" + match + "</b>", RegexOptions.IgnoreCase);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (highlight.ToLower() != this.spottedTranslations[0].Key)
                        {
                            if (highlight.ToLower() != this.spottedTranslations[1].Key)
                            {
                                if (highlight.ToLower() != this.spottedTranslations[2].Key)
                                {
                                    if (!targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[0].Key))
                                    {
                                        if (!targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[1].Key))
                                        {
                                            if (targetSentencesWithSpottings[z].ToLower().Contains(this.spottedTranslations[2].Key))
                                            {
                                                if (!highlight.Contains(this.spottedTranslations[2].Key) && highlight.Length > 3)
                                                {
                                                    if (this.spottedTranslations[0].Key.Length > 3)
                                                    {
                                                        if (this.spottedTranslations[1].Key.Length > 3)
                                                        {
                                                            if (this.spottedTranslations[2].Key.Length > 3)
                                                            {
                                                                if (highlight.Substring(0, 4).ToLower() != this.spottedTranslations[2].Key.Substring(0, 4).ToLower() && this.sourceTerm.Length > 3 && highlight.Substring(0, 4) != this.sourceTerm.Substring(0, 4))
                                                                {
                                                                    if (highlight.Substring(0, 4) != this.spottedTranslations[0].Key.Substring(0, 4))
                                                                    {
                                                                        if (highlight.Substring(0, 4) != this.spottedTranslations[1].Key.Substring(0, 4))
                                                                        {
                                                                            var match = Regex.Match(targetSentencesWithSpottings[z], this.spottedTranslations[2].Key, RegexOptions.IgnoreCase);
                                                                            targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "<b>" + highlight + "</b>", highlight);
                                                                            targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[2].Key, "<b>" + match + "</b>", RegexOptions.IgnoreCase);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    var nombre = new Regex(@"\d+");
                    var chiffres = new Regex(@"\s\d+\s");
                    if (chiffres.IsMatch(sourceTerm))
                    {
                        sourceTerm = Regex.Replace(sourceTerm, @"\s(\d+)\s", "$1");
                    }
                    if (nombre.IsMatch(sourceTerm))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"<b>(\D+)</b>", "$1");
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], sourceTerm, "<b>" + sourceTerm + "</b>");
                    }
                    targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "(</b>)([A-Za-záàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ]+)", "$2$1");
                    targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "([A-Za-záàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ]+)(<b>)", "$2$1");
                    targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "(</b>)(\\.[A-Za-záàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ]+\\.)", "$2$1");
                    targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"(<b>)(\b\w\b)(</b>)", "$2");
                    targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"<b></b>", "");
                    Regex pattern_001 = new Regex(@"(<b>)+<b>\w+<\/b>(<\/b>)+");
                    if (pattern_001.IsMatch(targetSentencesWithSpottings[z]))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"(<b>)+(<b>\w+<\/b>)(<\/b>)+", "$2");
                    }
                    Regex pattern_002 = new Regex(@"(<b>)+(<b>\w+)<\/b>(\w)+(<\/b>)+");
                    if (pattern_002.IsMatch(targetSentencesWithSpottings[z]))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"(<b>)+(<b>\w+)<\/b>(\w)+(<\/b>)+", "$2$3$4");
                    }
                    Regex pattern_003 = new Regex(@"<b>+(\w+)(<b>)?(<b>)(\w+)(<\/b>)(\w+)<\/b>+");
                    if (pattern_003.IsMatch(targetSentencesWithSpottings[z]))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"<b>+(\w+)(<b>)?(<b>)(\w+)(<\/b>)(\w+)<\/b>+", "$3$1$4$6$5");
                    }
                    Regex pattern_004 = new Regex(@"(<b>)+(\w+\s)?<b>(\d+)(</b>)+(\s\w+)?(<\/b>)");
                    if (pattern_004.IsMatch(targetSentencesWithSpottings[z]))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"(<b>)+(\w+\s)?<b>(\d+)(<\/b>)+(\s\w+)?(<\/b>)", "$2<b>$3</b>$5");
                    }
                    Regex pattern_005 = new Regex(@"(<b>)+(\w+\s)?<b>(\d+)(</b>)+(\s\w+)?(<\/b>)?(\W+\w+)<\/b>");
                    if (pattern_005.IsMatch(targetSentencesWithSpottings[z]))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"(<b>)+(\w+\s)?<b>(\d+)(</b>)+(\s\w+)?(<\/b>)?(\W+\w+)</b>", "$2<b>$3</b>$5$7");
                    }
                }
            }
        }

        /// <summary>
        /// Re-marks each target sentence toward the highest-ranked of the three most frequent
        /// spotted translations it contains, then normalizes the tags; it needs at least four
        /// spotted translations. The keys are lowercase normalized spans used directly as regex
        /// patterns, and $0 keeps the sentence's own casing inside the new tags.
        /// </summary>
        public void Surlignage2()
        {
            if (this.spottedTranslations.Count > 3)
            {
                for (int z= 0;z<targetSentencesWithSpottings.Count;z++)
                {
                    // Matched lazily, so each pair of tags yields one entry.
                    var allMatches = TextUtils.FindAll("<b>(.*?)</b>", targetSentencesWithSpottings[z], aMatch => aMatch.Groups[1].Value);
                    var sentenceLowercase = targetSentencesWithSpottings[z].ToLower();
                    // With no highlight yet, every case-insensitive occurrence of the first key
                    // found is wrapped, trying ranks 0, 1 and 2 in that order; a sentence
                    // containing none of them stays untagged.
                    if (allMatches.Count == 0)
                    {
                        if (sentenceLowercase.Contains(this.spottedTranslations[0].Key))
                        {
                            targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[0].Key, "<b>$0</b>", RegexOptions.IgnoreCase);
                        }
                        else if (sentenceLowercase.Contains(this.spottedTranslations[1].Key))
                        {
                            targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[1].Key, "<b>$0</b>", RegexOptions.IgnoreCase);
                        }
                        else if (sentenceLowercase.Contains(this.spottedTranslations[2].Key))
                        {
                            targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[2].Key, "<b>$0</b>", RegexOptions.IgnoreCase);
                        }
                    }
                    else
                    {
                        // With highlights present, only the highest-ranked key that the sentence
                        // contains is considered. If no highlight equals it ignoring case, all old
                        // tags are dropped and that key is wrapped; otherwise the sentence is left
                        // as it is. With ranks a, b and c, a sentence holding b and a tagged c
                        // ends with only b marked.
                        var allMatchesInsens = new HashSet<string>(allMatches.Select(s => s.ToLower()));
                        if (sentenceLowercase.Contains(this.spottedTranslations[0].Key))
                        {
                            if (!allMatchesInsens.Contains(this.spottedTranslations[0].Key))
                            {
                                targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "<b>(.*?)</b>", "$1", RegexOptions.IgnoreCase);
                                targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[0].Key, "<b>$0</b>", RegexOptions.IgnoreCase);
                            }
                        }
                        else if (sentenceLowercase.Contains(this.spottedTranslations[1].Key))
                        {
                            if (!allMatchesInsens.Contains(this.spottedTranslations[1].Key))
                            {
                                targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "<b>(.*?)</b>", "$1", RegexOptions.IgnoreCase);
                                targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[1].Key, "<b>$0</b>", RegexOptions.IgnoreCase);
                            }
                        }
                        else if (sentenceLowercase.Contains(this.spottedTranslations[2].Key))
                        {
                            if (!allMatchesInsens.Contains(this.spottedTranslations[2].Key))
                            {
                                targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "<b>(.*?)</b>", "$1", RegexOptions.IgnoreCase);
                                targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], this.spottedTranslations[2].Key, "<b>$0</b>", RegexOptions.IgnoreCase);
                            }
                        }
                    }
                    var nombre = new Regex(@"\d+");
                    var chiffres = new Regex(@"\s\d+\s");
                    // Removes the spaces around a digit group in the source term and writes the
                    // result back to the sourceTerm field, so later sentences and later reads see
                    // it: type 3 pump becomes type3pump.
                    if (sourceTerm != null && chiffres.IsMatch(sourceTerm))
                    {
                        sourceTerm = Regex.Replace(sourceTerm, @"\s(\d+)\s", "$1");
                    }
                    // For a term with digits, highlights containing no digit are unwrapped and
                    // every exact, case-sensitive occurrence of the term is wrapped, so with the
                    // term ISO 9001 a sentence with <b>quality</b> and ISO 9001 ends with only ISO
                    // 9001 marked.
                    if (sourceTerm != null && nombre.IsMatch(sourceTerm))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"<b>(\D+)</b>", "$1");
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], Regex.Escape(sourceTerm), "<b>" + sourceTerm + "</b>");
                    }
                    // Pulls letters that touch a closing tag inside it, so <b>panel</b>s becomes
                    // <b>panels</b>; the next line moves an opening tag before the letters
                    // touching it. The accented ranges add Latin letters that [A-Za-z] misses.
                    targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "(</b>)([A-Za-záàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ]+)", "$2$1");
                    targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "([A-Za-záàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ]+)(<b>)", "$2$1");
                    // Moves a closing tag past a dotted abbreviation tail, so <b>U</b>.S. becomes
                    // <b>U.S.</b>.
                    targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], "(</b>)(\\.[A-Za-záàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ]+\\.)", "$2$1");
                    // Single-character highlights are unwrapped, and empty tag pairs are removed
                    // next.
                    targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"(<b>)(\b\w\b)(</b>)", "$2");
                    targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"<b></b>", "");
                    // Collapses doubled wrapping: <b><b>word</b></b> becomes <b>word</b>.
                    Regex pattern_001 = new Regex(@"(<b>)+<b>\w+<\/b>(<\/b>)+");
                    if (pattern_001.IsMatch(targetSentencesWithSpottings[z]))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"(<b>)+(<b>\w+<\/b>)(<\/b>)+", "$2");
                    }
                    // Merges an inner highlight and the word character after it into one
                    // highlight: <b><b>abc</b>d</b> becomes <b>abcd</b>.
                    Regex pattern_002 = new Regex(@"(<b>)+(<b>\w+)<\/b>(\w)+(<\/b>)+");
                    if (pattern_002.IsMatch(targetSentencesWithSpottings[z]))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"(<b>)+(<b>\w+)<\/b>(\w)+(<\/b>)+", "$2$3$4");
                    }
                    // Flattens a word, a nested highlight and a word inside one highlight:
                    // <b>ab<b>cd</b>ef</b> becomes <b>abcdef</b>. Here <b>+ means <b followed by
                    // one or more > characters.
                    Regex pattern_003 = new Regex(@"<b>+(\w+)(<b>)?(<b>)(\w+)(<\/b>)(\w+)<\/b>+");
                    if (pattern_003.IsMatch(targetSentencesWithSpottings[z]))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"<b>+(\w+)(<b>)?(<b>)(\w+)(<\/b>)(\w+)<\/b>+", "$3$1$4$6$5");
                    }
                    // When an outer highlight wraps a number and at most one word on each side,
                    // only the number stays marked: <b>type <b>3</b> pump</b> becomes type
                    // <b>3</b> pump.
                    Regex pattern_004 = new Regex(@"(<b>)+(\w+\s)?<b>(\d+)(</b>)+(\s\w+)?(<\/b>)");
                    if (pattern_004.IsMatch(targetSentencesWithSpottings[z]))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"(<b>)+(\w+\s)?<b>(\d+)(<\/b>)+(\s\w+)?(<\/b>)", "$2<b>$3</b>$5");
                    }
                    // Handles the same case when punctuation and another word come before the
                    // outer closing tag: <b>type <b>3</b> pump, model</b> becomes type <b>3</b>
                    // pump, model.
                    Regex pattern_005 = new Regex(@"(<b>)+(\w+\s)?<b>(\d+)(</b>)+(\s\w+)?(<\/b>)?(\W+\w+)<\/b>");
                    if (pattern_005.IsMatch(targetSentencesWithSpottings[z]))
                    {
                        targetSentencesWithSpottings[z] = Regex.Replace(targetSentencesWithSpottings[z], @"(<b>)+(\w+\s)?<b>(\d+)(</b>)+(\s\w+)?(<\/b>)?(\W+\w+)</b>", "$2<b>$3</b>$5$7");
                    }
                }
            }

        }
    }
}
