/*
 * Pluralizes glossary terms per language. PluralizeTermPair sends a source and a target term
 * through PluralizeTerm. PluralizeTerm returns the term unchanged when it has too many words or
 * contains punctuation, and otherwise hands it to the pluralizer for the upper-cased language
 * code. The Portuguese pluralizer works on up to the first three words of a term, trying a
 * lower-case exception table, then ordered suffix rules, then a default "s", and MatchCase carries
 * the original word's case over to each result. The exception table is built by
 * GetDicFromTabbedList in a static initializer.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dorvevex.Inflection
{
    public static class Pluralizer
    {
        public static Tuple<string, string> PluralizeTermPair(string srcTxt, string tgtTxt,
            string srcLang, string tgtLang)
        {
            string srcSG, tgtPL;
            // Identical texts are pluralized only when they are a single lower-case word, e.g.
            // "router" in both becomes a plural pair, while "USB" or "hard disk" come back
            // unchanged; different texts are each pluralized in their own language.
            if (srcTxt == tgtTxt)
            {
                if (srcTxt.Split(' ').Count() == 1 && srcTxt == srcTxt.ToLower())
                {
                    //Both terms are the same, only do this for single words, many things won't pluralize when both are together
                    srcSG = PluralizeTerm(srcTxt, srcLang);
                    tgtPL = PluralizeTerm(tgtTxt, tgtLang);
                }
                else
                {
                    srcSG = srcTxt;
                    tgtPL = tgtTxt;
                }
            }
            else
            {
                srcSG = PluralizeTerm(srcTxt, srcLang);
                tgtPL = PluralizeTerm(tgtTxt, tgtLang);
            }
            return (new Tuple<string, string>(srcSG, tgtPL));

        }

        /// <summary>
        /// A term stops on any comma, pipe, semicolon, colon, period, parenthesis, exclamation or
        /// question mark, or double quote, or on a hyphen with a space on each side; the pipes
        /// inside the brackets are literal characters, so "a|b" also stops.
        /// </summary>
        private static Regex _pluralizationStoppers
            = new Regex(@"[,|;|:|.|(|)|!|?|""]|( - )");
        /// <summary>
        /// Codes are compared after upper-casing, so "eng" and "ENG" both reach the English
        /// pluralizer, and any unlisted code returns the term as given.
        /// </summary>
        public static string PluralizeTerm(string term, string language)
        {
            language = language.ToUpper();

            // Words are counted by splitting on single spaces, so two adjacent spaces add an empty
            // entry to the count; with a limit of 7, an eight-word term returns unchanged.
            if (term.Split(' ').Count() > GetMaxWords(language) || _pluralizationStoppers.IsMatch(term))
            {
                //We generally want to stop if any part had been matched as we don't want to mix up single and plural terms ex CD-Player->CD's - Player's
                
                return term;
            }

            if (language == "FRA")
            {
                return FrenchPluralizer.PluralizeTerm(term);
            }
            else if (language == "ENG")
            {
                return EnglishPluralizer.PluralizeTerm(term);
            }
            else if (language == "ESP")
            {
                return SpanishPluralizer.PluralizeTerm(term);
            }
            else if (language == "POR")
            {
                return PortuguesePluralizer.PluralizeTerm(term);
            }
            else if (language == "DEU")
            {
                return GermanPluralizer.PluralizeTerm(term);
            }
            else if (language == "RUS")
            {
                return RussianPluralizer.PluralizeTerm(term);
            }
            else
            {
                return term;
            }
        }

        /// <summary>
        /// Gives a plural found from the lower-case word the case of that word: all capitals, a
        /// capital first letter, or lower case.
        /// </summary>
        internal static string MatchCase(string word, string plural)
        {
            // An empty word equals its upper case, so it takes this branch and is never indexed.
            // Examples: "CÃO" gives "CÃES", "Cão" gives "Cães", and "cão" gives "cães".
            if (word == word.ToUpper())
                return plural.ToUpper();
            return char.IsUpper(word[0]) ? char.ToUpper(plural[0]) + plural.Substring(1) : plural;
        }

        /// <summary>
        /// Word limits per upper-case language code; GetMaxWords falls back to _maxWordsDefault for
        /// any code not listed here.
        /// </summary>
        private static Dictionary<string, int> _maxWordsDic = new Dictionary<string, int>
        {
            {"ENG", 7},
            {"DEU", 7},
            {"FRA", 7},
            {"ESP", 7},
            {"POR", 7},
            { "RUS", 7 }
        };

        private static int _maxWordsDefault = 10;
        private static int GetMaxWords(string language)
        {
            if (_maxWordsDic.ContainsKey(language))
            {
                return _maxWordsDic[language];
            }
            return _maxWordsDefault;
        }

        /// <summary>
        /// Builds a lookup from lines of the form key, tab, value. The key is the text before the
        /// first tab, and the value is everything after it, including any further tabs. Lines
        /// without a tab are skipped, a repeated key keeps the value from its first line, and empty
        /// input gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> GetDicFromTabbedList(string tabbedText)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();

            using (StringReader reader = new StringReader(tabbedText))
            {
                while (reader.Peek() != -1)
                {
                    // read a line of text
                    string line = reader.ReadLine();
                    int tabIndex = line.IndexOf('\t');
                    if (tabIndex != -1 && !dic.ContainsKey(line.Substring(0, tabIndex)))
                    {
                        dic.Add(line.Substring(0, tabIndex), line.Substring(tabIndex + 1));
                    }
                }
            }
            return dic;
        }
    }

    internal class PortuguesePluralizer
    {
        const string _exceptionsRaw =
            "lápis\tlápis\r\n" +
            "ônibus\tônibus\r\n" +
            "vírus\tvírus\r\n" +
            "cais\tcais\r\n" +
            "pus\tpus\r\n" +
            "tênis\ttênis\r\n" +
            "atlas\tatlas\r\n" +
            "pires\tpires\r\n" +
            "mês\tmeses\r\n" +
            "mal\tmales\r\n" +
            "cônsul\tcônsules\r\n" +
            "cal\tcales\r\n" +
            "aval\tavales\r\n" +
            "mol\tmols\r\n" +
            "mão\tmãos\r\n" +
            "cidadão\tcidadãos\r\n" +
            "órgão\tórgãos\r\n" +
            "irmão\tirmãos\r\n" +
            "órfão\tórfãos\r\n" +
            "sótão\tsótãos\r\n" +
            "cristão\tcristãos\r\n" +
            "refrão\trefrãos\r\n" +
            "chão\tchãos\r\n" +
            "ênção\tbênçãos\r\n" +
            "artesão\tartesãos\r\n" +
            "grão\tgrãos\r\n" +
            "cânon\tcânones\r\n" +
            "português\tportugueses\r\n" +
            "cálix\tcálices\r\n" +
            "códex\tcódices\r\n" +
            "índex\tíndices\r\n" +
            "pagão\tpagãos\r\n" +
            "catalão\tcatalães\r\n" +
            "charlatão\tcharlatães\r\n" +
            "cão\tcães\r\n" +
            "pão\tpães\r\n" +
            "capitão\tcapitães\r\n" +
            "alemão\talemães\r\n" +
            "sacristão\tsacristães\r\n" +
            "capelão\tcapelães\r\n" +
            "escrivão\tescrivães\r\n" +
            "tabelião\ttabeliães\r\n" +
            "fuzil\tfuzis\r\n" +
            "infantil\tinfantis\r\n" +
            "gentil\tgentis\r\n" +
            "barril\tbarris\r\n" +
            "caráter\tcarateres\r\n" +
            "júnior\tjuniores\r\n" +
            "sênior\tseniores";

        /// <summary>
        /// Keys are the lower-case singulars, matching the lower-case lookup in PluralizeWord.
        /// </summary>
        private static Dictionary<string, string> _exceptions
            = Pluralizer.GetDicFromTabbedList(_exceptionsRaw);

        static Regex _invariableEndings = new Regex(@"x$");
        /// <summary>
        /// Rules are tried in order and the first matching ending wins, e.g. "jornal" becomes
        /// "jornais", "papel" becomes "papéis", "homem" becomes "homens", and "flor" becomes
        /// "flores". Because the last rule also matches words ending in s, invariable words such as
        /// "lápis" rely on the exception list, which is checked first.
        /// </summary>
        private static Tuple<Regex, string>[] _suffixRules = new Tuple<Regex, string>[]
        {
        Tuple.Create(new Regex(@"(a|u)l$"), @"$1is"),
        Tuple.Create(new Regex(@"el$"), @"éis"),
        Tuple.Create(new Regex(@"ol$"), @"óis"),
        Tuple.Create(new Regex(@"m$"), @"ns"),
        Tuple.Create(new Regex(@"il$"), @"eis"),
        Tuple.Create(new Regex(@"ão$"), @"ões"),
        Tuple.Create(new Regex(@"(r|n|s|z)$"), @"$1es"),
        };

        /// <summary>
        /// termIsAllCaps says whether the whole term is upper case, which decides whether an
        /// all-caps word is left alone or pluralized like any other word.
        /// </summary>
        private static string PluralizeWord(string word, bool termIsAllCaps)
        {
            if (!word.Any(x => Char.IsLetter(x)))
            {
                //Don't pluralize that have no letters, like !!
                return word;
            }
            if (word == word.ToUpper() & !termIsAllCaps)
            {
                //Won't pluralize words that are all capitals unless
                //the entire term is all capitals (D-TEL), (CD-BASE)
                return word;
            }
            string wordToPluralize = word.ToLower();
            
            // Exceptions are looked up in lower case, and the plural takes the word's case, e.g.
            // "Mão" -> "Mãos".
            if (_exceptions.ContainsKey(wordToPluralize))
            {
                return Pluralizer.MatchCase(word, _exceptions[wordToPluralize]);
            }
            // Matching runs on the lower-case copy, and the rewritten result then takes the
            // original word's case through MatchCase.
            foreach (Tuple<Regex, string> rule in _suffixRules)
            {
                Match match = rule.Item1.Match(wordToPluralize);
                if (match.Success)
                {
                    // The replacement pattern is the rule's pattern text with "$" appended, which
                    // still anchors at the end, so only the ending is rewritten: "leão" becomes
                    // "leões".
                    return Pluralizer.MatchCase(word, Regex.Replace(wordToPluralize, rule.Item1 + "$", rule.Item2));
                }
            }
            // Words ending in x that aren't exceptions stay as given, e.g. "tórax"; every other
            // word gets "s" appended to the word in its original case.
            if (_invariableEndings.IsMatch(wordToPluralize))
            {
                return word;
            }
            else
            {
                return word + "s";
            }

        }
        public static string PluralizeTerm(string term)
        {
            // Empty entries are dropped, so runs of spaces collapse to single spaces in the joined
            // result.
            var words = term.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length && i < 3; i++)
            {
                // Only the first three words are examined, and pluralizing stops at the word "do",
                // so "bloqueado do motor" pluralizes only the words before it.
                if (words[i].ToLower() == "do")
                {
                    //Stop at the word "do", the words after it stay singular
                    break;
                }
                if (words[i].EndsWith(","))
                {
                    //Hack to allow ECHELLE,SAPIN -> ECHELLES,SAPIN
                    words[i] = PluralizeWord(words[i].Substring(0, words[i].Length - 1), term == term.ToUpper()) + ",";
                    break;
                }
                else if (words[i].EndsWith(",") || words[i].Length == 1)
                {
                    break;
                }
                else
                {
                    // Each examined word is pluralized on its own, so "motor elétrico" becomes
                    // "motores elétricos".
                    words[i] = PluralizeWord(words[i], term == term.ToUpper());
                }
            }
            return String.Join(" ", words);
        }
    }
}
