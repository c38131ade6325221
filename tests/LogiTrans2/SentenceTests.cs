/*
 * Checks Sentence parsing and the lemmatizers. A Sentence trims its text, turns inline markers
 * into typed spans and gives lemmatized tokens, while the English and French lemmatizers reduce
 * words and terms to their base forms. StopWordProviderTests replaces the process-wide stop-word
 * list from a file and then restores it, so it runs in a collection that keeps it apart from other
 * tests using that state.
 */
using System.IO;
using System.Linq;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.LogiTrans2.Terminology;
using Dorvevex.Tests.Spotting;
using Xunit;

namespace Dorvevex.Tests.LogiTrans2
{
    public class SentenceTests
    {
        [Fact]
        public void SentenceTurnsLegacyMarkersIntoSpansAndLemmatizesEnglishTokens()
        {
            // The markers are removed from the text. The '¤' pair marks a hyperlink over 'lien' at
            // offset 3 with length 4, and '{§1}' becomes a zero-length note reference at offset
            // 18, right after 'note'.
            var sentence = new Sentence("  Le {¤lien¤} et la note{§1} des U.S. cars  ", Languages.Ref["en"]);

            Assert.Equal("Le lien et la note des U.S. cars", sentence.Text);
            Assert.Equal(new[] { (SpanStyle.Hyperlink, 3, 4), (SpanStyle.NoteReference, 18, 0) },
                sentence.Spans.Select(s => (s.Style, s.Coordinate.Start, s.Coordinate.Length)));
            // Tokens are lower-cased: 'des' becomes 'de', 'U.S.' becomes 'u_s' and 'cars' becomes
            // 'car'.
            Assert.Equal(new[] { "le", "lien", "et", "la", "note", "de", "u_s", "car" }, sentence.ToTokens());
        }

        [Fact]
        public void EnglishLemmatizerGivesTheSingularInThePreferredSpelling()
        {
            Assert.Equal("color", EnglishLemmatizer.GetToken("colours"));
            Assert.Equal("foot", EnglishLemmatizer.GetToken("feet"));
            // The term's words are joined by spaces, and 'accounts' is reduced to 'account'.
            Assert.Equal("user account", EnglishLemmatizer.LemmatizeTerm(new[] { "user", "accounts" }));
        }

        [Fact]
        public void FrenchLemmatizerStopsAtTheFirstPreposition()
        {
            // 'tuyaux' becomes 'tuyau', while 'cuivres' after 'de' keeps its plural.
            Assert.Equal("tuyau de cuivres", FrenchLemmatizer.LemmatizeTerm(new[] { "tuyaux", "de", "cuivres" }));
            // With no preposition present, every word is reduced, the adjective included.
            Assert.Equal("journal annuel", FrenchLemmatizer.LemmatizeTerm(new[] { "journaux", "annuels" }));
        }

        [Fact]
        public void ArabicStopWordsAreKnownWithoutTheBlanksOfTheBuiltInList()
        {
            // Exactly one word of this sentence is expected to count as a stop word.
            Assert.Equal(1, new Sentence("ذهب الولد إلى المدرسة", Languages.Ref["ar"]).StopWordCount);
        }
    }

    [Collection(ProcessStateCollection.Name)]
    public class StopWordProviderTests
    {
        [Fact]
        public void StopWordFileWithLfLineEndsGivesEachLanguageItsList()
        {
            // The current lists are saved first, one 'lang:word;word' line per language with CRLF
            // ends, so the finally block can restore them through Set.
            var dir = Directory.CreateTempSubdirectory().FullName;
            var saved = Path.Combine(dir, "saved.txt");
            File.WriteAllText(saved, string.Concat(StopWordProvider.Default.Langs.Select(l => l + ":" + string.Join(";", StopWordProvider.Default.GetStopWords(l)) + "\r\n")));
            // This file uses bare LF line ends, which must still split into one list per language.
            File.WriteAllText(Path.Combine(dir, "stopwords.txt"), "eng:foo;bar\nfra:le;la\n");
            try
            {
                StopWordProvider.Set(Path.Combine(dir, "stopwords.txt"));

                Assert.Equal(new[] { "foo", "bar" }, StopWordProvider.Default.GetStopWords("eng"));
                Assert.Equal(new[] { "le", "la" }, StopWordProvider.Default.GetStopWords("fra"));
                Assert.True(StopWordProvider.Default["fra"].ContainsValue("la"));
            }
            finally
            {
                StopWordProvider.Set(saved);
            }
        }
    }
}
