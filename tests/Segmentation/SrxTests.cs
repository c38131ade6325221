/*
 * Checks sentence segmentation with SRX rules. Split gets the rules for a language and a set of
 * break options, including that language's abbreviations, and Srx.Parse cuts the text into pieces.
 * Each piece keeps the whitespace after its break, so joining the pieces gives back the input. The
 * last test builds two rules from XML and shows that they apply in order.
 */
using System.Xml;
using Dorvevex.Globalization;
using Dorvevex.Text.Segmentation;
using Xunit;

namespace Dorvevex.Tests.Segmentation
{
    public class SrxTests
    {
        private static string[] Split(string text, string lang, BreakOptions options)
        {
            var l = Languages.Ref[lang];
            // The language's abbreviation list is passed in, so the rules can avoid breaking after
            // listed abbreviations.
            return Srx.Parse(text, Srx.GetRules(l, options, new AbbreviationProvider()[l]));
        }

        [Fact]
        public void SplitsEnglishSentencesAndKeepsEveryCharacter()
        {
            var text = "The report is ready. Is it late? No! 3 copies were sent... Thanks.";
            var pieces = Split(text, "ENG", BreakOptions.P);
            // Breaks fall after '.', '?', '!' and '...' when a space follows, including the break
            // before the digit in '3 copies'.
            Assert.Equal(new[] { "The report is ready. ", "Is it late? ", "No! ", "3 copies were sent... ", "Thanks." }, pieces);
            Assert.Equal(text, string.Concat(pieces));
        }

        [Fact]
        public void SplitsFrenchSentencesWithSpacedPunctuationAndQuotes()
        {
            var pieces = Split("Le rapport est prêt ? Oui. « Merci » dit-il.", "FRA", BreakOptions.P);
            // The space before the French '?' stays in its piece, and the quoted part stays with
            // the sentence that follows it.
            Assert.Equal(new[] { "Le rapport est prêt ? ", "Oui. ", "« Merci » dit-il." }, pieces);
        }

        [Fact]
        public void ListedAbbreviationAndLowerCaseDoNotEndASentence()
        {
            // 'Mr.' and 'Dr.' are listed abbreviations and 'e.g.' is followed by a lower-case
            // word, so the only break taken is the one after 'noon.'.
            Assert.Equal(new[] { "Mr. Smith met Dr. Jones e.g. at noon. ", "Then he left." },
                Split("Mr. Smith met Dr. Jones e.g. at noon. Then he left.", "ENG", BreakOptions.P));
            Assert.Equal(new[] { "M. Dupont est là. ", "Il part." }, Split("M. Dupont est là. Il part.", "FRA", BreakOptions.P));
        }

        [Fact]
        public void NoneBreaksOnlyAtLineBreaksAndAllAlsoAfterColons()
        {
            // With None only the newline breaks and it stays at the end of its piece; with All the
            // colon breaks as well.
            Assert.Equal(new[] { "One. Two: three.\n", "Four." }, Split("One. Two: three.\nFour.", "ENG", BreakOptions.None));
            Assert.Equal(new[] { "One. ", "Two: ", "three.\n", "Four." }, Split("One. Two: three.\nFour.", "ENG", BreakOptions.All));
        }

        [Fact]
        public void RulesReadFromXmlDecideInOrder()
        {
            var doc = new XmlDocument();
            doc.LoadXml(@"<Source><rule break=""no""><beforebreak>No\.\s</beforebreak><afterbreak>\d</afterbreak></rule>"
                + @"<rule><beforebreak>\.\s</beforebreak><afterbreak></afterbreak></rule></Source>");
            // In 'No. 5' the no-break rule matches first, so the general rule never breaks there.
            // These rules have no case test, so they still break before the lower-case 'then'.
            var rules = new[] { Rule.FromXmlNode(doc.DocumentElement.ChildNodes[0], true), Rule.FromXmlNode(doc.DocumentElement.ChildNodes[1], true) };
            Assert.False(rules[0].IsBreak);
            Assert.True(rules[1].IsBreak);
            Assert.Equal(new[] { "See No. 5 here. ", "then there." }, Srx.Parse("See No. 5 here. then there.", rules));
        }
    }
}
