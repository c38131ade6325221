using System.Collections.Generic;
using Dorvevex.TranslationSpotting.DevUtils;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;

namespace Dorvevex.TranslationSpotting.DevUtils
{
	/// <summary>
	/// Factory class used to build StopWords objects.
	/// </summary>
	public static class StopWordsFactory
	{
		/// <summary>
		/// Cache Stopword lists by language.
		/// </summary>
		private static Dictionary<string, StopWords> cachedStopwordsLists = new Dictionary<string, StopWords>();

		/// <summary>
		/// Generates the stopwords for a specified language.
		/// </summary>
		/// <param name="langId">Language ID of stopwords list.</param>
		/// <returns>Stopwords dictionary of specified language.</returns> 
		public static StopWords MakeList(string langId)
		{
			StopWords stopwords = null;
            // The cache is keyed by the exact langId string, so "fr" and "fr-FR" get separate
            // entries.
            if (cachedStopwordsLists.ContainsKey(langId))
            {
                stopwords = cachedStopwordsLists[langId];
            }
            else
            {
                HashSet<string> wordsFromStopWordsFile = new HashSet<string>(
                    StopWordProvider.Default.GetStopWords(Languages.Ref[langId].LangCode));
                stopwords = new StopWords();
                stopwords.AddWords(wordsFromStopWordsFile);
                // Later calls with this langId get this same instance, so words added afterwards
                // through AddWord are seen by every holder.
                cachedStopwordsLists[langId] = stopwords;
            }
			return stopwords;
		}
	}
}
