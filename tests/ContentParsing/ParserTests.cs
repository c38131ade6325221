/*
 * Checks that Parser hands files of an unknown extension to a fallback delegate or refuses them,
 * and that TryFixXml escapes stray markup so the result is accepted as InnerXml.
 */
using System;
using System.IO;
using System.Xml;
using Dorvevex.ContentParsing;
using Xunit;

namespace Dorvevex.Tests.ContentParsing
{
    public class ParserTests
    {
        [Fact]
        public void UnknownFormatGoesToFallbackOrIsRefused()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var src = Path.Combine(folder, "a.xyz");
            File.WriteAllText(src, "x");
            string fallbackSrc = null;
            // With a fallback delegate, ExtractText passes it the source path instead of throwing.
            // Without one, both ExtractText and ParseText throw NotSupportedException.
            Parser.ExtractText(src, Path.Combine(folder, "a.txt"), false, (s, t) => fallbackSrc = s, null);
            Assert.Equal(src, fallbackSrc);
            Assert.Throws<NotSupportedException>(() => Parser.ExtractText(src, Path.Combine(folder, "a.txt"), false, null, null));
            Assert.Throws<NotSupportedException>(() => Parser.ParseText(src, false, null, t => { }));
        }

        [Theory]
        [InlineData("a & b <i>c</i> < d", "a &amp; b <i>c</i> &lt; d")]
        [InlineData("<b>open &nbsp;", "&lt;b&gt;open &amp;nbsp;")]
        public void TryFixXmlGivesMarkupThatInnerXmlTakes(string bad, string expected)
        {
            // In the first case "<i>c</i>" is a matched pair and is kept, while "&" and the lone
            // "<" are escaped. In the second, "<b>" is never closed and is escaped whole, as is
            // the "&" of "&nbsp;".
            var fixedXml = Parser.TryFixXml(bad);
            Assert.Equal(expected, fixedXml);
            // Setting InnerXml throws if the fixed text is not well-formed, so this line is the
            // real check.
            new XmlDocument().CreateElement("x").InnerXml = fixedXml;
        }
    }
}
