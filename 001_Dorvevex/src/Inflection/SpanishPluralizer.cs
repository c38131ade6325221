/*
 * Pluralizes short Spanish terms word by word. PluralizeTerm walks the first words of a term and
 * hands each word to PluralizeWord. PluralizeWord tries a fixed no-change list, then an exception
 * table parsed from a tab-separated literal, then ordered suffix rules, and finally appends s.
 * Results from the table and the rules go through Pluralizer.MatchCase together with the original
 * word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dorvevex.Inflection
{
    internal class SpanishPluralizer
    {
        // Ne contient pas tout mais quelques exemples
        private const string _exceptionsRaw = @"acimut	acimutes
aguarrás	aguarrás
antigás	antigás
asíndeton	asíndeton
azimut	azimutes
bongó	bongós
buscapiés	buscapiés
champú	champús
chischás	chischás
ciempiés	ciempiés
club	clubes
compost	compost
dandy	dandis
entredós	entredós
espray	espráis
espécimen	especimenes
extradós	extradós
fax	faxes
fratás	fratás
gachí	gachís
gay	gais
guay	guays
jersey	jerséis
kibutz	kibutz
magníficat	magníficat
mamá	mamás
menú	menús
milpiés	milpiés
obús	obuses
panty	pantis
papá	papás
pasapurés	pasapurés
pasapurés	pasapurés
pirulí	pirulís
pony	ponis
popurrí	popurrís
récord	records
régimen	regimenes
spam	spams
sofá	sofás
sutás	sutás
vals	valses
vermú	vermús
whisky	whiskys
wáter	waters";


        /// <summary>
        /// Tried in order, and the first match wins: canción matches ón and becomes canciones,
        /// lápiz becomes lápices, tórax and lunes stay unchanged through the vowel-plus-x/s rule,
        /// and papel gains es.
        /// </summary>
        private static Tuple<Regex, string>[] _suffixRules = new[]
        {
            Tuple.Create(new Regex("ás$"), "ases"),
            Tuple.Create(new Regex("és$"), "eses"),
            Tuple.Create(new Regex("ós$"), "oses"),
            Tuple.Create(new Regex("ón$"), "ones"),
            Tuple.Create(new Regex("ús$"), "uses"),
            Tuple.Create(new Regex("án$"), "anes"),
            Tuple.Create(new Regex("én$"), "enes"),
            Tuple.Create(new Regex("ín$"), "ines"),
            Tuple.Create(new Regex("ún$"), "unes"),
            Tuple.Create(new Regex("z$"), "ces"),
            Tuple.Create(new Regex("(a|e|i|o|u|í)(x|s)$"), "$1$2"),
            Tuple.Create(new Regex("(d|j|l|n|r|y|í|ú|x|ch|m|b)$"), "$1es"),
        };


        /// <summary>
        /// Built once from _exceptionsRaw, mapping singular to plural, and consulted before the
        /// suffix rules.
        /// </summary>
        private static Dictionary<string, string> _exceptions = Pluralizer.GetDicFromTabbedList(_exceptionsRaw);



        private static string PluralizeWord(string word, bool termIsAllCaps)
        {
            // ---------------------------------------------
            // Special-cases
            // ---------------------------------------------

            var noChangeList = new HashSet<string>
            {
                "dinero",
                "hambre",
                "gente",
            };

            // Checked against the word exactly as given, so a capitalised Dinero is not matched
            // here.
            if (noChangeList.Contains(word))
                return word;


            // Tokens without any letter, such as numbers, are returned unchanged.
            if (!word.Any(x => char.IsLetter(x)))
                return word;


            // ---------------------------------------------
            // Spanish plural rules
            // ---------------------------------------------

            if (word == word.ToUpper())
            {
                // The word is 100% all upper case, we need to know if the term is all upper case
                // if not, we don't pluralize previously deducted acronym
                if (!termIsAllCaps)
                {
                    return word; 
                }
            }

            // Lookups and rules work on the lowercased word; their result takes the word's case.
            var newWord = word.ToLower(); 

            // Exceptions override the rules: menú gives menús and gay gives gais, where the rules
            // would have added es.
            if (_exceptions.ContainsKey(newWord))
            {
                return Pluralizer.MatchCase(word, _exceptions[newWord]);
            }

            // 2. Handle the general rules.
            foreach (var rule in _suffixRules)
            {
                if (rule.Item1.IsMatch(newWord))
                {                    
                    // rule.Item1 converts back to its pattern text, so an extra $ is appended; the
                    // anchor still holds, and only the matched suffix is replaced.
                    return Pluralizer.MatchCase(word, Regex.Replace(newWord, rule.Item1 + "$", rule.Item2));
                }
            }


            // 3. If no pattern matched, assume the default: append 's'.
            return word + "s";
        }


        public static string PluralizeTerm(string term)
        {
            // Stop words: pluralizing ends at the first of these, so cuenta de ahorro becomes
            // cuentas de ahorro.
            var dontPluralize = new HashSet<string>
            {
                "de",
                "del",
                "el",
                "la",
                "los",
                "sobre",
                "entre",
                "para",
                "a", 
                "al",
                "por",
                "que",
                "ante",
                "con",
                "en",
                "sin",
            };

            // Empty entries are dropped and the words are rejoined with single spaces, so repeated
            // spaces collapse.
            var words = term.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                // At most the first three words are pluralized: casa blanca grande nueva gives
                // casas blancas grandes nueva.
                if (i >= 3)
                    break;

                // dont pluralize
                if (dontPluralize.Contains(words[i].ToLower()))
                    break;

                // A trailing comma ends the head phrase: the word before it is pluralized, the
                // comma is restored, and the rest is left alone.
                if (words[i].EndsWith(","))
                {
                    words[i] = PluralizeWord(words[i].Substring(0, words[i].Length - 1), term == term.ToUpper()) + ",";
                    break;
                }

                // Words ending in a period are treated as abbreviations and stop pluralization, as
                // do one-letter words.
                if(words[i].EndsWith("."))
                {
                    break;
                }
                else if(words[i].Length == 1) 
                {
                    break;
                }

                // The all-caps flag applies to the whole term, so an uppercase word inside a
                // mixed-case term counts as an acronym and is kept as is.
                words[i] = PluralizeWord(words[i], term == term.ToUpper());
            }

            return String.Join(" ", words);
        }

    }
}
