/*
 * Exposes source and target languages as strings; LangPair supplies culture names for them.
 */
using Dorvevex.Globalization;

namespace Dorvevex.Alignment
{
    public interface ILanguageVector
    {
        string SourceLanguage { get; }
        string TargetLanguage { get; }
    }

}
