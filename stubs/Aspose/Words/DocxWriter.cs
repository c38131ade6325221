// Stand-in for Aspose.Words (a paid library that is not served), written from the project's calls, on DocumentFormat.OpenXml.
// Writes the node tree into a .docx family package: the loaded package with its stories replaced, or a new one.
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
    class DocxWriter
    {
        readonly Document _doc;
        readonly Dictionary<string, int> _bookmarkIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<int> _commentIds;
        readonly List<OpenXmlElement> _footnotes = new List<OpenXmlElement>(), _endnotes = new List<OpenXmlElement>(), _comments = new List<OpenXmlElement>();
        Stack<bool> _inCode = new Stack<bool>();   // per open field: true while in its code
        int _revision, _footBase, _endBase;

        DocxWriter(Document doc)
        {
            _doc = doc;
            _commentIds = new HashSet<int>(doc.Descendants().OfType<Comment>().Select(c => c.Id));
        }

        internal static byte[] Write(Document doc, string ext)
        {
            var type = ext == ".docm" ? WordprocessingDocumentType.MacroEnabledDocument : ext == ".dotx" ? WordprocessingDocumentType.Template
                : ext == ".dotm" ? WordprocessingDocumentType.MacroEnabledTemplate : WordprocessingDocumentType.Document;
            var ms = new MemoryStream();
            WordprocessingDocument wd;
            if (doc._package != null)
            {
                ms.Write(doc._package, 0, doc._package.Length);
                ms.Position = 0;
                wd = WordprocessingDocument.Open(ms, true);
            }
            else
            {
                wd = WordprocessingDocument.Create(ms, type);
                wd.AddMainDocumentPart().Document = new W.Document(new W.Body());
                wd.MainDocumentPart.AddNewPart<StyleDefinitionsPart>().Styles = (W.Styles)doc._newStyles.CloneNode(true);
            }
            using (wd)
            {
                var main = wd.MainDocumentPart;
                var writer = new DocxWriter(doc)
                {
                    _footBase = LastSeparator(main.FootnotesPart?.Footnotes?.Elements<W.Footnote>().Select(f => (f.Type, f.Id))),
                    _endBase = LastSeparator(main.EndnotesPart?.Endnotes?.Elements<W.Endnote>().Select(f => (f.Type, f.Id))),
                };
                main.Document.Body = new W.Body(writer.BodyContent());
                foreach (var hf in doc.Descendants().OfType<HeaderFooter>().Where(h => h._relId != null))
                {
                    var root = main.GetPartById(hf._relId).RootElement;
                    root.RemoveAllChildren();
                    root.Append(writer.Blocks(hf));
                }
                writer.WriteNotes(main);
                var settings = main.DocumentSettingsPart?.Settings;
                if (settings != null)
                {
                    if (doc._protection == ProtectionType.NoProtection) settings.RemoveAllChildren<W.DocumentProtection>();
                    if (!doc.TrackRevisions) settings.RemoveAllChildren<W.TrackRevisions>();
                }
                if (doc.BuiltInDocumentProperties.Keywords != (wd.PackageProperties.Keywords ?? ""))
                    wd.PackageProperties.Keywords = doc.BuiltInDocumentProperties.Keywords;
                bool macros = type == WordprocessingDocumentType.MacroEnabledDocument || type == WordprocessingDocumentType.MacroEnabledTemplate;
                if ((doc._removeMacros || !macros) && main.VbaProjectPart != null) main.DeletePart(main.VbaProjectPart);
                if (wd.DocumentType != type) wd.ChangeDocumentType(type);
            }
            return ms.ToArray();
        }

        static int LastSeparator(IEnumerable<(EnumValue<W.FootnoteEndnoteValues> type, IntegerValue id)> notes)
            => (notes ?? Enumerable.Empty<(EnumValue<W.FootnoteEndnoteValues>, IntegerValue)>())
                .Where(n => n.type != null && n.type.Value != W.FootnoteEndnoteValues.Normal).Select(n => (int)(n.id?.Value ?? 0)).DefaultIfEmpty(0).Max();

        IEnumerable<OpenXmlElement> BodyContent()
        {
            var sections = _doc.Sections.Cast<Section>().ToList();
            var result = new List<OpenXmlElement>();
            for (int i = 0; i < sections.Count; i++)
            {
                if (sections[i].Body != null) result.AddRange(sections[i].Body.SelectMany(Write));
                var sectPr = (W.SectionProperties)sections[i]._sectPr?.CloneNode(true);
                if (sectPr == null) continue;
                if (i == sections.Count - 1) result.Add(sectPr);
                else
                {
                    if (!(result.LastOrDefault() is W.Paragraph last)) result.Add(last = new W.Paragraph());
                    (last.ParagraphProperties ??= new W.ParagraphProperties()).SectionProperties = sectPr;
                }
            }
            return result;
        }

        /// <summary>The blocks of a story (cell, note, comment, header, text box), ending in a paragraph as Word requires.</summary>
        List<OpenXmlElement> Blocks(IEnumerable<Node> nodes)
        {
            var saved = _inCode;
            _inCode = new Stack<bool>();
            var result = nodes.SelectMany(Write).ToList();
            _inCode = saved;
            if (!(result.LastOrDefault() is W.Paragraph)) result.Add(new W.Paragraph());
            return result;
        }

        int BookmarkId(string name)
        {
            if (!_bookmarkIds.TryGetValue(name, out int id)) _bookmarkIds[name] = id = _bookmarkIds.Count;
            return id;
        }

        IEnumerable<OpenXmlElement> Write(Node node)
        {
            switch (node)
            {
                case Paragraph p:
                    var para = new W.Paragraph();
                    if (p._pPr != null) para.Append(p._pPr.CloneNode(true));
                    para.Append(p.SelectMany(Write));
                    yield return para;
                    break;
                case Table t: yield return WriteTable(t); break;
                case Run r: yield return Deleted(WriteRun(r), r); break;
                case FieldChar f:
                    var kind = f is FieldStart ? W.FieldCharValues.Begin : f is FieldSeparator ? W.FieldCharValues.Separate : W.FieldCharValues.End;
                    var fldChar = (W.FieldChar)f._element?.CloneNode(true) ?? new W.FieldChar();
                    fldChar.FieldCharType = kind;
                    if (f is FieldStart) _inCode.Push(true);
                    else if (f is FieldSeparator && _inCode.Count > 0) { _inCode.Pop(); _inCode.Push(false); }
                    else if (f is FieldEnd && _inCode.Count > 0) _inCode.Pop();
                    yield return Deleted(new W.Run(Props(f._rPr), fldChar), f);
                    break;
                case BookmarkStart bs: yield return new W.BookmarkStart { Id = BookmarkId(bs.Name).ToString(), Name = bs.Name }; break;
                case BookmarkEnd be: yield return new W.BookmarkEnd { Id = BookmarkId(be.Name).ToString() }; break;
                case CommentRangeStart cs when _commentIds.Contains(cs.Id): yield return new W.CommentRangeStart { Id = cs.Id.ToString() }; break;
                case CommentRangeEnd ce when _commentIds.Contains(ce.Id): yield return new W.CommentRangeEnd { Id = ce.Id.ToString() }; break;
                case Comment c:
                    // A comment read without its own element is written here with empty Author and
                    // Initials, whatever the node's values; Aspose.Words writes the Comment's
                    // Author and Initials properties.
                    var entry = (W.Comment)c._element?.CloneNode(false) ?? new W.Comment { Author = "", Initials = "" };
                    entry.Id = c.Id.ToString();
                    entry.Append(Blocks(c));
                    _comments.Add(entry);
                    yield return new W.Run(Props(c._rPr), new W.CommentReference { Id = c.Id.ToString() });
                    break;
                case Footnote fn:
                    bool foot = fn.FootnoteType == FootnoteType.Footnote;
                    var list = foot ? _footnotes : _endnotes;
                    string id = (list.Count + 1 + (foot ? _footBase : _endBase)).ToString();
                    var reference = fn._reference?.CloneNode(true) ?? (foot ? new W.FootnoteReference() : (OpenXmlElement)new W.EndnoteReference());
                    reference.SetAttribute(new OpenXmlAttribute("w", "id", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", id));
                    OpenXmlElement note = foot ? new W.Footnote { Id = int.Parse(id) } : new W.Endnote { Id = int.Parse(id) };
                    note.Append(Blocks(fn));
                    list.Add(note);
                    yield return new W.Run(Props(fn._rPr), reference);
                    break;
                case Shape s: yield return WriteShape(s); break;
                case StructuredDocumentTag sdt:
                    var children = sdt.SelectMany(Write).ToList();
                    OpenXmlElement content = sdt._level == 'i' ? new W.SdtContentRun(children) : new W.SdtContentBlock(children);
                    OpenXmlElement control = sdt._level == 'i' ? new W.SdtRun() : new W.SdtBlock();
                    if (sdt._sdtPr != null) control.Append(sdt._sdtPr.CloneNode(true));
                    if (sdt._sdtEndPr != null) control.Append(sdt._sdtEndPr.CloneNode(true));
                    control.Append(content);
                    yield return control;
                    break;
                case Math.OfficeMath m: yield return m._element.CloneNode(true); break;
                case OpaqueNode o: yield return o._element.CloneNode(true); break;
            }
        }

        static W.RunProperties Props(W.RunProperties rPr) => (W.RunProperties)rPr?.CloneNode(true);

        /// <summary>Content read from a tracked deletion and not accepted is written back as one.</summary>
        OpenXmlElement Deleted(OpenXmlElement run, Node node)
        {
            if (!node._deleted) return run;
            foreach (var t in run.Elements<W.Text>().ToList())
            {
                t.InsertAfterSelf(new W.DeletedText(t.Text) { Space = SpaceProcessingModeValues.Preserve });
                t.Remove();
            }
            // The tracked deletion is written back with an empty author, no date and a newly
            // numbered id; Aspose.Words keeps each revision's author.
            return new W.DeletedRun(run) { Id = (++_revision).ToString(), Author = "" };
        }

        W.Run WriteRun(Run r)
        {
            var run = new W.Run();
            if (r._rPr != null) run.Append(r._rPr.CloneNode(true));
            bool code = _inCode.Count > 0 && _inCode.Peek();
            var text = new StringBuilder();
            void Flush()
            {
                if (text.Length == 0) return;
                run.Append(code ? new W.FieldCode(text.ToString()) { Space = SpaceProcessingModeValues.Preserve }
                    : (OpenXmlElement)new W.Text(text.ToString()) { Space = SpaceProcessingModeValues.Preserve });
                text.Clear();
            }
            void Add(OpenXmlElement e) { Flush(); run.Append(e); }
            foreach (char ch in r.Text)
            {
                switch (ch)
                {
                    case '\t': Add(new W.TabChar()); break;
                    case '\v': case '\r': case '\n': Add(new W.Break()); break;
                    case '\f': Add(new W.Break { Type = W.BreakValues.Page }); break;
                    case '\x0E': Add(new W.Break { Type = W.BreakValues.Column }); break;
                    case '\x1E': Add(new W.NoBreakHyphen()); break;
                    case '\x1F': Add(new W.SoftHyphen()); break;
                    default:
                        if (ch >= '\xF000' && ch <= '\xF0FF') Add(new W.SymbolChar { Font = r.Font.Name, Char = ((int)ch).ToString("X4") });
                        else if (ch >= ' ' && ch != '\xFFFE' && ch != '\xFFFF') text.Append(ch);
                        break;
                }
            }
            Flush();
            return run;
        }

        W.Table WriteTable(Table t)
        {
            var table = new W.Table();
            if (t._tblPr != null) table.Append(t._tblPr.CloneNode(true));
            var rows = t.OfType<Row>().ToList();
            int columns = rows.Select(r => r.OfType<Cell>().Sum(c => (int)(c._tcPr?.GridSpan?.Val?.Value ?? 1))).DefaultIfEmpty(1).Max();
            if (t._grid != null && t._grid.Elements<W.GridColumn>().Count() == columns) table.Append(t._grid.CloneNode(true));
            else
            {
                var widths = new int[columns];
                foreach (var r in rows)
                {
                    int i = 0;
                    foreach (var c in r.OfType<Cell>())
                    {
                        var w = c._tcPr?.TableCellWidth;
                        if (i < columns && w?.Type?.Value == W.TableWidthUnitValues.Dxa && int.TryParse(w.Width?.Value, out int tw)) widths[i] = System.Math.Max(widths[i], tw);
                        i += (int)(c._tcPr?.GridSpan?.Val?.Value ?? 1);
                    }
                }
                table.Append(new W.TableGrid(widths.Select(w => new W.GridColumn { Width = (w > 0 ? w : 9000 / columns).ToString() })));
            }
            foreach (var r in rows)
            {
                var row = new W.TableRow(r._props.Select(p => p.CloneNode(true)));
                foreach (var c in r.OfType<Cell>())
                {
                    var cell = new W.TableCell();
                    if (c._tcPr != null) cell.Append(c._tcPr.CloneNode(true));
                    cell.Append(Blocks(c));
                    row.Append(cell);
                }
                table.Append(row);
            }
            return table;
        }

        /// <summary>The drawing as read, with each text box refilled from the shape's paragraphs.</summary>
        OpenXmlElement WriteShape(Shape s)
        {
            var run = s._run.CloneNode(true);
            var boxes = run.Descendants().Where(d => d.LocalName == "txbxContent").ToList();
            var children = s.ToList();
            var sizes = s._boxSizes ?? Array.Empty<int>();
            for (int b = 0; b < boxes.Count && sizes.Length > 0; b++)
            {
                int k = b % sizes.Length;
                int start = sizes.Take(k).Sum();
                int count = k == sizes.Length - 1 ? children.Count - start : sizes[k];
                boxes[b].RemoveAllChildren();
                boxes[b].Append(Blocks(children.Skip(start).Take(System.Math.Max(0, count))));
            }
            return run;
        }

        void WriteNotes(MainDocumentPart main)
        {
            if (main.FootnotesPart != null || _footnotes.Count > 0)
            {
                var part = main.FootnotesPart ?? main.AddNewPart<FootnotesPart>();
                var kept = part.Footnotes?.Elements<W.Footnote>().Where(f => f.Type != null && f.Type.Value != W.FootnoteEndnoteValues.Normal).Select(f => f.CloneNode(true)).ToList() ?? new List<OpenXmlElement>();
                part.Footnotes = new W.Footnotes(kept.Concat(_footnotes));
            }
            if (main.EndnotesPart != null || _endnotes.Count > 0)
            {
                var part = main.EndnotesPart ?? main.AddNewPart<EndnotesPart>();
                var kept = part.Endnotes?.Elements<W.Endnote>().Where(f => f.Type != null && f.Type.Value != W.FootnoteEndnoteValues.Normal).Select(f => f.CloneNode(true)).ToList() ?? new List<OpenXmlElement>();
                part.Endnotes = new W.Endnotes(kept.Concat(_endnotes));
            }
            if (main.WordprocessingCommentsPart != null || _comments.Count > 0)
                (main.WordprocessingCommentsPart ?? main.AddNewPart<WordprocessingCommentsPart>()).Comments = new W.Comments(_comments);
        }
    }
}
