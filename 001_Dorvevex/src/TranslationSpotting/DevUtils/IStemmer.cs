namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// Reduces a word to the stem that n-grams are counted on.
    /// </summary>
    public interface IStemmer
    {
        string stemWord(string word);
    }
}
