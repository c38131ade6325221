/*
 * Picks one of the Iveonik.Stemmers implementations once, in the constructor, from a language ID.
 * Every later stemWord call is forwarded to it, so this namespace's IStemmer interface can be
 * backed by the language-specific algorithms.
 */
using System;
using Dorvevex.TranslationSpotting.DevUtils;

namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// Wrapper for snowball core library.
    /// </summary>
    public class SnowballStemmer : IStemmer
    {
        /// <summary>
        /// This is assigned only in the constructor. Every unmatched ID throws there, so a
        /// constructed instance always holds a stemmer.
        /// </summary>
        private Dorvevex.TranslationSpotting.Iveonik.Stemmers.IStemmer snowballImplementation;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="languageId">Logitrans language ID.</param>
        public SnowballStemmer(string languageId)
		{
			// The match is exact and case-sensitive. "en" works, but "EN" or a regional form such
			// as "en-US" falls to the default case and throws.
			switch (languageId)
			{
				case "cs":
                    snowballImplementation = new Iveonik.Stemmers.CzechStemmer();
                    break;
				case "da":
                    snowballImplementation = new Iveonik.Stemmers.DanishStemmer();
                    break;
				case "de":
                    snowballImplementation = new Iveonik.Stemmers.GermanStemmer();
                    break;
				case "en":
                    snowballImplementation = new Iveonik.Stemmers.EnglishStemmer();
                    break;
				case "es":
                    snowballImplementation = new Iveonik.Stemmers.SpanishStemmer();
                    break;
				case "fi":
                    snowballImplementation = new Iveonik.Stemmers.FinnishStemmer();
                    break;
				case "fr":
                    snowballImplementation = new Iveonik.Stemmers.FrenchStemmer();
                    break;
				case "hu":
                    snowballImplementation = new Iveonik.Stemmers.HungarianStemmer();
                    break;
				case "it":
                    snowballImplementation = new Iveonik.Stemmers.ItalianStemmer();
                    break;
				case "nl":
                    snowballImplementation = new Iveonik.Stemmers.DutchStemmer();
                    break;
				case "no":
                    snowballImplementation = new Iveonik.Stemmers.NorwegianStemmer();
                    break;
				case "pt":
                    snowballImplementation = new Iveonik.Stemmers.PortugalStemmer();
                    break;
                case "ro":
                    snowballImplementation = new Iveonik.Stemmers.RomanianStemmer();
                    break;
                case "ru":
                    snowballImplementation = new Iveonik.Stemmers.RussianStemmer();
                    break;
                // An unsupported ID, for example "pl", is rejected at construction rather than at
                // the first stemWord call. The rejected ID is quoted in the message.
                default:
                    throw new Exception("Snowball stemmer is not available for following language: " +
                        "'" + languageId + "'.");
            }
        }

        /// <inheritdoc/>
        public string stemWord(string word)
        {
			// No caching, lowercasing or stop-word check happens here; the word reaches the
			// selected stemmer as given.
			return snowballImplementation.Stem(word);
        }        
    }
}
