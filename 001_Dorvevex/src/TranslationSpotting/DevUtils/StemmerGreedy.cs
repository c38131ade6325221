namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// Simple stemmer based on lenght of words.
    /// </summary>
    public class StemmerGreedy : IStemmer
    {
        private StopWords stopWords;
        private int stemLength = 3;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="langID">Language ID.</param>
        /// <param name="_stemLength">Size of the prefix.</param>
        public StemmerGreedy(string langID, int _stemLength = 3)
        {
            // The list comes from the factory cache, so every stemmer for the same language shares
            // one instance.
            stopWords = StopWordsFactory.MakeList(langID);
            stemLength = _stemLength;
        }

        /// <inheritdoc/>
        public string stemWord(string word)
        {
            string wordStemmed = word;
            // Stop words and words of stemLength characters or fewer are kept whole. Otherwise
            // only the prefix remains, e.g. with stemLength 3 "translation" becomes "tra". The
            // lookup is case-sensitive.
            if (!stopWords.IsStopword(word) && word.Length > stemLength)
            {
                wordStemmed = word.Substring(0, stemLength);
            }
            return wordStemmed;
        }
    }
}
