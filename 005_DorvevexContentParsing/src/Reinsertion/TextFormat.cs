using System;

namespace Dorvevex.ContentParsing.Reinsertion
{
    /// <summary>
    /// Character formats of a run written back to Word, combined as flags; the TagFormat values
    /// mark the kind of a tagged-text run and are compared whole.
    /// </summary>
    [Flags]
    internal enum TextFormat
    {
        NoFormat = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8,
        Subscript = 16,
        Sub = Subscript,
        Superscript = 32,
        Super = Superscript,
        Hyperlink = 64,
        TagFormatTextNoEncode = 256,
        TagFormatTag = 512,
        TagFormatTextIsComment = 1024
    }
}
