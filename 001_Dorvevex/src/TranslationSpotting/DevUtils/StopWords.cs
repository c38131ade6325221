using System;
using System.Collections.Generic;
using System.Linq;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;

namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// Class used to modelize the stopwords.
    /// </summary>
	public class StopWords
	{
		/// <summary>
		/// List of stop words.
		/// </summary>
		public SortedSet<string> wordsList = new SortedSet<string>();

		/// <summary>
		/// Add a single stop word to List.
		/// </summary>
		/// <param name="word">Stopword to add.</param>
		public void AddWord(string word)
		{
			// SortedSet ignores duplicates, so adding a word twice leaves Count unchanged. It also
			// iterates in sorted order, which fixes the order of words in the scrubber's regex.
			wordsList.Add(word);
		}

		/// <summary>
		/// Add a list of stop words.
		/// </summary>
		/// <param name="words">List of stop words.</param>
		public void AddWords(HashSet<string> words)
		{
			foreach (string word in words)
			{
				AddWord(word);
			}
		}

		/// <summary>
		/// Check if a word is considered as a stopword.
		/// </summary>
		/// <param name="word">Word to check.</param>
		/// <returns>True if the word is considered as part of stopwords,
		///   false if it does not.</returns>
		public bool IsStopword(string word)
		{
			// Exact, case-sensitive match. Callers wanting case-insensitive checks must lower-case
			// first, as the scrubber does.
			return wordsList.Contains(word);
		}

		/// <summary>
		/// Count the number stopwords.
		/// </summary>
		/// <returns>Number of stopwords in the dictionary.</returns>
		public int Count()
		{
			// LINQ Count over the set; equals wordsList.Count.
			return wordsList.Count();
		}
	}
}
