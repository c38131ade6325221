/*
 * Turns an HTML file into a series of text blocks and writes translations back into it. The file
 * is decoded with a detected encoding and loaded into a DOM. ParseHtmlFile then walks the body,
 * cutting it into runs of inline nodes at each block-level element, and hands each run to a
 * callback after an optional title callback. ParseText emits the runs as plain text, and
 * CreateUserDoc makes the title and each non-blank run a numbered section. ApplyTranslatedContent
 * replays the same walk and takes translated fragments in that order, so the title rule and the
 * blank-run test must stay the same in all three.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Html;
using Aspose.Html.Dom;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using TG = Dorvevex.Globalization;

namespace Dorvevex.ContentParsing.Documents
{
    internal static class Html
    {
        /// <summary>
        /// A failed license grant is written to the trace output and not rethrown, so the type
        /// initializer itself never fails.
        /// </summary>
        static Html()
        {
            try
            {
                TxBase.GrantAsposeLicense(new License().SetLicense);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Matched against NodeName with case ignored. Any element not listed here, such as span, a
        /// or b, is treated as inline. Body is listed so the document's top level also closes a
        /// block.
        /// </summary>
        private static HashSet<string> BlockElementNames { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase) 
        { 
            "div", "pre", "h1", "h2", "h3", "h4", "h5", "h6", "p", "tr", "td", "th", "tbody", "li",
            "section", "table", "address", "article", "aside", "blockquote", "canvas",
            "dd", "dl", "dt", "fieldset", "figcaption", "figure", "footer", "form", "header",
            "hr", "main", "nav", "ol", "tfoot", "ul", "video", "caption", "body"
        };

        public static void ExtractText(string inDocPath, string outTxtPath)
        {
            using (var writer = new StreamWriter(outTxtPath))
                ParseText(inDocPath, t => writer.WriteLine(t));
        }

        public static void ParseText(string inDocPath, Action<string> handleText)
        {
            using (var fs = File.OpenRead(inDocPath))
            {
                // The detected encoding is discarded here because only the decoded text is needed.
                ParseHtmlFile(GetHtmlInput(fs, out _), inDocPath, doc => handleText?.Invoke(doc.Title),
                    (b, ins) =>
                    {
                        var text = new StringBuilder();
                        foreach (var i in ins)
                            ParseInline(i, t => text.Append(t), null);

                        // Runs that are empty or only whitespace are skipped; the same test in
                        // CreateUserDoc and ApplyTranslatedContent keeps block counts aligned.
                        if (text.Length > 0 && !text.IsWhitespace())
                            handleText?.Invoke(text.ToString());
                    }, null);
            }
        }

        public static Aspose.Words.Document CreateUserDoc(string srcFilePath, TG.Language lang, 
            Func<string, TG.Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks)
        {
            var document = new TaggedTextDocWriter(lang, segmentMethod);
            var index = 0;
            using (var fs = File.OpenRead(srcFilePath))
                ParseHtmlFile(GetHtmlInput(fs, out _), srcFilePath, doc =>
                {
                    // Sections are numbered from 1 in the order met; the title is escaped because
                    // the section is parsed as HTML.
                    document.AddSection(++index, "", doc.Title.ToSafeXmlString(), sentences, TaggedTextParsingTool.Html, out var p);

                    blocks.Add(p);
                }, (ins, lines) =>
                {
                    var text = new StringBuilder();
                    var markup = new StringBuilder();
                    var textHits = 0;

                    foreach (var i in lines)
                    {
                        // The decoded text is escaped again, since the section is parsed as HTML.
                        ParseInline(i, t =>
                        {
                            markup.Append(t.ToSafeXmlString());
                            text.Append(t.ToSafeXmlString());

                            textHits++;
                        }, m => markup.Append(m));
                    }

                    if (text.Length > 0 && !text.IsWhitespace())
                    {
                        // With one text node, the plain escaped text is kept, so a lone "<b>x</b>"
                        // becomes "x". With more, the full markup is kept, so "Hello <b>world</b>"
                        // keeps its tags. ApplyTranslatedContent relies on this same split.
                        var textBlock = textHits == 1 ? text.ToString() : markup.ToString();

                        document.AddSection(++index, "", textBlock, sentences, TaggedTextParsingTool.Html, out var b);

                        blocks.Add(b);
                    }
                }, null);

            // Tells EndDocument whether at least one section was written.
            return document.EndDocument(index > 0);
        }

        public static void ApplyTranslatedContent(Stream srcFileStream, string tgtFilePath, LogiTransData ltData)
        {
            var reinserted = Reinsertion.ReinsertionEngine.GetTranslatedMarkup(ltData);
            // Each translated markup string is given as both arguments of its fragment.
            ApplyTranslatedContent(reinserted.Select(m => new TaggedTextFragment(m, m)).ToList(), srcFileStream, Path.GetFileName(ltData.SourceFilePath), tgtFilePath);
        }

        public static void ReinsertTranslation(string ltDocPath, string srcFilePath, string outFilePath)
        {
            var reinserted = Word.ReadTranslatedHtmlContent(ltDocPath);
            using (var fs = File.OpenRead(srcFilePath))
                ApplyTranslatedContent(reinserted, fs, Path.GetFileName(srcFilePath), outFilePath);
        }

        /// <summary>
        /// The title and a lone text node take a fragment's plain text; a block of several text
        /// nodes takes its markup.
        /// </summary>
        private static void ApplyTranslatedContent(IReadOnlyList<TaggedTextFragment> content, Stream srcFileStream, string srcFileName, string tgtFilePath)
        {
            var currBlock = 0;
            var inputHtml = GetHtmlInput(srcFileStream, out var encoding);
            // OuterHTML of the root element leaves out the doctype, so the leading declaration up
            // to the first '>' is kept and written back. Input with anything before "<!DOCTYPE",
            // even whitespace, keeps none.
            var docType = inputHtml.StartsWith("<!DOCTYPE", StringComparison.OrdinalIgnoreCase) ? inputHtml.Substring(0, inputHtml.IndexOf('>') + 1) : "";

            // currBlock advances once for the title and once per non-blank run, matching the
            // section order of CreateUserDoc.
            ParseHtmlFile(inputHtml, srcFileName,
                doc => doc.Title = content[currBlock++].RawText,
                (b, ins) =>
                {
                    var text = new StringBuilder();
                    var textNodes = new List<Node>();

                    // The inline node is added once per text hit, so an inline element holding two
                    // text nodes counts twice and takes the markup path, just as textHits > 1 does
                    // in CreateUserDoc.
                    foreach (var i in ins)
                        ParseInline(i, t => { text.Append(t); textNodes.Add(i); }, null);

                    if (text.Length > 0 && !text.IsWhitespace())
                    {
                        // A block with more than one text node was emitted as markup, so its
                        // translation is parsed as HTML and replaces all the inline nodes. A
                        // single text node was emitted as plain text and only the text of its
                        // inline node is swapped.
                        if (textNodes.Count > 1)
                        {
                            var fraghtml = b.OwnerDocument.CreateDocumentFragment();
                            fraghtml.InnerHTML = content[currBlock++].TaggedText;
                            // The new nodes are taken from FirstChild.LastChild of the parsed
                            // fragment. They are inserted before the first original inline so they
                            // take its place, and then every original inline is removed.
                            foreach (var fc in fraghtml.FirstChild.LastChild.GetChildNodes())
                                b.InsertBefore(fc, ins.First());

                            foreach (var i in ins)
                                b.RemoveChild(i);
                        }
                        else if (textNodes.Count > 0)
                            textNodes.First().TextContent = content[currBlock++].RawText;
                    }
                }, (doc) =>
                {
                    // The output uses the same encoding the source was decoded with.
                    File.WriteAllText(tgtFilePath, docType + doc.DocumentElement.OuterHTML, encoding);
                });
        }

        /// <summary>
        /// Recursively splits an inline node into text and markup. Text goes to handleText with
        /// whitespace collapsed; tags, comments and whole script/noscript elements go to
        /// handleMarkup. Passing null for handleMarkup yields the text alone.
        /// </summary>
        private static void ParseInline(Node node, Action<string> handleText, Action<string> handleMarkup)
        {
            if (node.NodeType == Node.ELEMENT_NODE)
            {
                // Scripts are emitted whole, so their content never reaches handleText.
                if (node is HTMLScriptElement || node is HTMLNoScriptElement)
                    handleMarkup?.Invoke((node as HTMLElement).OuterHTML);
                else
                {
                    handleMarkup?.Invoke(GetMarkupStart());

                    foreach (var childNode in node.GetChildNodes())
                        ParseInline(childNode, handleText, handleMarkup);

                    // A void element has no end tag; "</br>" would be read back as a second <br>.
                    if (!HtmlSpanMarker.VoidElements.Contains(node.LocalName))
                        handleMarkup?.Invoke("</" + node.LocalName + ">");
                }
            }
            else if (node.NodeType == Node.COMMENT_NODE)
                handleMarkup?.Invoke($"<!-- {node} -->");
            else if (node.NodeType == Node.TEXT_NODE && !((Aspose.Html.Dom.Text)node).IsElementContentWhitespace)
                handleText?.Invoke(FixWhiteSpace(node.TextContent));

            string GetMarkupStart()
            {
                var sb = new StringBuilder("<" + node.LocalName);
                foreach (Attr attr in node.Attributes)
                    sb.Append(" " + attr.Name + "=\"" + attr.Value.Replace("&", "&amp;").Replace("\"", "&quot;") + "\"");

                sb.Append(">");
                return sb.ToString();
            }
        }

        private static void ParseHtmlFile(string htmlContent, string url,
            Action<HTMLDocument> handleStart, Action<Node, List<Node>> handleMarkupBlock, Action<HTMLDocument> handleEnd)
        {
            using (var config = new Configuration())
            {
                config.Security |= Sandbox.Scripts;
                using (var doc = new HTMLDocument(htmlContent, url, config))
                {
                    // The start callback runs only for a title with at least one letter, so a
                    // title of digits or punctuation takes no slot in the block order.
                    if (doc.Title != null && doc.Title.Any(c => char.IsLetter(c)))
                        handleStart?.Invoke(doc);

                    ProcessNode(doc.Body, new List<Node>());
                    handleEnd?.Invoke(doc);
                }
            }

            // Walks block elements and collects everything else into the shared inlines list.
            // Inline nodes are added whole and not descended into, so a block nested inside an
            // inline stays part of that inline. The list is cleared after each callback, so
            // handlers must not keep it.
            void ProcessNode(Node node, List<Node> inlines)
            {
                if (node.NodeType == Node.ELEMENT_NODE && BlockElementNames.Contains(node.NodeName))
                {
                    // Pending inlines belong to the parent. For "<div>Intro <p>Para</p>
                    // tail</div>" the runs are ["Intro "] under div, ["Para"] under p, then ["
                    // tail"] under div.
                    if (inlines.Count > 0)
                    {
                        // raise end of inlines
                        handleMarkupBlock?.Invoke(node.ParentNode, inlines);
                        inlines.Clear();
                    }

                    foreach (var childNode in node.GetChildNodes())
                        ProcessNode(childNode, inlines);

                    if (inlines.Count > 0)
                    {
                        handleMarkupBlock?.Invoke(node, inlines);
                        inlines.Clear();
                    }
                }
                else
                    inlines.Add(node);
            }
        }

        /// <summary>
        /// Disposing the reader also closes the stream.
        /// </summary>
        private static string GetHtmlInput(Stream s, out Encoding encoding)
        {
            encoding = DetectFileEncoding(s);
            using (var sr = new StreamReader(s, encoding))
                return sr.ReadToEnd();
        }

        /// <summary>
        /// Reads the whole stream through a UTF-8 decoder that throws on invalid bytes. If it
        /// completes, the encoding the reader settled on is returned, which a byte-order mark may
        /// change. Any exception falls back to ISO-8859-1. The stream is left open and rewound, so
        /// it must be seekable.
        /// </summary>
        private static Encoding DetectFileEncoding(Stream fileStream)
        {
            var srictUtf8 = Encoding.GetEncoding("utf-8", new EncoderExceptionFallback(), new DecoderExceptionFallback());
            using (var r = new StreamReader(fileStream, srictUtf8, true, 1024, true))
            {
                Encoding encoding;
                try
                {
                    while (!r.EndOfStream)
                        r.ReadLine();

                    encoding = r.CurrentEncoding;
                }
                catch (Exception)
                {
                    encoding = Encoding.GetEncoding("ISO-8859-1");
                }

                fileStream.Seek(0, SeekOrigin.Begin);
                return encoding;
            }
        }

        private static System.Text.RegularExpressions.Regex _reduceWsRx = new System.Text.RegularExpressions.Regex("[ \t]{2,}",
            System.Text.RegularExpressions.RegexOptions.None);
        /// <summary>
        /// Line breaks become spaces and runs of two or more spaces or tabs collapse to one; "a\r\n
        /// b" becomes "a   b" and then "a b". A single tab or a lone '\r' is left as is.
        /// </summary>
        public static string FixWhiteSpace(string input)
            => _reduceWsRx.Replace(input.Replace("\r\n", " ").Replace('\n', ' '), " ");

        /// <summary>
        /// Returns true for an empty builder, so callers test Length first.
        /// </summary>
        private static bool IsWhitespace(this StringBuilder text)
        {
            for (int i = 0; i < text.Length; i++)
                if (!char.IsWhiteSpace(text[i])) return false;

            return true;
        }
    }
}
