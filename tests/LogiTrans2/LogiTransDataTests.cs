/*
 * Checks the LogiTrans output format using one inline document that holds references, source
 * segmentation rules, a query with one match, a bookmarked query and a reinsertion block. The
 * document is written to disk and loaded with LoadXml, then its break option, rules, match scoring
 * and applied text are inspected. Saved files must keep the applied texts, whether reloaded
 * through LoadXml or through the streaming LogiTransDataX.LoadXmlFile, and a replaced applied text
 * must not carry its spans into the saved file. The TMX export must list the applied texts and the
 * matches.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.Text.Segmentation;
using Xunit;

namespace Dorvevex.Tests.LogiTrans2
{
    public class LogiTransDataTests
    {
        /// <summary>
        /// The attribute bropt="1" loads as BreakOptions.P. Query 1's applied text has type "ref"
        /// and data "0" and resolves to the target text of its match. The reference marked
        /// machine="true" carries the penalty of 5 that the score test subtracts.
        /// </summary>
        private const string Ltx = @"<LogiTransOutput filename=""doc.htm"" timestamp=""0"" version=""1"">
  <References src=""en"" tgt=""fr"" bropt=""1"" minscore=""70"" sort=""ref"" byrefdate=""false"" xref=""false"">
    <Reference id=""1"" path=""ref.xml"" penalty=""5"" machine=""true""/>
  </References>
  <Segmentation><Source><rule><beforebreak>\.\s</beforebreak><afterbreak>\p{Lu}</afterbreak></rule></Source><Target/></Segmentation>
  <Queries>
    <Query id=""1"" pid=""1""><OriginalText>Hello world.</OriginalText><AppliedText type=""ref"">0</AppliedText>
      <Matches><Match><RefId>1</RefId><RefSrc>Hello big world.</RefSrc><RefTgt>Bonjour grand monde.</RefTgt></Match></Matches></Query>
  </Queries>
  <BookmarkedQueries><Query id=""2"" pid=""2""><OriginalText>Good bye.</OriginalText><Matches/></Query></BookmarkedQueries>
  <SpanMarks/>
  <Terminology/>
  <BookmarkedTerminology/>
  <ReinsertionBlocks includes-notes=""false""><Block id=""b1"" pids=""1;2"">[&amp;1] [&amp;2]</Block></ReinsertionBlocks>
</LogiTransOutput>";

        [Fact]
        public void LoadsMatchesAndRulesAndKeepsAnAppliedTextThroughBothLoaders()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "doc.ltx");
            File.WriteAllText(path, Ltx);
            var data = LogiTransData.LoadXml(path);

            Assert.Equal(BreakOptions.P, data.Bropt);
            // The rule breaks after a period and whitespace when an uppercase letter follows, so
            // "A. B." splits into "A. " and "B.", with the space kept on the first segment.
            Assert.Equal(new[] { "A. ", "B." }, Srx.Parse("A. B.", data.SrcSegRules));
            // Segments are looked up by query id: 1 is the ordinary query and 2 is the bookmarked
            // one.
            var match = data.Segments[1].Matches.Single();
            // Two tokens shared out of 2 + 3 give 80, less the machine reference's penalty of 5.
            Assert.Equal(75, match.Score);
            Assert.Equal('M', match.Grade);
            Assert.Equal("Bonjour grand monde.", data.Segments[1].AppliedText.Data);

            // The bookmarked query loads with no applied text, so a plain-text one is set before
            // saving.
            data.Segments[2].AppliedText = new AppliedText("Au revoir.", AppliedTextType.Text);
            data.SaveXml(path);
            // The saved file is read back with the streaming loader, and segments are picked out
            // by PId rather than by position.
            var streamed = LogiTransDataX.LoadXmlFile(path);
            Assert.Equal("Au revoir.", streamed.Segments.Single(s => s.PId == 2).AppliedText.Data);
            Assert.Equal("Bonjour grand monde.", streamed.Segments.Single(s => s.PId == 1).AppliedText.Data);
        }

        [Fact]
        public void AppliedTextWithoutSpansDropsTheSpansOfTheEarlierOne()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "doc.ltx");
            File.WriteAllText(path, Ltx);
            var data = LogiTransData.LoadXml(path);

            // The first applied text carries a bold span; replacing it with a text that has no
            // spans must leave no spans in the saved file.
            data.Segments[2].AppliedText = new AppliedText("Au revoir.", AppliedTextType.Text, new[] { FormatSpan.Create(0, 3, 6, "<b>", "</b>", SpanStyle.Bold) }, _ => false);
            data.Segments[2].AppliedText = new AppliedText("Salut.", AppliedTextType.Text);
            data.SaveXml(path);

            Assert.Empty(LogiTransData.LoadXml(path).Segments[2].AppliedText.Spans);
        }

        [Fact]
        public void TmxExportHoldsTheAppliedTextsAndTheMatchesOnce()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "doc.ltx");
            File.WriteAllText(path, Ltx);

            LogiTransData.LoadXml(path).OutputAsTmx(path + ".tmx");

            var units = XDocument.Load(path + ".tmx").Descendants("tu")
                .Select(tu => string.Join(" = ", tu.Descendants("seg").Select(seg => seg.Value)));
            // The export yields one unit for query 1's applied text and one for its match, each
            // written once; the bookmarked query, with no applied text and no matches, adds
            // nothing.
            Assert.Equal(new[] { "Hello world. = Bonjour grand monde.", "Hello big world. = Bonjour grand monde." }, units);
        }
    }
}
