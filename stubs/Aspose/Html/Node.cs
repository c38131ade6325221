// Stand-in for Aspose.Html (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/Html.2.cs, HtmlDocWorker.cs, MHTML.cs, NodeExtensions.cs), on AngleSharp.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Aspose.Html.Dom
{
    public class Node
    {
        public const ushort ELEMENT_NODE = 1;
        public const ushort TEXT_NODE = 3;
        public const ushort COMMENT_NODE = 8;

        internal Node() { }

        public ushort NodeType => throw new NotSupportedException("Aspose.Html.Dom.Node.NodeType");

        public string NodeName => throw new NotSupportedException("Aspose.Html.Dom.Node.NodeName");

        public string LocalName => throw new NotSupportedException("Aspose.Html.Dom.Node.LocalName");

        public string NodeValue
        {
            get => throw new NotSupportedException("Aspose.Html.Dom.Node.NodeValue");
            set => throw new NotSupportedException("Aspose.Html.Dom.Node.NodeValue");
        }

        public string TextContent => throw new NotSupportedException("Aspose.Html.Dom.Node.TextContent");

        public Node ParentNode => throw new NotSupportedException("Aspose.Html.Dom.Node.ParentNode");

        public Node FirstChild => throw new NotSupportedException("Aspose.Html.Dom.Node.FirstChild");

        public Node LastChild => throw new NotSupportedException("Aspose.Html.Dom.Node.LastChild");

        public Node NextSibling => throw new NotSupportedException("Aspose.Html.Dom.Node.NextSibling");

        public NodeList ChildNodes => throw new NotSupportedException("Aspose.Html.Dom.Node.ChildNodes");

        public NamedNodeMap Attributes => throw new NotSupportedException("Aspose.Html.Dom.Node.Attributes");

        public Document OwnerDocument => throw new NotSupportedException("Aspose.Html.Dom.Node.OwnerDocument");

        public bool HasChildNodes() => throw new NotSupportedException("Aspose.Html.Dom.Node.HasChildNodes");

        public Node InsertBefore(Node node, Node child) => throw new NotSupportedException("Aspose.Html.Dom.Node.InsertBefore");

        public Node RemoveChild(Node child) => throw new NotSupportedException("Aspose.Html.Dom.Node.RemoveChild");

        public override string ToString() => throw new NotSupportedException("Aspose.Html.Dom.Node.ToString");
    }

    public class Element : Node
    {
        internal Element() { }

        public string InnerHTML
        {
            get => throw new NotSupportedException("Aspose.Html.Dom.Element.InnerHTML");
            set => throw new NotSupportedException("Aspose.Html.Dom.Element.InnerHTML");
        }

        public string OuterHTML => throw new NotSupportedException("Aspose.Html.Dom.Element.OuterHTML");

        public string ClassName => throw new NotSupportedException("Aspose.Html.Dom.Element.ClassName");

        public Element FirstElementChild => throw new NotSupportedException("Aspose.Html.Dom.Element.FirstElementChild");

        public Element LastElementChild => throw new NotSupportedException("Aspose.Html.Dom.Element.LastElementChild");

        public Element NextElementSibling => throw new NotSupportedException("Aspose.Html.Dom.Element.NextElementSibling");

        public Element ParentElement => throw new NotSupportedException("Aspose.Html.Dom.Element.ParentElement");
    }

    public class Document : Node
    {
        internal Document() { }

        public Element DocumentElement => throw new NotSupportedException("Aspose.Html.Dom.Document.DocumentElement");

        public DocumentType Doctype => throw new NotSupportedException("Aspose.Html.Dom.Document.Doctype");

        public DocumentFragment CreateDocumentFragment() => throw new NotSupportedException("Aspose.Html.Dom.Document.CreateDocumentFragment");
    }

    public class DocumentFragment : Node
    {
        internal DocumentFragment() { }

        public string InnerHTML
        {
            get => throw new NotSupportedException("Aspose.Html.Dom.DocumentFragment.InnerHTML");
            set => throw new NotSupportedException("Aspose.Html.Dom.DocumentFragment.InnerHTML");
        }
    }

    public class DocumentType : Node
    {
        internal DocumentType() { }
    }

    public class Text : Node
    {
        internal Text() { }

        public bool IsElementContentWhitespace => throw new NotSupportedException("Aspose.Html.Dom.Text.IsElementContentWhitespace");
    }

    public class Comment : Node
    {
        internal Comment() { }
    }

    public class Attr
    {
        internal Attr() { }

        public string Name => throw new NotSupportedException("Aspose.Html.Dom.Attr.Name");

        public string Value => throw new NotSupportedException("Aspose.Html.Dom.Attr.Value");
    }

    public class NamedNodeMap : IEnumerable<Attr>
    {
        internal NamedNodeMap() { }

        public IEnumerator<Attr> GetEnumerator() => throw new NotSupportedException("Aspose.Html.Dom.NamedNodeMap.GetEnumerator");

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NodeList
    {
        internal NodeList() { }

        public int Length => throw new NotSupportedException("Aspose.Html.Dom.NodeList.Length");

        public Node this[int index] => throw new NotSupportedException("Aspose.Html.Dom.NodeList.this[int]");
    }

    public class HTMLCollection
    {
        internal HTMLCollection() { }

        public Element this[int index] => throw new NotSupportedException("Aspose.Html.Dom.HTMLCollection.this[int]");
    }
}
