/*
 * Builds small HTML pages and a one-part MHTML export in memory, writes them to disk with
 * GetTextTests.Write, and runs them through plain-text extraction, review-document creation and
 * reinsertion. Html, HTML and MHTML.CreateUserDoc fill caller-owned sentence and block lists. Ltx
 * packs those lists with "FR " translations into a LogiTrans file for
 * ReinsertionEngine.CreateTranslation. The other path edits the saved review document with
 * Translate and reads it back through HTML.ReinsertTranslation or Parser.ReinsertTranslation.
 * Sections and Translate both use the review table's layout: one section per odd row, with the
 * tagged source in cell 1 and the working text in cell 2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Dorvevex.ContentParsing;
using Dorvevex.ContentParsing.Documents;
using Dorvevex.ContentParsing.Reinsertion;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.Text.Segmentation;
using Xunit;
using WordDocument = Aspose.Words.Document;

namespace Dorvevex.Tests.ContentParsing
{
    /// <summary>
    /// HTML pages (Html, and the older HTML with HtmlDocWorker) and bilingual MHTML exports, on pages made here.
    /// </summary>
    public class HtmlTests
    {
        /// <summary>
        /// Looked up by language code. The MHTML tests pass En as the source language and Fr as the
        /// target.
        /// </summary>
        private static readonly Language En = Languages.Ref["en"], Fr = Languages.Ref["fr"];

        /// <summary>
        /// Each part checks one case: a title, inline bold, a link, a br followed by a newline, and
        /// a script whose code must never become text.
        /// </summary>
        private const string Page = "<!DOCTYPE html><html><head><title>Page title</title></head><body><h1>Welcome</h1>"
            + "<p>First sentence. Second <b>bold</b> one.</p><p><a href=\"x.html\">Click here</a></p><p>Line one<br>\nline two.</p>"
            + "<script>var s = 1;</script></body></html>";

        /// <summary>An item table as the export's reader walks it: four heading rows, the source language, metadata rows
        /// (first cell with a class), the source content table, then the same for the target. Row 2 is blank, row 3
        /// untranslated.</summary>
        private const string ItemPage = "<html><body><p>Export</p><table>"
            + "<tr><td class=\"h\">Item 1</td></tr><tr><td class=\"h\">Status</td></tr><tr><td class=\"h\">Owner</td></tr><tr><td class=\"h\">Date</td></tr>"
            + "<tr><td class=\"lang\"><b>en</b></td></tr><tr><td class=\"meta\">Source</td></tr>"
            + "<tr><td><table><tr><td>1</td><td><p>Hello world.</p></td></tr><tr><td>2</td><td> </td></tr><tr><td>3</td><td>Good <b>bye</b>. See you.</td></tr></table></td></tr>"
            + "<tr><td class=\"lang\"><b>fr</b></td></tr><tr><td class=\"meta\">Target</td></tr>"
            + "<tr><td><table><tr><td>1</td><td><p>Bonjour le monde.</p></td></tr><tr><td>2</td><td> </td></tr><tr><td>3</td><td></td></tr></table></td></tr>"
            + "</table></body></html>";

        /// <summary>
        /// The segmenter every CreateUserDoc call gets. It splits text with the SRX rules for the
        /// language, all break options and that language's abbreviations, so "First sentence.
        /// Second bold one." gives two sentences.
        /// </summary>
        private static string[] Segment(string text, Language lang) => Srx.Parse(text, Srx.GetRulesLtrans(lang, BreakOptions.All, new AbbreviationProvider()[lang]));

        [Fact]
        public void GetTextOfHtml()
        {
            // The title counts as a line, the script gives nothing, and the br plus newline
            // collapses to one space.
            Assert.Equal("Page title\nWelcome\nFirst sentence. Second bold one.\nClick here\nLine one line two.\n", GetTextTests.GetText(GetTextTests.Write("html-page.html", Page)));
        }

        [Fact]
        public void GetTextOfMhtmlGivesTargetElseSource()
        {
            // Row 1 gives the French target. Row 2 is blank on both sides and is dropped. Row 3
            // has an empty target, so its English source is used instead.
            Assert.Equal("Bonjour le monde.\nGood bye. See you.\n", GetTextTests.GetText(GetTextTests.Write("html-item.mhtml", Mhtml(ItemPage))));
        }

        [Fact]
        public void HtmlReviewDocument()
        {
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            var review = Html.CreateUserDoc(GetTextTests.Write("html-review.html", Page), En, Segment, sentences, blocks);

            // The newline after br comes back from the review cells as CR, and the bold tag stays
            // only in the tagged source cell.
            Assert.Equal(new[] { "Page title | Page title", "Welcome | Welcome",
                "First sentence. Second <b>bold</b> one. | First sentence. Second bold one.", "Click here | Click here",
                "Line one<br>\r line two. | Line one<br>\r line two." }, Sections(review));
            // Block data holds the page text with a [&n] mark per sentence index. The two-sentence
            // paragraph is "[&2] [&3]", because sentences 0 and 1 are the title and the heading.
            Assert.Equal(new[] { "[&0]", "[&1]", "[&2] [&3]", "[&4]", "[&5]<br>\n [&6]" }, blocks.Select(b => b.Data));
            // Sentence texts lose inline tags: index 3 is the second half of the bold paragraph.
            Assert.Equal("Second bold one.", sentences[3].Text);
        }

        [Fact]
        public void HtmlTranslationFromLogiTransFile()
        {
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            Html.CreateUserDoc(GetTextTests.Write("html-tr.html", Page), En, Segment, sentences, blocks);
            // Ltx gives the i-th translation pid i, so translations line up with the sentence list
            // by position.
            var translated = ReinsertionEngine.CreateTranslation(Ltx("html-tr.html", Page, sentences.Select(s => "FR " + s.Text), blocks));

            // The translated file keeps the source name with ".LT" put before the extension.
            Assert.Equal("html-tr.LT.html", Path.GetFileName(translated));
            // The link's href and the script stay as they were. The bold tag inside a sentence
            // does not come back, since the translation replaces the whole sentence text.
            Assert.Equal("<!DOCTYPE html><html><head><title>FR Page title</title></head><body><h1>FR Welcome</h1>"
                + "<p>FR First sentence. FR Second bold one.</p><p><a href=\"x.html\">FR Click here</a></p><p>FR Line one<br>\n FR line two.</p>"
                + "<script>var s = 1;</script></body></html>", File.ReadAllText(translated));
        }

        [Fact]
        public void MhtmlReviewDocumentKeepsTheTargetAsPreTranslated()
        {
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            var preApplied = new Dictionary<int, Sentence>();
            // preApplied receives the target rows that already hold text, keyed by sentence.
            var review = MHTML.CreateUserDoc(GetTextTests.Write("html-review.mhtml", Mhtml(ItemPage)), En, Segment, sentences, blocks, preApplied, Fr);

            // Row 2 is blank and gives no section. Row 3 has no target, so its working text is the
            // source without tags.
            Assert.Equal(new[] { "Hello world. | Bonjour le monde.", "Good <b>bye</b>. See you. | Good bye. See you." }, Sections(review));
            Assert.Equal(new[] { "[&0]", "[&1] [&2]" }, blocks.Select(b => b.Data));
            // Only row 1 had a target, so exactly one pre-applied sentence is expected.
            Assert.Equal("Bonjour le monde.", Assert.Single(preApplied).Value.Text);
        }

        [Fact]
        public void MhtmlReviewDocumentRefusesAnotherLanguage()
        {
            var source = GetTextTests.Write("html-lang.mhtml", Mhtml(ItemPage));
            // The page's language row says en, so a German source language must be refused with an
            // Exception.
            var e = Assert.Throws<Exception>(() => MHTML.CreateUserDoc(source, Languages.Ref["de"], Segment, new List<Sentence>(), new List<Block>(), new Dictionary<int, Sentence>(), Fr));
            Assert.EndsWith("Document source language is en.", e.Message);
        }

        [Fact]
        public void MhtmlTranslationFromLogiTransFile()
        {
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            var mhtml = Mhtml(ItemPage);
            MHTML.CreateUserDoc(GetTextTests.Write("html-tr.mhtml", mhtml), En, Segment, sentences, blocks, new Dictionary<int, Sentence>(), Fr);
            // The same MHTML text is used both as the source file and as the SourceDocument inside
            // the LogiTrans file.
            var translated = File.ReadAllText(ReinsertionEngine.CreateTranslation(Ltx("html-tr.mhtml", mhtml, sentences.Select(s => "FR " + s.Text), blocks)));

            Assert.StartsWith("MIME-Version: 1.0\n", translated);
            // The target table now holds the translated source sentences, and blank row 2 is left
            // as it was. The markup is matched as plain text in the written file.
            Assert.Contains("<tr><td>1</td><td><p>FR Hello world.</p></td></tr><tr><td>2</td><td> </td></tr><tr><td>3</td><td>FR Good bye. FR See you.</td></tr>", translated);
            // The source table still holds the untranslated English paragraph.
            Assert.Contains("<td><p>Hello world.</p></td>", translated);
        }

        /// <summary>The older HTML reader, on a Windows-1252 page: the page is written back in its own encoding.</summary>
        private static string LatinPage() => GetTextTests.Write("html-latin.html", Encoding.Latin1.GetBytes(
            "<!DOCTYPE html><html><head><title>Café</title></head><body><h1>Welcome <i>all</i></h1><div>Intro <b>bold</b> text.<p>Inner one. Inner two.</p></div></body></html>"));

        [Fact]
        public void HtmlWorkerParseText()
        {
            var texts = new List<string>();
            // ParseText calls back once per text block, in document order.
            HTML.ParseText(LatinPage(), texts.Add);
            // The Latin-1 title is decoded as "Café". Inline i and b are joined into their block,
            // and the div's own text is split from its nested p.
            Assert.Equal(new[] { "Café", "Welcome all", "Intro bold text.", "Inner one. Inner two." }, texts);
        }

        [Fact]
        public void HtmlWorkerReviewDocument()
        {
            var blocks = new List<Block>();
            var review = HTML.CreateUserDoc(LatinPage(), En, Segment, new List<Sentence>(), blocks);

            Assert.Equal(new[] { "Café | Café", "Welcome <i>all</i> | Welcome all", "Intro <b>bold</b> text. | Intro bold text.", "Inner one. Inner two. | Inner one. Inner two." }, Sections(review));
            // For this reader a block's Id is the block's plain text.
            Assert.Equal("Intro bold text.", blocks[2].Id);
        }

        [Fact]
        public void HtmlWorkerReinsertTranslation()
        {
            var source = LatinPage();
            var review = HTML.CreateUserDoc(source, En, Segment, new List<Sentence>(), new List<Block>());
            // Each translation fills one of the first four working cells. Tags written in a
            // translation, such as <i>, come out as markup in the page.
            var reviewPath = Translate(review, "html-latin.LT.docx", "Caféine", "Bienvenue à <i>tous</i>", "Intro <b>gras</b>.", "Un. Deux.");
            var outPath = source + ".fr.html";
            // ReinsertTranslation takes the edited review document, the original page and the
            // output path.
            HTML.ReinsertTranslation(reviewPath, source, outPath);

            // The output is read back as Latin-1, because the page keeps its own encoding. This
            // reader puts a newline after the doctype.
            Assert.Equal("<!DOCTYPE html>\n<html><head><title>Caféine</title></head><body><h1>Bienvenue à <i>tous</i></h1><div>Intro <b>gras</b>.<p>Un. Deux.</p></div></body></html>",
                File.ReadAllText(outPath, Encoding.Latin1));
        }

        /// <summary>The older HTML reader leaves script code and preformatted text as they are, and a run without letters before a block stays.</summary>
        [Fact]
        public void HtmlWorkerKeepsScriptPreAndRunWithoutLetters()
        {
            // A script inside a div, preformatted text with a newline and indentation, and a div
            // starting with "12 <b>3</b>", which has no letters, before a block.
            const string page = "<html><head><title>T</title></head><body><div><script>// note\nvar s = 1;</script></div>"
                + "<pre>Line one\n  Line two</pre><div>12 <b>3</b><p>Para.</p>Text.</div></body></html>";
            var source = GetTextTests.Write("html-pre.html", page);
            var texts = new List<string>();
            HTML.ParseText(source, texts.Add);
            var review = Path.Combine(GetTextTests.Folder, "html-pre.LT.docx");
            HTML.CreateUserDoc(source, En, Segment, new List<Sentence>(), new List<Block>()).Save(review);
            HTML.ReinsertTranslation(review, source, source + ".out.html");

            // The script and the "12 3" run give no text, and the pre text keeps its newline and
            // spacing.
            Assert.Equal(new[] { "T", "Line one\n  Line two", "Para.", "Text." }, texts);
            // The review document gives the line break back as CR LF.
            Assert.Equal(page.Replace("one\n", "one\r\n"), File.ReadAllText(source + ".out.html"));
        }

        /// <summary>The review document holds the text XML-escaped; both readers put it back into the title and a text node escaped once.</summary>
        [Fact]
        public void ReinsertedReviewDocumentEscapesTextOnce()
        {
            // The text holds an escaped ampersand, which a double escape would turn into
            // "&amp;amp;".
            const string page = "<!DOCTYPE html><html><head><title>Tom &amp; Jerry</title></head><body><h1>Cats &amp; dogs</h1></body></html>";
            var source = GetTextTests.Write("html-amp.html", page);
            var review = Path.Combine(GetTextTests.Folder, "html-amp.LT.docx");
            HTML.CreateUserDoc(source, En, Segment, new List<Sentence>(), new List<Block>()).Save(review);
            HTML.ReinsertTranslation(review, source, source + ".1.html");
            Html.CreateUserDoc(source, En, Segment, new List<Sentence>(), new List<Block>()).Save(review);
            Parser.ReinsertTranslation(review, source, source + ".2.html");

            // Apart from the newline after the doctype, the older reader's output equals the page.
            Assert.Equal(page.Replace("<html>", "\n<html>"), File.ReadAllText(source + ".1.html"));
            // The newer reader's output equals the page exactly.
            Assert.Equal(page, File.ReadAllText(source + ".2.html"));
        }

        /// <summary>Text that reads as markup once decoded stays text, and attribute values keep their quotes, in the review
        /// document and in both translations; a lower-case doctype is kept.</summary>
        [Fact]
        public void HtmlKeepsEscapedTextAndAttributesAndALowerCaseDoctype()
        {
            const string page = "<!doctype html><html><head><title>Tom &amp; &lt;Jerry&gt;</title></head><body><p>Cats &lt;b&gt;dogs&lt;/b&gt;</p>"
                + "<p>One. <img alt=\"say &quot;hi&quot; &amp; go\"> Two &lt;three&gt; <b>bold</b>.</p></body></html>";
            var source = GetTextTests.Write("html-esc.html", page);
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            var review = Path.Combine(GetTextTests.Folder, "html-esc.LT.docx");
            Html.CreateUserDoc(source, En, Segment, sentences, blocks).Save(review);
            Parser.ReinsertTranslation(review, source, source + ".out.html");
            var translated = ReinsertionEngine.CreateTranslation(Ltx("html-esc.html", page, sentences.Select(s => "FR " + s.Text), blocks));

            // Sentence texts hold entities decoded. The img between "One." and "Two" separates the
            // two sentences.
            Assert.Equal(new[] { "Tom & <Jerry>", "Cats <b>dogs</b>", "One.", "Two <three> bold." }, sentences.Select(s => s.Text));
            // The review document gives the block of several text nodes back without the tags inside its sentences.
            Assert.Equal(page.Replace("<b>bold</b>", "bold"), File.ReadAllText(source + ".out.html"));
            // Only the start is compared. Entities are escaped again, the attribute keeps &quot;
            // and &amp;, and the lower-case doctype stays.
            Assert.StartsWith("<!doctype html><html><head><title>FR Tom &amp; &lt;Jerry&gt;</title></head><body><p>FR Cats &lt;b&gt;dogs&lt;/b&gt;</p>"
                + "<p>FR One. <img alt=\"say &quot;hi&quot; &amp; go\">", File.ReadAllText(translated));
        }

        /// <summary>Each section of a review document as "tagged source | working text".</summary>
        private static string[] Sections(WordDocument review)
        {
            // The review document's first table, in its first section, holds every section.
            var table = review.Sections[0].Body.Tables[0];
            // Rows.Count / 2 sections, each read from odd row 2i+1. GetText ends a cell's text
            // with '\a', which is trimmed off.
            return Enumerable.Range(0, table.Rows.Count / 2)
                .Select(i => string.Join(" | ", new[] { 1, 2 }.Select(c => table.Rows[2 * i + 1].Cells[c].GetText().TrimEnd('\a'))))
                .ToArray();
        }

        /// <summary>The translator's work on a review document: each working cell gets its translation.</summary>
        private static string Translate(WordDocument review, string name, params string[] translations)
        {
            var table = review.Sections[0].Body.Tables[0];
            for (var i = 0; i < translations.Length; i++)
            {
                // The working cell's first child is taken as the paragraph to rewrite.
                var paragraph = (Aspose.Words.CompositeNode)table.Rows[2 * i + 1].Cells[2].FirstChild;
                // Its children are cleared so the new run replaces the old text instead of adding
                // to it.
                paragraph.GetChildNodes(Aspose.Words.NodeType.Any, false).Clear();
                paragraph.AppendChild(new Aspose.Words.Run(review, translations[i]));
            }
            var path = Path.Combine(GetTextTests.Folder, name);
            review.Save(path);
            return path;
        }

        /// <summary>A one-part MHTML file as the export writes it: base64 body, boundary of fifteen '='.</summary>
        private static string Mhtml(string page)
        {
            // InsertLineBreaks wraps the base64 at 76 characters with CR LF. Those breaks are
            // changed to LF so the body matches the header's LF endings.
            var body = Convert.ToBase64String(Encoding.UTF8.GetBytes(page), Base64FormattingOptions.InsertLineBreaks).Replace("\r\n", "\n");
            // The opening and closing boundary lines must match the boundary parameter, with "--"
            // added before them and "--" also after the closing one.
            return "Content-Type: multipart/related; boundary=\"===============0123456789==\"\nMIME-Version: 1.0\n\n--===============0123456789==\n"
                + "Content-Type: text/html; charset=\"utf-8\"\nMIME-Version: 1.0\nContent-Transfer-Encoding: base64\n\n" + body + "\n\n--===============0123456789==--\n";
        }

        /// <summary>
        /// The LogiTrans file the server sends back for a page: one query a sentence holding its translation, the
        /// blocks of CreateUserDoc and the source page.
        /// </summary>
        private static string Ltx(string sourceName, string source, IEnumerable<string> translations, List<Block> blocks)
        {
            // Queries stays empty; the translations go into BookmarkedQueries. Each query has id i
            // + 1, pid i, an empty OriginalText and the translation as AppliedText.
            var ltx = new XElement("LogiTransOutput", new XAttribute("filename", sourceName), new XAttribute("version", 1),
                new XElement("References", new XAttribute("src", "en"), new XAttribute("tgt", "fr"), new XAttribute("bropt", 1)),
                new XElement("Queries"),
                new XElement("BookmarkedQueries", translations.Select((t, i) => new XElement("Query", new XAttribute("id", i + 1), new XAttribute("pid", i),
                    new XElement("OriginalText"), new XElement("AppliedText", new XAttribute("type", "text"), t)))),
                new XElement("Terminology"), new XElement("BookmarkedTerminology"),
                new XElement("SourceDocument", Convert.ToBase64String(Encoding.UTF8.GetBytes(source))),
                new XElement("ReinsertionBlocks", new XAttribute("includes-notes", false),
                    blocks.Select(b => new XElement("Block", new XAttribute("id", b.Id), new XAttribute("pids", string.Join(";", b.PIDs)), b.Data))));
            // The file is named after the source with ".ltx" added, and its path is what
            // CreateTranslation reads.
            return GetTextTests.Write(sourceName + ".ltx", ltx.ToString());
        }
    }
}
