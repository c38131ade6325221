/*
 * Parses HTML-style and XLIFF inline markup into plain text plus style spans and writes it back
 * unchanged, including stray and unfinished tags. Also reads XLIFF units and target languages,
 * reads text in several encodings, and cleans up whitespace and line breaks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dorvevex.ContentParsing;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;
using Xunit;

namespace Dorvevex.Tests.Core
{
    public class ContentParsingTests
    {
        [Fact]
        public void ParsesAndRebuildsTaggedText()
        {
            // The p and br add line feeds to the text. b and i become Bold and Italic spans, the p
            // span is Undetermined, and br is a placeholder.
            var tt = TaggedText.Parse("<p>A <b>bold</b> &amp; <i>new</i><br/>line</p>", TaggedTextParsingTool.Html);

            Assert.Equal("A bold & new\nline\n", tt.Text);
            Assert.Equal(new[] { SpanStyle.Undetermined, SpanStyle.Bold, SpanStyle.Italic, SpanStyle.Undetermined }, tt.Spans.Select(s => s.Style));
            Assert.True(tt.Spans[3].IsPlaceholder);
            // Offset 6 is the end of "bold" ("A " plus four letters), and its marker maps back to
            // the bold span.
            Assert.Same(tt.Spans[1], tt.SpansByMarker[tt.GetMarkersAt(6).Single()]);
            // &amp; is written back as a bare &, and br gains a line feed.
            Assert.Equal("<p>A <b>bold</b> & <i>new</i><br/>\nline</p>\n", tt.ToString());
        }

        [Fact]
        public void TaggedTextKeepsWhitespaceOnItsSideOfATag()
        {
            // A br adds a line feed to the text.
            foreach (var markup in new[] { "<b>x</b> <br/>end", "<b><i>x</i> </b>y", "<b>x<br/> </b>y", "<b> </b>y" })
                Assert.Equal(markup.Replace("<br/>", "<br/>\n"), TaggedText.Parse(markup, TaggedTextParsingTool.Html).ToString());
            var xliff = "<g id=\"1\">x</g> <x id=\"2\"/>end";
            Assert.Equal(xliff, TaggedText.Parse(xliff, TaggedTextParsingTool.Xliff).ToString());

            // Whitespace is folded into a tag pair only when the pair holds nothing else.
            Assert.True(TaggedText.Parse("<b> </b>y", TaggedTextParsingTool.Html).Spans.Single().IsPlaceholder);
            var bold = TaggedText.Parse("<b>x<br/> </b>y", TaggedTextParsingTool.Html).Spans[0];
            // The bold span covers x, the line feed from br and the space, so it runs from 0 with
            // length 3.
            Assert.Equal((SpanStyle.Bold, 0, 3), (bold.Style, bold.Coordinate.Start, bold.Coordinate.Length));
        }

        [Fact]
        public void TaggedTextTakesALessThanAtTheEndAsText()
        {
            foreach (var kit in new[] { TaggedTextParsingTool.Html, TaggedTextParsingTool.Default, TaggedTextParsingTool.Xliff })
                foreach (var text in new[] { "a <", "a <b", "x<!-" })
                    Assert.Equal(text, TaggedText.Parse(text, kit).Text);
        }

        [Fact]
        public void TaggedTextRebuildsAnEndTagWithoutStartAfterALaterSpan()
        {
            // The </i> span starts at 0 but is found after the bold span.
            var tt = TaggedText.Parse("a<b>x</b>y</i>z", TaggedTextParsingTool.Html);
            Assert.Equal(new[] { 0, 1 }, tt.Spans.Select(s => s.Coordinate.Start));
            Assert.EndsWith("a<b>x</b>y</i>z", tt.ToString());
        }

        [Fact]
        public void TaggedTextKeepsWhitespaceAfterTheLastTag()
        {
            Assert.Equal("x ", TaggedText.Parse("<b>x</b> ", TaggedTextParsingTool.Html).Text);
        }

        [Fact]
        public void SegmentsASentenceOpeningWithAnEmptyTagPair()
        {
            var markup = "<b><a name=\"t\"></a>Hi</b>. ";
            var written = new StringBuilder();
            // The segmenter returns the whole text as one sentence. Both callbacks append what
            // they receive, so their concatenation must rebuild the markup.
            var sentences = TaggedText.Parse(markup, TaggedTextParsingTool.Html).ParseSegmentedMarkup(Languages.Ref["en"], true,
                (t, l) => new[] { t }, s => written.Append(s), s => written.Append(s));
            // The empty anchor pair adds no text, and the sentence starts at "Hi".
            Assert.Equal("Hi.", sentences.Single().Text);
            Assert.Equal(markup, written.ToString());
        }

        [Fact]
        public void ReadsXliffUnits()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "a.xlf");
            File.WriteAllText(path, "<xliff version=\"1.2\"><file original=\"f.htm\" source-language=\"en\" target-language=\"fr-CA\">\n<header/>\n<body>\n"
                + "<trans-unit id=\"1\"><source>A <g id=\"1\" ctype=\"bold\">bold</g> <g id=\"2\" ctype=\"x-html-strong\">cat</g></source>"
                + "<target>Un <g id=\"1\" ctype=\"bold\">chat</g></target></trans-unit>"
                + "<trans-unit id=\"2\" translate=\"no\"><source>Skip</source></trans-unit>"
                + "<group><trans-unit id=\"3\"><source><![CDATA[<b>Hi</b>]]></source><target></target></trans-unit></group></body></file></xliff>");

            var units = XliffParsing.ExtractContent(path, out Language tgtLang);
            Assert.Equal("fr-CA", tgtLang.CultureName);
            // The unit marked translate="no" is skipped, the unit inside the group is kept, and
            // each id has the file's original name after "@".
            Assert.Equal(new[] { "1@f.htm", "3@f.htm" }, units.Select(u => u.Id));
            var (src, tgt) = XliffParsing.ProcessUnit(units[0]);
            Assert.Equal(("A bold cat", "Un chat"), (src.Text, tgt.Text));
            // ctype "x-html-strong" counts as Bold, as "bold" does.
            Assert.Equal(new[] { SpanStyle.Bold, SpanStyle.Bold }, src.Spans.Select(s => s.Style));
            Assert.Same(TaggedTextParsingTool.Html, units[1].ParsingKit);
            var texts = new List<string>();
            XliffParsing.ParseText(path, texts.Add);
            // Unit 3 has an empty target, so its source text "Hi" is given.
            Assert.Equal(new[] { "Un chat", "Hi" }, texts);
        }

        [Fact]
        public void ReadsTextInAnyEncodingAndWritesUtf8()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var ansi = Path.Combine(dir, "ansi.txt");
            // Written with no byte order mark, so the encoding has to be detected from the bytes.
            File.WriteAllBytes(ansi, new byte[] { 0x63, 0x61, 0x66, 0xE9, 0x20, 0x80, 0x0D, 0x0A, 0x78 });
            var utf16 = Path.Combine(dir, "utf16.txt");
            // Encoding.Unicode writes UTF-16 little-endian with a byte order mark.
            File.WriteAllText(utf16, "日本\nx", Encoding.Unicode);
            var utf8 = Path.Combine(dir, "utf8.txt");
            File.WriteAllText(utf8, "é€", new UTF8Encoding(false));

            var lines = new List<string>();
            Legacy.ParseAnyText(ansi, lines.Add);
            Legacy.ParseAnyText(utf16, lines.Add);
            Assert.Equal(new[] { "café €", "x", "日本", "x" }, lines);
            Assert.Equal("é€", Legacy.ReadAnyTextFile(utf8));
            var output = Path.Combine(dir, "out.txt");
            Legacy.ForceUtf8(ansi, output);
            // ForceUtf8 ends every line, the last one included, with the platform's newline.
            Assert.Equal("café €\nx\n".Replace("\n", System.Environment.NewLine), File.ReadAllText(output, Encoding.UTF8));
        }

        [Fact]
        public void CleansUpWhitespaceAndFakeLinefeeds()
        {
            // Tabs and runs of spaces fold into one space, and blank or whitespace-only lines are
            // removed.
            Assert.Equal("a b c\r\nd", Legacy.FixWhitespace("a\t b  c\r\n \r\n\r\nd"));
            // A line break in the middle of a sentence becomes a space. A break after a period
            // stays.
            Assert.Equal("the cat sat.\r\nNext", Legacy.FixFakeLinefeeds("the cat\r\nsat.\r\nNext"));
        }
    }
}
