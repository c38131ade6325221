/*
 * Checks Pluralizer.PluralizeTerm on multi-word terms in several languages through AssertPlurals,
 * which asserts each (language, term, plural) case in turn. The cases pin which words of a term
 * change, where the change stops, how letter case carries over, and which terms come back as
 * given. One test also calls FrenchPluralizer directly and PluralizeTermPair on two languages.
 */
using System;
using Dorvevex.Inflection;
using Xunit;

namespace Dorvevex.Tests.Core
{
    public class InflectionTests
    {
        /// <summary>
        /// Cases run in order, and the first mismatch fails the test, leaving the later cases
        /// unchecked.
        /// </summary>
        private static void AssertPlurals(params (string Lang, string Term, string Plural)[] cases)
        {
            foreach (var (lang, term, plural) in cases)
                Assert.Equal(plural, Pluralizer.PluralizeTerm(term, lang));
        }

        [Fact]
        public void PluralizesTermsInEachLanguage()
        {
            // The head noun and the adjectives next to it change, and the words after a linking
            // word such as on, de or der stay. "the cat", "taux de change", the comma term and the
            // eight-word term all come back as given.
            AssertPlurals(
                ("ENG", "Error Message", "Error Messages"), ("ENG", "Step on Line", "Steps on Line"), ("ENG", "the cat", "the cat"),
                ("FRA", "pente latérale", "pentes latérales"), ("FRA", "taux de change", "taux de change"),
                ("ESP", "canción popular", "canciones populares"),
                ("POR", "cidadão", "cidadãos"),
                ("DEU", "neues Rathaus der Stadt", "neue Rathäuser der Stadt"), ("DEU", "PDF Datei", "PDF Dateien"), ("DEU", "Lehrerin", "Lehrerinnen"),
                ("RUS", "новая книга учителя", "новые книги учителя"), ("RUS", "стол", "столы"),
                ("ITA", "casa", "casa"), ("ENG", "file, folder", "file, folder"), ("ENG", "a b c d e f g h", "a b c d e f g h"));
            // The language codes come in upper and in lower case, and both plurals come back in
            // one tuple.
            Assert.Equal(Tuple.Create("files", "fichiers"), Pluralizer.PluralizeTermPair("file", "fichier", "ENG", "fra"));
            // Pluralizer stops at punctuation; the French rules alone keep a comma after the last word they change.
            Assert.Equal("pommes, poire", FrenchPluralizer.PluralizeTerm("pomme, poire"));
        }

        [Fact]
        public void PluralsKeepTheCaseOfTheWord()
        {
            // Title case, all capitals and an irregular form (Child to Children) keep the case
            // pattern of the word they replace.
            AssertPlurals(("ENG", "Security Policy", "Security Policies"), ("ENG", "CITY", "CITIES"), ("ENG", "Child", "Children"), ("ENG", "Step On Line", "Steps On Line"),
                ("FRA", "Cheval", "Chevaux"), ("ESP", "LUZ", "LUCES"), ("POR", "Ação", "Ações"));
        }

        [Fact]
        public void EnglishTakesEsAfterSsXAndZzAndKeepsPlurals()
        {
            // Words already ending in es, such as boxes and axes, come back as given, and quiz,
            // with a single z, gets no ending.
            AssertPlurals(("ENG", "box", "boxes"), ("ENG", "buzz", "buzzes"), ("ENG", "class", "classes"),
                ("ENG", "boxes", "boxes"), ("ENG", "axes", "axes"), ("ENG", "quiz", "quiz"));
        }

        [Fact]
        public void PortugueseStopsAtTheWordDoOnly()
        {
            // final becomes finais, and every word from do onward stays as it is.
            AssertPlurals(("POR", "resultado final", "resultados finais"), ("POR", "bloqueado do motor", "bloqueados do motor"));
        }
    }
}
