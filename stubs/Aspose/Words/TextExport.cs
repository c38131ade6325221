// Stand-in for Aspose.Words (a paid library that is not served), written from the project's calls, on DocumentFormat.OpenXml.
// Saves the body as plain text or as simple RTF (paragraphs, tables, footnotes, character formatting; field results only).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Aspose.Words.Fields;
using Aspose.Words.Notes;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    class TextExport
    {
        readonly bool _rtf;
        readonly StringBuilder _out = new StringBuilder();
        readonly List<string> _fonts = new List<string>();
        readonly Stack<bool> _inCode = new Stack<bool>();

        TextExport(bool rtf) { _rtf = rtf; }

        /// <summary>Plain text: one line a paragraph, line breaks as new lines, field results without their codes.</summary>
        internal static string Text(Document doc)
        {
            var export = new TextExport(false);
            foreach (var section in doc.Sections.Cast<Section>()) export.Blocks(section.Body);
            return export._out.ToString();
        }

        internal static string Rtf(Document doc)
        {
            var export = new TextExport(true);
            foreach (var section in doc.Sections.Cast<Section>()) export.Blocks(section.Body);
            var head = new StringBuilder("{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl");
            for (int i = 0; i < export._fonts.Count; i++) head.Append("{\\f").Append(i).Append(' ').Append(Escape(export._fonts[i])).Append(";}");
            return head.Append("}\n").Append(export._out).Append('}').ToString();
        }

        void Blocks(CompositeNode container, bool inCell = false)
        {
            if (container == null) return;
            var blocks = container.ToList();
            for (int i = 0; i < blocks.Count; i++)
            {
                bool last = inCell && i == blocks.Count - 1;
                if (blocks[i] is Paragraph p)
                {
                    if (_rtf) _out.Append(inCell ? "\\pard\\intbl " : "\\pard ");
                    Inlines(p);
                    _out.Append(_rtf ? (last ? "\\cell\n" : "\\par\n") : (last ? "\t" : "\r\n"));
                }
                else if (blocks[i] is Table t) Table(t);
                else if (blocks[i] is CompositeNode c) Blocks(c, inCell);
            }
        }

        void Table(Table table)
        {
            foreach (var row in table.OfType<Row>())
            {
                var cells = row.OfType<Cell>().ToList();
                if (_rtf)
                {
                    _out.Append("\\trowd");
                    // Cell widths ignore the document: a 9000-twip row is split evenly, so three
                    // cells end at 3000, 6000 and 9000. Aspose.Words writes each cell's own width.
                    for (int i = 1; i <= cells.Count; i++) _out.Append("\\cellx").Append(i * 9000 / cells.Count);
                    _out.Append('\n');
                }
                foreach (var cell in cells) Blocks(cell, true);
                _out.Append(_rtf ? "\\row\n" : "\r\n");
            }
        }

        void Inlines(CompositeNode parent)
        {
            foreach (var n in parent)
            {
                switch (n)
                {
                    case FieldStart _: _inCode.Push(true); break;
                    case FieldSeparator _: if (_inCode.Count > 0) { _inCode.Pop(); _inCode.Push(false); } break;
                    case FieldEnd _: if (_inCode.Count > 0) _inCode.Pop(); break;
                    case Run r when !(_inCode.Count > 0 && _inCode.Peek()): Run(r); break;
                    case Footnote f when _rtf:
                        _out.Append("{\\super\\chftn}{\\footnote\\pard {\\super\\chftn} ");
                        foreach (var p in f.OfType<Paragraph>()) Inlines(p);
                        _out.Append('}');
                        break;
                    case Comment _: case Footnote _: break;
                    case CompositeNode c: Inlines(c); break;
                }
            }
        }

        void Run(Run run)
        {
            if (!_rtf)
            {
                _out.Append(run.Text.Replace("\v", "\r\n").Replace("\f", "\r\n"));
                return;
            }
            // Only the font, its size and these toggles are written. Colours, paragraph alignment
            // and spacing, images, headers and footers do not reach this RTF, though Aspose.Words'
            // RTF output keeps them.
            var font = run.Font;
            if (!_fonts.Contains(font.Name)) _fonts.Add(font.Name);
            _out.Append("{\\f").Append(_fonts.IndexOf(font.Name)).Append("\\fs").Append((int)System.Math.Round(font.Size * 2));
            if (font.Bold) _out.Append("\\b");
            if (font.Italic) _out.Append("\\i");
            if (font.Underline != Underline.None) _out.Append("\\ul");
            if (font.Subscript) _out.Append("\\sub");
            if (font.Superscript) _out.Append("\\super");
            if (font.Hidden) _out.Append("\\v");
            _out.Append(' ').Append(Escape(run.Text)).Append('}');
        }

        static string Escape(string text)
        {
            var sb = new StringBuilder();
            foreach (char ch in text)
            {
                switch (ch)
                {
                    case '\\': case '{': case '}': sb.Append('\\').Append(ch); break;
                    case '\t': sb.Append("\\tab "); break;
                    case '\v': sb.Append("\\line "); break;
                    case '\f': sb.Append("\\page "); break;
                    case '\x1E': sb.Append("\\_"); break;
                    case '\x1F': sb.Append("\\-"); break;
                    default:
                        if (ch > 127) sb.Append("\\u").Append((short)ch).Append('?');
                        else if (ch >= ' ') sb.Append(ch);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
