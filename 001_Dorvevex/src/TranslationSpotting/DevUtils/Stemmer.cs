namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// Base stemmer class.
    /// </summary>
    public class Stemmer
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Stemmer()
        {
        }
        
        /// <summary>
        /// Stem word.
        /// </summary>
        /// <param name="word">Word to stem.</param>
        /// <returns>Stemmed form of word.</returns>
        public string stemWord(string word)
        {
            // Identity stemming: the result always equals the input.
            return word;
        }
    }
}
