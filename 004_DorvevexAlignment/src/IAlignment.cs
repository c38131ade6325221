/*
 * Exposes the language codes, the two file resources and the bitext path that make up one
 * alignment.
 */
using Dorvevex.IO.Bitext;

namespace Dorvevex.Alignment
{
    public interface IAlignment
    {
        string SrcLang { get; }
        string TgtLang { get; }
        IFileResource SrcFile { get; }
        IFileResource TgtFile { get; }
        string BitextPath { get; }
    }

}
