// Stand-in for Aspose.Words (a paid library that is not served), written from the project's calls, on DocumentFormat.OpenXml.
// Fields, notes, content controls, shapes, math, document properties, and the load-option and list names the code refers to.
using System;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Fields
{
    /// <summary>
    /// Holds only a subset of the field types that Aspose.Words defines. A field kind not listed
    /// here cannot be named, and any code TypeOf does not recognise comes out as FieldNone.
    /// </summary>
    public enum FieldType
    {
        FieldNone, FieldCannotParse, FieldHyperlink, FieldTOC, FieldRef, FieldPageRef, FieldFormTextInput, FieldCheckBox,
        FieldDropDown, FieldInclude, FieldIncludeText, FieldIndex, FieldIndexEntry, FieldTOCEntry, FieldShape, FieldHidden,
        FieldPage, FieldNumPages, FieldDate, FieldTime, FieldSequence, FieldMergeField, FieldSymbol, FieldEquation, FieldDocProperty
    }

    /// <summary>A field start, separator or end mark; the field it belongs to is found by walking the document in order.</summary>
    public abstract class FieldChar : Node
    {
        internal W.RunProperties _rPr;
        internal W.FieldChar _element;

        internal FieldChar(DocumentBase doc, FieldType type) : base(doc) { FieldType = type; }

        public FieldType FieldType { get; internal set; }

        internal override void CloneCore(Node source, bool deep)
        {
            _rPr = (W.RunProperties)_rPr?.CloneNode(true);
            _element = (W.FieldChar)_element?.CloneNode(true);
        }

        public Field GetField()
        {
            var start = this as FieldStart;
            int depth = 0;
            for (Node n = PrevInOrder(); start == null && n != null; n = n.PrevInOrder())
            {
                if (n is FieldEnd) depth++;
                else if (n is FieldStart s && depth-- == 0) start = s;
            }
            if (start == null) return null;
            FieldChar separator = null;
            FieldEnd end = null;
            int level = 0;
            for (Node n = start.NextInOrder(); n != null && end == null; n = n.NextInOrder())
            {
                if (n is FieldStart) level++;
                else if (n is FieldSeparator sep && level == 0) separator ??= sep;
                else if (n is FieldEnd e && level-- == 0) end = e;
            }
            // Only hyperlinks get their own subclass here. Aspose.Words returns a typed subclass
            // for most field kinds, such as FieldRef or FieldToc, so code that casts to those
            // classes has nothing to cast to.
            return start.FieldType == FieldType.FieldHyperlink ? new FieldHyperlink(start, separator, end) : new Field(start, separator, end);
        }
    }

    public class FieldStart : FieldChar
    {
        internal FieldStart(DocumentBase doc, FieldType type) : base(doc, type) { }
        public override NodeType NodeType => NodeType.FieldStart;
        public override string GetText() => "\x13";
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitFieldStart(this);
    }

    public class FieldSeparator : FieldChar
    {
        internal FieldSeparator(DocumentBase doc, FieldType type) : base(doc, type) { }
        public override NodeType NodeType => NodeType.FieldSeparator;
        public override string GetText() => "\x14";
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitFieldSeparator(this);
    }

    public class FieldEnd : FieldChar
    {
        internal FieldEnd(DocumentBase doc, FieldType type) : base(doc, type) { }
        public override NodeType NodeType => NodeType.FieldEnd;
        public override string GetText() => "\x15";
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitFieldEnd(this);
    }

    public class Field
    {
        internal Field(FieldStart start, FieldChar separator, FieldEnd end) { Start = start; Separator = separator; End = end; }

        public FieldStart Start { get; }
        /// <summary>The separator, or null when the field has none (typed FieldChar so that "Separator ?? Start" binds).</summary>
        public FieldChar Separator { get; }
        public FieldEnd End { get; }
        public FieldType Type => Start.FieldType;

        /// <summary>The text between the start and the separator (or the end), nested fields included.</summary>
        public string GetFieldCode()
        {
            var sb = new StringBuilder();
            Node stop = (Node)Separator ?? End;
            for (Node n = Start.NextInOrder(); n != null && n != stop; n = n.NextInOrder())
                if (n is Run r) sb.Append(r.Text);
            return sb.ToString();
        }

        internal static FieldType TypeOf(string code)
        {
            string word = code.Trim().Split(' ', '\t', '\\').FirstOrDefault()?.ToUpperInvariant() ?? "";
            switch (word)
            {
                case "HYPERLINK": return FieldType.FieldHyperlink;
                case "TOC": return FieldType.FieldTOC;
                case "REF": return FieldType.FieldRef;
                case "PAGEREF": return FieldType.FieldPageRef;
                case "FORMTEXT": return FieldType.FieldFormTextInput;
                case "FORMCHECKBOX": return FieldType.FieldCheckBox;
                case "FORMDROPDOWN": return FieldType.FieldDropDown;
                case "INCLUDE": return FieldType.FieldInclude;
                case "INCLUDETEXT": return FieldType.FieldIncludeText;
                case "INDEX": return FieldType.FieldIndex;
                case "XE": return FieldType.FieldIndexEntry;
                case "TC": return FieldType.FieldTOCEntry;
                case "SHAPE": return FieldType.FieldShape;
                case "PAGE": return FieldType.FieldPage;
                case "NUMPAGES": return FieldType.FieldNumPages;
                case "DATE": return FieldType.FieldDate;
                case "TIME": return FieldType.FieldTime;
                case "SEQ": return FieldType.FieldSequence;
                case "MERGEFIELD": return FieldType.FieldMergeField;
                case "SYMBOL": return FieldType.FieldSymbol;
                case "EQ": return FieldType.FieldEquation;
                case "DOCPROPERTY": return FieldType.FieldDocProperty;
                default: return FieldType.FieldNone;
            }
        }
    }

    public class FieldHyperlink : Field
    {
        internal FieldHyperlink(FieldStart start, FieldChar separator, FieldEnd end) : base(start, separator, end) { }

        /// <summary>The quoted target of HYPERLINK "url"; empty for a link to a bookmark only (\l "name").</summary>
        public string Address
        {
            get
            {
                string code = GetFieldCode();
                var parts = code.Split('"');
                for (int i = 1; i < parts.Length; i += 2)
                    if (!parts[i - 1].TrimEnd().EndsWith("\\l") && !parts[i - 1].TrimEnd().EndsWith("\\o") && !parts[i - 1].TrimEnd().EndsWith("\\t"))
                        return parts[i];
                var words = code.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                return words.Length > 1 && !words[1].StartsWith("\\") ? words[1] : "";
            }
        }
    }
}

namespace Aspose.Words.Notes
{
    public enum FootnoteType { Footnote, Endnote }

    /// <summary>A footnote or endnote, standing at its reference in the text, holding its paragraphs.</summary>
    public class Footnote : CompositeNode
    {
        internal W.RunProperties _rPr;
        internal OpenXmlElement _reference;

        internal Footnote(DocumentBase doc, FootnoteType type) : base(doc) { FootnoteType = type; }

        public override NodeType NodeType => NodeType.Footnote;
        public FootnoteType FootnoteType { get; }
        internal override void CloneCore(Node source, bool deep)
        {
            base.CloneCore(source, deep);
            _rPr = (W.RunProperties)_rPr?.CloneNode(true);
            _reference = _reference?.CloneNode(true);
        }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitFootnoteStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitFootnoteEnd(this);
    }
}

namespace Aspose.Words.Markup
{
    public enum SdtType
    {
        None, Bibliography, Citation, Equation, DropDownList, ComboBox, Date, BuildingBlockGallery, DocPartObj, Group,
        Picture, RichText, PlainText, Checkbox, RepeatingSection
    }

    /// <summary>A content control (block, inline, row or cell level); its kind and locks are read from its properties.</summary>
    public class StructuredDocumentTag : CompositeNode
    {
        internal W.SdtProperties _sdtPr;
        internal OpenXmlElement _sdtEndPr;
        internal char _level;   // 'b' block, 'i' inline, 'r' row, 'c' cell

        internal StructuredDocumentTag(DocumentBase doc, char level) : base(doc) { _level = level; }

        public override NodeType NodeType => NodeType.StructuredDocumentTag;

        public SdtType SdtType
        {
            get
            {
                foreach (var e in _sdtPr?.ChildElements ?? Enumerable.Empty<OpenXmlElement>())
                    switch (e.LocalName)
                    {
                        case "text": return SdtType.PlainText;
                        case "date": return SdtType.Date;
                        case "dropDownList": return SdtType.DropDownList;
                        case "comboBox": return SdtType.ComboBox;
                        case "picture": return SdtType.Picture;
                        case "docPartObj": return SdtType.DocPartObj;
                        case "docPartList": return SdtType.BuildingBlockGallery;
                        case "group": return SdtType.Group;
                        case "bibliography": return SdtType.Bibliography;
                        case "citation": return SdtType.Citation;
                        case "equation": return SdtType.Equation;
                        case "checkbox": return SdtType.Checkbox;
                        case "repeatingSection": return SdtType.RepeatingSection;
                    }
                return SdtType.RichText;
            }
        }

        /// <summary>
        /// Read-only here, as is IsShowingPlaceholderText. Aspose.Words also lets both be set.
        /// </summary>
        public bool LockContents
        {
            get
            {
                var v = _sdtPr?.GetFirstChild<W.Lock>()?.Val?.InnerText;
                return v == "contentLocked" || v == "sdtContentLocked";
            }
        }

        public bool IsShowingPlaceholderText => _sdtPr?.GetFirstChild<W.ShowingPlaceholder>() is W.ShowingPlaceholder s && (s.Val == null || s.Val.Value);
        public bool IsTemporary => _sdtPr?.GetFirstChild<W.TemporarySdt>() is W.TemporarySdt t && (t.Val == null || t.Val.Value);

        internal override void CloneCore(Node source, bool deep)
        {
            base.CloneCore(source, deep);
            _sdtPr = (W.SdtProperties)_sdtPr?.CloneNode(true);
            _sdtEndPr = _sdtEndPr?.CloneNode(true);
        }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitStructuredDocumentTagStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitStructuredDocumentTagEnd(this);
    }
}

namespace Aspose.Words.Drawing
{
    /// <summary>A drawing, picture or text box; its children are the text-box paragraphs. The drawing itself is kept as read.</summary>
    public class Shape : CompositeNode
    {
        /// <summary>
        /// Exposes none of the Aspose.Words shape properties such as ShapeType, Width, Height or
        /// ImageData. Only the node type and the text-box children are available.
        /// </summary>
        internal OpenXmlElement _run;
        internal int[] _boxSizes;

        internal Shape(DocumentBase doc, OpenXmlElement run) : base(doc) { _run = run; }

        public override NodeType NodeType => NodeType.Shape;
        internal override void CloneCore(Node source, bool deep) { base.CloneCore(source, deep); _run = _run.CloneNode(true); }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitShapeStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitShapeEnd(this);
    }
}

namespace Aspose.Words.Math
{
    /// <summary>An equation, kept as read; it holds no child nodes.</summary>
    public class OfficeMath : CompositeNode
    {
        /// <summary>
        /// Unlike Aspose.Words, where an OfficeMath node contains nested OfficeMath nodes and runs
        /// that a visitor walks into, this one is a single opaque element.
        /// </summary>
        internal OpenXmlElement _element;
        internal OfficeMath(DocumentBase doc, OpenXmlElement element) : base(doc) { _element = element; }
        public override NodeType NodeType => NodeType.OfficeMath;
        internal override void CloneCore(Node source, bool deep) { base.CloneCore(source, deep); _element = _element.CloneNode(true); }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitOfficeMathStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitOfficeMathEnd(this);
    }
}

namespace Aspose.Words.Properties
{
    /// <summary>
    /// Only Keywords is kept. Aspose.Words also offers Title, Author, Subject and the other
    /// built-in properties, none of which exist here.
    /// </summary>
    public class BuiltInDocumentProperties
    {
        string _keywords = "";
        /// <summary>Never null: empty when the document has none.</summary>
        public string Keywords { get => _keywords; set => _keywords = value ?? ""; }
    }
}

namespace Aspose.Words.Loading
{
    /// <summary>
    /// Carries no settings here. Aspose.Words' LoadOptions holds Password, LoadFormat, Encoding and
    /// a ResourceLoadingCallback.
    /// </summary>
    public class LoadOptions { }
    public class HtmlLoadOptions : LoadOptions { }
    /// <summary>
    /// Empty here. In Aspose.Words these arguments give the resource's Uri and ResourceType and
    /// accept user data through SetData.
    /// </summary>
    public class ResourceLoadingArgs { }
    public class OfflineResourceLoadingArgs : ResourceLoadingArgs { }
    public enum ResourceLoadingAction { Default, Skip, UserProvided }
    public enum ResourceType { Image, CssStyleSheet, Document }
}

namespace Aspose.Words.Lists
{
    /// <summary>
    /// Only the two default templates exist. Aspose.Words defines many more bullet and number
    /// templates.
    /// </summary>
    public enum ListTemplate { BulletDefault, NumberDefault }
}
