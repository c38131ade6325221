/*
 * Builds PDFs with PdfPig's document builder, placing each line at a known height, and checks that
 * extraction joins wrapped lines back into paragraphs in page order. Extraction goes both through
 * the GetText process and through Parser.ExtractText. The tests also cover a file that is not a
 * PDF, and a font reference broken on purpose so that one page, or every page, fails to read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Dorvevex.ContentParsing;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Dorvevex.Tests.ContentParsing
{
    public class PdfTests
    {
        // Each page holds paragraphs of several lines; a blank line's gap lies between paragraphs.
        private static string WritePdf(string name, params string[][][] pages)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (var paragraphs in pages)
            {
                var page = builder.AddPage(595, 842);
                // Lines start 780 points up a 595 by 842 page and sit 15 points apart for 12-point
                // text. Each paragraph adds 20 more, so a paragraph whose lines sit at 780 and 765
                // is followed by one starting at 730: a 35-point gap that marks the break.
                var y = 780.0;
                foreach (var lines in paragraphs)
                {
                    foreach (var line in lines)
                    {
                        page.AddText(line, 12, new PdfPoint(72, y), font);
                        y -= 15;
                    }
                    y -= 20;
                }
            }
            // The built bytes go into the shared folder through GetTextTests.Write.
            return GetTextTests.Write(name, builder.Build());
        }

        private static readonly string[][][] TwoPages =
        {
            new[]
            {
                new[] { "The first paragraph starts here and", "goes on over a second line." },
                new[] { "A second paragraph follows it on", "the first page, in three lines", "of text." },
            },
            new[]
            {
                new[] { "The second page opens with this", "paragraph." },
                new[] { "Its last paragraph ends the", "document." },
            },
        };

        /// <summary>
        /// The lines of a paragraph are joined with single spaces, each paragraph takes its own
        /// line, and page 2 follows page 1.
        /// </summary>
        private const string TwoPagesText = "The first paragraph starts here and goes on over a second line.\n"
            + "A second paragraph follows it on the first page, in three lines of text.\n"
            + "The second page opens with this paragraph.\n"
            + "Its last paragraph ends the document.\n";

        [Fact]
        public void GetTextGivesParagraphsInReadingOrder()
        {
            Assert.Equal(TwoPagesText, GetTextTests.GetText(WritePdf("two.pdf", TwoPages)));
        }

        [Fact]
        public void ExtractTextWritesParagraphsToFile()
        {
            var txtPath = Path.Combine(GetTextTests.Folder, "extract.txt");
            Parser.ExtractText(WritePdf("extract.pdf", TwoPages), txtPath, false, null, null);
            Assert.Equal(TwoPagesText, File.ReadAllText(txtPath).Replace("\r\n", "\n"));
        }

        [Fact]
        public void FileThatIsNotPdfFailsAndDeletesOutput()
        {
            var outPath = GetTextTests.Write("notpdf.out", "old");
            // The file is named .pdf but holds plain text, so the PDF reader is used and throws.
            var result = GetTextTests.Run("/in=" + GetTextTests.Write("notpdf.pdf", "This is plain text, not a PDF."), "/out=" + outPath);
            Assert.Contains(result.ExitCode, new[] { -1, 255 });
            Assert.Contains("PdfDocumentFormatException", result.Error);
            Assert.False(File.Exists(outPath));
        }

        [Fact]
        public void DamagedPageIsSkippedUnlessNoPageIsRead()
        {
            // The first page's resources name its font F9, so the F1 its text uses is not found.
            string Damaged(string name, params string[] pageTexts)
            {
                var builder = new PdfDocumentBuilder();
                var font = builder.AddStandard14Font(Standard14Font.Helvetica);
                foreach (var text in pageTexts)
                    builder.AddPage(595, 842).AddText(text, 12, new PdfPoint(72, 700), font);
                // Latin1 maps each byte to one char and back, so the binary PDF survives the
                // string edit unchanged.
                var pdf = Encoding.Latin1.GetString(builder.Build());
                // The first "/F1 " is the first page's resource entry; adding 4 skips exactly the
                // replaced text.
                var at = pdf.IndexOf("/F1 ");
                return GetTextTests.Write(name, Encoding.Latin1.GetBytes(pdf.Substring(0, at) + "/F9 " + pdf.Substring(at + 4)));
            }
            var texts = new List<string>();
            // The damaged first page is left out and only the second page's text is delivered.
            Parser.ParseText(Damaged("damaged.pdf", "Damaged page.", "Good page."), false, null, texts.Add);
            Assert.Equal(new[] { "Good page." }, texts);
            // When no page can be read, the page failures are thrown together as one
            // AggregateException, here holding a single warning for page 1.
            var error = Assert.Throws<AggregateException>(() => Parser.ParseText(Damaged("alldamaged.pdf", "Damaged page."), false, null, texts.Add));
            Assert.StartsWith("Warning: Page 1 threw an exception: ", Assert.Single(error.InnerExceptions).Message);
        }
    }
}
