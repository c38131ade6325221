using System;
using System.Collections.Generic;
using System.Linq;
using Dorvevex.Globalization;
using System.Text.RegularExpressions;

namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// Class used for removing the stopwords of a phraselist.
    /// </summary>
    public class StopWordsScrubber : IDisposable
    {
        private string cachedRegex;

		/// <summary>
		/// List of stopwords.
		/// </summary>
		public StopWords stopwords;

		/// <summary>
		/// Public constructor asking for a particular language ID.
		/// </summary>
		/// <param name="languageID">Language ID of the language to be used.</param>
		public StopWordsScrubber(string languageID)
		{
			// Uses the shared cached list from the factory, not a copy.
			this.Initialize(StopWordsFactory.MakeList(languageID));
		}

		/// <summary>
		/// Constructor using a stopwords list.
		/// </summary>
		/// <param name="stopwordsList">Stopwords list to be used.</param>
		public StopWordsScrubber(StopWords stopwordsList)
		{
			Initialize(stopwordsList);
		}

		/// <summary>
		/// IDisposable Pattern implementation.
		/// </summary>
		public void Dispose()
		{
            // Only drops references; the shared list stays intact for its other holders. After
            // this, any method that reads stopwords throws NullReferenceException.
            cachedRegex = null;
			stopwords = null;
		}

		/// <summary>
		/// Initializes a stop word remover (called by the constructors).
		/// </summary>
		/// <param name="stopwordsList">Stopwords list to be used.</param>
		private void Initialize(StopWords stopwordsList)
		{
			this.stopwords = stopwordsList;
		}

		/// <summary>
		/// Check if all words of a sentence are stop words.
		/// </summary>
		/// <param name="sentence">Sentence (or fragment of sentence)
		/// to be checked.</param>
		/// <returns>True iff the list is not empty and 
		///   all words of the list are stopwords.
		///   False otherwise.</returns>
		public bool IsAllStopWords(string sentence)
		{
			string[] sentenceSplitted = TextUtils.SplitIntoWords(sentence);
			return this.IsAllStopWords(sentenceSplitted);
		}

		/// <summary>
		/// Check if all words of a sentence are stop words.
		/// </summary>
		/// <param name="sentence">Sentence (or fragment of sentence)
		/// to be checked.</param>
		/// <returns>True iff the list is not empty and 
		///   all words of the list are stopwords.
		///   False otherwise.</returns>
		public bool IsAllStopWords(string[] sentence)
		{
			bool isListForm = true;
			// An empty word array gives false, even though no word fails the check.
			if (sentence.Length == 0)
			{
				isListForm = false;
			}
			foreach (var wordFromSentence in sentence)
			{
				// Lower-cased before lookup, so only lower-case list entries can match.
				string word = wordFromSentence.ToLower();
				if (!(stopwords.IsStopword(word)))
				{
					isListForm = false;
					break;
				}
			}
			return isListForm;
		}

		/// <summary>
		/// Check if a list is starting or ending with a stopword
		///   (other stopwords may be present and some ignored).
		/// </summary>
		/// <param name="phrase">List of words to be checked.
		/// </param>
		/// <returns>True iff the first or the last word of the
		///   list is a stopword.
		///   False otherwise.</returns>
		public bool StartsOrEndsWithStopWord(string[] phrase)
		{
			bool hasStopAtFirstOrLast = false;
			// First() and Last() throw InvalidOperationException on an empty array, so at least
			// one word is required. For a one-word phrase both checks test the same word.
			string word = phrase.First().ToLower();
			if (stopwords.IsStopword(word))
			{
				hasStopAtFirstOrLast = true;
			}
			else
			{
				word = phrase.Last().ToLower();
				if (stopwords.IsStopword(word))
				{
					hasStopAtFirstOrLast = true;
				}
			}
			return hasStopAtFirstOrLast;
		}

		/// <summary>
		/// Create a regex with the stopword list.
		/// </summary>
		/// <returns>Regex of the stopwords, or null if empty list.</returns>
		public string Regex()
		{
			// Checked on every call before the cache, so an empty list always yields null and
			// never "()".
			if (stopwords.Count() == 0)
			{
				return null;
			}
			// Built once and reused; words added to the list later are not reflected. Words are
			// joined in sorted order, e.g. {"the", "a"} gives "(a|the)".
			if (cachedRegex == null)
			{
				cachedRegex = "(";
				bool isFirst = true;
				foreach (string word in stopwords.wordsList)
				{
					if (!isFirst)
					{
						cachedRegex += "|";
					}
					cachedRegex += word;
					isFirst = false;
				}
				cachedRegex += ")";
			}
			return cachedRegex;
		}
	}
}
