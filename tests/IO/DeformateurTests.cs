/*
 * Feeds files of many formats, built on the fly, to Deformateur and checks the plain text it
 * extracts. Extract is the core helper: it runs ExtractText to a file and ExtractToStream on the
 * same input, asserts that the two agree, and returns the text with '\n' line ends so the expected
 * strings stay independent of the platform. WriteDocx builds a minimal .docx with the Open XML SDK
 * and is also used by ContentParserTests. The terminology test is different: it checks the CRLF
 * file output directly.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Dorvevex.Globalization;
using Dorvevex.IO.Bitext;
using Dorvevex.IO.Deformatage;
using Xunit;
using static Dorvevex.Tests.ContentParsing.GetTextTests;

namespace Dorvevex.Tests.IO
{
    /// <summary>
    /// Deformateur.ExtractText and ExtractToStream on files made here; .docx and .html go through
    /// the content.exe stand-in.
    /// </summary>
    public class DeformateurTests
    {
        /// <summary>
        /// The text ExtractText writes, checked to be the text ExtractToStream gives, with "\n" line ends.
        /// </summary>
        internal static string Extract(string path) => Extract(path, out _);

        internal static string Extract(string path, out Dictionary<string, string> properties)
        {
            // Output goes next to the input with a fixed suffix, so each run overwrites the
            // earlier result.
            var outPath = path + ".out.txt";
            Deformateur.ExtractText(path, outPath);
            string fileText = File.ReadAllText(outPath).Replace("\r\n", "\n");
            // The stream text is normalized the same way, so only content is compared and line
            // ends are not.
            using (var reader = new StreamReader(Deformateur.ExtractToStream(path, out properties, true, false, false, false, false)))
                Assert.Equal(fileText, reader.ReadToEnd().Replace("\r\n", "\n"));
            return fileText;
        }

        internal static string WriteDocx(string name, string title, params string[] paragraphs)
        {
            var path = Path.Combine(Folder, name);
            using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                var body = new W.Body();
                foreach (var text in paragraphs)
                    body.Append(new W.Paragraph(new W.Run(new W.Text(text))));
                // The package is saved when the using block disposes it. The title is stored in
                // the core properties, which come back as 'Title' from extraction.
                doc.AddMainDocumentPart().Document = new W.Document(body);
                doc.PackageProperties.Title = title;
            }
            return path;
        }

        [Fact]
        public void Txt() => Assert.Equal("Café.\nNext line.\n", Extract(Write("a.txt", "Café.\r\nNext line.")));

        [Fact]
        public void Xml()
        {
            var xml = "<doc><title>The title</title><body><p>Some <b>bold</b>\ntext.</p></body></doc>";
            // Each block element becomes its own line, the inline bold text stays in its sentence,
            // and the newline inside <p> becomes a space. The trailing blank lines are part of the
            // expected output.
            Assert.Equal("The title\nSome bold text.\n\n\n", Extract(Write("b.xml", xml)));
        }

        [Fact]
        public void XmlBitext()
        {
            var path = Path.Combine(Folder, "c_bt.xml");
            var writer = XmlBitextWriter.Create(path, Languages.Ref["eng"], Languages.Ref["fra"], new Dictionary<string, string>());
            writer.WriteSegment(new Segment(1, "Hello.", "Bonjour.", Languages.Ref["eng"], Languages.Ref["fra"]));
            writer.Close();
            // An XML bitext gives one line per side, each starting with its TxName in brackets,
            // and the target line ends with ' [~]'.
            Assert.Equal("[ENG] Hello.\n[FRA] Bonjour. [~]\n", Extract(path));
        }

        [Fact]
        public void Xliff()
        {
            var xlf = "<xliff version=\"1.2\"><file source-language=\"en\" target-language=\"fr\" datatype=\"plaintext\" original=\"a\"><body>"
                + "<trans-unit id=\"1\"><source>Hello.</source><target>Bonjour.</target></trans-unit></body></file></xliff>";
            // Only the target text of the trans-unit is expected, not the source.
            Assert.Equal("Bonjour.\n", Extract(Write("d.xlf", xlf)));
        }

        [Fact]
        public void Sgml() => Assert.Equal("Title\nA B.\n", Extract(Write("e.sgm", "<doc><h1>Title</h1><p>A B.</p></doc>")));

        [Fact]
        public void SgmlKeepsASentenceWholeAcrossInlineTagsAndLineEnds()
        {
            var sgml = "<doc>\r\n<p>The <b>big</b>\r\nhouse &amp; its <i>old</i> garden.</p>\r\n<p>Next.</p>\r\n</doc>\r\n";
            // Neither the inline tags nor the CRLF inside the first paragraph may split it. The
            // '&amp;' drops out and leaves two spaces, and the whitespace between elements adds no
            // lines.
            Assert.Equal("The big house  its old garden.\nNext.\n", Extract(Write("e2.sgm", sgml)));
        }

        [Fact]
        public void Ttx()
        {
            var ttx = "<TRADOStag Version=\"2.0\"><FrontMatter><UserSettings SourceLanguage=\"EN-US\" TargetLanguage=\"FR-FR\"/></FrontMatter><Body><Raw>"
                + "<ut Type=\"start\">&lt;p&gt;</ut><Tu><Tuv Lang=\"EN-US\">Hello.</Tuv><Tuv Lang=\"FR-FR\">Bonjour.</Tuv></Tu><ut Type=\"end\">&lt;/p&gt;</ut>"
                + "Copyright<ut/>&amp;copy;<ut/>2024 &amp;trade;</Raw></Body></TRADOStag>";
            // The copyright sign joins the text after it.
            Assert.Equal("Hello.\nBonjour.\nCopyright\n\u00a92024 &trade;\n", Extract(Write("f.ttx", ttx)));
        }

        [Fact]
        public void Idml()
        {
            var path = Path.Combine(Folder, "g.idml");
            // An .idml file is a zip archive; a single story entry is enough here, and its Br
            // element is expected to end the line between the two Content values.
            using (var package = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(package.CreateEntry("Stories/Story_u1.xml").Open()))
                writer.Write("<Story><ParagraphStyleRange><CharacterStyleRange><Content>First.</Content><Br/><Content>Second.</Content></CharacterStyleRange></ParagraphStyleRange></Story>");
            Assert.Equal("First.\nSecond.\n", Extract(path));
        }

        [Fact]
        public void Inx()
        {
            // The 'c_' prefix of each pcnt is removed, U+2029 and U+2028 each end a line, and each
            // story's text follows on later lines.
            var inx = "<?xml version=\"1.0\"?><?aid style=\"33\" type=\"document\"?><Document><Stry Self=\"rc_u1\"><psr><csr><pcnt>c_First paragraph.\u2029Line one\u2028</pcnt></csr>"
                + "<csr><pcnt>c_line two.\u2029</pcnt></csr></psr></Stry><Stry Self=\"rc_u2\"><psr><csr><pcnt>c_Other story</pcnt></csr></psr></Stry></Document>";
            Assert.Equal("First paragraph.\nLine one\nline two.\nOther story\n", Extract(Write("h.inx", inx)));
        }

        [Fact]
        public void DocxThroughContentAccess()
        {
            // The out-parameter of ExtractToStream carries the title that WriteDocx set.
            Assert.Equal("First paragraph.\nSecond paragraph.\n", Extract(WriteDocx("i.docx", "The report", "First paragraph.", "Second paragraph."), out var properties));
            Assert.Equal("The report", properties["Title"]);
        }

        [Fact]
        public void ClassicTerminologyOfWordDocuments()
        {
            string cat = WriteDocx("t1.docx", "", "[FR] chat [~]"), dog = WriteDocx("t2.docx", "", "[FR] chien [~]");
            // The output file starts with stale content, to show that both calls below replace the
            // file instead of appending to it.
            var outPath = Write("termino.txt", "stale");
            // The paragraphs of both documents are written in input order, each one ended by CRLF.
            Deformateur.DeformatClassicWordTermino(new[] { cat, dog }, outPath);
            Assert.Equal("[FR] chat [~]\r\n[FR] chien [~]\r\n", File.ReadAllText(outPath));
            // Extracting a single file to the same path leaves only that file's line.
            Deformateur.ExtractClassicTerminoContent(cat, outPath);
            Assert.Equal("[FR] chat [~]\r\n", File.ReadAllText(outPath));
        }

        [Fact]
        public void HtmlThroughContentAccess()
        {
            var html = "<html><head><title>The page</title></head><body><p>One <b>bold</b> word.</p><p>Caf\u00e9 &amp; more.</p></body></html>";
            // The HTML title becomes its own line, the bold text stays inline, and '&amp;' decodes
            // to '&'.
            Assert.Equal("The page\nOne bold word.\nCafé & more.\n", Extract(Write("j.html", html)));
        }
    }
}
