// Stand-in for Aspose.Html (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/Html.2.cs, HtmlDocWorker.cs, MHTML.cs, NodeExtensions.cs), on AngleSharp.
using System;
using System.IO;
using IElement = AngleSharp.Dom.IElement;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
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

    /// <summary>AngleSharp has no script engine here, so page scripts never run, sandboxed or not.</summary>
    public class Configuration : IDisposable
    {
        public Sandbox Security { get; set; }

        public void Dispose() { }
    }

    /// <summary>
    /// Files and streams are decoded as UTF-8 (a byte-order mark still wins); a meta charset is
    /// not followed, which is why HtmlDocWorker hands over a UTF-8 copy of other files.
    /// </summary>
    public class HTMLDocument : Document, IDisposable
    {
        public HTMLDocument(string address) : base(Parse(File.ReadAllText(address))) { }

        public HTMLDocument(string content, string url, Configuration configuration) : base(Parse(content)) { }

        public HTMLDocument(Stream content, string baseUri) : base(Parse(new StreamReader(content).ReadToEnd())) { }

        private IHtmlDocument Html => (IHtmlDocument)Inner;

        public string Title
        {
            get => Html.Title;
            set => Html.Title = value;
        }

        public HTMLElement Body => (HTMLElement)Wrap(Html.Body);

        public void Dispose() => Html.Dispose();

        private static IHtmlDocument Parse(string content) => new HtmlParser().ParseDocument(content);
    }

    public class HTMLElement : Element
    {
        internal HTMLElement(IElement element) : base(element) { }
    }

    public class HTMLScriptElement : HTMLElement
    {
        internal HTMLScriptElement(IElement element) : base(element) { }
    }

    public class HTMLNoScriptElement : HTMLElement
    {
        internal HTMLNoScriptElement(IElement element) : base(element) { }
    }

    public class HTMLTableElement : HTMLElement
    {
        internal HTMLTableElement(IElement element) : base(element) { }

        public HTMLCollection Rows => new HTMLCollection(((IHtmlTableElement)Inner).Rows);
    }

    public class HTMLTableRowElement : HTMLElement
    {
        internal HTMLTableRowElement(IElement element) : base(element) { }

        public HTMLCollection Cells => new HTMLCollection(((IHtmlTableRowElement)Inner).Cells);
    }

    public class HTMLTableCellElement : HTMLElement
    {
        internal HTMLTableCellElement(IElement element) : base(element) { }
    }
}
