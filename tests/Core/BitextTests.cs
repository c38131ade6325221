/*
 * Reads bitext files in XML, TMX and the older bracket form, and checks texts, languages, scores,
 * attributes and the positions of formatting codes. Converts between formats and reads the results
 * back. Merges, flips and the legacy text export are also covered. WriteXmlBitext writes each file
 * into a fresh temporary directory, so files from different calls never clash.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dorvevex.ContentParsing;
using Dorvevex.Globalization;
using Dorvevex.IO.Bitext;
using Dorvevex.LogiTrans2.Sentences;
using Xunit;

namespace Dorvevex.Tests.Core
{
    public class BitextTests
    {
        /// <summary>
        /// The first segment has a score, an extra "match" attribute, bold in the source, italic in
        /// the target and an escaped ampersand. The second has none of these.
        /// </summary>
        private static string WriteXmlBitext(string tgtLang = "fr-CA")
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "a.xml");
            File.WriteAllText(path, "<bitext version=\"1.3\"><bitext-meta><meta><segmrules>.?!</segmrules><langsrc>en</langsrc><langtgt>" + tgtLang
                + "</langtgt><datebtx>1/2/2020 3:04:05 PM</datebtx></meta></bitext-meta><segments>"
                + "<seg id=\"0\" score=\"90\" match=\"x\"><src>A <b>bold</b> cat &amp; dog</src><tgt>Un chat <i>gras</i></tgt></seg>"
                + "<seg id=\"1\"><src>Two</src><tgt>Deux</tgt></seg></segments></bitext>");
            return path;
        }

        private static XmlBitextDoc LoadXml(string path)
        {
            var doc = new XmlBitextDoc();
            doc.Load(path);
            return doc;
        }

        [Fact]
        public void ReadsXmlBitext()
        {
            var doc = LoadXml(WriteXmlBitext());

            Assert.Equal("ENG", doc.SrcLang.TxName);
            Assert.Equal("fr-CA", doc.TgtLang.CultureName);
            var seg = doc.Segments[0];
            // Tags are taken out of the text and &amp; is decoded.
            Assert.Equal("A bold cat & dog", seg.SrcText);
            Assert.Equal("Un chat gras", seg.TgtText);
            // Each code pairs a text offset with its raw tag: "A " puts <b> at 2, and "bold" ends
            // at 6, where </b> goes.
            Assert.Equal(new[] { "2<b>", "6</b>" }, seg.SrcCodeInserts.Select(c => c.Position + c.Data));
            Assert.Equal(SpanStyle.Italic, seg.TgtSpans.Single().Style);
            Assert.Equal(90, seg.Score);
            Assert.Equal("Deux", doc.Segments[1].TgtText);
        }

        [Fact]
        public void ReadsXmlBitext13WithoutAnInnerMeta()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "a.xml");
            File.WriteAllText(path, "<bitext version=\"1.3\"><bitext-meta><langsrc>en</langsrc><langtgt>fr</langtgt></bitext-meta><segments>"
                + "<seg id=\"0\"><src>One</src><tgt>Un</tgt></seg></segments></bitext>");
            // Loading runs on a task with a five-second limit, so a reader that never returns
            // fails the test instead of stalling the run.
            var load = Task.Run(() => LoadXml(path));
            Assert.True(load.Wait(5000));
            Assert.Equal("Un", load.Result.Segments[0].TgtText);
        }

        [Fact]
        public void XmlBitextSaveKeepsSegmentAttributesAndWritesXmlLang()
        {
            var path = WriteXmlBitext();
            // Save with no path writes back over the file it was loaded from.
            LoadXml(path).Save();

            var text = File.ReadAllText(path);
            Assert.Contains(" xml:lang=\"en\"", text);
            // Rules out a namespace prefix made up by the writer for the xml:lang attribute.
            Assert.DoesNotContain("p1:", text);
            var again = LoadXml(path);
            Assert.Equal(90, again.Segments[0].Score);
            Assert.Equal("x", again.Segments[0].Attributes["match"].Single());
            // The second seg has no score, and does not take the first one's.
            Assert.Equal(0, again.Segments[1].Score);
        }

        [Fact]
        public void ReadsTmxFile()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "a.tmx");
            // The target variant comes before the source variant, so the reader must tell them
            // apart by xml:lang and not by order.
            File.WriteAllText(path, "<tmx version=\"1.4\"><header srclang=\"en-US\" segtype=\"sentence\"><note>n</note><prop type=\"p\">v</prop></header><body>"
                + "<tu tuid=\"7\"><prop type=\"ltattr-match\">x</prop><note>tn</note>"
                + "<tuv xml:lang=\"fr\"><seg>Un <bpt i=\"1\" type=\"bold\">&lt;b&gt;</bpt>chat<ept i=\"1\">&lt;/b&gt;</ept></seg></tuv>"
                + "<tuv xml:lang=\"en-US\"><seg>A cat<ph x=\"2\">&lt;br/&gt;</ph></seg></tuv></tu>"
                + "<tu><tuv xml:lang=\"en-US\"><seg>Two</seg></tuv><tuv xml:lang=\"fr\"><seg>Deux</seg></tuv></tu></body></tmx>");
            var doc = new TmxBitextDoc();
            doc.Load(path);

            Assert.Equal("en-US", doc.SrcLang.CultureName);
            Assert.Equal("FRA", doc.TgtLang.TxName);
            var seg = doc.Segments[0];
            // The ph placeholder adds no text, so the source reads "A cat".
            Assert.Equal(("A cat", "Un chat"), (seg.SrcText, seg.TgtText));
            Assert.True(seg.SrcSpans.Single().IsPlaceholder);
            // "Un " is three characters, so the bold span over "chat" starts at 3 and has length
            // 4.
            Assert.Equal((SpanStyle.Bold, 3, 4), (seg.TgtSpans[0].Style, seg.TgtSpans[0].Coordinate.Start, seg.TgtSpans[0].Coordinate.Length));
            // The unit's tuid, its ltattr-match prop and its note become these three attribute
            // names, in that order.
            Assert.Equal(new[] { "tmxattr-tuid", "match", "tmxnote" }, seg.Attributes);
            Assert.Equal(("Two", "Deux"), (doc.Segments[1].SrcText, doc.Segments[1].TgtText));
        }

        [Fact]
        public void TmxUnitWithoutVariantIsRefused()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "a.tmx");
            File.WriteAllText(path, "<tmx version=\"1.4\"><header srclang=\"en-US\"/><body>"
                + "<tu><tuv xml:lang=\"en-US\"><seg>One</seg></tuv><tuv xml:lang=\"fr\"><seg>Un</seg></tuv></tu>"
                + "<tu><prop type=\"p\">v</prop></tu></body></tmx>");
            // The second unit has no variant at all, and the load must end in
            // BitextParsingException within the limit.
            var load = Task.Run(() => Assert.Throws<BitextParsingException>(() => new TmxBitextDoc().Load(path)));
            Assert.True(load.Wait(5000));
        }

        [Fact]
        public void ConvertsXmlToTmxAndTmxToXmlHtmAndTab()
        {
            var xml = WriteXmlBitext();
            var dir = Path.GetDirectoryName(xml);
            LoadXml(xml).SaveAs(Path.Combine(dir, "b.tmx"), OutputFormat.Tmx);
            var tmxText = File.ReadAllText(Path.Combine(dir, "b.tmx"));
            // Written codes are numbered from 0, and the bold pair becomes bpt and ept with type
            // "bold" and escaped tags.
            Assert.Contains("<seg>A <bpt i=\"0\" type=\"bold\">&lt;b&gt;</bpt>bold<ept i=\"0\">&lt;/b&gt;</ept> cat &amp; dog</seg>", tmxText);
            Assert.Contains("<prop type=\"ltattr-match\">x</prop>", tmxText);

            var tmx = new TmxBitextDoc();
            tmx.Load(Path.Combine(dir, "b.tmx"));
            tmx.SaveAs(Path.Combine(dir, "c.htm"), OutputFormat.Htm);
            tmx.SaveAs(Path.Combine(dir, "c.xml"), OutputFormat.Xml);
            tmx.SaveAs(Path.Combine(dir, "c.txt"), OutputFormat.Tab);
            // Save with a path writes TMX again, and the target's italic closes with an ept.
            tmx.Save(Path.Combine(dir, "d.tmx"));

            Assert.Contains("<src>A <b>bold</b> cat &amp; dog</src>", File.ReadAllText(Path.Combine(dir, "c.xml")));
            var back = LoadXml(Path.Combine(dir, "c.xml"));
            // The target culture fr-CA survives the trip XML to TMX to XML.
            Assert.Equal(("A bold cat & dog", "fr-CA"), (back.Segments[0].SrcText, back.TgtLang.CultureName));
            Assert.Contains("[FRA] Un chat <i>gras</i> [~]</td></tr>", File.ReadAllText(Path.Combine(dir, "c.htm")));
            // The tab export has one line per segment, source and target split by a tab, with no
            // tags.
            Assert.Equal(new[] { "A bold cat & dog\tUn chat gras", "Two\tDeux" }, File.ReadAllLines(Path.Combine(dir, "c.txt")));
            Assert.Contains("<ept i=\"0\">&lt;/i&gt;</ept></seg>", File.ReadAllText(Path.Combine(dir, "d.tmx")));
        }

        [Fact]
        public void TmxKeepsCodePositionsInRightToLeftText()
        {
            var xml = WriteXmlBitext("ar");
            var tmx = Path.Combine(Path.GetDirectoryName(xml), "b.tmx");
            LoadXml(xml).SaveAs(tmx, OutputFormat.Tmx);

            // The Arabic target is wrapped in U+202B and U+202C, the Unicode right-to-left
            // embedding marks, and the codes keep their offsets inside them.
            Assert.Contains("<seg>\u202BUn chat <bpt i=\"0\" type=\"italic\">&lt;i&gt;</bpt>gras<ept i=\"0\">&lt;/i&gt;</ept>\u202C</seg>", File.ReadAllText(tmx));
        }

        [Fact]
        public void MergesAndFlips()
        {
            var doc = LoadXml(WriteXmlBitext());
            // fr and fr-CA are both accepted as the same target, so the merge adds two segments.
            doc.Merge(LoadXml(WriteXmlBitext("fr")));
            Assert.Equal(4, doc.Segments.Count);
            // Assert.Throws matches the exact type, so a German target must raise a plain
            // Exception.
            Assert.Throws<Exception>(() => doc.Merge(LoadXml(WriteXmlBitext("de"))));

            doc.Flip();
            Assert.Equal(("FRA", "ENG"), (doc.SrcLang.TxName, doc.TgtLang.TxName));
            var seg = doc.Segments[0];
            // Flip swaps the texts and spans as well as the languages: the source now has the
            // italic and the target the bold.
            Assert.Equal(("Un chat gras", "A bold cat & dog"), (seg.SrcText, seg.TgtText));
            Assert.Equal("Un chat <i>gras</i>", seg.SrcMarkup());
            Assert.Equal(SpanStyle.Bold, seg.TgtSpans.Single().Style);
        }

        [Fact]
        public void SegmentFromSpansWritesEachCodeOnceAndInOrder()
        {
            var eng = Languages.Ref["ENG"];
            foreach (var markup in new[] { "a<br/>b", "<b>ab<i>cde</i></b>", "<b>x", "x</b>y" })
            {
                var tt = TaggedText.Parse(markup, TaggedTextParsingTool.Html);
                var seg = new Segment(1, tt.Text, tt.Text, eng, eng, tt.Spans, tt.Spans);
                // Each markup must come back exactly, unbalanced tags included, except that a br
                // is followed by a line feed.
                Assert.Equal(markup.Replace("<br/>", "<br/>\n"), seg.SrcMarkup());
            }
        }

        [Fact]
        public void ParsesTmxSegmentData()
        {
            var data = SegmentBase.ParseSegData(SegmentBase.ParseMethod.Tmx, "a<bpt i=\"1\">&lt;b&gt;</bpt>x<ept i=\"1\">&lt;/b&gt;</ept>c");

            Assert.Equal("axc", data.Text);
            // In "axc", bpt sits at offset 1 before x and ept at offset 2 after it.
            Assert.Equal(new[] { "1<bpt i=\"1\">&lt;b&gt;</bpt>", "2<ept i=\"1\">&lt;/b&gt;</ept>" }, data.FormatCodes.Select(c => c.Position + c.Data));
            // Raw HTML tags are not TMX codes and are refused.
            Assert.Throws<InvalidFormatCodeException>(() => SegmentBase.ParseSegData(SegmentBase.ParseMethod.Tmx, "a<b>x</b>"));
        }

        [Fact]
        public void LegacyReaderGivesATagBeforeTheTargetToTheTargetOnly()
        {
            // The <i> opens before the [FRA] marker, yet it is counted only in the target.
            var segs = LegacyBitextReader.ParseContent("[ENG] Hello <b>world</b>\n<i>[FRA] Bonjour</i> monde [~]\n[ENG] Two\n[FRA] Deux [~]");

            Assert.Equal(("Hello <b>world</b>", "<i>Bonjour</i> monde"), (segs[0].SrcMarkup(), segs[0].TgtMarkup()));
            Assert.Equal(("ENG", "FRA", "Deux"), (segs[1].SrcLang.TxName, segs[1].TgtLang.TxName, segs[1].TgtText));
        }

        [Fact]
        public void DeformaterBitexteXmlAppendsClassicLines()
        {
            var xml = WriteXmlBitext();
            var txt = Path.Combine(Path.GetDirectoryName(xml), "out.txt");
            Legacy.DeformaterBitexteXML(xml, txt);
            // The second call appends, so four lines per call gives eight.
            Legacy.DeformaterBitexteXML(xml, txt);

            var lines = File.ReadAllLines(txt);
            Assert.Equal(8, lines.Length);
            Assert.Equal(new[] { "[ENG] A bold cat & dog", "[FRA] Un chat gras [~]", "[ENG] Two", "[FRA] Deux [~]" }, lines.Take(4));
        }
    }
}
