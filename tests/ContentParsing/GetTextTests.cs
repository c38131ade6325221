/*
 * Runs the GetText program as a separate process on input files written into one shared temporary
 * folder, then reads what it printed or wrote back with CRLF turned into LF. The tests cover
 * encoding detection, guessed XML tags, XLIFF, PO, YAML and IDML input, printing to standard
 * output, the usage error, and removal of a stale output file when parsing fails. PdfTests and
 * PowerPointTests reuse Folder, Write, GetText and Run, so files from every class land in the same
 * folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace Dorvevex.Tests.ContentParsing
{
    /// <summary>
    /// GetText run as a process (it ends with Environment.Exit on failure), on files made here.
    /// </summary>
    public class GetTextTests
    {
        /// <summary>
        /// Created once for the type and never emptied, so each test writes under a file name no
        /// other test uses.
        /// </summary>
        internal static readonly string Folder = Directory.CreateTempSubdirectory().FullName;

        /// <summary>
        /// Encoding.UTF8.GetBytes emits no byte order mark, so the UTF-8 test makes GetText
        /// recognise UTF-8 without one.
        /// </summary>
        internal static string Write(string name, string text) => Write(name, Encoding.UTF8.GetBytes(text));

        internal static string Write(string name, byte[] data)
        {
            var path = Path.Combine(Folder, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>
        /// The output path is the input path plus ".out.txt". A nonzero exit fails the assertion
        /// with the process's standard error as the message, and line ends are normalised so
        /// expected strings can use plain "\n".
        /// </summary>
        internal static string GetText(string inPath)
        {
            var outPath = inPath + ".out.txt";
            var result = Run("/in=" + inPath, "/out=" + outPath);
            Assert.True(result.ExitCode == 0, result.Error);
            return File.ReadAllText(outPath).Replace("\r\n", "\n");
        }

        internal static (int ExitCode, string Out, string Error) Run(params string[] args) => ProgramRun.Run("GetText", args);

        [Fact]
        public void TextInUtf8()
        {
            // The input mixes CRLF and LF line ends; each line comes out ending in one newline,
            // and the accented character must survive the UTF-8 read.
            Assert.Equal("Première ligne.\nSecond line.\n", GetText(Write("utf8.txt", "Première ligne.\r\nSecond line.\n")));
        }

        [Fact]
        public void TextInWindows1252()
        {
            // "Café crème – 5 €" in Windows-1252: é E9, è E8, en dash 96, euro 80.
            var data = new byte[] { 0x43, 0x61, 0x66, 0xE9, 0x20, 0x63, 0x72, 0xE8, 0x6D, 0x65, 0x20, 0x96, 0x20, 0x35, 0x20, 0x80 };
            // The input has no final newline, but the output still ends its single line with one.
            Assert.Equal("Café crème – 5 €\n", GetText(Write("ansi.txt", data)));
        }

        [Fact]
        public void XmlWithGuessedTags()
        {
            var xml = "<doc><title>The title</title><body><p>Some <b>bold</b> text.</p><p>Next.</p><empty/></body></doc>";
            // The title and paragraphs become lines, the bold run stays inside its sentence, and
            // the empty element adds no line.
            Assert.Equal("The title\nSome bold text.\nNext.\n", GetText(Write("a.xml", xml)));
        }

        [Fact]
        public void XliffGivesTargetElseSource()
        {
            var xlf = "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"><file source-language=\"en\" target-language=\"fr\" datatype=\"plaintext\" original=\"a\"><body>"
                + "<trans-unit id=\"1\"><source>Hello <g id=\"1\">world</g>.</source><target>Bonjour le monde.</target></trans-unit>"
                + "<trans-unit id=\"2\"><source>Not translated.</source></trans-unit></body></file></xliff>";
            // Unit 1 gives its target, not its source, which holds an inline g tag. Unit 2 has no
            // target, so its source is used.
            Assert.Equal("Bonjour le monde.\nNot translated.\n", GetText(Write("a.xlf", xlf)));
        }

        [Fact]
        public void PoGivesTranslationElseSourceAndSkipsHeader()
        {
            var po = "# comment\nmsgid \"\"\nmsgstr \"\"\n\"Content-Type: text/plain; charset=UTF-8\\n\"\n\"Plural-Forms: nplurals=2; plural=(n > 1);\\n\"\n\n"
                + "#: a.c:1\nmsgid \"Open <b>file</b>\"\nmsgstr \"Ouvrir le <b>fichier</b>\"\n\nmsgid \"Close\"\nmsgstr \"\"\n\n"
                + "msgid \"One file\"\nmsgid_plural \"%d files\"\nmsgstr[0] \"Un fichier\"\nmsgstr[1] \"\"\n";
            // The header entry, with an empty msgid, gives no line, and the tags in the
            // translation are removed. "Close" has an empty msgstr, so its msgid is used. The
            // plural entry gives msgstr[0], then msgid_plural in place of the empty msgstr[1].
            Assert.Equal("Ouvrir le fichier\nClose\nUn fichier\n%d files\n", GetText(Write("a.po", po)));
        }

        [Fact]
        public void YamlGivesScalarValuesInOrder()
        {
            var yaml = "title: Welcome <b>home</b>\nmenu:\n  - Open\n  - label: Save as\n    empty: \"\"\n---\nnext: Second document\n";
            // Only scalar values come out, never keys: the sequence item, the value inside the
            // nested mapping, and the value after "---" from the second document. The empty quoted
            // value gives no line.
            Assert.Equal("Welcome home\nOpen\nSave as\nSecond document\n", GetText(Write("a.yaml", yaml)));
        }

        [Fact]
        public void IdmlGivesParagraphsOfStories()
        {
            var story = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><idPkg:Story xmlns:idPkg=\"http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging\"><Story Self=\"u1\">"
                + "<ParagraphStyleRange><CharacterStyleRange><Content>First </Content></CharacterStyleRange><CharacterStyleRange FontStyle=\"Bold\"><Content>paragraph.</Content><Br/></CharacterStyleRange></ParagraphStyleRange>"
                + "<ParagraphStyleRange><CharacterStyleRange><Content>Line one\u2028line two.</Content></CharacterStyleRange></ParagraphStyleRange></Story></idPkg:Story>";
            // The package holds only a mimetype entry and one story, so these two entries are
            // enough for GetText to read it.
            var path = Path.Combine(Folder, "a.idml");
            using (var package = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(package.CreateEntry("mimetype").Open()))
                    writer.Write("application/vnd.adobe.indesign-idml-package");
                using (var writer = new StreamWriter(package.CreateEntry("Stories/Story_u1.xml").Open()))
                    writer.Write(story);
            }
            // The two Content runs of the first paragraph range join into one line, "First " +
            // "paragraph.", and the second range gives the next line.
            Assert.Equal("First paragraph.\nLine one" + Environment.NewLine + "line two.\n", GetText(path));
        }

        [Fact]
        public void XmlUnderPreservedSpaceIsRead()
        {
            // Whitespace under xml:space="preserve" is a node that the guesser does not record.
            var xml = "<root>\n  <data name=\"a\" xml:space=\"preserve\">\n    <value>Save the file</value>\n  </data>\n</root>";
            Assert.Equal("Save the file\n", GetText(Write("preserve.xml", xml)));
        }

        [Fact]
        public void PrintsToStandardOutputWithoutOut()
        {
            // With no /out argument, the text goes to standard output instead of a file.
            var result = Run("/in=" + Write("stdout.txt", "Hello.\n"));
            Assert.Equal((0, "Hello.\n"), (result.ExitCode, result.Out.Replace("\r\n", "\n")));
        }

        [Fact]
        public void MissingInPrintsUsageAndExitsWithMinusOne()
        {
            // Only /out is given, so the required /in argument is missing.
            var result = Run("/out=" + Path.Combine(Folder, "none.txt"));
            // -1 is seen as 255 where exit codes are one byte.
            Assert.Contains(result.ExitCode, new[] { -1, 255 });
            Assert.Contains("usage: GetText /in=[path] /out=[path]", result.Error);
        }

        [Fact]
        public void UnreadableInputDeletesOutput()
        {
            // A stale file holding "old" sits at the output path, so the test can see that a
            // failed run removes it.
            var outPath = Write("stale.out", "old");
            // "not xml <" cannot be parsed as XML, which makes the run fail.
            var result = Run("/in=" + Write("bad.xml", "not xml <"), "/out=" + outPath);
            Assert.Contains(result.ExitCode, new[] { -1, 255 });
            // The exception's type name reaches standard error.
            Assert.Contains("XmlException", result.Error);
            Assert.False(File.Exists(outPath));
        }
    }
}
