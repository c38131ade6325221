// Stand-in for Aspose.Pdf (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/Pdf.cs), on PdfPig.
using System.Collections.Generic;
using System.Linq;
using UglyToad.PdfPig.DocumentLayoutAnalysis.PageSegmenter;
using UglyToad.PdfPig.DocumentLayoutAnalysis.ReadingOrderDetector;
using UglyToad.PdfPig.DocumentLayoutAnalysis.WordExtractor;

namespace Aspose.Pdf.Text
{
    /// <summary>
    /// Each visited page gives one PageMarkup. Its paragraphs are PdfPig's text blocks in reading
    /// order, and the whole page is its one section.
    /// </summary>
    public class ParagraphAbsorber
    {
        public List<PageMarkup> PageMarkups { get; } = new List<PageMarkup>();

        public void Visit(Page page)
        {
            var letters = page.Pdf.GetPage(page.Number).Letters;
            var words = NearestNeighbourWordExtractor.Instance.GetWords(letters);
            var blocks = UnsupervisedReadingOrderDetector.Instance.Get(DocstrumBoundingBoxes.Instance.GetBlocks(words));
            PageMarkups.Add(new PageMarkup(blocks.Select(b => new MarkupParagraph(b.Text)).ToList()));
        }
    }

    public class PageMarkup
    {
        internal PageMarkup(List<MarkupParagraph> paragraphs)
        {
            Paragraphs = paragraphs;
            Sections = new List<MarkupSection> { new MarkupSection(new List<MarkupParagraph>(paragraphs)) };
        }

        public List<MarkupParagraph> Paragraphs { get; }

        public List<MarkupSection> Sections { get; }
    }

    public class MarkupSection
    {
        internal MarkupSection(List<MarkupParagraph> paragraphs) => Paragraphs = paragraphs;

        public List<MarkupParagraph> Paragraphs { get; }
    }

    public class MarkupParagraph
    {
        internal MarkupParagraph(string text) => Text = text;

        public string Text { get; }
    }
}
