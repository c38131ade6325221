/*
 * Reads and rewrites an MHTML file whose HTML body holds paired source and target texts.
 * GetHtmlDocument takes the first transfer-encoded part out of the MIME text and loads it as an
 * HTMLDocument. ParseNorlaNiaDoc is then given the body and callbacks. ParseItemTable, which takes
 * the same callback shapes, walks a pair of item tables row by row and hands each source cell with
 * its matching target cell to the section callback. Extraction and user-document creation read
 * those pairs. ApplyTranslatedContent and ReinsertTranslation instead overwrite each target cell
 * with translated markup, taken in visiting order, and write the result back out as single-part
 * MHTML.
 */
using Aspose.Html;
using Aspose.Words;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.Text.Segmentation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Html.Dom;
using Aspose.Html.Dom.Events;
using Color = System.Drawing.Color;
using Document = Aspose.Words.Document;

namespace Dorvevex.ContentParsing.Documents
{
    internal static partial class MHTML
    {
        /// <summary>
        /// DOM node type 3 marks a text node; ParseItemTable compares NodeType against it to tell
        /// text children from element children.
        /// </summary>
        private static readonly uint TextNode = 3;

        /// <summary>
        /// Runs once before any member is used, passing the HTML license's SetLicense method to
        /// TxBase.GrantAsposeLicense.
        /// </summary>
        static MHTML() { TxBase.GrantAsposeLicense(new Aspose.Html.License().SetLicense); }

        public static void ExtractText(string inDocPath, string outTxtPath)
        {
            using (var writer = new StreamWriter(outTxtPath))
            {
                // Each piece of text that ParseText reports becomes one line of the output file,
                // in visiting order.
                ParseText(inDocPath, (t) =>
                {
                    writer.WriteLine(t);
                });
            }
        }

        public static void ParseText(string inDocPath, Action<string> handleText)
        {
            using (var inFile = File.OpenRead(inDocPath))
            using (var doc = GetHtmlDocument(inFile))
            {
                ParseNorlaNiaDoc(doc.Body, null, (src, tgt) =>
                {
                    // The source text stands in for the target when the target cell is an
                    // unchanged copy of the source or holds only whitespace, so every pair yields
                    // exactly one string.
                    if (src.InnerHTML == tgt.InnerHTML || tgt.TextContent.IsWhitespace())
                        handleText?.Invoke(src.TextContent);
                    else
                        handleText?.Invoke(tgt.TextContent);
                });
            }
        }

        public static Document CreateUserDoc(string srcFilePath, Language lang, Func<string, Language, string[]> segmentMethod,
            List<Sentence> sentences, IList<Block> blocks, Dictionary<int, Sentence> preAppliedText, Language tgtLang)
        {
            var document = new TaggedTextDocWriter(lang, segmentMethod);
            // Pre-incremented before use, so section numbers start at 1 and, after parsing, i
            // equals the number of sections added.
            var i = 0;

            using (var inFile = File.OpenRead(srcFilePath))
            using (var doc = GetHtmlDocument(inFile))
            {
                // The language callback throws when the document's source or target language name,
                // looked up in Languages.Ref, differs from the analysis languages, which stops the
                // conversion.
                ParseNorlaNiaDoc(doc.Body, (srcLangName, tgtLangName) =>
                {
                    if (Languages.Ref[srcLangName] != lang)
                        throw new Exception($"Analysis source language is { lang.DisplayNames["en"] }. Document source language is { srcLangName }.");

                    if (Languages.Ref[tgtLangName] != tgtLang)
                        throw new Exception($"Analysis source language is { tgtLang.DisplayNames["en"] }. Document source language is { tgtLangName }.");
                },
                (src, tgt) =>
                {
                    var parse1 = TaggedText.Parse(src.InnerHTML, TaggedTextParsingTool.Html);
                    // When the target is a copy of the source or is blank, the parsed source
                    // serves as both sides, the same rule ParseText uses.
                    var parse2 = (src.InnerHTML == tgt.InnerHTML || tgt.TextContent.IsWhitespace()) ? parse1 : TaggedText.Parse(tgt.InnerHTML, TaggedTextParsingTool.Html);
                    // Each section adds one Block to blocks, so blocks lines up one-to-one with
                    // section numbers 1 to i.
                    document.AddSection(++i, "", parse1, parse2, sentences, preAppliedText, tgtLang, out var block);
                    blocks.Add(block);
                });
            }

            // i > 0 tells EndDocument whether any section was added.
            return document.EndDocument(i > 0);
        }

        public static void ApplyTranslatedContent(Stream srcFileStream, string tgtFilePath, LogiTransData ltData)
        {
            // The i-th visited pair receives content[i], so the translated markup must be in the
            // same order, and of the same count, as the pairs the parse visits.
            var content = Reinsertion.ReinsertionEngine.GetTranslatedMarkup(ltData);
            var i = 0;

            using (var doc = GetHtmlDocument(srcFileStream))
            {
                ParseNorlaNiaDoc(doc.Body, null, (src, tgt) =>
                {
                    // Windows line breaks in the translated markup become plain newlines before
                    // the target cell's InnerHTML is replaced.
                    tgt.InnerHTML = content[i++].Replace("\r\n", "\n");
                });

                // The file is rebuilt as single-part MIME: headers, one text/html part declared as
                // UTF-8 to match the writer's encoding, a doctype, the serialized document element
                // and the closing boundary. The original MIME headers are not copied, and neither
                // is any other part.
                using (var outFile = new StreamWriter(tgtFilePath, false, Encoding.UTF8))
                {
                    outFile.Write("MIME-Version: 1.0\n");
                    outFile.Write("Content-Type: multipart/related; type=\"text/html\"; boundary=\"============\"\n\n");
                    outFile.Write("--============\n");
                    outFile.Write("Content-Type: text/html; charset=\"utf-8\"\n\n");
                    outFile.Write("<!doctype html>\n");
                    outFile.Write(doc.DocumentElement.OuterHTML);
                    outFile.Write("\n\n\n");
                    outFile.Write("--============--");
                }
            }
        }

        public static void ReinsertTranslation(string ltDocPath, string srcFilePath, string outFilePath)
        {
            // Same rewrite as ApplyTranslatedContent, except that the markup comes from the
            // TaggedText of each item read from the translated document at ltDocPath.
            var content = Word.ReadTranslatedHtmlContent(ltDocPath);
            var i = 0;

            using (var inFile = File.OpenRead(srcFilePath))
            using (var doc = GetHtmlDocument(inFile))
            {
                ParseNorlaNiaDoc(doc.Body, null, (src, tgt) =>
                {
                    tgt.InnerHTML = content[i++].TaggedText.Replace("\r\n", "\n");
                });

                using (var outFile = new StreamWriter(outFilePath, false, Encoding.UTF8))
                {
                    outFile.Write("MIME-Version: 1.0\n");
                    outFile.Write("Content-Type: multipart/related; type=\"text/html\"; boundary=\"============\"\n\n");
                    outFile.Write("--============\n");
                    outFile.Write("Content-Type: text/html; charset=\"utf-8\"\n\n");
                    outFile.Write("<!doctype html>\n");
                    outFile.Write(doc.DocumentElement.OuterHTML);
                    outFile.Write("\n\n\n");
                    outFile.Write("--============--");
                }
            }
        }

        private static HTMLDocument GetHtmlDocument(Stream mhtmlStream)
        {
            Stream htmlStream;

            // Disposing the StreamReader also closes mhtmlStream, so a caller's stream is closed
            // once the document is loaded.
            using (var inFile = new StreamReader(mhtmlStream))
            {
                var line = String.Empty;

                // Skips every line up to the first Content-Transfer-Encoding header; the HTML is
                // taken from the part that header belongs to.
                do
                {
                    line = inFile.ReadLine();
                }
                while (!line.StartsWith("Content-Transfer-Encoding:"));

                // The header name is 26 characters long, so the trimmed remainder is the encoding
                // name: for example, "base64" from "Content-Transfer-Encoding: base64".
                var encoding = line.Substring(26).Trim();
                // The line after the encoding header is read and discarded before the body is
                // collected.
                var dummy = inFile.ReadLine();

                if (encoding == "base64")
                {
                    StringBuilder buffer = new StringBuilder();

                    // Base64 lines are joined without separators up to the first empty line and
                    // decoded as one block.
                    while ((line = inFile.ReadLine()).Length > 0)
                    {
                        buffer.Append(line);
                    }

                    htmlStream = new MemoryStream(Convert.FromBase64String(buffer.ToString()));
                }
                else if (encoding == "7bit")
                {
                    StringBuilder buffer = new StringBuilder();

                    // 7bit lines are gathered with their newlines restored until a line starting
                    // with the boundary prefix, then stored as ASCII bytes.
                    while (!(line = inFile.ReadLine()).StartsWith("--==============="))
                    {
                        buffer.Append(line + "\n");
                    }

                    htmlStream = new MemoryStream(Encoding.ASCII.GetBytes(buffer.ToString()));
                }
                else
                {
                    // Any other transfer encoding, such as quoted-printable, is rejected.
                    throw new Exception("unsupported Content-Transfer-Encoding value: " + encoding);
                }
            }

            return new HTMLDocument(htmlStream, "");
        }

        private static void ParseItemTable(HTMLTableElement itemTable, Action<string, string> handleLangs, Action<HTMLElement, HTMLElement> handleSection)
        {
            // Row 4 of the item table holds the source language name. The source title cell is the
            // first cell, in a later row, whose own first child carries no class name; rows whose
            // first child has a class count as metadata.
            var srcLangRow = itemTable.Rows[4] as HTMLTableRowElement;
            HTMLTableCellElement srcTitleCell = null;

            for (var t = srcLangRow.NextElementSibling; t != null; t = t.NextElementSibling)
            {
                // skip metadata
                if (t.FirstElementChild.ClassName.Length > 0) continue;

                srcTitleCell = t.FirstElementChild as HTMLTableCellElement;
                break;
            }

            // The row right after the source title row carries the target language name in its
            // first cell, and the target title cell is found past it by the same metadata-skipping
            // scan.
            var tgtTitleRow = srcTitleCell.ParentElement.NextElementSibling as HTMLTableRowElement;
            HTMLTableCellElement tgtTitleCell = null;

            for (var t = tgtTitleRow.NextElementSibling; t != null; t = t.NextElementSibling)
            {
                // skip metadata
                if (t.FirstElementChild.ClassName.Length > 0) continue;

                tgtTitleCell = t.FirstElementChild as HTMLTableCellElement;
                break;
            }

            if (handleLangs != null)
            {
                // Each language name is the text of the first node inside the first element of the
                // row's first cell.
                var srcLangName = srcLangRow.Cells[0].FirstElementChild.FirstChild.NodeValue;
                var tgtLangName = tgtTitleRow.Cells[0].FirstElementChild.FirstChild.NodeValue;
                handleLangs(srcLangName, tgtLangName);
            }

            HTMLTableElement srcItemContentTable;

            // A title cell's content table is either its first child or, when that child is a
            // PRACTIQUE_CASE element, that element's last child.
            if (srcTitleCell.FirstElementChild.NodeName == "PRACTIQUE_CASE")
                srcItemContentTable = (HTMLTableElement)srcTitleCell.FirstElementChild.LastElementChild;
            else
                srcItemContentTable = (HTMLTableElement)srcTitleCell.FirstElementChild;

            HTMLTableElement tgtItemContentTable;

            if (tgtTitleCell.FirstElementChild.NodeName == "PRACTIQUE_CASE")
                tgtItemContentTable = (HTMLTableElement)tgtTitleCell.FirstElementChild.LastElementChild;
            else
                tgtItemContentTable = (HTMLTableElement)tgtTitleCell.FirstElementChild;

            // Source and target rows are walked in step and paired by position; the walk ends when
            // either table runs out of rows.
            for (Element srcSectionElement = srcItemContentTable.Rows[0], tgtSectionElement = tgtItemContentTable.Rows[0];
                 srcSectionElement != null && tgtSectionElement != null;
                 srcSectionElement = srcSectionElement.NextElementSibling, tgtSectionElement = tgtSectionElement.NextElementSibling)
            {
                Element srcCellElement = ((HTMLTableRowElement)srcSectionElement).Cells[1];

                // Only rows whose second cell has content other than a single whitespace text node
                // are reported; the target row is paired without that check.
                if (srcCellElement.HasChildNodes() &&
                    (srcCellElement.ChildNodes.Length != 1 || srcCellElement.FirstChild.NodeType != TextNode || !srcCellElement.FirstChild.NodeValue.IsWhitespace()))
                {
                    // Descends through wrappers that have exactly one non-text child, so the
                    // callback gets the innermost element. For example, a cell holding only
                    // <p><span>Hi</span></p> resolves to the span, because the span's one child is
                    // a text node.
                    while (srcCellElement.ChildNodes.Length == 1 && srcCellElement.ChildNodes[0].NodeType != TextNode)
                    {
                        srcCellElement = srcCellElement.FirstElementChild;
                    }

                    Element tgtCellElement = ((HTMLTableRowElement)tgtSectionElement).Cells[1];

                    // The target cell is narrowed the same way but independently, so its depth may
                    // differ from the source's.
                    while (tgtCellElement.ChildNodes.Length == 1 && tgtCellElement.ChildNodes[0].NodeType != TextNode)
                    {
                        tgtCellElement = tgtCellElement.FirstElementChild;
                    }

                    handleSection?.Invoke((HTMLElement)srcCellElement, (HTMLElement)tgtCellElement);
                }
            }
        }
    }
}
