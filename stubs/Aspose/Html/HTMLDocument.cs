// Stand-in for Aspose.Html (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/Html.2.cs, HtmlDocWorker.cs, MHTML.cs, NodeExtensions.cs), on AngleSharp.
using System;
using System.IO;
using Aspose.Html.Dom;

namespace Aspose.Html
{
    /// <summary>Without a key the product runs unlicensed; this stand-in has no key and refuses every licence.</summary>
    public class License
    {
        public void SetLicense(string licenseName) => throw new InvalidOperationException("no licence");
    }

    [Flags]
    public enum Sandbox
    {
        None = 0,
        Scripts = 1
    }

    public class Configuration : IDisposable
    {
        public Sandbox Security { get; set; }

        public void Dispose() { }
    }

    public class HTMLDocument : Document, IDisposable
    {
        public HTMLDocument(string address) => throw new NotSupportedException("Aspose.Html.HTMLDocument(string)");

        public HTMLDocument(string content, string url, Configuration configuration) => throw new NotSupportedException("Aspose.Html.HTMLDocument(string, string, Configuration)");

        public HTMLDocument(Stream content, string baseUri) => throw new NotSupportedException("Aspose.Html.HTMLDocument(Stream, string)");

        public string Title
        {
            get => throw new NotSupportedException("Aspose.Html.HTMLDocument.Title");
            set => throw new NotSupportedException("Aspose.Html.HTMLDocument.Title");
        }

        public HTMLElement Body => throw new NotSupportedException("Aspose.Html.HTMLDocument.Body");

        public void Dispose() => throw new NotSupportedException("Aspose.Html.HTMLDocument.Dispose");
    }

    public class HTMLElement : Element
    {
    }

    public class HTMLScriptElement : HTMLElement
    {
    }

    public class HTMLNoScriptElement : HTMLElement
    {
    }

    public class HTMLTableElement : HTMLElement
    {
        public HTMLCollection Rows => throw new NotSupportedException("Aspose.Html.HTMLTableElement.Rows");
    }

    public class HTMLTableRowElement : HTMLElement
    {
        public HTMLCollection Cells => throw new NotSupportedException("Aspose.Html.HTMLTableRowElement.Cells");
    }

    public class HTMLTableCellElement : HTMLElement
    {
    }
}
