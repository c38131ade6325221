using System;
using System.Text.RegularExpressions;

namespace Dorvevex.ContentParsing
{
	public static partial class Legacy
	{
		/// <summary>
		/// Normalises horizontal whitespace and collapses blank lines; only CRLF line endings are
		/// recognised, so a lone LF is left as is. Null input throws on the first Replace.
		/// </summary>
		public static string FixWhitespace(string content)
		{
			// Des tabs deviennent des espaces
			content = content.Replace("\t", " ");
			
			// Jamais deux espaces l'un à la suite de l'autre
			while (Regex.IsMatch(content, "  "))
				content = content.Replace("  ", " ");

			// \r\n à la fin d'un ligne (après un espace)
			while (Regex.IsMatch(content, "\r\n \r\n"))
				content = content.Replace("\r\n \r\n", "\r\n");

			// Lignes vides doubles
			while (Regex.IsMatch(content, @"\r\n\r\n"))
				content = content.Replace("\r\n\r\n", "\r\n");

			return content;
		}

		/// <summary>
		/// Joins lines that were broken inside a sentence, such as text wrapped at a fixed width.
		/// Only CRLF breaks are considered, and the order of the steps matters.
		/// </summary>
		public static string FixFakeLinefeeds(string content)
		{
			// Sauts de ligne immédiatement suivis d'une lettre minuscule
			// ou encore, à la suite d'un trait d'union, d'un point-virgule, d'une apostrophe ou d'une virgule
			content = Regex.Replace(content, @"([\p{Ll}\-,;'`])\r\n(\p{Ll})", "$1 $2");

			// Ligne qui se termine par un espace et qui est suivie d'une ligne commençant par un espace
			content = Regex.Replace(content, @" \r\n ", " \r\n");

			// Traits d'union en fin de ligne
			content = Regex.Replace(content, @"(\p{Ll})-\r\n(\p{Ll})", "$1-$2");

			// Fins de ligne isolées (précédées ou suivies d'un espace) :
			// chaque cas est évalué dans la méthode EvaluateFakeLinefeed.
			content = Regex.Replace(content, @"[^ ] \r\n[^ ]", new MatchEvaluator(EvaluateFakeLinefeed));
			// Second pass for the mirror case, a space after the break. Regex.Replace does not
			// rescan the text it has replaced, so the two patterns cannot share one pass.
			content = Regex.Replace(content, @"[^ ]\r\n [^ ]", new MatchEvaluator(EvaluateFakeLinefeed));

			return content;
		}

		/// <summary>
		/// The match is three or four characters with the CRLF inside; a is the last non-space
		/// character before the break, and b is the first one after it.
		/// </summary>
		private static string EvaluateFakeLinefeed(Match m)
		{
			char a = m.Value[0];
			char b = m.Value[m.Value.Length - 1];

			// Si la première lettre de la ligne suivante est une minuscule,
			// ou si elle est une majuscule et que la dernière lettre de la ligne est une minuscule,
			// ou encore si elle est un guillemet français fermant (») et que
			// la ligne se termine par une minuscule ou un point,
			// alors, on joint ces deux lignes.
			// (il s'agit d'une estimation seulement; quelques exceptions peuvent subsister).
			if (char.IsLower(b) ||
				(char.IsUpper(b) && char.IsLower(a)) ||
				(b == '»' && (char.IsLower(a) || a == '.')))
			{
				// Only the CRLF is removed; the adjoining space stays, so the words remain
				// separated.
				return m.Value.Replace("\r\n", "");
			}
			return m.Value;
		}
	}
}
