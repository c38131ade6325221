/*
 * Builds small .docx and .rtf files in the shared test folder and checks the text that the content
 * parsers draw from them. Docx writes each package with the Open XML SDK, wiring header and footer
 * parts into the section properties. Most tests pass its path to GetTextTests.GetText,
 * Files.ExtractToMergedContentDoc or WordDocParser, the last two read through Aspose.Words. The
 * expected strings fix the output order (header, footer, body, footnotes), how fields, hidden text
 * and empty paragraphs come out, and the marks written for fields and comments.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dorvevex.ContentParsing.Documents;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace Dorvevex.Tests.ContentParsing
{
    /// <summary>
    /// Word documents, review documents and reinsertion, on .docx files made here.
    /// </summary>
    public class WordTests
    {
        /// <summary>
        /// Binds the w and r prefixes that every XML string below uses; each part's root element
        /// carries them so the prefixed names in its outer XML resolve.
        /// </summary>
        const string Ns = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"";

        /// <summary>
        /// One paragraph with one run; xml:space="preserve" keeps leading and trailing spaces in
        /// the text. The text goes in as raw XML, so it must not hold markup characters.
        /// </summary>
        internal static string P(string text) => $"<w:p><w:r><w:t xml:space=\"preserve\">{text}</w:t></w:r></w:p>";

        /// <summary>A .docx whose body holds the given WordprocessingML; a header, a footer and footnotes (w:footnote elements) when given.</summary>
        internal static string Docx(string name, string body, string header = null, string footer = null, string footnotes = null)
        {
            var path = Path.Combine(GetTextTests.Folder, name);
            // Disposing the package at the end of the using block writes it out, so the returned
            // path names a finished file.
            using (var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                // Header and footer references collected for the section properties; they have to
                // be ready before the document XML is built below.
                string refs = "";
                if (header != null)
                {
                    var part = main.AddNewPart<HeaderPart>();
                    part.Header = new W.Header($"<w:hdr {Ns}>{header}</w:hdr>");
                    // The part's relationship id only exists once AddNewPart has run, so the
                    // reference is built here; type default makes it the section's default header.
                    refs += $"<w:headerReference w:type=\"default\" r:id=\"{main.GetIdOfPart(part)}\"/>";
                }
                if (footer != null)
                {
                    var part = main.AddNewPart<FooterPart>();
                    part.Footer = new W.Footer($"<w:ftr {Ns}>{footer}</w:ftr>");
                    refs += $"<w:footerReference w:type=\"default\" r:id=\"{main.GetIdOfPart(part)}\"/>";
                }
                if (footnotes != null)
                    main.AddNewPart<FootnotesPart>().Footnotes = new W.Footnotes($"<w:footnotes {Ns}>{footnotes}</w:footnotes>");
                // The section properties go after the body content, as the body's last child.
                main.Document = new W.Document($"<w:document {Ns}><w:body>{body}<w:sectPr>{refs}</w:sectPr></w:body></w:document>");
            }
            return path;
        }

        [Fact]
        public void GetTextOnDocx()
        {
            // A paragraph holding one complex field, with its begin, code, separate, result and
            // end marks in runs of their own, between "See " and " here.".
            string field(string code, string result) => "<w:p><w:r><w:t xml:space=\"preserve\">See </w:t></w:r><w:r><w:fldChar w:fldCharType=\"begin\"/></w:r>"
                + $"<w:r><w:instrText xml:space=\"preserve\"> {code} </w:instrText></w:r><w:r><w:fldChar w:fldCharType=\"separate\"/></w:r>"
                + $"<w:r><w:t>{result}</w:t></w:r><w:r><w:fldChar w:fldCharType=\"end\"/></w:r><w:r><w:t xml:space=\"preserve\"> here.</w:t></w:r></w:p>";
            var path = Docx("fields.docx",
                "<w:p><w:r><w:t>Body with a note</w:t></w:r><w:r><w:footnoteReference w:id=\"1\"/></w:r><w:r><w:t>.</w:t></w:r></w:p>"
                + "<w:tbl><w:tr><w:tc><w:p><w:r><w:t>Cell one</w:t></w:r></w:p></w:tc><w:tc><w:p><w:r><w:t>Cell two</w:t></w:r></w:p></w:tc></w:tr></w:tbl>"
                + field("PAGE", "3") + "<w:p/>" + field("FORMDROPDOWN", "Choice")
                + "<w:p><w:r><w:t>Hidden</w:t></w:r><w:r><w:rPr><w:vanish/></w:rPr><w:t> secret</w:t></w:r></w:p>",
                P("Page header"), P("Page footer"), "<w:footnote w:id=\"1\">" + P("The note text.") + "</w:footnote>");
            // The footnote reference adds nothing to its body line, and each table cell is a line
            // of its own. The PAGE field keeps its result 3, while the FORMDROPDOWN result gives
            // way to a line break. The empty paragraph adds no line, and the vanished " secret"
            // run is left out.
            Assert.Equal("Page header\nPage footer\nBody with a note.\nCell one\nCell two\nSee 3 here.\nSee \n here.\nHidden\nThe note text.\n",
                GetTextTests.GetText(path));
        }

        [Fact]
        public void GetTextOnRtf()
        {
            // \par\par leaves an empty paragraph that the expected text has no line for; the {\b
            // bold} group's text joins its line, and the \'e9 escape must come out as the é in the
            // expected string.
            var rtf = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0 First {\b bold} paragraph.\par\par Caf\'e9 second.\par}";
            Assert.Equal("First bold paragraph.\nCafé second.\n", GetTextTests.GetText(GetTextTests.Write("a.rtf", rtf)));
        }

        [Fact]
        public void BinaryDocIsRefusedByName()
        {
            // GetTextTests.Run executes the program on eight bytes saved under the .doc extension.
            var result = GetTextTests.Run("/in=" + GetTextTests.Write("old.doc", new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }));
            // -1 and 255 are the same exit code, read as a signed value or as one unsigned byte.
            Assert.Contains(result.ExitCode, new[] { -1, 255 });
            Assert.Contains("NotSupportedException: Binary Word 97-2003 documents (.doc, .dot)", result.Error);
        }

        [Fact]
        public void MergedContentDocument()
        {
            var files = new[] { GetTextTests.Write("m.txt", "Text file.\n"), Docx("m.docx", P("Word file.")), GetTextTests.Write("m.zzz", "?") };
            string docPath = Path.Combine(GetTextTests.Folder, "merged.docx"), txtPath = Path.Combine(GetTextTests.Folder, "merged.txt");

            // All three files go into one .docx and one .txt; a file that fails goes into errors,
            // keyed by its path, and the merge carries on.
            Files.ExtractToMergedContentDoc(files, docPath, txtPath, out Dictionary<string, System.Exception> errors, false, null, null);

            // The .zzz file has no extractor, so its content is replaced by this error line naming
            // its path.
            var error = "###ERROR: No text extraction for '.zzz' files: " + files[2];
            // In the text output each file's content is followed by an empty line, with no path
            // heading.
            Assert.Equal($"Text file.\n\nWord file.\n\n{error}\n", File.ReadAllText(txtPath));
            Assert.Equal(new[] { files[2] }, errors.Keys);
            var doc = new Aspose.Words.Document(docPath);
            // Aspose's GetText ends each paragraph with \r; in the .docx each file's path comes
            // first as a paragraph of its own.
            Assert.Equal($"{files[0]}\rText file.\r\r{files[1]}\rWord file.\r\r{files[2]}\r{error}\r\r", doc.GetText());
            // Each file's name is a hidden bold heading.
            Assert.Equal(files, doc.GetChildNodes(Aspose.Words.NodeType.Run, true).Cast<Aspose.Words.Run>().Where(r => r.Font.Hidden && r.Font.Bold).Select(r => r.Text));
        }

        /// <summary>The lines of a Word file with a table of contents split over paragraphs (its end opens the paragraph after the
        /// last entry) and a PAGE field, through the user-document options, field data left out and given.</summary>
        [Fact]
        public void FieldMarksStayBalancedAroundASplitTableOfContents()
        {
            const string begin = "<w:r><w:fldChar w:fldCharType=\"begin\"/></w:r>", separate = "<w:r><w:fldChar w:fldCharType=\"separate\"/></w:r>",
                end = "<w:r><w:fldChar w:fldCharType=\"end\"/></w:r>";
            // The code is padded with a space on each side, which is why the field-data output
            // reads "See  PAGE " with two spaces.
            string code(string c) => $"<w:r><w:instrText xml:space=\"preserve\"> {c} </w:instrText></w:r>";
            // The TOC field opens inside the second paragraph. Its result runs over the Intro 1
            // and Body 2 paragraphs, and its end mark opens the After. paragraph. The PAGE field
            // sits whole in the last paragraph.
            var path = Docx("toc.docx", P("Contents") + "<w:p>" + begin + code("TOC \\o \"1-3\"") + separate + "</w:p>" + P("Intro 1") + P("Body 2")
                + "<w:p>" + end + "<w:r><w:t>After.</w:t></w:r></w:p>"
                + "<w:p><w:r><w:t xml:space=\"preserve\">See </w:t></w:r>" + begin + code("PAGE") + separate + "<w:r><w:t>3</w:t></w:r>" + end + "<w:r><w:t xml:space=\"preserve\"> here.</w:t></w:r></w:p>");
            // Parses a fresh Aspose document on each call with the user-document options,
            // fieldData turning field codes on or off, and collects each emitted line.
            List<string> Lines(bool fieldData)
            {
                var lines = new List<string>();
                Dorvevex.ContentParsing.WordDocParser.ParseText(new Aspose.Words.Document(path), Dorvevex.ContentParsing.WordDocParser.WordDocParsing.LtUserDoc(false, fieldData), lines.Add);
                return lines;
            }

            // Without field data the TOC's begin and end marks stand as lines of their own around
            // Intro 1 and Body 2, and the PAGE field gives only its result, inline.
            Assert.Equal(new[] { "Contents", "{¤", "Intro 1", "Body 2", "¤}", "After.", "See 3 here." }, Lines(false));
            // With field data, only the table of contents is marked, and its code comes once, before the separator's line break.
            Assert.Equal(new[] { "Contents", "{¤ TOC \\o \"1-3\" ", "", "Intro 1", "Body 2", "¤}", "After.", "See  PAGE ", "3 here." }, Lines(true));
        }

        /// <summary>A footnote reference alone in its paragraph: the next paragraph's sentence gets no footnote placeholder.</summary>
        [Fact]
        public void AParagraphWithoutTextKeepsItsMarkersToItself()
        {
            // The first paragraph holds nothing but a footnote reference.
            var path = Docx("note-alone.docx", "<w:p><w:r><w:footnoteReference w:id=\"1\"/></w:r></w:p>" + P("Plain text here."),
                footnotes: "<w:footnote w:id=\"1\">" + P("The note.") + "</w:footnote>");
            var sentences = new List<Dorvevex.LogiTrans2.Sentences.Sentence>();

            // The splitter lambda returns each text whole, so every sentence is one paragraph's
            // text.
            Dorvevex.ContentParsing.WordDocParser.CreateUserDoc(path, Dorvevex.Globalization.Languages.Ref["en"], (text, lang) => new[] { text }, sentences, new List<Dorvevex.LogiTrans2.Block>());

            // The reference-only paragraph yields no sentence, and the footnote's text comes after
            // the body.
            Assert.Equal(new[] { "Plain text here.", "The note." }, sentences.Select(s => s.Text));
            // No span from the footnote reference carries over to the next paragraph's sentence.
            Assert.Empty(sentences[0].Spans);
        }

        /// <summary>Comment boundaries are marked, numbered from 0, when the comments themselves are not output.</summary>
        [Fact]
        public void CommentBoundariesAreMarkedWithoutTheComments()
        {
            // Range start, range end and reference all carry id 0, tying them to the w:comment
            // added below.
            var path = Docx("comment.docx", "<w:p><w:commentRangeStart w:id=\"0\"/><w:r><w:t>Hello world.</w:t></w:r><w:commentRangeEnd w:id=\"0\"/><w:r><w:commentReference w:id=\"0\"/></w:r></w:p>");
            // Docx takes no comments argument, so the package is reopened for editing; disposing
            // it saves the new part before Aspose reads the file.
            using (var doc = WordprocessingDocument.Open(path, true))
                doc.MainDocumentPart.AddNewPart<WordprocessingCommentsPart>().Comments = new W.Comments($"<w:comments {Ns}><w:comment w:id=\"0\" w:author=\"A\">{P("A remark.")}</w:comment></w:comments>");
            var options = Dorvevex.ContentParsing.WordDocParser.WordDocParsing.LtText(true);
            options.OutputComments = false;
            var lines = new List<string>();

            Dorvevex.ContentParsing.WordDocParser.ParseText(new Aspose.Words.Document(path), options, lines.Add);

            // Only the boundary marks, numbered 0, surround the text; "A remark." itself is not
            // output.
            Assert.Equal(new[] { "{ℭ0}Hello world.{℈0}" }, lines);
        }
    }
}
