using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dorvevex.Inflection
{
    internal class RussianPluralizer
    {
        // Ne contient pas tout mais quelques exemples
        private const string _exceptionsRaw = @"адрес	адреса
берег	берега
брат	братья
время	времена
глаз	глаза
год	годы
город	города
день	дни
директор	директора
дерево	деревья
дом	дома
дочь	дочери
друг	друзья
имя	имена
кофе	кофе
лист	листья
мать	матери
меню	меню
номер	номера
паспорт	паспорта
поезд	поезда
ребёнок	дети
рынок	рынки
сын	сыновья
стул	стулья
такси	такси
учитель	учителя
цвет	цвета
человек	люди";

        private static Dictionary<string, string> _exceptions = Pluralizer.GetDicFromTabbedList(_exceptionsRaw);

        /// <summary>
        /// Nominative plural endings of nouns, tried in order. After г, к, х, ж, ш, щ and ч the
        /// ending is и, not ы.
        /// </summary>
        private static Tuple<Regex, string>[] _nounRules = new[]
        {
            Tuple.Create(new Regex("мя$"), "мена"),
            Tuple.Create(new Regex("([гкхжшщч])а$"), "$1и"),
            Tuple.Create(new Regex("а$"), "ы"),
            Tuple.Create(new Regex("[яйь]$"), "и"),
            Tuple.Create(new Regex("о$"), "а"),
            Tuple.Create(new Regex("е$"), "я"),
            Tuple.Create(new Regex("ец$"), "цы"),
            Tuple.Create(new Regex("([гкхжшщч])$"), "$1и"),
            Tuple.Create(new Regex("([бвдзлмнпрстфц])$"), "$1ы"),
        };

        /// <summary>
        /// Adjective endings; ой and ий are left to the noun rules when the word ends the term.
        /// </summary>
        private static Tuple<Regex, string>[] _adjectiveRules = new[]
        {
            Tuple.Create(new Regex("([гкхжшщч])(ий|ой|ая|ое)$"), "$1ие"),
            Tuple.Create(new Regex("(ий|ее|яя)$"), "ие"),
            Tuple.Create(new Regex("(ый|ой|ая|ое)$"), "ые"),
        };

        private static Regex _adjectiveEndings = new Regex("(ый|ий|ой|ая|яя|ое|ее)$");
        private static Regex _adjectiveOnlyEndings = new Regex("(ый|ая|яя|ое|ее)$");

        /// <summary>
        /// Prepositions and conjunctions end the part of the term that is pluralized.
        /// </summary>
        private static HashSet<string> _dontPluralize = new HashSet<string>
        {
            "в", "во", "на", "для", "с", "со", "по", "о", "об", "от", "до", "из", "к", "у", "и", "или", "при", "без", "под", "над",
        };

        private static string Replace(Tuple<Regex, string>[] rules, string word)
        {
            var rule = rules.FirstOrDefault(r => r.Item1.IsMatch(word));
            return rule == null ? word : rule.Item1.Replace(word, rule.Item2);
        }

        private static string PluralizeWord(string word, bool asAdjective)
        {
            var lower = word.ToLowerInvariant();
            string plural;
            if (asAdjective)
                plural = Replace(_adjectiveRules, lower);
            else if (_exceptions.ContainsKey(lower))
                plural = _exceptions[lower];
            else
                plural = Replace(_nounRules, lower);
            // The casing of the word is kept: capitals stay capitals, and a capital first letter
            // stays one.
            if (word.Length > 1 && word == word.ToUpperInvariant())
                return plural.ToUpperInvariant();
            return char.IsUpper(word[0]) ? char.ToUpperInvariant(plural[0]) + plural.Substring(1) : plural;
        }

        /// <summary>
        /// Adjectives before the noun are pluralized with it; the first word that is not an
        /// adjective is the noun, and what follows it (a genitive complement) is kept. Example:
        /// "новая книга учителя" gives "новые книги учителя".
        /// </summary>
        public static string PluralizeTerm(string term)
        {
            var words = term.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                var lower = words[i].ToLowerInvariant();
                if (_dontPluralize.Contains(lower) || !words[i].Any(char.IsLetter))
                    break;
                bool isLast = i == words.Length - 1;
                if (_adjectiveOnlyEndings.IsMatch(lower) || (!isLast && _adjectiveEndings.IsMatch(lower)))
                {
                    words[i] = PluralizeWord(words[i], true);
                }
                else
                {
                    words[i] = PluralizeWord(words[i], false);
                    break;
                }
            }
            return String.Join(" ", words);
        }
    }
}
