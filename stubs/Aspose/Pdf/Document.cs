// Stand-in for Aspose.Pdf (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/Pdf.cs), on PdfPig.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Aspose.Pdf
{
    /// <summary>Without a key the product runs unlicensed; this stand-in has no key and refuses every licence.</summary>
    public class License
    {
        public void SetLicense(string licenseName) => throw new InvalidOperationException("no licence");
    }

    public class Document : IDisposable
    {
        public Document(string filename) => throw new NotSupportedException("Aspose.Pdf.Document(string)");

        public PageCollection Pages => throw new NotSupportedException("Aspose.Pdf.Document.Pages");

        public void Dispose() => throw new NotSupportedException("Aspose.Pdf.Document.Dispose");
    }

    public class PageCollection : IEnumerable<Page>
    {
        public IEnumerator<Page> GetEnumerator() => throw new NotSupportedException("Aspose.Pdf.PageCollection.GetEnumerator");

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Page
    {
        public int Number => throw new NotSupportedException("Aspose.Pdf.Page.Number");
    }
}
