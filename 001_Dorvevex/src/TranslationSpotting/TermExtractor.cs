/*
 * Reuses the translation-spotting pipeline to list frequent n-grams in one language's text. Each
 * sentence of a document is paired with a placeholder source sentence. The Spotter then runs its
 * frequency, scoring, sorting and trimming steps in that order. ExtractTerms returns the resulting
 * top n-gram list.
 */
using System;
using System.Collections.Generic;

namespace Dorvevex.TranslationSpotting
{
	public class TermExtractor
	{
		public string lang = "en";

		public Spotter spotter = new Spotter("fr", "en", PerformanceMeasures.fMeasure, 3);

		public void AddDocument(List<string> docSentences)
		{
			// This is set on every call, so it holds even if the Spotter's config was changed
			// between documents.
			spotter.config.forbidTrailingAndTailingStopwordsInNgrams = true;

			// Reset is called before each document, so a later AddDocument call replaces the
			// earlier document's terms instead of adding to them.
			spotter.Reset();

			var sentencePairs = new List<Tuple<string, string>>();
			foreach (string sentence in docSentences)
				sentencePairs.Add(new Tuple<string, string>("dummy source sentence.", sentence));

			// The text is handed over as the target side, using lang as the target language. The
			// source term and source sentences are placeholders.
			spotter.PrepareToWorkOn (sentencePairs, "dummy source term", new Tuple<string, string>("fr", lang));

			spotter.ComputeTargetNgramFrequencies ();
			spotter.ComputeAggregateNgramScores ();

			spotter.SortNgrams ();

			spotter.KeepOnlyMostLikelyNgrams ();
		}

		public List<string> ExtractTerms()
		{
			// This returns the Spotter's own list rather than a copy, and it reflects only the
			// most recent AddDocument call.
			return spotter.topNgrams;
		}
	}
}
