// Stand-in for Aspose.Html (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/Html.2.cs, HtmlDocWorker.cs, MHTML.cs, NodeExtensions.cs), on AngleSharp.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;

namespace Aspose.Html.Dom
{
    /// <summary>
    /// Wraps an AngleSharp node; one AngleSharp node always gives the same wrapper, whose class
    /// follows the node's kind (HTML table parts, script, noscript and other HTML elements).
    /// </summary>
    public class Node
    {
        public const ushort ELEMENT_NODE = 1;
        public const ushort TEXT_NODE = 3;
        public const ushort COMMENT_NODE = 8;

        private static readonly ConditionalWeakTable<INode, Node> Wrappers = new ConditionalWeakTable<INode, Node>();

        internal Node(INode node)
        {
            Inner = node;
            Wrappers.AddOrUpdate(node, this);
        }

        internal INode Inner { get; }

        internal static Node Wrap(INode node)
        {
            if (node == null)
                return null;
            if (Wrappers.TryGetValue(node, out var wrapper))
                return wrapper;

            switch (node)
            {
                case IHtmlTableElement table: return new HTMLTableElement(table);
                case IHtmlTableRowElement row: return new HTMLTableRowElement(row);
                case IHtmlTableCellElement cell: return new HTMLTableCellElement(cell);
                case IHtmlScriptElement script: return new HTMLScriptElement(script);
                case IHtmlElement html when html.LocalName == "noscript": return new HTMLNoScriptElement(html);
                case IHtmlElement html: return new HTMLElement(html);
                case IElement element: return new Element(element);
                case IText text: return new Text(text);
                case IComment comment: return new Comment(comment);
                case IDocumentType type: return new DocumentType(type);
                case IDocumentFragment fragment: return new DocumentFragment(fragment);
                case IDocument document: return new Document(document);
                default: return new Node(node);
            }
        }

        public ushort NodeType => (ushort)Inner.NodeType;

        /// <summary>Upper-case for HTML elements, "#text" and "#comment" for text and comments.</summary>
        public string NodeName => Inner.NodeName;

        public string LocalName => (Inner as IElement)?.LocalName;

        /// <summary>Null for elements and documents; the text of text and comment nodes.</summary>
        public string NodeValue
        {
            get => Inner.NodeValue;
            set => Inner.NodeValue = value;
        }

        /// <summary>Setting it replaces an element's children with one text node.</summary>
        public string TextContent
        {
            get => Inner.TextContent;
            set => Inner.TextContent = value;
        }

        public Node ParentNode => Wrap(Inner.Parent);

        public Node FirstChild => Wrap(Inner.FirstChild);

        public Node LastChild => Wrap(Inner.LastChild);

        public Node NextSibling => Wrap(Inner.NextSibling);

        public NodeList ChildNodes => new NodeList(Inner.ChildNodes);

        public NamedNodeMap Attributes => Inner is IElement element ? new NamedNodeMap(element.Attributes) : null;

        public Document OwnerDocument => (Document)Wrap(Inner.Owner);

        public bool HasChildNodes() => Inner.HasChildNodes;

        public Node InsertBefore(Node node, Node child) => Wrap(Inner.InsertBefore(node.Inner, child?.Inner));

        public Node RemoveChild(Node child) => Wrap(Inner.RemoveChild(child.Inner));
    }

    public class Element : Node
    {
        internal Element(IElement element) : base(element) { }

        private IElement Self => (IElement)Inner;

        public string InnerHTML
        {
            get => Self.InnerHtml;
            set => Self.InnerHtml = value;
        }

        public string OuterHTML => Self.OuterHtml;

        public string ClassName => Self.ClassName;

        public Element FirstElementChild => (Element)Wrap(Self.FirstElementChild);

        public Element LastElementChild => (Element)Wrap(Self.LastElementChild);

        public Element NextElementSibling => (Element)Wrap(Self.NextElementSibling);

        public Element ParentElement => (Element)Wrap(Self.ParentElement);
    }

    public class Document : Node
    {
        internal Document(IDocument document) : base(document) { }

        public Element DocumentElement => (Element)Wrap(((IDocument)Inner).DocumentElement);

        public DocumentType Doctype => (DocumentType)Wrap(((IDocument)Inner).Doctype);

        public DocumentFragment CreateDocumentFragment() => (DocumentFragment)Wrap(((IDocument)Inner).CreateDocumentFragment());
    }

    public class DocumentFragment : Node
    {
        internal DocumentFragment(IDocumentFragment fragment) : base(fragment) { }

        /// <summary>Setting it parses the markup as a page: the fragment then holds html, with head and a body that holds the nodes.</summary>
        public string InnerHTML
        {
            get => Inner.ToHtml();
            set
            {
                var document = Inner.Owner;
                var html = document.CreateElement("html");
                var body = document.CreateElement("body");
                html.AppendChild(document.CreateElement("head"));
                html.AppendChild(body);
                body.InnerHtml = value;

                while (Inner.FirstChild != null)
                    Inner.RemoveChild(Inner.FirstChild);
                Inner.AppendChild(html);
            }
        }
    }

    public class DocumentType : Node
    {
        internal DocumentType(IDocumentType type) : base(type) { }

        /// <summary>The declaration as written in a page, e.g. &lt;!DOCTYPE html&gt;.</summary>
        public override string ToString() => Inner.ToHtml();
    }

    public class Text : Node
    {
        /// <summary>Elements whose content holds only elements, so blank text in them is never content.</summary>
        private static readonly HashSet<string> ElementOnlyContent = new HashSet<string>
        {
            "html", "head", "table", "thead", "tbody", "tfoot", "tr", "colgroup", "ul", "ol", "dl", "select", "optgroup"
        };

        internal Text(IText text) : base(text) { }

        /// <summary>True for blank text directly in an element whose content holds only elements.</summary>
        public bool IsElementContentWhitespace =>
            string.IsNullOrWhiteSpace(Inner.TextContent) && Inner.ParentElement != null && ElementOnlyContent.Contains(Inner.ParentElement.LocalName);
    }

    public class Comment : Node
    {
        internal Comment(IComment comment) : base(comment) { }
    }

    public class Attr
    {
        private readonly IAttr _attr;

        internal Attr(IAttr attr) => _attr = attr;

        public string Name => _attr.Name;

        public string Value => _attr.Value;
    }

    public class NamedNodeMap : IEnumerable<Attr>
    {
        private readonly INamedNodeMap _attributes;

        internal NamedNodeMap(INamedNodeMap attributes) => _attributes = attributes;

        public IEnumerator<Attr> GetEnumerator() => _attributes.Select(a => new Attr(a)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Live list of a node's children; an index out of range gives null.</summary>
    public class NodeList
    {
        private readonly INodeList _nodes;

        internal NodeList(INodeList nodes) => _nodes = nodes;

        public int Length => _nodes.Length;

        public Node this[int index] => index >= 0 && index < _nodes.Length ? Node.Wrap(_nodes[index]) : null;
    }

    /// <summary>Live list of elements (table rows or cells); an index out of range gives null.</summary>
    public class HTMLCollection
    {
        private readonly IReadOnlyList<IElement> _elements;

        internal HTMLCollection(IReadOnlyList<IElement> elements) => _elements = elements;

        public Element this[int index] => index >= 0 && index < _elements.Count ? (Element)Node.Wrap(_elements[index]) : null;
    }
}
