// Stand-in for Aspose.Words (a paid library that is not served), written from the project's calls, on DocumentFormat.OpenXml.
// The node tree: nodes, composites, the visitor, collections, bookmarks, runs, paragraphs and sections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// NodeType has fewer members here than in Aspose.Words, which also has types such as
    /// GroupShape and EditableRangeStart, so integer values after BookmarkEnd need not match the
    /// library's.
    /// </summary>
    public enum NodeType
    {
        Any, Document, Section, Body, HeaderFooter, Table, Row, Cell, Paragraph, BookmarkStart, BookmarkEnd,
        Shape, Comment, Footnote, Run, FieldStart, FieldSeparator, FieldEnd, SpecialChar, StructuredDocumentTag,
        CommentRangeStart, CommentRangeEnd, OfficeMath
    }

    public enum VisitorAction { Continue, SkipThisNode, Stop }

    public abstract class Node
    {
        internal CompositeNode _parent;
        internal Node _prev, _next;
        internal DocumentBase _doc;
        internal bool _deleted;   // inside a tracked deletion

        protected Node(DocumentBase doc) { _doc = doc; }

        public abstract NodeType NodeType { get; }
        public CompositeNode ParentNode => _parent;
        public Node NextSibling => _next;
        public Node PreviousSibling => _prev;
        public DocumentBase Document => _doc;
        public virtual bool IsComposite => false;
        public Range Range => new Range(this);

        public static string NodeTypeToString(NodeType nodeType) => nodeType.ToString();

        public Node Clone(bool isCloneChildren)
        {
            var copy = (Node)MemberwiseClone();
            copy._parent = null; copy._prev = copy._next = null;
            copy.CloneCore(this, isCloneChildren);
            return copy;
        }

        internal virtual void CloneCore(Node source, bool deep) { }

        public void Remove() => _parent?.RemoveChild(this);

        public virtual string GetText() => "";

        public virtual bool Accept(DocumentVisitor visitor) => VisitStart(visitor) != VisitorAction.Stop;

        internal virtual VisitorAction VisitStart(DocumentVisitor v) => VisitorAction.Continue;
        internal virtual VisitorAction VisitEnd(DocumentVisitor v) => VisitorAction.Continue;

        /// <summary>The next node in document order (pre-order), or null.</summary>
        internal Node NextInOrder(bool descend = true)
        {
            if (descend && this is CompositeNode c && c.FirstChild != null) return c.FirstChild;
            for (Node n = this; n != null; n = n._parent)
                if (n._next != null) return n._next;
            return null;
        }

        /// <summary>The previous node in document order (reverse pre-order), or null.</summary>
        internal Node PrevInOrder()
        {
            if (_prev == null) return _parent;
            Node n = _prev;
            while (n is CompositeNode c && c.LastChild != null) n = c.LastChild;
            return n;
        }
    }

    public abstract class CompositeNode : Node, IEnumerable<Node>
    {
        Node _first, _last;

        protected CompositeNode(DocumentBase doc) : base(doc) { }

        public override bool IsComposite => true;
        public Node FirstChild => _first;
        public Node LastChild => _last;
        public int Count { get { int n = 0; for (var c = _first; c != null; c = c._next) n++; return n; } }

        internal override void CloneCore(Node source, bool deep)
        {
            _first = _last = null;
            if (deep)
                for (var c = ((CompositeNode)source)._first; c != null; c = c._next)
                    AppendChild(c.Clone(true));
        }

        public Node AppendChild(Node newChild) => InsertAfter(newChild, _last);
        public Node PrependChild(Node newChild) => InsertBefore(newChild, _first);

        /// <summary>Inserts after refChild, or first when refChild is null; a node that has a parent is moved.</summary>
        public Node InsertAfter(Node newChild, Node refChild)
        {
            if (newChild == refChild) return newChild;
            newChild.Remove();
            newChild._parent = this;
            newChild._prev = refChild;
            newChild._next = refChild == null ? _first : refChild._next;
            if (newChild._next != null) newChild._next._prev = newChild; else _last = newChild;
            if (refChild != null) refChild._next = newChild; else _first = newChild;
            return newChild;
        }

        /// <summary>Inserts before refChild, or last when refChild is null; a node that has a parent is moved.</summary>
        public Node InsertBefore(Node newChild, Node refChild)
        {
            if (newChild == refChild) return newChild;
            return InsertAfter(newChild, refChild == null ? _last : refChild._prev);
        }

        public Node RemoveChild(Node oldChild)
        {
            if (oldChild._parent != this) return oldChild;
            if (oldChild._prev != null) oldChild._prev._next = oldChild._next; else _first = oldChild._next;
            if (oldChild._next != null) oldChild._next._prev = oldChild._prev; else _last = oldChild._prev;
            oldChild._parent = null; oldChild._prev = oldChild._next = null;
            return oldChild;
        }

        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep) => new NodeCollection(this, nodeType, isDeep);

        internal IEnumerable<Node> Descendants()
        {
            for (Node n = _first; n != null; )
            {
                Node next = n.NextInOrder();
                yield return n;
                n = next;
                if (n != null && !IsAncestorOf(n)) yield break;
            }
        }

        internal bool IsAncestorOf(Node n)
        {
            for (var p = n._parent; p != null; p = p._parent) if (p == this) return true;
            return false;
        }

        /// <summary>The next sibling is read before a child is visited, so a visitor may move the child.</summary>
        public IEnumerator<Node> GetEnumerator()
        {
            for (Node n = _first; n != null; )
            {
                Node next = n._next;
                yield return n;
                n = next;
            }
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string GetText()
        {
            var sb = new StringBuilder();
            for (var c = _first; c != null; c = c._next) sb.Append(c.GetText());
            return sb.ToString();
        }

        /// <summary>Start, then (on Continue) the children and End; SkipThisNode skips both, Stop ends the walk.</summary>
        public override bool Accept(DocumentVisitor visitor)
        {
            var action = VisitStart(visitor);
            if (action == VisitorAction.Stop) return false;
            if (action == VisitorAction.SkipThisNode) return true;
            for (Node n = _first; n != null; )
            {
                Node next = n._next;
                if (!n.Accept(visitor)) return false;
                n = next;
            }
            return VisitEnd(visitor) != VisitorAction.Stop;
        }
    }

    /// <summary>A live view of the child nodes of one type; an index out of range gives null.</summary>
    public class NodeCollection : IEnumerable<Node>
    {
        readonly CompositeNode _root;
        readonly NodeType _type;
        readonly bool _deep;

        internal NodeCollection(CompositeNode root, NodeType type, bool deep) { _root = root; _type = type; _deep = deep; }

        internal List<Node> Items => (_deep ? _root.Descendants() : _root).Where(n => _type == NodeType.Any || n.NodeType == _type).ToList();

        public int Count => Items.Count;
        /// <summary>
        /// A negative index gives null in this stub, while Aspose.Words counts a negative index
        /// back from the end of the collection; an index past the end gives null in both.
        /// </summary>
        public Node this[int index] { get { var items = Items; return index >= 0 && index < items.Count ? items[index] : null; } }
        public void Clear() { foreach (var n in Items) n.Remove(); }
        public IEnumerator<Node> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SectionCollection : NodeCollection
    {
        internal SectionCollection(CompositeNode root) : base(root, NodeType.Section, false) { }
        public new Section this[int index] => (Section)base[index];
    }

    public class RunCollection : NodeCollection
    {
        internal RunCollection(CompositeNode root) : base(root, NodeType.Run, false) { }
        public new Run this[int index] => (Run)base[index];
    }

    public abstract class DocumentVisitor
    {
        public virtual VisitorAction VisitDocumentStart(Document doc) => VisitorAction.Continue;
        public virtual VisitorAction VisitDocumentEnd(Document doc) => VisitorAction.Continue;
        public virtual VisitorAction VisitSectionStart(Section section) => VisitorAction.Continue;
        public virtual VisitorAction VisitSectionEnd(Section section) => VisitorAction.Continue;
        public virtual VisitorAction VisitBodyStart(Body body) => VisitorAction.Continue;
        public virtual VisitorAction VisitBodyEnd(Body body) => VisitorAction.Continue;
        public virtual VisitorAction VisitHeaderFooterStart(HeaderFooter headerFooter) => VisitorAction.Continue;
        public virtual VisitorAction VisitHeaderFooterEnd(HeaderFooter headerFooter) => VisitorAction.Continue;
        public virtual VisitorAction VisitParagraphStart(Paragraph paragraph) => VisitorAction.Continue;
        public virtual VisitorAction VisitParagraphEnd(Paragraph paragraph) => VisitorAction.Continue;
        public virtual VisitorAction VisitTableStart(Tables.Table table) => VisitorAction.Continue;
        public virtual VisitorAction VisitTableEnd(Tables.Table table) => VisitorAction.Continue;
        public virtual VisitorAction VisitRowStart(Tables.Row row) => VisitorAction.Continue;
        public virtual VisitorAction VisitRowEnd(Tables.Row row) => VisitorAction.Continue;
        public virtual VisitorAction VisitCellStart(Tables.Cell cell) => VisitorAction.Continue;
        public virtual VisitorAction VisitCellEnd(Tables.Cell cell) => VisitorAction.Continue;
        public virtual VisitorAction VisitRun(Run run) => VisitorAction.Continue;
        public virtual VisitorAction VisitBookmarkStart(BookmarkStart bookmarkStart) => VisitorAction.Continue;
        public virtual VisitorAction VisitBookmarkEnd(BookmarkEnd bookmarkEnd) => VisitorAction.Continue;
        public virtual VisitorAction VisitCommentStart(Comment comment) => VisitorAction.Continue;
        public virtual VisitorAction VisitCommentEnd(Comment comment) => VisitorAction.Continue;
        public virtual VisitorAction VisitCommentRangeStart(CommentRangeStart commentRangeStart) => VisitorAction.Continue;
        public virtual VisitorAction VisitCommentRangeEnd(CommentRangeEnd commentRangeEnd) => VisitorAction.Continue;
        public virtual VisitorAction VisitFootnoteStart(Notes.Footnote footnote) => VisitorAction.Continue;
        public virtual VisitorAction VisitFootnoteEnd(Notes.Footnote footnote) => VisitorAction.Continue;
        public virtual VisitorAction VisitShapeStart(Drawing.Shape shape) => VisitorAction.Continue;
        public virtual VisitorAction VisitShapeEnd(Drawing.Shape shape) => VisitorAction.Continue;
        public virtual VisitorAction VisitFieldStart(Fields.FieldStart fieldStart) => VisitorAction.Continue;
        public virtual VisitorAction VisitFieldSeparator(Fields.FieldSeparator fieldSeparator) => VisitorAction.Continue;
        public virtual VisitorAction VisitFieldEnd(Fields.FieldEnd fieldEnd) => VisitorAction.Continue;
        public virtual VisitorAction VisitStructuredDocumentTagStart(Markup.StructuredDocumentTag sdt) => VisitorAction.Continue;
        public virtual VisitorAction VisitStructuredDocumentTagEnd(Markup.StructuredDocumentTag sdt) => VisitorAction.Continue;
        public virtual VisitorAction VisitOfficeMathStart(Math.OfficeMath officeMath) => VisitorAction.Continue;
        public virtual VisitorAction VisitOfficeMathEnd(Math.OfficeMath officeMath) => VisitorAction.Continue;
    }

    public abstract class DocumentBase : CompositeNode
    {
        protected DocumentBase() : base(null) { _doc = this; }
    }

    public class Section : CompositeNode
    {
        internal W.SectionProperties _sectPr;
        internal Section(DocumentBase doc) : base(doc) { }
        public override NodeType NodeType => NodeType.Section;
        public Body Body => (Body)this.FirstOrDefault(n => n is Body);
        internal override void CloneCore(Node source, bool deep) { base.CloneCore(source, deep); _sectPr = (W.SectionProperties)_sectPr?.CloneNode(true); }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitSectionStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitSectionEnd(this);
    }

    public class Body : CompositeNode
    {
        internal Body(DocumentBase doc) : base(doc) { }
        public override NodeType NodeType => NodeType.Body;
        public Tables.TableCollection Tables => new Tables.TableCollection(this);
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitBodyStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitBodyEnd(this);
    }

    public enum HeaderFooterType { HeaderEven, HeaderPrimary, FooterEven, FooterPrimary, HeaderFirst, FooterFirst }

    public class HeaderFooter : CompositeNode
    {
        internal string _relId;
        internal HeaderFooter(DocumentBase doc, HeaderFooterType type) : base(doc) { HeaderFooterType = type; }
        public override NodeType NodeType => NodeType.HeaderFooter;
        public HeaderFooterType HeaderFooterType { get; }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitHeaderFooterStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitHeaderFooterEnd(this);
    }

    public class Paragraph : CompositeNode
    {
        internal W.ParagraphProperties _pPr;
        public Paragraph(DocumentBase doc) : base(doc) { }
        public override NodeType NodeType => NodeType.Paragraph;
        public RunCollection Runs => new RunCollection(this);
        public ParagraphFormat ParagraphFormat => new ParagraphFormat(this);
        internal override void CloneCore(Node source, bool deep) { base.CloneCore(source, deep); _pPr = (W.ParagraphProperties)_pPr?.CloneNode(true); }
        public override string GetText() => base.GetText() + "\r";
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitParagraphStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitParagraphEnd(this);
    }

    /// <summary>
    /// Text with formatting. Control characters stand for Word's marks: '\t' tab, '\v' line break, '\f' page break,
    /// '\x0E' column break, '\x1E' non-breaking hyphen, '\x1F' optional hyphen, U+F0xx a symbol of the run's font.
    /// </summary>
    public class Run : Node
    {
        internal W.RunProperties _rPr;

        public Run(DocumentBase doc) : base(doc) { Text = ""; }
        public Run(DocumentBase doc, string text) : base(doc) { Text = text ?? ""; }

        public override NodeType NodeType => NodeType.Run;
        public string Text { get; set; }
        public Font Font => new Font(this);
        internal override void CloneCore(Node source, bool deep) => _rPr = (W.RunProperties)_rPr?.CloneNode(true);
        public override string GetText() => Text;
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitRun(this);
    }

    /// <summary>Inline or block content the stand-in keeps as it was read and writes back unchanged.</summary>
    internal sealed class OpaqueNode : Node
    {
        internal OpenXmlElement _element;
        internal OpaqueNode(DocumentBase doc, OpenXmlElement element) : base(doc) { _element = element; }
        public override NodeType NodeType => NodeType.SpecialChar;
        internal override void CloneCore(Node source, bool deep) => _element = _element.CloneNode(true);
    }

    public class BookmarkStart : Node
    {
        public BookmarkStart(DocumentBase doc, string name) : base(doc) { Name = name; }
        public override NodeType NodeType => NodeType.BookmarkStart;
        public string Name { get; set; }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitBookmarkStart(this);
    }

    public class BookmarkEnd : Node
    {
        public BookmarkEnd(DocumentBase doc, string name) : base(doc) { Name = name; }
        public override NodeType NodeType => NodeType.BookmarkEnd;
        public string Name { get; set; }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitBookmarkEnd(this);
    }

    public class Bookmark
    {
        readonly Node _root;
        BookmarkEnd _end;
        internal Bookmark(Node root, BookmarkStart start) { _root = root; BookmarkStart = start; }
        public string Name => BookmarkStart.Name;
        public BookmarkStart BookmarkStart { get; }

        /// <summary>The end of the same name: looked for after the start first, then anywhere in the range.</summary>
        public BookmarkEnd BookmarkEnd
        {
            get
            {
                if (_end != null && _end.ParentNode != null && Matches(_end)) return _end;
                _end = null;
                for (Node n = BookmarkStart.NextInOrder(); n != null && _end == null; n = n.NextInOrder())
                    if (n is BookmarkEnd e && Matches(e)) _end = e;
                return _end ??= BookmarkCollection.Nodes(_root).OfType<BookmarkEnd>().FirstOrDefault(Matches);
            }
        }

        bool Matches(BookmarkEnd e) => string.Equals(e.Name, Name, StringComparison.OrdinalIgnoreCase);
        public void Remove() { BookmarkEnd?.Remove(); BookmarkStart.Remove(); }
    }

    /// <summary>The bookmarks of a range, read when enumerated (a snapshot, so removing while iterating is safe).</summary>
    public class BookmarkCollection : IEnumerable<Bookmark>
    {
        readonly Node _root;
        internal BookmarkCollection(Node root) { _root = root; }
        internal static IEnumerable<Node> Nodes(Node root) => root is CompositeNode c ? c.Descendants() : Enumerable.Empty<Node>();
        List<Bookmark> Items => Nodes(_root).OfType<BookmarkStart>().Select(s => new Bookmark(_root, s)).ToList();
        public int Count => Items.Count;
        public Bookmark this[string name]
        {
            get
            {
                var start = Nodes(_root).OfType<BookmarkStart>().FirstOrDefault(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase));
                return start == null ? null : new Bookmark(_root, start);
            }
        }
        public Bookmark this[int index] { get { var items = Items; return index >= 0 && index < items.Count ? items[index] : null; } }
        public void Remove(Bookmark bookmark) => bookmark.Remove();
        public IEnumerator<Bookmark> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Range
    {
        readonly Node _node;
        internal Range(Node node) { _node = node; }
        public BookmarkCollection Bookmarks => new BookmarkCollection(_node);
        public string Text => _node.GetText();
    }

    public class CommentRangeStart : Node
    {
        public CommentRangeStart(DocumentBase doc, int id) : base(doc) { Id = id; }
        public override NodeType NodeType => NodeType.CommentRangeStart;
        public int Id { get; set; }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitCommentRangeStart(this);
    }

    public class CommentRangeEnd : Node
    {
        public CommentRangeEnd(DocumentBase doc, int id) : base(doc) { Id = id; }
        public override NodeType NodeType => NodeType.CommentRangeEnd;
        public int Id { get; set; }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitCommentRangeEnd(this);
    }

    /// <summary>A comment, standing at its reference in the text, holding its paragraphs.</summary>
    public class Comment : CompositeNode
    {
        internal W.RunProperties _rPr;
        internal W.Comment _element;
        public Comment(DocumentBase doc) : base(doc) { }
        public override NodeType NodeType => NodeType.Comment;
        public int Id { get; set; }
        internal override void CloneCore(Node source, bool deep) { base.CloneCore(source, deep); _rPr = (W.RunProperties)_rPr?.CloneNode(true); }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitCommentStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitCommentEnd(this);
    }

    public class License
    {
        /// <summary>The stand-in holds no licence: every licence is refused, and the library goes on unlicensed.</summary>
        public void SetLicense(string licenseName) => throw new InvalidOperationException("no licence: the Aspose.Words stand-in accepts no licence");
        /// <summary>
        /// Both overloads always throw here; Aspose.Words throws only for a licence it cannot find
        /// or validate, and otherwise applies it.
        /// </summary>
        public void SetLicense(System.IO.Stream stream) => throw new InvalidOperationException("no licence: the Aspose.Words stand-in accepts no licence");
    }

    public static class ConvertUtil
    {
        public static double InchToPoint(double inches) => inches * 72;
    }

    public enum ProtectionType { AllowOnlyRevisions, AllowOnlyComments, AllowOnlyFormFields, ReadOnly, NoProtection = -1 }
    /// <summary>
    /// Underline and LineStyle hold only some of the Aspose.Words members, which also include
    /// underline styles such as DottedHeavy and WavyDouble and line styles such as Triple and
    /// DotDash.
    /// </summary>
    public enum Underline { None, Single, Words, Double, Dotted, Thick, Dash, DotDash, DotDotDash, Wavy }
    public enum LineStyle { None, Single, Thick, Double, Dot, Hairline }
    public enum ParagraphAlignment { Left, Center, Right, Justify }
    /// <summary>
    /// Only the four Word Open XML formats exist in this stub, while Aspose.Words also saves to
    /// formats such as Doc, Rtf and Pdf.
    /// </summary>
    public enum SaveFormat { Docx, Docm, Dotx, Dotm }
}
