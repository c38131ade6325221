// Stand-in for Aspose.Pdf (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/Pdf.cs), on PdfPig.
using System;
using System.Collections;
using System.Collections.Generic;
using UglyToad.PdfPig;

namespace Aspose.Pdf
{
    /// <summary>Without a key the product runs unlicensed; this stand-in has no key and refuses every licence.</summary>
    public class License
    {
        public void SetLicense(string licenseName) => throw new InvalidOperationException("no licence");
    }

    /// <summary>Opening fails at once for a file that is not a PDF.</summary>
    public class Document : IDisposable
    {
        private readonly PdfDocument _pdf;

        public Document(string filename)
        {
            _pdf = PdfDocument.Open(filename);
            Pages = new PageCollection(_pdf);
        }

        public PageCollection Pages { get; }

        public void Dispose() => _pdf.Dispose();
    }

    public class PageCollection : IEnumerable<Page>
    {
        private readonly PdfDocument _pdf;

        internal PageCollection(PdfDocument pdf) => _pdf = pdf;

        public IEnumerator<Page> GetEnumerator()
        {
            for (var number = 1; number <= _pdf.NumberOfPages; number++)
                yield return new Page(_pdf, number);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A page's content is read only when it is visited, so a damaged page fails there.</summary>
    public class Page
    {
        internal Page(PdfDocument pdf, int number)
        {
            Pdf = pdf;
            Number = number;
        }

        internal PdfDocument Pdf { get; }

        public int Number { get; }
    }
}
