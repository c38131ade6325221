/*
 * Reduces French words to a singular base form and builds base forms of multi-word terms.
 * LemmatizeWord checks a keep list and two blocking endings, then a table of irregular plurals,
 * then regex suffix rewrites. LemmatizeTerm applies it to each word until the first listed
 * preposition or article, then copies that word and all later ones unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dorvevex.LogiTrans2.Terminology
{
	internal static class FrenchLemmatizer
	{
		/// <summary>
		/// Unchanged words come back in their original case, but exception and suffix results are
		/// built from the lower-cased word; for example, "Tables" becomes "table" via "es$".
		/// </summary>
		public static string LemmatizeWord(string word)
		{
			var lower = word.ToLower();
			if (_invariable.Contains(lower) || _invariableEndingRx.IsMatch(lower))
				return word;
			if (_exceptions.ContainsKey(lower))
				return _exceptions[lower];
			// The first pattern in the dictionary's enumeration that matches is applied. "bateaux"
			// matches both "eaux$" and "aux$", so whichever comes first decides between "bateau"
			// and "bateal".
			foreach (var suffix in _suffixToLemmatizedSuffix.Keys)
			{
				if (Regex.IsMatch(lower, suffix))
					return Regex.Replace(lower, suffix, _suffixToLemmatizedSuffix[suffix]);
			}
			return word;
		}

		public static string LemmatizeTerm(IList<string> words)
		{
			var lemm = "";
			var articles = new HashSet<string>(new [] { "de", "des", "pour", "par", "les", "des", "sur", "à", "au", "aux", "hors", "en", "d'" });
			var firstArticle = false;
			foreach (var s in words)
			{
				if (articles.Contains(s.ToLower()))
				{
					// Once set, this flag is never cleared, so ["Réglages", "des", "vannes"] gives
					// "réglage des vannes".
					firstArticle = true;
				}
				if(!firstArticle)
				{
					lemm += LemmatizeWord(s) + " ";
				}
				else
				{
					lemm += s + " ";
				}
			}
			return lemm.TrimEnd();
		}

		static HashSet<string> _invariable = new HashSet<string> { "pas", "tas", "repas", "sous", "aux", "temps", "printemps", "corps", "moins", "temps", "hors", "contretemps", "tiers", "plus", "cours", "sans", "remords", "fonds", "pays", "abus", "refus", "sens", "avis", "pays", "taux", "surplus", "processus", "consensus", "modus", "bonus", "fétus", "fœtus", "foetus", "corpus", "bolus", "cactus", "focus", "terminus", "thésaurus", "versus", "bus", "autobus", "omnibus", "dangereux", "heureux", "respectueux", "lumineux", "coûteux", "secours", "deux", "corps", "très", "grès", "appris", "bas", "las", "ras", "sus", "gars", "dais", "jars", "gras", "bras", "mépris", "bris", "gris", "gros", "accès", "onéreux", "malheureux", "obtus", "opus", "pus", "anus", "obus", "jus", "refus", "cursus", "hiatus", "lapsus", "consensus", "sus", "windows", "concours", "parcours", "discours", "inclus", "rebours", "vers", "travaux", "sérieux", "recours", "rocailleux", "volumineux", "envers", "vers", "dans", "hors", "après", "sous", "sans", "Windows" };
		static Dictionary<string, string> _exceptions = new Dictionary<string, string> { { "tuyaux", "tuyau" }, { "matches", "match" }, { "chevaux", "cheval" }, {"apprentis", "apprenti"},  { "lois", "lois"}, { "parois", "paroi"}, { "numéros", "numéro"}, {"envois", "envoi"}, {"scénarios", "scénario"} };
		static Regex _invariableEndingRx = new Regex("ss$|ieux$");

		static Dictionary<string, string> _suffixToLemmatizedSuffix = new Dictionary<string, string>
			{
				{"([bcdfghjklmnpqurstvwxyz])s$", "$1"},
				{ "eaux$", "eau"},
				{ "aux$", "al"},
				{ "eux$", "eu"},
				{ "és$", "é"},
				{ "ées$", "ée"},
				{ "es$", "e"}
			};
	}
}
