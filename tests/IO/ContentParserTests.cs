/*
 * Runs ContentParser on files built by other test helpers. GetText returns the extracted text with
 * CRLF line ends, and document properties appear only after ParseFile is called with a 'props=2'
 * argument. An unknown extension and an empty result are both expected to throw a plain Exception
 * whose message names the problem.
 */
using System;
using Dorvevex.IO;
using Xunit;
using static Dorvevex.Tests.ContentParsing.GetTextTests;

namespace Dorvevex.Tests.IO
{
    /// <summary>
    /// ContentParser running the content.exe stand-in that the build puts in ca/.
    /// </summary>
    public class ContentParserTests
    {
        [Fact]
        public void GetTextAndGetProperties()
        {
            var docx = DeformateurTests.WriteDocx("cp.docx", "Annual report", "First.", "Second.");
            Assert.Equal("First.\r\nSecond.\r\n", new ContentParser(docx).GetText());
            // Without ParseFile, GetProperties gives an empty set even though the document has a
            // title.
            Assert.Empty(new ContentParser(docx).GetProperties());

            var parser = new ContentParser(docx);
            // After this call, the same parser returns both the text and the Title property.
            parser.ParseFile(new[] { "props=2" });
            Assert.Equal("First.\r\nSecond.\r\n", parser.GetText());
            Assert.Equal("Annual report", parser.GetProperties()["Title"]);
        }

        [Fact]
        public void FailuresAndEmptyResultsAreErrors()
        {
            var unknown = new ContentParser(Write("cp.xyz", "data"));
            Assert.Contains("No text extraction for '.xyz' files", Assert.Throws<Exception>(() => unknown.GetText()).Message);
            // An empty .txt gives no output, and that is reported as an error, not as an empty
            // dictionary.
            var empty = new ContentParser(Write("cp-empty.txt", ""));
            Assert.Contains("produced an empty result", Assert.Throws<Exception>(() => empty.GetProperties()).Message);
        }
    }
}
