// Stand-in for Aspose.Words (a paid library that is not served), written from the project's calls, on DocumentFormat.OpenXml.
// Loads plain text (one paragraph a line) and RTF (through RtfPipe's HTML, read with AngleSharp: paragraphs, tables, character formatting).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using Aspose.Words.Tables;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    static class TextImport
    {
        /// <summary>Decodes by byte order mark, else as UTF-8, else as Windows-1252; each line becomes a paragraph.</summary>
        internal static void ReadText(Document doc, byte[] bytes)
        {
            // Each line becomes a plain paragraph with no list or indent detection. Aspose.Words'
            // text loader can recognise numbered and bulleted lines.
            string text;
            using (var reader = new StreamReader(new MemoryStream(bytes), new UTF8Encoding(false, true), true))
            {
                try { text = reader.ReadToEnd(); }
                catch (DecoderFallbackException)
                {
                    Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                    text = Encoding.GetEncoding(1252).GetString(bytes);
                }
            }
            doc.InitBlank();
            var body = doc.FirstSection.Body;
            body.RemoveChild(body.FirstChild);
            var lines = Regex.Split(text, "\r\n|\r|\n").ToList();
            if (lines.Count > 1 && lines[lines.Count - 1].Length == 0) lines.RemoveAt(lines.Count - 1);
            foreach (var line in lines)
            {
                var p = (Paragraph)body.AppendChild(new Paragraph(doc));
                if (line.Length > 0) p.AppendChild(new Run(doc, line));
            }
        }

        internal static void ReadRtf(Document doc, byte[] bytes)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // RTF is read through RtfPipe's HTML rather than directly, so footnotes, fields,
            // headers, styles and images (skipped below) are lost. Aspose.Words reads RTF itself
            // and keeps them.
            string html = RtfPipe.Rtf.ToHtml(Encoding.GetEncoding(1252).GetString(bytes));
            var page = new HtmlParser().ParseDocument(html);
            doc.InitBlank();
            var body = doc.FirstSection.Body;
            body.RemoveChild(body.FirstChild);
            new HtmlWalker(doc).Blocks(page.Body, body);
            if (body.FirstChild == null) body.AppendChild(new Paragraph(doc));
        }

        class HtmlWalker
        {
            readonly Document _doc;
            Paragraph _current;

            internal HtmlWalker(Document doc) { _doc = doc; }

            internal void Blocks(INode element, CompositeNode container)
            {
                _current = null;
                foreach (var child in element.ChildNodes) Node(child, container, new W.RunProperties());
                _current = null;
            }

            Paragraph Current(CompositeNode container) => _current ??= (Paragraph)container.AppendChild(new Paragraph(_doc));

            void Node(INode node, CompositeNode container, W.RunProperties format)
            {
                if (node is IText text)
                {
                    string value = Regex.Replace(text.Data, "[\r\n]+", " ");
                    if (_current == null && string.IsNullOrWhiteSpace(value)) return;
                    Current(container).AppendChild(new Run(_doc, value) { _rPr = (W.RunProperties)format.CloneNode(true) });
                    return;
                }
                if (!(node is IElement e)) return;
                switch (e.LocalName)
                {
                    case "p": case "h1": case "h2": case "h3": case "h4": case "h5": case "h6": case "li": case "pre":
                        _current = (Paragraph)container.AppendChild(new Paragraph(_doc));
                        // Only centred alignment is carried over, so right-aligned and justified
                        // paragraphs come in left-aligned.
                        if (e.GetAttribute("style")?.Contains("text-align:center") == true) new ParagraphFormat(_current).Alignment = ParagraphAlignment.Center;
                        Children(e, container, Styled(e, format));
                        _current = null;
                        break;
                    case "div": case "ul": case "ol": case "blockquote": case "section":
                        _current = null;
                        Children(e, container, Styled(e, format));
                        _current = null;
                        break;
                    case "table":
                        // Every table gets single half-point borders on all sides, whatever the
                        // RTF said. No cell widths, row spans or column spans are read.
                        var table = (Table)container.AppendChild(new Table(_doc) { _tblPr = new W.TableProperties(new W.TableBorders(
                            new W.TopBorder { Val = W.BorderValues.Single, Size = 4U }, new W.LeftBorder { Val = W.BorderValues.Single, Size = 4U },
                            new W.BottomBorder { Val = W.BorderValues.Single, Size = 4U }, new W.RightBorder { Val = W.BorderValues.Single, Size = 4U },
                            new W.InsideHorizontalBorder { Val = W.BorderValues.Single, Size = 4U }, new W.InsideVerticalBorder { Val = W.BorderValues.Single, Size = 4U })) });
                        foreach (var tr in e.QuerySelectorAll("tr").Where(r => r.Closest("table") == e))
                        {
                            var row = (Row)table.AppendChild(new Row(_doc));
                            foreach (var td in tr.Children.Where(c => c.LocalName == "td" || c.LocalName == "th"))
                            {
                                var cell = (Cell)row.AppendChild(new Cell(_doc));
                                Blocks(td, cell);
                                if (cell.FirstChild == null) cell.AppendChild(new Paragraph(_doc));
                            }
                        }
                        _current = null;
                        break;
                    case "br" when e.NextSibling == null && e.ParentElement?.LocalName == "p": break;   // holds an empty paragraph open
                    case "br": Current(container).AppendChild(new Run(_doc, "\v") { _rPr = (W.RunProperties)format.CloneNode(true) }); break;
                    case "img": case "style": case "script": case "head": break;
                    default: Children(e, container, Styled(e, format)); break;
                }
            }

            void Children(IElement e, CompositeNode container, W.RunProperties format)
            {
                foreach (var child in e.ChildNodes) Node(child, container, format);
            }

            /// <summary>The character formatting of an inline element added to that of its parents.</summary>
            static W.RunProperties Styled(IElement e, W.RunProperties parent)
            {
                var format = (W.RunProperties)parent.CloneNode(true);
                switch (e.LocalName)
                {
                    case "b": case "strong": format.Bold = new W.Bold(); break;
                    case "i": case "em": format.Italic = new W.Italic(); break;
                    case "u": format.Underline = new W.Underline { Val = W.UnderlineValues.Single }; break;
                    case "sub": format.VerticalTextAlignment = new W.VerticalTextAlignment { Val = W.VerticalPositionValues.Subscript }; break;
                    case "sup": format.VerticalTextAlignment = new W.VerticalTextAlignment { Val = W.VerticalPositionValues.Superscript }; break;
                }
                foreach (var rule in (e.GetAttribute("style") ?? "").Split(';'))
                {
                    var parts = rule.Split(new[] { ':' }, 2);
                    if (parts.Length < 2) continue;
                    string name = parts[0].Trim().ToLowerInvariant(), value = parts[1].Trim();
                    if (name == "font-family")
                    {
                        string font = value.Split(',')[0].Trim('"', '\'', ' ');
                        format.RunFonts = new W.RunFonts { Ascii = font, HighAnsi = font, ComplexScript = font, EastAsia = font };
                    }
                    else if (name == "font-size" && value.EndsWith("pt") && double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture, out double pt))
                        format.FontSize = new W.FontSize { Val = ((int)System.Math.Round(pt * 2)).ToString(CultureInfo.InvariantCulture) };
                    else if (name == "color" && value.StartsWith("#") && value.Length == 7)
                        format.Color = new W.Color { Val = value.Substring(1).ToUpperInvariant() };
                    else if (name == "display" && value == "none") format.Vanish = new W.Vanish();
                    else if (name == "font-weight" && value == "bold") format.Bold = new W.Bold();
                    else if (name == "font-style" && value == "italic") format.Italic = new W.Italic();
                }
                return format;
            }
        }
    }
}
