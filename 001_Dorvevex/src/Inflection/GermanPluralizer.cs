using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dorvevex.Inflection
{
    internal class GermanPluralizer
    {
        // Ne contient pas tout mais quelques exemples. A key also matches the end of a compound,
        // so "rathaus" takes the plural of "haus".
        private const string _exceptionsRaw = @"amt	ämter
apfel	äpfel
antwort	antworten
arzt	ärzte
baum	bäume
bild	bilder
blatt	blätter
buch	bücher
bruder	brüder
bus	busse
dach	dächer
dorf	dörfer
fall	fälle
firma	firmen
fluss	flüsse
frau	frauen
gast	gäste
geld	gelder
glas	gläser
gut	güter
hand	hände
haus	häuser
herr	herren
hof	höfe
jahr	jahre
kind	kinder
kopf	köpfe
kraft	kräfte
land	länder
mann	männer
mensch	menschen
mutter	mütter
nacht	nächte
name	namen
plan	pläne
platz	plätze
raum	räume
satz	sätze
schrank	schränke
sohn	söhne
staat	staaten
stadt	städte
stuhl	stühle
tag	tage
thema	themen
tochter	töchter
vater	väter
vertrag	verträge
virus	viren
wand	wände
wort	wörter
zahn	zähne
zug	züge";

        /// <summary>
        /// Tried in order, the first match wins; endings with an unchanged plural come first.
        /// </summary>
        private static Tuple<Regex, string>[] _suffixRules = new[]
        {
            Tuple.Create(new Regex("(er|el|en|chen|lein)$"), "$1"),
            Tuple.Create(new Regex("(er|nd|t|g)in$"), "$1innen"),
            Tuple.Create(new Regex("nis$"), "nisse"),
            Tuple.Create(new Regex("um$"), "en"),
            Tuple.Create(new Regex("([aouy]|[^e]i)$"), "$1s"),
            Tuple.Create(new Regex("e$"), "en"),
            Tuple.Create(new Regex("(ung|heit|keit|schaft|on|tät|ik|ur|ei|ant|ent|ist|or)$"), "$1en"),
        };

        private static Dictionary<string, string> _exceptions = Pluralizer.GetDicFromTabbedList(_exceptionsRaw);

        /// <summary>
        /// Articles and prepositions end the part of the term that is pluralized.
        /// </summary>
        private static HashSet<string> _dontPluralize = new HashSet<string>
        {
            "der", "die", "das", "des", "dem", "den", "ein", "eine", "eines", "einer",
            "für", "von", "vom", "zur", "zum", "mit", "aus", "bei", "nach", "über", "unter", "und", "oder", "im", "in", "am", "an", "auf",
        };

        /// <summary>
        /// Nouns only. The casing of the first letter is kept, and an all-caps word is written
        /// in capitals.
        /// </summary>
        private static string PluralizeNoun(string word)
        {
            var lower = word.ToLowerInvariant();
            var plural = lower + "e";
            var exception = _exceptions.Keys.Where(k => lower.EndsWith(k)).OrderByDescending(k => k.Length).FirstOrDefault();
            if (exception != null)
            {
                plural = lower.Substring(0, lower.Length - exception.Length) + _exceptions[exception];
            }
            else
            {
                var rule = _suffixRules.FirstOrDefault(r => r.Item1.IsMatch(lower));
                if (rule != null)
                    plural = rule.Item1.Replace(lower, rule.Item2);
            }
            if (word == word.ToUpperInvariant())
                return plural.ToUpperInvariant();
            return char.IsUpper(word[0]) ? char.ToUpperInvariant(plural[0]) + plural.Substring(1) : plural;
        }

        /// <summary>
        /// Adjectives before the noun take the strong plural ending -e ("neuer" and "neues" give
        /// "neue"); the first capitalized word is the noun, and pluralization stops after it.
        /// Example: "neues Rathaus der Stadt" gives "neue Rathäuser der Stadt".
        /// </summary>
        public static string PluralizeTerm(string term)
        {
            var words = term.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            bool allCaps = term == term.ToUpperInvariant();
            for (int i = 0; i < words.Length; i++)
            {
                var word = words[i];
                if (_dontPluralize.Contains(word.ToLowerInvariant()) || !word.Any(char.IsLetter))
                    break;
                // An all-caps word in a mixed-case term is an acronym, as in "PDF Datei".
                if (!allCaps && word.Length > 1 && word == word.ToUpperInvariant())
                    continue;
                // In an all-caps term only the last word is taken as the noun.
                bool isNoun = allCaps ? i == words.Length - 1 : char.IsUpper(word[0]) || i == words.Length - 1;
                if (isNoun)
                {
                    words[i] = PluralizeNoun(word);
                    break;
                }
                words[i] = Regex.Replace(word, "(er|es)$", allCaps ? "E" : "e", RegexOptions.IgnoreCase);
            }
            return String.Join(" ", words);
        }
    }
}
