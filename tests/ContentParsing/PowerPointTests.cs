/*
 * Builds a two-slide .pptx in memory with the Open XML SDK from DrawingML strings, and saves it in
 * the shared folder. It checks text extraction with and without speaker notes, and the Word review
 * document CreateUserDoc produces, together with its sentences and reinsertion blocks. It also
 * checks two round trips through an LTX file to ReinsertionEngine.CreateTranslation: one fed by
 * queries and blocks, one fed by a translated review document placed beside the source. Paragraphs
 * reads a result back as a compact string per paragraph, so run formatting and line breaks can be
 * compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Dorvevex.ContentParsing;
using Dorvevex.ContentParsing.Documents;
using Dorvevex.ContentParsing.Reinsertion;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.Text.Segmentation;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Dorvevex.Tests.ContentParsing
{
    /// <summary>
    /// PowerPoint jobs on a presentation made here: slide 1 has a title and a body (two sentences in a bold
    /// and an italic run, an empty paragraph, two lines split by a line break) and notes; slide 2 a table.
    /// </summary>
    public class PowerPointTests
    {
        /// <summary>
        /// Both prefixes are declared on every root fragment, because the Slide and NotesSlide
        /// constructors parse their outer XML on its own.
        /// </summary>
        const string Ns = "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";

        /// <summary>
        /// The format text is pasted into the tag as is, so " b=\"1\"" gives &lt;a:rPr lang="en-US"
        /// b="1"/&gt;.
        /// </summary>
        static string Run(string text, string format = "") => $"<a:r><a:rPr lang=\"en-US\"{format}/><a:t>{text}</a:t></a:r>";

        /// <summary>
        /// Each paragraph string is wrapped in &lt;a:p&gt;. The placeholder markup goes into nvPr,
        /// and an empty string leaves a plain shape with no placeholder.
        /// </summary>
        static string Shape(string placeholder, params string[] paragraphs) =>
            $"<p:sp><p:nvSpPr><p:cNvPr id=\"2\" name=\"s\"/><p:cNvSpPr/><p:nvPr>{placeholder}</p:nvPr></p:nvSpPr><p:spPr/><p:txBody><a:bodyPr/>"
            + string.Concat(paragraphs.Select(p => $"<a:p>{p}</a:p>")) + "</p:txBody></p:sp>";

        static readonly string[] Slide1 =
        {
            Shape("<p:ph type=\"title\"/>", Run("Annual ", " b=\"1\"") + Run("report", " i=\"1\"")),
            Shape("", Run("Sales grew. ", " b=\"1\"") + Run("Costs fell.", " i=\"1\""), "<a:endParaRPr/>", Run("First line.") + "<a:br/>" + Run("Second line.")),
        };

        /// <summary>
        /// A one-row, one-column table in a graphic frame, whose only cell holds "Cell text.".
        /// </summary>
        static readonly string Slide2 = "<p:graphicFrame><p:nvGraphicFramePr><p:cNvPr id=\"3\" name=\"t\"/><p:cNvGraphicFramePr/><p:nvPr/></p:nvGraphicFramePr><p:xfrm/>"
            + "<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/table\"><a:tbl><a:tblGrid><a:gridCol w=\"100\"/></a:tblGrid>"
            + $"<a:tr h=\"10\"><a:tc><a:txBody><a:bodyPr/><a:p>{Run("Cell text.")}</a:p></a:txBody><a:tcPr/></a:tc></a:tr></a:tbl></a:graphicData></a:graphic></p:graphicFrame>";

        /// <summary>
        /// The stream is read only after the using block, because the package is written out when
        /// the document is disposed.
        /// </summary>
        static byte[] Pptx(params (string Tree, string Notes)[] slides)
        {
            var data = new MemoryStream();
            using (var doc = PresentationDocument.Create(data, PresentationDocumentType.Presentation))
            {
                var part = doc.AddPresentationPart();
                part.Presentation = new P.Presentation(new P.SlideIdList());
                // Slide ids start at 256, the lowest value PresentationML allows, and rise by one
                // per slide.
                uint id = 256;
                foreach (var (tree, notes) in slides)
                {
                    var slide = part.AddNewPart<SlidePart>();
                    slide.Slide = new P.Slide($"<p:sld {Ns}><p:cSld><p:spTree>{tree}</p:spTree></p:cSld></p:sld>");
                    if (notes != null)
                        slide.AddNewPart<NotesSlidePart>().NotesSlide = new P.NotesSlide(
                            $"<p:notes {Ns}><p:cSld><p:spTree>{Shape("<p:ph type=\"body\"/>", Run(notes))}</p:spTree></p:cSld></p:notes>");
                    part.Presentation.SlideIdList.Append(new P.SlideId { Id = id++, RelationshipId = part.GetIdOfPart(slide) });
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// Slide 1 carries the note "Speaker note."; slide 2 has no notes part.
        /// </summary>
        static string Deck(string name) => GetTextTests.Write(name, Pptx((string.Concat(Slide1), "Speaker note."), (Slide2, null)));

        static readonly Language Language = Languages.Ref["en"];

        /// <summary>
        /// Splits text into sentences with the SRX rules for the language, built from
        /// BreakOptions.P and that language's abbreviations.
        /// </summary>
        static string[] Segment(string text, Language lang) => Srx.Parse(text, Srx.GetRules(lang, BreakOptions.P, new AbbreviationProvider()[lang]));

        [Fact]
        public void GetTextGivesParagraphsWithoutNotes()
        {
            // GetText leaves notes out, writes the line break as a vertical tab, and gives no line
            // for the empty paragraph.
            Assert.Equal("Annual report\nSales grew. Costs fell.\nFirst line.\vSecond line.\nCell text.\n", GetTextTests.GetText(Deck("deck.pptx")));
        }

        [Fact]
        public void ParseTextWithNotesFlagGivesNotesAfterTheirSlide()
        {
            var lines = new List<string>();
            Parser.ParseText(Deck("notes.pptx"), true, null, lines.Add);
            // With the notes flag, the note comes straight after slide 1's paragraphs and before
            // slide 2's table cell.
            Assert.Equal(new[] { "Annual report", "Sales grew. Costs fell.", "First line.\vSecond line.", "Speaker note.", "Cell text." }, lines);
        }

        [Fact]
        public void CreateUserDocWritesNumberedRowsWithBookmarkedSentences()
        {
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            var path = Path.Combine(GetTextTests.Folder, "review.docx");
            PowerPoint.CreateUserDoc(Deck("review.pptx"), Language, Segment, sentences, blocks, true).Save(path);

            using (var doc = WordprocessingDocument.Open(path, false))
            {
                // Each row is flattened to "cell|cell", with the paragraphs inside a cell joined
                // by "/".
                var rows = doc.MainDocumentPart.Document.Body.Elements<W.Table>().Single().Elements<W.TableRow>()
                    .Select(r => string.Join("|", r.Elements<W.TableCell>().Select(c => string.Join("/", c.Elements<W.Paragraph>().Select(p => p.InnerText)))));
                // Rows carry five-digit numbers. Marker rows open each slide and the notes, and
                // the empty paragraph gets no row. The line break vanishes from row 4 because a
                // paragraph's InnerText leaves breaks out.
                Assert.Equal(new[] { "00001|<******* #1 *******>", "00002|Annual report", "00003|Sales grew. Costs fell.", "00004|First line.Second line.",
                    "00005|<******* — *******>", "00006|Speaker note.", "00007|<******* #2 *******>", "00008|Cell text." }, rows);
                // There is one bookmark per sentence, seven in all, named from indexes 0 to 6 in
                // document order; row 3 holds two of them.
                Assert.Equal(Enumerable.Range(0, 7).Select(i => i.FormatBookmarkName()),
                    doc.MainDocumentPart.Document.Body.Descendants<W.BookmarkStart>().Select(b => b.Name.Value));
                Assert.Equal("%LogiTrans% %PptAvecNotes%", doc.PackageProperties.Keywords);
            }
            Assert.Equal(English, sentences.Select(s => s.Text));
            // A block's Id is the row number of a text paragraph, and its Data lists the
            // paragraph's sentence indexes as [&n]. For example, row 3 holds sentences 1 and 2,
            // giving "[&1] [&2]", and the break in row 4 gives "<br>". Marker rows get no block.
            Assert.Equal(new[] { "2:[&0]", "3:[&1] [&2]", "4:[&3]<br>[&4]", "6:[&5]", "8:[&6]" }, blocks.Select(b => b.Id + ":" + b.Data));
        }

        [Fact]
        public void BinaryPptIsRefusedNamingTheFormat()
        {
            var ppt = GetTextTests.Write("binary.ppt", new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 });
            // The exception message must name the .ppt extension.
            Assert.Contains(".ppt", Assert.Throws<NotSupportedException>(() => Parser.ParseText(ppt, false, null, t => { })).Message);
        }

        static readonly string[] English = { "Annual report", "Sales grew.", "Costs fell.", "First line.", "Second line.", "Speaker note.", "Cell text." };
        /// <summary>
        /// Matches English by index; the null at index 0 leaves the title untranslated.
        /// </summary>
        static readonly string[] French = { null, "Les ventes ont augmenté.", "Les coûts ont baissé.", "Première ligne.", "Seconde ligne.", "Note de l'orateur.", "Texte de cellule." };

        /// <summary>The LTX file that the library's caller writes for the source file name, in a folder of its own.</summary>
        static string Ltx(string outDir, string fileName, params XElement[] content)
        {
            // The LTX file takes the source name with an .ltx extension, inside outDir, which is
            // also where the translation is written.
            var path = Path.Combine(outDir, Path.ChangeExtension(fileName, ".ltx"));
            // The References element carries the language pair. The other sections stay empty, and
            // each test supplies its own content after them.
            new XElement("LogiTransOutput", new XAttribute("filename", fileName), new XAttribute("version", "1"),
                new XElement("References", new XAttribute("src", "en"), new XAttribute("tgt", "fr"), new XAttribute("bropt", "1")),
                new XElement("Queries"), new XElement("SpanMarks"), new XElement("Terminology"), new XElement("BookmarkedTerminology"), content).Save(path);
            return path;
        }

        /// <summary>Each paragraph of the slides, then of the notes: runs as [b|i]text, line breaks as '|'.</summary>
        static IEnumerable<string> Paragraphs(string pptxPath)
        {
            using (var doc = PresentationDocument.Open(pptxPath, false))
            {
                // Slides are taken in SlideIdList order, each resolved through its relationship
                // id.
                var slides = doc.PresentationPart.Presentation.SlideIdList.Elements<P.SlideId>().Select(id => (SlidePart)doc.PresentationPart.GetPartById(id.RelationshipId)).ToList();
                // All slide paragraphs come first and all notes paragraphs last, so the note ends
                // the list. A break gives "|", a run gives "[b/i flags]text", and any other child,
                // such as endParaRPr, gives nothing, which is why the empty paragraph is "".
                // ToList runs before the document is disposed, because the query is lazy.
                return slides.SelectMany(s => s.Slide.Descendants<A.Paragraph>()).Concat(slides.SelectMany(s => s.NotesSlidePart?.NotesSlide.Descendants<A.Paragraph>() ?? Enumerable.Empty<A.Paragraph>()))
                    .Select(p => string.Concat(p.Elements().Select(e => e is A.Break ? "|" : e is A.Run r
                        ? $"[{(r.RunProperties?.Bold?.Value == true ? "b" : "")}{(r.RunProperties?.Italic?.Value == true ? "i" : "")}]{r.Text.Text}" : ""))).ToList();
            }
        }

        /// <summary>The untranslated title keeps its runs; the others take their first run's format.</summary>
        static readonly string[] Translated = { "[b]Annual [i]report", "[b]Les ventes ont augmenté. Les coûts ont baissé.", "", "[]Première ligne.|[]Seconde ligne.", "[]Texte de cellule.", "[]Note de l'orateur." };

        [Fact]
        public void CreateTranslationPutsTranslatedSegmentsInTheirParagraphsWithTheFirstRunsFormat()
        {
            var source = Deck("report.pptx");
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            // The review document is named after the source plus ".LT.docx".
            var userDoc = source + ".LT.docx";
            PowerPoint.CreateUserDoc(source, Language, Segment, sentences, blocks, true).Save(userDoc);
            var outDir = Directory.CreateTempSubdirectory().FullName;
            // Each sentence becomes a Query whose id and pid are its index. Where French has null,
            // AppliedText is left out, so the title keeps its source text.
            var ltxPath = Ltx(outDir, "report.pptx",
                new XElement("BookmarkedQueries", sentences.Select((s, i) => new XElement("Query", new XAttribute("id", i), new XAttribute("pid", i), new XElement("OriginalText", s.Text),
                    French[i] == null ? null : new XElement("AppliedText", new XAttribute("type", "text"), French[i])))),
                new XElement("UserDocument", Convert.ToBase64String(File.ReadAllBytes(userDoc))),
                new XElement("SourceDocument", Convert.ToBase64String(File.ReadAllBytes(source))),
                new XElement("ReinsertionBlocks", new XAttribute("includes-notes", "true"),
                    blocks.Select(b => new XElement("Block", new XAttribute("id", b.Id), new XAttribute("pids", string.Join(";", b.PIDs)), b.Data))));

            var translated = ReinsertionEngine.CreateTranslation(ltxPath);

            // The translation takes the LTX name with ".LT.pptx", in the LTX file's folder.
            Assert.Equal(Path.Combine(outDir, "report.LT.pptx"), translated);
            // A translated paragraph takes its first run's format: "Sales grew." was bold, so the
            // whole French paragraph is bold.
            Assert.Equal(Translated, Paragraphs(translated));
        }

        [Fact]
        public void CreateTranslationWithoutBlocksReadsTheTranslatedReviewDocumentBesideTheSource()
        {
            var outDir = Directory.CreateTempSubdirectory().FullName;
            var source = Path.Combine(outDir, "old.pptx");
            // The deck is copied into outDir so the review document can sit beside it as
            // "old.pptx.LT.docx".
            File.Copy(Deck("old.pptx"), source);
            var review = Path.Combine(outDir, "old.pptx.LT.docx");
            PowerPoint.CreateUserDoc(source, Language, Segment, new List<Sentence>(), new List<Block>(), true).Save(review);
            // IndexOf > 0 skips the title at index 0 and any text not found (-1), so only the
            // other six sentences are replaced with French.
            using (var doc = WordprocessingDocument.Open(review, true))
                foreach (var t in doc.MainDocumentPart.Document.Descendants<W.Text>().Where(t => Array.IndexOf(English, t.Text) > 0))
                    t.Text = French[Array.IndexOf(English, t.Text)];

            // The LTX holds no queries, blocks or embedded documents, so the French can come only
            // from the edited review document.
            var translated = ReinsertionEngine.CreateTranslation(Ltx(outDir, "old.pptx", new XElement("BookmarkedQueries")));

            Assert.Equal(Translated, Paragraphs(translated));
        }
    }
}
