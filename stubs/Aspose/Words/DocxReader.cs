// Stand-in for Aspose.Words (a paid library that is not served), written from the project's calls, on DocumentFormat.OpenXml.
// Reads a .docx/.docm/.dotx/.dotm package into the node tree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Markup;
using Aspose.Words.Notes;
using Aspose.Words.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    class DocxReader
    {
        readonly Document _doc;
        readonly MainDocumentPart _main;
        readonly Dictionary<string, OpenXmlElement> _footnotes, _endnotes, _comments;
        readonly Dictionary<string, string> _bookmarkNames = new Dictionary<string, string>();
        readonly List<Node> _pending = new List<Node>();   // markers met between blocks, put into the next paragraph
        readonly HashSet<string> _headerParts = new HashSet<string>();

        DocxReader(Document doc, MainDocumentPart main)
        {
            _doc = doc;
            _main = main;
            _footnotes = Notes(main.FootnotesPart?.Footnotes);
            _endnotes = Notes(main.EndnotesPart?.Endnotes);
            _comments = Notes(main.WordprocessingCommentsPart?.Comments);
        }

        static Dictionary<string, OpenXmlElement> Notes(OpenXmlElement root) => (root?.ChildElements ?? Enumerable.Empty<OpenXmlElement>())
            .Select(e => (id: e.GetAttributes().FirstOrDefault(a => a.LocalName == "id").Value, e)).Where(x => x.id != null)
            .GroupBy(x => x.id).ToDictionary(g => g.Key, g => g.First().e);

        internal static void Read(Document doc, byte[] bytes, string ext)
        {
            WordprocessingDocument wd;
            try { wd = WordprocessingDocument.Open(new MemoryStream(bytes, false), false); }
            catch (Exception e) when (e is OpenXmlPackageException || e is InvalidDataException || e is IOException || e is InvalidOperationException)
            {
                // Every zip that is not a Word package lands here, an .odt among them, since the
                // PK check comes before any extension check. Aspose.Words loads ODT.
                throw new NotSupportedException($"This {(ext ?? "zip")} file is not a Word package: the Aspose.Words stand-in reads .docx/.docm/.dotx/.dotm, .rtf and plain text only.", e);
            }
            using (wd)
            {
                var main = wd.MainDocumentPart ?? throw new NotSupportedException("The package has no Word document part.");
                doc._package = bytes;
                doc._styles = new StyleSheet(main.StyleDefinitionsPart?.Styles, main.ThemePart?.Theme?.ThemeElements?.FontScheme?.MinorFont?.LatinFont?.Typeface?.Value);
                new DocxReader(doc, main).ReadBody(main.Document.Body);
                var settings = main.DocumentSettingsPart?.Settings;
                var protection = settings?.GetFirstChild<W.DocumentProtection>();
                if (protection?.Enforcement?.Value == true && protection.Edit != null)
                {
                    var edit = protection.Edit.Value;
                    doc._protection = edit == W.DocumentProtectionValues.Forms ? ProtectionType.AllowOnlyFormFields
                        : edit == W.DocumentProtectionValues.ReadOnly ? ProtectionType.ReadOnly
                        : edit == W.DocumentProtectionValues.Comments ? ProtectionType.AllowOnlyComments
                        : edit == W.DocumentProtectionValues.TrackedChanges ? ProtectionType.AllowOnlyRevisions : ProtectionType.NoProtection;
                }
                doc.TrackRevisions = settings?.GetFirstChild<W.TrackRevisions>() is W.TrackRevisions t && (t.Val == null || t.Val.Value);
                // Of the package's core properties only Keywords is copied. Aspose.Words fills the
                // other built-in properties as well, such as Title and Author.
                doc.BuiltInDocumentProperties.Keywords = wd.PackageProperties.Keywords;
            }
            SetFieldTypes(doc);
        }

        /// <summary>Gives each field's start, separator and end the type named by the first word of its code.</summary>
        internal static void SetFieldTypes(CompositeNode root)
        {
            foreach (var start in root.Descendants().OfType<FieldStart>().Where(s => s.FieldType == FieldType.FieldNone).ToList())
            {
                var field = start.GetField();
                var type = Field.TypeOf(field.GetFieldCode());
                start.FieldType = type;
                if (field.Separator != null) field.Separator.FieldType = type;
                if (field.End != null) field.End.FieldType = type;
            }
        }

        void ReadBody(W.Body body)
        {
            var section = NewSection();
            foreach (var e in body.ChildElements)
            {
                if (e is W.SectionProperties last)
                {
                    section._sectPr = (W.SectionProperties)last.CloneNode(true);
                    ReadHeaders(section);
                    continue;
                }
                ReadBlock(section.Body, e);
                if (section.Body.LastChild is Paragraph p && p._pPr?.SectionProperties is W.SectionProperties sectPr)
                {
                    section._sectPr = sectPr;
                    sectPr.Remove();
                    ReadHeaders(section);
                    FlushPending(section.Body);
                    section = NewSection();
                }
            }
            FlushPending(section.Body);
        }

        Section NewSection()
        {
            var section = (Section)_doc.AppendChild(new Section(_doc));
            section.AppendChild(new Body(_doc));
            return section;
        }

        void ReadHeaders(Section section)
        {
            foreach (var reference in section._sectPr.Elements<W.HeaderFooterReferenceType>())
            {
                string id = reference.Id?.Value;
                if (id == null || !_headerParts.Add(id) || !(_main.GetPartById(id) is OpenXmlPart part)) continue;
                bool header = reference is W.HeaderReference;
                var kind = reference.Type?.Value;
                var type = kind == W.HeaderFooterValues.First ? (header ? HeaderFooterType.HeaderFirst : HeaderFooterType.FooterFirst)
                    : kind == W.HeaderFooterValues.Even ? (header ? HeaderFooterType.HeaderEven : HeaderFooterType.FooterEven)
                    : header ? HeaderFooterType.HeaderPrimary : HeaderFooterType.FooterPrimary;
                var hf = new HeaderFooter(_doc, type) { _relId = id };
                ReadBlocks(hf, part.RootElement.ChildElements);
                section.InsertBefore(hf, section.Body);
            }
        }

        void ReadBlocks(CompositeNode container, IEnumerable<OpenXmlElement> elements)
        {
            foreach (var e in elements) ReadBlock(container, e);
            FlushPending(container);
        }

        void FlushPending(CompositeNode container)
        {
            if (_pending.Count == 0) return;
            var p = container.Descendants().OfType<Paragraph>().LastOrDefault() ?? (Paragraph)container.AppendChild(new Paragraph(_doc));
            foreach (var n in _pending) p.AppendChild(n);
            _pending.Clear();
        }

        static IEnumerable<OpenXmlElement> Content(OpenXmlElement e)
            => e.LocalName == "sdt" ? e.Elements().Where(c => c.LocalName == "sdtContent").SelectMany(c => c.Elements())
                : e.Elements().Where(c => !c.LocalName.EndsWith("Pr"));

        void ReadBlock(CompositeNode container, OpenXmlElement e)
        {
            switch (e.LocalName)
            {
                case "p": container.AppendChild(ReadParagraph(e)); break;
                case "tbl": container.AppendChild(ReadTable(e)); break;
                case "sdt":
                    var sdt = ReadSdt(e, 'b');
                    container.AppendChild(sdt);
                    ReadBlocks(sdt, Content(e));
                    break;
                case "customXml": case "ins": case "moveTo": case "del": case "moveFrom":
                    foreach (var c in Content(e)) ReadBlock(container, c);
                    break;
                case "bookmarkStart": case "bookmarkEnd": case "commentRangeStart": case "commentRangeEnd":
                    var marker = ReadMarker(e);
                    if (marker == null) break;
                    if (marker is BookmarkStart || marker is CommentRangeStart || !(container.LastChild is Paragraph last)) _pending.Add(marker);
                    else last.AppendChild(marker);
                    break;
                case "proofErr": case "permStart": case "permEnd": case "sectPr": case "tblPr": case "tblGrid": break;
                default: container.AppendChild(new OpaqueNode(_doc, e.CloneNode(true))); break;
            }
        }

        StructuredDocumentTag ReadSdt(OpenXmlElement e, char level) => new StructuredDocumentTag(_doc, level)
        {
            _sdtPr = (W.SdtProperties)e.GetFirstChild<W.SdtProperties>()?.CloneNode(true),
            _sdtEndPr = e.GetFirstChild<W.SdtEndCharProperties>()?.CloneNode(true),
        };

        Node ReadMarker(OpenXmlElement e)
        {
            string id = e.GetAttributes().FirstOrDefault(a => a.LocalName == "id").Value ?? "";
            switch (e.LocalName)
            {
                case "bookmarkStart":
                    string name = ((W.BookmarkStart)e).Name?.Value ?? "";
                    _bookmarkNames[id] = name;
                    return new BookmarkStart(_doc, name);
                case "bookmarkEnd":
                    return _bookmarkNames.TryGetValue(id, out var n) ? new BookmarkEnd(_doc, n) : null;
                case "commentRangeStart": return new CommentRangeStart(_doc, int.TryParse(id, out int s) ? s : 0);
                default: return new CommentRangeEnd(_doc, int.TryParse(id, out int en) ? en : 0);
            }
        }

        Paragraph ReadParagraph(OpenXmlElement e)
        {
            var p = new Paragraph(_doc) { _pPr = (W.ParagraphProperties)e.GetFirstChild<W.ParagraphProperties>()?.CloneNode(true) };
            foreach (var n in _pending) p.AppendChild(n);
            _pending.Clear();
            ReadInlines(p, e.ChildElements, false);
            return p;
        }

        void ReadInlines(CompositeNode parent, IEnumerable<OpenXmlElement> elements, bool deleted)
        {
            foreach (var e in elements)
            {
                switch (e.LocalName)
                {
                    case "pPr": case "proofErr": case "permStart": case "permEnd": break;
                    case "r": ReadRun(parent, e, deleted); break;
                    case "hyperlink":
                        var link = (W.Hyperlink)e;
                        string code = link.Anchor?.Value != null && link.Id?.Value == null ? $"HYPERLINK \\l \"{link.Anchor.Value}\""
                            : $"HYPERLINK \"{_main.HyperlinkRelationships.FirstOrDefault(r => r.Id == link.Id?.Value)?.Uri?.OriginalString}\""
                              + (link.Anchor?.Value != null ? $" \\l \"{link.Anchor.Value}\"" : "");
                        AddField(parent, code, FieldType.FieldHyperlink, () => ReadInlines(parent, e.ChildElements, deleted));
                        break;
                    case "fldSimple":
                        string instr = ((W.SimpleField)e).Instruction?.Value ?? "";
                        AddField(parent, instr, Field.TypeOf(instr), () => ReadInlines(parent, e.ChildElements.Where(c => c.LocalName != "fldData"), deleted));
                        break;
                    case "bookmarkStart": case "bookmarkEnd": case "commentRangeStart": case "commentRangeEnd":
                        var marker = ReadMarker(e);
                        if (marker != null) parent.AppendChild(marker);
                        break;
                    case "ins": case "moveTo": case "smartTag": case "customXml": case "dir": case "bdo":
                        ReadInlines(parent, Content(e), deleted); break;
                    case "del": case "moveFrom": ReadInlines(parent, Content(e), true); break;
                    case "sdt":
                        var sdt = ReadSdt(e, 'i');
                        parent.AppendChild(sdt);
                        ReadInlines(sdt, Content(e), deleted);
                        break;
                    case "oMath": case "oMathPara": parent.AppendChild(new Math.OfficeMath(_doc, e.CloneNode(true))); break;
                    default: parent.AppendChild(new OpaqueNode(_doc, e.CloneNode(true)) { _deleted = deleted }); break;
                }
            }
        }

        void AddField(CompositeNode parent, string code, FieldType type, Action readResult)
        {
            parent.AppendChild(new FieldStart(_doc, type));
            parent.AppendChild(new Run(_doc, code));
            parent.AppendChild(new FieldSeparator(_doc, type));
            readResult();
            parent.AppendChild(new FieldEnd(_doc, type));
        }

        /// <summary>One w:r becomes runs of text and the nodes for its field marks, note and comment references and drawings.</summary>
        void ReadRun(CompositeNode parent, OpenXmlElement r, bool deleted)
        {
            var rPr = r.GetFirstChild<W.RunProperties>();
            W.RunProperties Props() => (W.RunProperties)rPr?.CloneNode(true);
            var text = new StringBuilder();
            void Flush()
            {
                if (text.Length > 0) parent.AppendChild(new Run(_doc, text.ToString()) { _rPr = Props(), _deleted = deleted });
                text.Clear();
            }
            void Add(Node n) { Flush(); n._deleted = deleted; parent.AppendChild(n); }

            foreach (var c in r.ChildElements)
            {
                switch (c.LocalName)
                {
                    case "rPr": case "lastRenderedPageBreak": break;
                    case "t": case "delText": case "instrText": case "delInstrText": text.Append(c.InnerText); break;
                    case "tab": text.Append('\t'); break;
                    case "cr": text.Append('\v'); break;
                    case "br":
                        var kind = ((W.Break)c).Type?.Value;
                        text.Append(kind == W.BreakValues.Page ? '\f' : kind == W.BreakValues.Column ? '\x0E' : '\v');
                        break;
                    case "noBreakHyphen": text.Append('\x1E'); break;
                    case "softHyphen": text.Append('\x1F'); break;
                    case "sym":
                        var sym = (W.SymbolChar)c;
                        int code = int.TryParse(sym.Char?.Value, System.Globalization.NumberStyles.HexNumber, null, out int v) ? v : '?';
                        if (code < 0x100) code += 0xF000;
                        var symRun = new Run(_doc, ((char)code).ToString()) { _rPr = Props() ?? new W.RunProperties() };
                        symRun._rPr.RunFonts = new W.RunFonts { Ascii = sym.Font?.Value, HighAnsi = sym.Font?.Value };
                        Add(symRun);
                        break;
                    case "fldChar":
                        var fc = (W.FieldChar)c;
                        var fkind = fc.FieldCharType?.Value;
                        FieldChar mark = fkind == W.FieldCharValues.Begin ? new FieldStart(_doc, FieldType.FieldNone)
                            : fkind == W.FieldCharValues.Separate ? new FieldSeparator(_doc, FieldType.FieldNone) : (FieldChar)new FieldEnd(_doc, FieldType.FieldNone);
                        mark._rPr = Props();
                        mark._element = (W.FieldChar)fc.CloneNode(true);
                        Add(mark);
                        break;
                    case "footnoteReference": case "endnoteReference":
                        bool foot = c.LocalName == "footnoteReference";
                        var note = new Footnote(_doc, foot ? FootnoteType.Footnote : FootnoteType.Endnote) { _rPr = Props(), _reference = c.CloneNode(true) };
                        string noteId = c.GetAttributes().FirstOrDefault(a => a.LocalName == "id").Value;
                        if (noteId != null && (foot ? _footnotes : _endnotes).TryGetValue(noteId, out var body)) ReadBlocks(note, body.ChildElements);
                        Add(note);
                        break;
                    case "commentReference":
                        string commentId = ((W.CommentReference)c).Id?.Value;
                        if (commentId == null || !_comments.TryGetValue(commentId, out var content)) break;
                        var comment = new Comment(_doc) { Id = int.TryParse(commentId, out int ci) ? ci : 0, _rPr = Props(), _element = (W.Comment)content.CloneNode(false) };
                        ReadBlocks(comment, content.ChildElements);
                        Add(comment);
                        break;
                    case "drawing": case "pict": case "object": case "AlternateContent":
                        var shape = new Shape(_doc, new W.Run(Props() ?? new W.RunProperties(), c.CloneNode(true)));
                        var boxes = (c.LocalName == "AlternateContent" ? c.FirstChild : c).Descendants().Where(d => d.LocalName == "txbxContent").ToList();
                        var sizes = new List<int>();
                        foreach (var box in boxes)
                        {
                            int before = shape.Count;
                            ReadBlocks(shape, box.ChildElements);
                            sizes.Add(shape.Count - before);
                        }
                        shape._boxSizes = sizes.ToArray();
                        Add(shape);
                        break;
                    default: Add(new OpaqueNode(_doc, new W.Run(Props() ?? new W.RunProperties(), c.CloneNode(true)))); break;
                }
            }
            Flush();
        }

        Table ReadTable(OpenXmlElement e)
        {
            var table = new Table(_doc)
            {
                _tblPr = (W.TableProperties)e.GetFirstChild<W.TableProperties>()?.CloneNode(true),
                _grid = (W.TableGrid)e.GetFirstChild<W.TableGrid>()?.CloneNode(true),
            };
            ReadRows(table, e.ChildElements);
            return table;
        }

        void ReadRows(Table table, IEnumerable<OpenXmlElement> elements)
        {
            foreach (var e in elements)
            {
                if (e.LocalName == "tr")
                {
                    var row = (Row)table.AppendChild(new Row(_doc));
                    row._props = e.Elements().Where(c => c.LocalName == "tblPrEx" || c.LocalName == "trPr").Select(c => c.CloneNode(true)).ToList();
                    ReadCells(row, e.ChildElements);
                }
                else if (e.LocalName == "sdt" || e.LocalName == "customXml") ReadRows(table, Content(e));
                else if (e.LocalName.StartsWith("bookmark") || e.LocalName.StartsWith("commentRange")) ReadBlock(table, e);
            }
        }

        void ReadCells(Row row, IEnumerable<OpenXmlElement> elements)
        {
            foreach (var e in elements)
            {
                if (e.LocalName == "tc")
                {
                    var cell = (Cell)row.AppendChild(new Cell(_doc) { _tcPr = (W.TableCellProperties)e.GetFirstChild<W.TableCellProperties>()?.CloneNode(true) });
                    ReadBlocks(cell, e.Elements().Where(c => c.LocalName != "tcPr"));
                }
                else if (e.LocalName == "sdt" || e.LocalName == "customXml") ReadCells(row, Content(e));
                else if (e.LocalName.StartsWith("bookmark") || e.LocalName.StartsWith("commentRange")) ReadBlock(row, e);
            }
        }
    }
}
