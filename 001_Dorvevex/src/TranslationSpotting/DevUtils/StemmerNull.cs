namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// Simple Stemmer which does not change the words (null object pattern).
    /// </summary>
    public class StemmerNull : IStemmer
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StemmerNull()
        {
        }

        /// <inheritdoc/>
        public string stemWord(string word)
        {
            // Identity stemming, so callers can turn stemming off without null checks.
            return word;
        }
    }
}
