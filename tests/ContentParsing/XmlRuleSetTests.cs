/*
 * Checks how XML tags are classified: from guesses over a document's own structure, from rules
 * given with the parse, and from rule sets saved as JSON under a user folder whose master is named
 * in master.txt.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dorvevex.ContentParsing;
using Dorvevex.ContentParsing.Documents;
using Xunit;

namespace Dorvevex.Tests.ContentParsing
{
    public class XmlRuleSetTests
    {
        [Fact]
        public void GuesserTellsBlocksFromInlineMarkupAndEmptyTags()
        {
            var xml = "<doc><title>Title</title><p>Some <b>bold</b> text.</p><p>Plain</p><empty><e/></empty></doc>";
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                // The stream is rewound to 0 after guessing, so the same stream can then be
                // parsed.
                var rules = XmlRuleSetGuesser.DetermineTagTypes(stream, true);
                Assert.Equal(0, stream.Position);
                // Elements that hold text or blocks are Block, and b, which sits inside text, is
                // Markup. Both empty and its child e hold no text, so they are Ignore.
                Assert.Equal(XmlTagType.Block, rules["doc"]);
                Assert.Equal(XmlTagType.Block, rules["title"]);
                Assert.Equal(XmlTagType.Block, rules["p"]);
                Assert.Equal(XmlTagType.Markup, rules["b"]);
                Assert.Equal(XmlTagType.Ignore, rules["empty"]);
                Assert.Equal(XmlTagType.Ignore, rules["e"]);
            }
        }

        [Fact]
        public void GivenRulesWinAndTheRestIsGuessed()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "a.xml");
            File.WriteAllText(path, "<doc><title>Title</title><p>Some <b>bold</b> text.</p></doc>");
            // The given rule drops the title's text, while p and b, which have no rule, are still
            // guessed and give one line.
            var ruleSet = new XmlRuleSet { Rules = new Dictionary<string, XmlTagType> { ["title"] = XmlTagType.Ignored } };
            var lines = new List<string>();
            Parser.ParseText(path, false, ruleSet, lines.Add);
            Assert.Equal(new[] { "Some bold text." }, lines);
        }

        [Fact]
        public void MasterRuleSetIsFoundFromItsNameLine()
        {
            var userDir = Directory.CreateTempSubdirectory().FullName;
            var dir = Directory.CreateDirectory(Path.Combine(userDir, "xmlRulesets")).FullName;
            var rules = new Dictionary<string, XmlTagType> { ["p"] = XmlTagType.Readable, ["b"] = XmlTagType.Markup };
            // The rule set is written as Legal.json in the xmlRulesets subfolder.
            XmlRuleSetHandler.OverwriteRuleSet("Legal", rules, Path.Combine(dir, "Legal.json"));
            // A non-JSON file in the folder does not count as a rule set, so GetRuleSets returns a
            // single set.
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "not a rule set");
            // master.txt names the master rule set's JSON file on its first line.
            File.WriteAllText(Path.Combine(dir, "master.txt"), "Legal.json\n");

            var master = XmlRuleSetHandler.GetMasterRuleSet(userDir);
            Assert.Equal("Legal", master.Name);
            Assert.Equal("Legal", master.JsonFileNameWithoutExtension);
            Assert.Equal(rules, master.Rules);
            Assert.True(XmlRuleSetHandler.HasRuleSets(userDir));
            Assert.Single(XmlRuleSetHandler.GetRuleSets(userDir));
            // A user folder with no xmlRulesets subfolder has no master, so the result is null.
            Assert.Null(XmlRuleSetHandler.GetMasterRuleSet(Directory.CreateTempSubdirectory().FullName));
        }
    }
}
