/*
 * Builds one small two-paragraph source in nine formats and turns each into a review Word document
 * whose bookmarks mark the sentences, then checks the sentences, bookmarks and reinsertion blocks
 * that come back. Translate imitates a translator by replacing each bookmark's text, and
 * Parser.ReinsertTranslation must carry that text back into the source's own format. Ltx
 * hand-builds an LTX that holds the same segmentation rules, the review document and the source,
 * and ReinsertionEngine turns it into translated files two ways. Both outputs must match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Xml;
using Aspose.Words;
using Dorvevex.ContentParsing;
using Dorvevex.ContentParsing.Documents;
using Dorvevex.ContentParsing.Reinsertion;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.Text.Segmentation;
using Xunit;

namespace Dorvevex.Tests.ContentParsing
{
    /// <summary>
    /// Review documents, translated review documents read back, and reinsertion, as the LTX
    /// application and ReinsertionEngine join them: one segmenter (SRX rules as an LTX stores them)
    /// for the review document and for the LTX.
    /// </summary>
    public class ReinsertionTests
    {
        /// <summary>
        /// One SRX rule: break after a period and whitespace when an uppercase letter follows.
        /// "First bold one. Second." splits into "First bold one." and "Second.", and "Third."
        /// stands alone because it is its own paragraph. Ltx writes this same string into the LTX,
        /// so the engine segments exactly as the review document did.
        /// </summary>
        const string Rules = @"<rule><beforebreak>\.\s</beforebreak><afterbreak>\p{Lu}</afterbreak></rule>";
        static readonly Language Eng = Languages.Ref["ENG"];
        /// <summary>
        /// Static initializers run in textual order, and Rules is a const, so LoadRules can read it
        /// here.
        /// </summary>
        static readonly Rule[] RuleList = LoadRules();

        static Rule[] LoadRules()
        {
            var doc = new XmlDocument();
            // The rule fragment has no single root, so it is wrapped in a Source element to parse
            // as one document.
            doc.LoadXml("<Source>" + Rules + "</Source>");
            // Only element children become rules, so whitespace or comment nodes between rules
            // would be skipped.
            return doc.DocumentElement.ChildNodes.OfType<XmlElement>().Select(e => Rule.FromXmlNode(e, true)).ToArray();
        }

        /// <summary>
        /// Has the shape of the segmenter delegate every CreateUserDoc takes, and always splits
        /// with RuleList.
        /// </summary>
        static string[] Segment(string text, Language lang) => Srx.Parse(text, RuleList);

        /// <summary>A source holding "First bold one. Second." (with "bold" in bold) and "Third." in two paragraphs or units.</summary>
        static string Source(string ext)
        {
            string name = "src" + ext;
            switch (ext)
            {
                // The bold run splits the first paragraph into three runs. xml:space="preserve"
                // keeps the spaces at the edges of " one. Second." and "First ".
                case ".docx": return WordTests.Docx(name, "<w:p><w:r><w:t xml:space=\"preserve\">First </w:t></w:r><w:r><w:rPr><w:b/></w:rPr><w:t>bold</w:t></w:r>"
                    + "<w:r><w:t xml:space=\"preserve\"> one. Second.</w:t></w:r></w:p>" + WordTests.P("Third."));
                case ".rtf": return GetTextTests.Write(name, @"{\rtf1\ansi First {\b bold} one. Second.\par Third.\par}");
                case ".txt": return GetTextTests.Write(name, "First bold one. Second.\nThird.\n");
                case ".xml": return GetTextTests.Write(name, "<doc><p>First <b>bold</b> one. Second.</p><p>Third.</p></doc>");
                case ".xlf": return GetTextTests.Write(name, "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"><file source-language=\"en\" target-language=\"fr\" datatype=\"plaintext\" original=\"a\"><body>"
                    + "<trans-unit id=\"1\"><source>First <g id=\"1\">bold</g> one. Second.</source></trans-unit><trans-unit id=\"2\"><source>Third.</source></trans-unit></body></file></xliff>");
                // The first entry is the PO header: an empty msgid whose msgstr carries
                // Plural-Forms. The translatable entries follow it.
                case ".po": return GetTextTests.Write(name, "msgid \"\"\nmsgstr \"\"\n\"Plural-Forms: nplurals=2; plural=(n > 1);\\n\"\n\n"
                    + "msgid \"First <b>bold</b> one. Second.\"\nmsgstr \"\"\n\nmsgid \"Third.\"\nmsgstr \"\"\n");
                case ".yaml": return GetTextTests.Write(name, "a: First <b>bold</b> one. Second.\nb: Third.\n");
                case ".html": return GetTextTests.Write(name, "<html><body><p>First <b>bold</b> one. Second.</p><p>Third.</p></body></html>");
                // Any other extension, here ".idml", gets a zip package with a single story whose
                // Br element ends the first paragraph.
                default:
                    var path = Path.Combine(GetTextTests.Folder, name);
                    // ZipFile.Open in Create mode fails if the file exists, so a file left by an
                    // earlier run is removed first.
                    File.Delete(path);
                    using (var package = ZipFile.Open(path, ZipArchiveMode.Create))
                    using (var writer = new StreamWriter(package.CreateEntry("Stories/Story_u1.xml").Open()))
                        writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?><idPkg:Story xmlns:idPkg=\"http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging\"><Story Self=\"u1\">"
                            + "<ParagraphStyleRange><CharacterStyleRange><Content>First bold one. Second.</Content><Br/></CharacterStyleRange></ParagraphStyleRange>"
                            + "<ParagraphStyleRange><CharacterStyleRange><Content>Third.</Content></CharacterStyleRange></ParagraphStyleRange></Story></idPkg:Story>");
                    return path;
            }
        }

        /// <summary>The review document of a source, through its format's CreateUserDoc.</summary>
        static Document CreateUserDoc(string path, List<Sentence> sentences, List<Block> blocks)
        {
            // Only the XLIFF and PO readers take a target language, and only they take the empty
            // dictionary with it.
            var fra = Languages.Ref["FRA"];
            switch (Path.GetExtension(path))
            {
                case ".docx": return WordDocParser.CreateUserDoc(path, Eng, Segment, sentences, blocks);
                case ".rtf": return Rtf.CreateUserDoc(path, Eng, Segment, sentences, blocks);
                case ".txt": return Dorvevex.ContentParsing.Documents.Text.CreateUserDoc(path, Eng, Segment, sentences, blocks);
                // The XML reader gets null for its last argument.
                case ".xml": return Xml.CreateUserDoc(path, Eng, Segment, sentences, blocks, null);
                case ".xlf": return Xliff.CreateUserDoc(path, Eng, Segment, sentences, blocks, new Dictionary<int, Sentence>(), fra);
                case ".po": return PortableObjectFile.CreateUserDoc(path, Eng, Segment, sentences, blocks, new Dictionary<int, Sentence>(), fra);
                case ".yaml": return Yaml.CreateUserDoc(path, Eng, Segment, sentences, blocks);
                case ".html": return Html.CreateUserDoc(path, Eng, Segment, sentences, blocks);
                default: return InDesign.CreateUserDoc(path, Eng, Segment, sentences, blocks);
            }
        }

        static string Save(Document doc, string name)
        {
            var path = Path.Combine(GetTextTests.Folder, name);
            doc.Save(path);
            return path;
        }

        /// <summary>
        /// Joins the text of the nodes between a bookmark's start and end. This relies on both
        /// being siblings under one parent.
        /// </summary>
        static string Text(Bookmark bookmark)
        {
            var text = "";
            // Stops at BookmarkEnd, so the end itself adds nothing. A sentence spread over several
            // runs, such as the bold "bold", comes back as one string.
            for (var n = bookmark.BookmarkStart.NextSibling; n != bookmark.BookmarkEnd; n = n.NextSibling)
                text += n.GetText();
            return text;
        }

        [Theory]
        [InlineData(".docx")]
        [InlineData(".rtf")]
        [InlineData(".txt")]
        [InlineData(".xml")]
        [InlineData(".xlf")]
        [InlineData(".po")]
        [InlineData(".yaml")]
        [InlineData(".html")]
        [InlineData(".idml")]
        public void ReviewDocumentBookmarksEachSentence(string ext)
        {
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            // The review document is saved and loaded again, so the asserts see what was written
            // to disk.
            var saved = new Document(Save(CreateUserDoc(Source(ext), sentences, blocks), "review" + ext + ".docx"));

            Assert.Equal(new[] { "First bold one.", "Second.", "Third." }, sentences.Select(s => s.Text));
            // Each bookmark is named lt_pId plus a three-digit sentence index, and it holds
            // exactly that sentence's text.
            Assert.Equal(new[] { "lt_pId000 First bold one.", "lt_pId001 Second.", "lt_pId002 Third." }, saved.Range.Bookmarks.Select(b => b.Name + " " + Text(b)));
            // Across all blocks, the sentence ids appear once each and in document order.
            Assert.Equal(new[] { 0, 1, 2 }, blocks.SelectMany(b => b.PIDs));
            // Word-like sources are one block; the others keep what lies between the sentences.
            Assert.Equal(ext is ".docx" or ".rtf" or ".txt" ? null : "[&0] [&1]", blocks.First(b => b.PIDs.Count > 0).Data);
        }

        /// <summary>What a translator does: types over the text of each sentence bookmark.</summary>
        static string Translate(Document review, string name, Func<string, string> translate)
        {
            // Only the content between markers changes, so the bookmarks collection is not altered
            // during the loop.
            foreach (var bookmark in review.Range.Bookmarks)
            {
                var text = Text(bookmark);
                // Removes every node between start and end, which also drops formatting such as
                // the bold run.
                while (bookmark.BookmarkStart.NextSibling != bookmark.BookmarkEnd)
                    bookmark.BookmarkStart.NextSibling.Remove();
                // Puts one plain run carrying the translated text right after the start marker,
                // inside the bookmark.
                bookmark.BookmarkStart.ParentNode.InsertAfter(new Run(review, translate(text)), bookmark.BookmarkStart);
            }
            return Save(review, name);
        }

        [Theory]
        [InlineData(".xml")]
        [InlineData(".xlf")]
        [InlineData(".html")]
        [InlineData(".idml")]
        public void TranslatedReviewDocumentIsReadBack(string ext)
        {
            var source = Source(ext);
            var review = new Document(Save(CreateUserDoc(source, new List<Sentence>(), new List<Block>()), "read" + ext + ".docx"));
            // Uppercasing makes the translation easy to recognise in the read-back lines.
            var translated = Translate(review, "read.LT" + ext + ".docx", t => t.ToUpperInvariant());
            var outPath = Path.Combine(GetTextTests.Folder, "read.out" + ext);

            Parser.ReinsertTranslation(translated, source, outPath);

            var lines = new List<string>();
            Parser.ParseText(outPath, false, null, lines.Add);
            // "FIRST BOLD ONE." and "SECOND." come back on one line, so reinsertion put both
            // sentences into their original paragraph or unit.
            Assert.Equal(new[] { "FIRST BOLD ONE. SECOND.", "THIRD." }, lines);
            // A target added to an XLIFF unit is in the XLIFF namespace.
            Assert.DoesNotContain("xmlns=\"\"", File.ReadAllText(outPath));
        }

        /// <summary>The translated XLIFF keeps the file's whitespace, such as a space standing alone between two inline elements.</summary>
        [Fact]
        public void XliffKeepsTheSpaceBetweenInlineElements()
        {
            // The single space between the two g elements is the whitespace under test.
            const string xliff = "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"><file source-language=\"en\" target-language=\"fr\" datatype=\"plaintext\" original=\"a\"><body>"
                + "<trans-unit id=\"1\"><source><g id=\"1\">Big</g> <g id=\"2\">cat</g></source></trans-unit></body></file></xliff>";
            var source = GetTextTests.Write("space.xlf", xliff);
            var translated = Translate(new Document(Save(CreateUserDoc(source, new List<Sentence>(), new List<Block>()), "space.xlf.docx")), "space.LT.xlf.docx", t => t.ToUpperInvariant());
            Parser.ReinsertTranslation(translated, source, source + ".out.xlf");

            // Compares the whole file as a string, so any reformatting or added declaration fails.
            // The only change allowed is a target element after the source.
            Assert.Equal(xliff.Replace("</source>", "</source><target>BIG CAT</target>"), File.ReadAllText(source + ".out.xlf"));
        }

        /// <summary>A unit's existing target, its text inside a wrapper, is rewritten with the wrapper once.</summary>
        [Fact]
        public void XliffRewritesAWrappedTargetOnce()
        {
            const string xliff = "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"><file source-language=\"en\" target-language=\"fr\" datatype=\"plaintext\" original=\"a\"><body>"
                + "<trans-unit id=\"1\"><source><g id=\"1\">Big cat.</g></source><target><g id=\"1\">Gros chat.</g></target></trans-unit></body></file></xliff>";
            var source = GetTextTests.Write("wrapped.xlf", xliff);
            var translated = Translate(new Document(Save(CreateUserDoc(source, new List<Sentence>(), new List<Block>()), "wrapped.xlf.docx")), "wrapped.LT.xlf.docx", t => t.ToUpperInvariant());
            Parser.ReinsertTranslation(translated, source, source + ".out.xlf");

            // Only the text inside the existing target's g element changes. A second g around it
            // would fail the exact comparison.
            Assert.Equal(xliff.Replace("Gros chat.", "GROS CHAT."), File.ReadAllText(source + ".out.xlf"));
        }

        /// <summary>
        /// The LTX of a source as the LTX application writes it (a version past 22015, which keeps
        /// the source and the review document): each sentence with its spans and translation, the
        /// first translation with the spans given.
        /// </summary>
        static string Ltx(string source, List<Sentence> sentences, List<Block> blocks, string review, string[] translations, string firstSpans)
        {
            // Escapes &, <, >, quotes and apostrophes so that text can sit inside XML content.
            string e(string text) => SecurityElement.Escape(text);
            // Writes each FormatSpan as a Span element with its id, start, length, style and the
            // escaped start and end tags.
            string spans(IEnumerable<FormatSpan> list) => string.Concat(list.Select(p => $"<Span id=\"{p.Id}\" pos=\"{p.Coordinate.Start}\" len=\"{p.Coordinate.Length}\" style=\"{p.StyleName}\">"
                + $"<Start>{e(p.StartMark.Tag)}</Start><End>{e(p.EndMark.Tag)}</End></Span>"));
            // Sentence i gets id and pid i. translations must have at least as many entries as
            // sentences, or the indexing throws.
            var queries = sentences.Select((t, i) => $"<Query id=\"{i}\" pid=\"{i}\"><OriginalText>{e(t.Text)}</OriginalText><AppliedText type=\"text\">{e(translations[i])}</AppliedText></Query>");
            // Only sentence 0 gets an AppliedText holding firstSpans. The other sentences list
            // only their original spans.
            var marks = sentences.Select((t, i) => $"<Query id=\"{i}\" pid=\"{i}\"><OriginalText>{spans(t.Spans)}</OriginalText>"
                + (i == 0 ? $"<AppliedText>{firstSpans}</AppliedText>" : "") + "</Query>");
            // Ids within a block are joined with ";". A block with null Data is written empty.
            var blockList = blocks.Select(b => $"<Block id=\"{e(b.Id)}\" pids=\"{string.Join(";", b.PIDs)}\">{e(b.Data ?? "")}</Block>");
            // The review document and the source travel inside the LTX as base64, so the engine
            // needs no other file.
            return GetTextTests.Write(Path.GetFileName(source) + ".ltx", $"<LogiTransOutput filename=\"{Path.GetFileName(source)}\" version=\"23000\">"
                + $"<References src=\"ENG\" tgt=\"FRA\" bropt=\"1\"/><Segmentation><Source>{Rules}</Source><Target/></Segmentation>"
                + $"<Queries/><BookmarkedQueries>{string.Concat(queries)}</BookmarkedQueries><SpanMarks>{string.Concat(marks)}</SpanMarks><Terminology/><BookmarkedTerminology/>"
                + $"<UserDocument>{Convert.ToBase64String(File.ReadAllBytes(review))}</UserDocument><SourceDocument>{Convert.ToBase64String(File.ReadAllBytes(source))}</SourceDocument>"
                + $"<ReinsertionBlocks includes-notes=\"false\">{string.Concat(blockList)}</ReinsertionBlocks></LogiTransOutput>");
        }

        /// <summary>The files written by CreateTranslation and by Reinsert, from one LTX with "gras" in bold and "er" superscript.</summary>
        static (string Created, string Reinserted) Reinsertions(string ext)
        {
            var source = Source(ext);
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            var review = Save(CreateUserDoc(source, sentences, blocks), "reinsert" + ext + ".docx");
            // The spans index into "Premier gras.": pos 8 len 4 covers "gras" (P0…r6, space 7,
            // g8…s11), and pos 5 len 2 covers "er" in "Premier".
            var ltx = Ltx(source, sentences, blocks, review, new[] { "Premier gras.", "Deuxième.", "Troisième." }, "<Span id=\"0\" pos=\"8\" len=\"4\" style=\"BOLD\"/><Span id=\"1\" pos=\"5\" len=\"2\" style=\"SUPERSCRIPT\"/>");
            // CreateTranslation reads a stream and Reinsert reads a path. Each writes into its own
            // new temporary directory, so the two results cannot overwrite each other.
            using (var stream = File.OpenRead(ltx))
                return (ReinsertionEngine.CreateTranslation(stream, Directory.CreateTempSubdirectory().FullName),
                    ReinsertionEngine.Reinsert(ltx, Directory.CreateTempSubdirectory().FullName));
        }

        [Fact]
        public void WordSourceIsTranslated()
        {
            var (created, reinserted) = Reinsertions(".docx");
            foreach (var path in new[] { created, reinserted })
            {
                // Both ways name the output after the source with ".LT" before the extension.
                Assert.Equal("src.LT.docx", Path.GetFileName(path));
                var doc = new Document(path);
                // GetText ends each paragraph with \r. The first two sentences share the first
                // paragraph, joined by a space.
                Assert.Equal("Premier gras. Deuxième.\rTroisième.\r", doc.GetText());
                var runs = doc.GetChildNodes(NodeType.Run, true).Cast<Run>();
                // Only the span from the LTX is bold. The source's bold "bold" does not carry over
                // to the translation.
                Assert.Equal(new[] { "gras" }, runs.Where(r => r.Font.Bold).Select(r => r.Text));
                Assert.Equal(new[] { "er" }, runs.Where(r => r.Font.Superscript).Select(r => r.Text));
            }
        }

        [Fact]
        public void XmlSourceIsTranslated()
        {
            var (created, reinserted) = Reinsertions(".xml");
            // Output is indented and the BOLD span becomes a b element. Line endings are
            // normalised, so the check does not depend on the platform's newline.
            var expected = "<doc>\n  <p>Premier <b>gras</b>. Deuxième.</p>\n  <p>Troisième.</p>\n</doc>";
            Assert.Equal(expected, File.ReadAllText(created).Replace("\r\n", "\n"));
            Assert.Equal(expected, File.ReadAllText(reinserted).Replace("\r\n", "\n"));
        }

        /// <summary>An untranslated PO entry keeps a multi-line msgid as it was and its plural forms empty.</summary>
        [Fact]
        public void PoKeepsMultiLineMsgidAndUntranslatedPluralForms()
        {
            // The first entry's msgid is empty on its own line and continues over two more lines.
            // The second entry is a plural with two empty forms.
            var source = GetTextTests.Write("lines.po", "msgid \"\"\nmsgstr \"\"\n\"Plural-Forms: nplurals=2; plural=(n > 1);\\n\"\n\n"
                + "msgid \"\"\n\"First line.\\n\"\n\"Second line.\"\nmsgstr \"\"\n\nmsgid \"One file.\"\nmsgid_plural \"Many files.\"\nmsgstr[0] \"\"\nmsgstr[1] \"\"\n");
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            var review = Save(CreateUserDoc(source, sentences, blocks), "lines.po.docx");
            // Each translation equals its source text and no spans are given, so every entry is
            // left as it was.
            var ltx = Ltx(source, sentences, blocks, review, sentences.Select(s => s.Text).ToArray(), "");
            var translated = File.ReadAllText(ReinsertionEngine.Reinsert(ltx, Directory.CreateTempSubdirectory().FullName));

            // The multi-line msgid keeps its three lines instead of being joined.
            Assert.Contains("msgid \"\"\n\"First line.\\n\"\n\"Second line.\"\nmsgstr", translated);
            Assert.EndsWith("msgstr[0] \"\"\nmsgstr[1] \"\"\n", translated);
        }

        /// <summary>PO and YAML are plain text: Reinsert writes a translation's "&amp;" and "&lt;" as they are.</summary>
        [Theory]
        [InlineData(".po", "msgstr \"Tom & Jerry <3 Deuxième.\"")]
        [InlineData(".yaml", "a: Tom & Jerry <3 Deuxième.")]
        public void PlainTextSourceIsTranslated(string ext, string expected)
        {
            var source = Source(ext);
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            var review = Save(CreateUserDoc(source, sentences, blocks), "plain" + ext + ".docx");
            // The first translation holds & and <, which must not come out as XML entities in
            // these formats.
            var ltx = Ltx(source, sentences, blocks, review, new[] { "Tom & Jerry <3", "Deuxième.", "Troisième." }, "");
            // The first unit's two translations come back joined by a space, as in the source.
            Assert.Contains(expected, File.ReadAllText(ReinsertionEngine.Reinsert(ltx, Directory.CreateTempSubdirectory().FullName)));
        }
    }
}
