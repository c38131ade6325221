/*
 * Holds one piece of text with its formatting and turns it into an Aspose.Words Run in one of
 * three styles: plain 12 pt black Times New Roman text, a 9 pt Courier New tag marker, or text
 * carrying the flags in Format plus Underline.
 */
using System.Collections.Generic;
using Aspose.Words;
using Aspose.Words.Tables;
using Newtonsoft.Json.Linq;
using System.Drawing;
using Dorvevex.LogiTrans2;

namespace Dorvevex.ContentParsing.Reinsertion
{
    internal class RunForWord
    {
        public string Text { get; set; }

        public TextFormat Format { get; set; }

        public Aspose.Words.Underline Underline { get; set; }

        public bool IsSpan => SpanId != -1;

        /// <summary>
        /// -1 marks a run that is not a span; any other value, 0 included, makes IsSpan true.
        /// </summary>
        public int SpanId { get; set; } = -1;

        public IReadOnlyList<RunForWord> Children { get; set; }

        public Run ToAsposeTextRun(Document doc)
        {
            var run = new Run(doc, Text);
            run.Font.Name = "Times New Roman";
            run.Font.Size = 12;
            run.Font.Color = Color.Black;
            return run;
        }

        public Run ToAsposeTagRun(Document doc, bool isComment)
        {
            var run = new Run(doc, Text);
            run.Font.Name = "Courier New";
            run.Font.Size = 9;
            // Comments are shown green and all other tags red.
            run.Font.Color = isComment ? Color.Green : Color.Red;
            return run;
        }

        /// <summary>
        /// Font name and size are not set here, so they come from the document defaults.
        /// </summary>
        public Run ToAsposeWordRun(Document doc)
        {
            var run = new Run(doc, Text);
            run.Font.Bold = Format.HasFlag(TextFormat.Bold);
            run.Font.Italic = Format.HasFlag(TextFormat.Italic);
            run.Font.Underline = Underline;
            run.Font.Subscript = Format.HasFlag(TextFormat.Sub);
            run.Font.Superscript = Format.HasFlag(TextFormat.Super);
            return run;
        }
    }
}
