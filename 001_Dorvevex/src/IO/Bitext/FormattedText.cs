/*
 * Holds plain text with the format codes to insert into it at character offsets; Empty is one
 * shared instance with empty text and no codes.
 */
using System;
using System.Collections.Generic;
namespace Dorvevex.IO.Bitext
{
    public class FormattedText
    {
        public String Text { get; private set; }

        public IReadOnlyList<FormatCode> FormatCodes { get; private set; }

        public FormattedText(string text, IReadOnlyList<FormatCode> codes)
        {
            Text = text;
            FormatCodes = codes;
        }

        public static FormattedText Empty { get; } = new FormattedText(String.Empty, new FormatCode[0]);
    }
}
