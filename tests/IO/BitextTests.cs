/*
 * Round-trips English–French bitext files. Helpers write a file with one of the bitext writers,
 * BitextDocLoader.LoadNew reads it back with the format chosen by extension, and AssertSegments
 * compares the language pair and every segment's text in order. Legacy HTML files also carry
 * inline format codes, which must survive loading, and saving one in other formats must keep every
 * segment's text. The appender tests add a segment to an existing XML bitext at its end or its
 * start. All files go in the shared Folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dorvevex.ContentParsing;
using Dorvevex.Globalization;
using Dorvevex.IO.Bitext;
using Xunit;
using static Dorvevex.Tests.ContentParsing.GetTextTests;

namespace Dorvevex.Tests.IO
{
    public class BitextTests
    {
        static readonly Language Eng = Languages.Ref["eng"], Fra = Languages.Ref["fra"];

        /// <summary>
        /// Every plain segment in these tests uses the fixed ENG to FRA pair.
        /// </summary>
        static Segment Seg(int id, string src, string tgt) => new Segment(id, src, tgt, Eng, Fra);

        static string WriteXml(string name, params Segment[] segments)
        {
            var path = Path.Combine(Folder, name);
            var writer = XmlBitextWriter.Create(path, Eng, Fra, new Dictionary<string, string>());
            foreach (var seg in segments)
                writer.WriteSegment(seg);
            // The writer is closed before the path is returned, because callers load the file
            // right away.
            writer.Close();
            return path;
        }

        static void AssertSegments(BitextDoc doc, params string[] pairs)
        {
            // Comparing TxName tuples checks both languages in one assertion and shows both of
            // them on failure.
            Assert.Equal((Eng.TxName, Fra.TxName), (doc.SrcLang.TxName, doc.TgtLang.TxName));
            // Joining source and target with '|' turns each segment into one string, so pairing
            // and order are checked together.
            Assert.Equal(pairs, doc.Segments.Select(s => s.SrcText + "|" + s.TgtText));
        }

        [Fact]
        public void LoadNewXml() => AssertSegments(BitextDocLoader.LoadNew(WriteXml("loaded.xml", Seg(1, "Hello.", "Bonjour."))), "Hello.|Bonjour.");

        [Fact]
        public void LoadNewTmx()
        {
            var path = Path.Combine(Folder, "a.tmx");
            var writer = TmxBitextWriter.Create(path, Eng, Fra, new Dictionary<string, string>(), new List<string>(), new DocumentPropertyCollection());
            writer.WriteSegment(Seg(1, "Hello.", "Bonjour."));
            writer.Close();
            AssertSegments(BitextDocLoader.LoadNew(path), "Hello.|Bonjour.");
        }

        static string WriteLegacy(string name)
        {
            var path = Path.Combine(Folder, name);
            var writer = LegacyBitextWriter.Create(path, Eng, Fra, false);
            // Format codes sit at character offsets in the plain text. Offset 6 is just before
            // 'world' and 11 just after it, so 'world' is bold while the text itself holds no
            // tags.
            writer.WriteSegment(new Segment(1, 0, new FormattedText("Hello world & co.", new[] { new FormatCode(6, "<b>"), new FormatCode(11, "</b>") }),
                new FormattedText("Bonjour.", new FormatCode[0]), Eng, Fra, new SegmentAttributeCollection(), TaggedTextParsingTool.Html));
            writer.WriteSegment(Seg(2, "Second.", "Deuxième."));
            writer.Close();
            return path;
        }

        [Fact]
        public void LoadNewLegacyHtmlKeepsFormatting()
        {
            var doc = BitextDocLoader.LoadNew(WriteLegacy("a.htm"));
            AssertSegments(doc, "Hello world & co.|Bonjour.", "Second.|Deuxième.");
            // Each insert is shown as its position followed by its tag data, so both offsets and
            // tags must come back unchanged.
            Assert.Equal(new[] { "6<b>", "11</b>" }, doc.Segments[0].SrcCodeInserts.Select(c => c.Position + c.Data));
        }

        /// <summary>
        /// Each format is saved to a file whose extension LoadNew accepts and is then reloaded;
        /// only languages and segment text are compared.
        /// </summary>
        [Theory]
        [InlineData(OutputFormat.TBX, ".xml")]
        [InlineData(OutputFormat.TBX_BILINGUAL, ".tmx")]
        [InlineData(OutputFormat.HTM_BILINGUAL, ".htm")]
        public void LegacyHtmlSavedAsOtherFormats(OutputFormat format, string extension)
        {
            var path = Path.Combine(Folder, "saved-as" + extension);
            BitextDocLoader.LoadNew(WriteLegacy("b.htm")).SaveAs(path, format);
            AssertSegments(BitextDocLoader.LoadNew(path), "Hello world & co.|Bonjour.", "Second.|Deuxième.");
        }

        [Fact]
        public void LegacyHtmlSavedAsTab()
        {
            var path = Path.Combine(Folder, "saved-as.txt");
            BitextDocLoader.LoadNew(WriteLegacy("c.htm")).SaveAs(path, OutputFormat.TABBED);
            // ReadAllLines equality means the file holds exactly one source-tab-target line per
            // segment and no other lines.
            Assert.Equal(new[] { "Hello world & co.\tBonjour.", "Second.\tDeuxième." }, File.ReadAllLines(path));
        }

        /// <summary>
        /// Write makes a .txt file, which LoadNew must refuse by its extension; only the message is
        /// pinned, not the exception type.
        /// </summary>
        [Fact]
        public void LoadNewRefusesOtherExtensions()
            => Assert.Contains("does not have a valid bitext file extension", Assert.ThrowsAny<System.Exception>(() => BitextDocLoader.LoadNew(Write("not-a-bitext.txt", "x"))).Message);

        /// <summary>
        /// With prepend false the new segment follows the existing one, and with true it comes
        /// first; the two rows encode this in the expected order.
        /// </summary>
        [Theory]
        [InlineData(false, "Old.|Vieux.", "New one.|Nouveau.")]
        [InlineData(true, "New one.|Nouveau.", "Old.|Vieux.")]
        public void AppenderAddsSegmentsToAnExistingBitext(bool prepend, string first, string second)
        {
            var path = WriteXml(prepend ? "pre.xml" : "app.xml", Seg(1, "Old.", "Vieux."));
            var appender = new BitextAppender(path, Eng, Fra, prepend);
            appender.WriteSegment(new SegmentBase(7, "New one.", "Nouveau."));
            appender.Close();

            var doc = BitextDocLoader.LoadNew(path);
            AssertSegments(doc, first, second);
        }
    }
}
