// Stand-in for Aspose.Pdf (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/Pdf.cs), on PdfPig.
using System;
using System.Collections.Generic;

namespace Aspose.Pdf.Text
{
    public class ParagraphAbsorber
    {
        public List<PageMarkup> PageMarkups => throw new NotSupportedException("Aspose.Pdf.Text.ParagraphAbsorber.PageMarkups");

        public void Visit(Page page) => throw new NotSupportedException("Aspose.Pdf.Text.ParagraphAbsorber.Visit(Page)");
    }

    public class PageMarkup
    {
        public List<MarkupParagraph> Paragraphs => throw new NotSupportedException("Aspose.Pdf.Text.PageMarkup.Paragraphs");

        public List<MarkupSection> Sections => throw new NotSupportedException("Aspose.Pdf.Text.PageMarkup.Sections");
    }

    public class MarkupSection
    {
        public List<MarkupParagraph> Paragraphs => throw new NotSupportedException("Aspose.Pdf.Text.MarkupSection.Paragraphs");
    }

    public class MarkupParagraph
    {
        public string Text => throw new NotSupportedException("Aspose.Pdf.Text.MarkupParagraph.Text");
    }
}
