using Dorvevex.TranslationSpotting.DevUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// Can split any string of text into single words, and count them.
    ///   If ignoreStopWordsFromLang, which is ignoring stopwords,
    ///   is different than null, then format, ex "en", "fr-FR" or "de".
    /// </summary>
    public class TextUtils
    {
		/// <summary>
		/// Splits on runs of non-word characters, so spaces and punctuation never appear in the
		/// result.
		/// </summary>
		public static string[] SplitIntoWords(string inputString)
		{
            List<string> words = new List<string>(Regex.Split(inputString, "\\W+"));
            // Regex.Split yields an empty entry for a leading or trailing separator: "« hi »"
            // gives ["", "hi", ""], then ["hi"].
            words.RemoveAll(word => word == "");
            return words.ToArray();
        }

		/// <summary>
		/// Count the number of words in a String.
		/// </summary>
		/// <param name="inputString">String with words to be counted.</param>
        /// <param name="ignoreStopWordsFromLang">Default value null. If specified, must give the language
        ///   from which all the stopwords will be ignored in the count.</param>
		/// <returns>The number of words in the string.</returns>
		public static int CountWords(string inputString, string ignoreStopWordsFromLang = null)
		{
			string[] splittedString = TextUtils.SplitIntoWords(inputString);
            int nbWords = splittedString.Length;
            // With a language, stop words are left out of the count. Words are matched exactly as
            // split, without lower-casing, so "The" is counted if only "the" is listed.
            if (ignoreStopWordsFromLang != null)
            {
                StopWords stopWords = StopWordsFactory.MakeList(ignoreStopWordsFromLang);
                nbWords = 0;
                foreach(string word in splittedString)
                {
                    if (!stopWords.IsStopword(word))
                    {
                        ++nbWords;
                    }
                }
            }            
            return nbWords;
		}

		/// <summary>
		/// Finds from a string text all the regexp matches from
		///   the regular expression.
		/// </summary>
		/// <param name="regex">String representing the regular expression.</param>
		/// <param name="text">Text on which applying the regular expression.</param>
		/// <param name="extractor">Delegate method for extracting.</param>
		/// <returns>List of matches string.</returns>
		public static List<string> FindAll(
			string regex, string text, Func<Match, string> extractor = null)
		{
			List<string> matchesFound = new List<string>();
			// The pattern is compiled anew on every call.
			Regex rgx = new Regex(regex);
			foreach (Match match in rgx.Matches(text))
			{
                var matchContent = match.Value;
                // A null extractor keeps the whole match. Otherwise the delegate's value is kept,
                // e.g. m => m.Groups[1].Value for the first capture group.
                if (extractor != null)
                {
                    matchContent = extractor(match);
                }
                matchesFound.Add(matchContent);
			}
			return matchesFound;
		}
    }
}
