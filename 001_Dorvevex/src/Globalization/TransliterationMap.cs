using System;
using System.Collections.Generic;

namespace Dorvevex.Globalization
{
	internal static partial class TransliterationMap
	{
		/// <summary>
		/// True only for characters that have an entry in the map, including those whose
		/// replacement is empty.
		/// </summary>
		public static bool IsSupported(char c)
		{
			return _map.ContainsKey(c);
		}

		/// <summary>
		/// Throws KeyNotFoundException for a character that IsSupported rejects, so callers check
		/// IsSupported first. The array returned is the one stored in the map, not a copy, so
		/// writing into it changes the result for every later lookup of that character. An empty
		/// array means the character is dropped from the output, not that it is unsupported.
		/// </summary>
		public static char[] GetReplacements(char c)
		{
			return _map[c];
		}

		public static bool IsCJK(char c)
		{
			// The condition is true only when c lies outside every range, so a character inside
			// any single range skips this branch and reaches the true return.
			if ((c < '\u2e80' || c >= '\ua4d0')
				&& (c < '\ua700' || c >= '\ua720')
				&& (c < '\uf900' || c >= '\ufb00')
				&& (c < '\ufe30' || c >= '\ufe50')
				&& (c < 0x1B000 || c >= 0x1B0FF)
				&& (c < 0x20000 || c >= 0x2F9A0))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds the whole table in one pass. Dictionary.Add throws ArgumentException on a
		/// repeated key, so each character may be added by only one of the loaders below. A
		/// character listed in two blocks stops the build instead of letting one value override the
		/// other.
		/// </summary>
		private static Dictionary<char, char[]> LoadMap()
		{
			// The capacity is set ahead of time so the dictionary does not resize and rehash while
			// the blocks are added. It is only a starting size, so more entries still fit.
			Dictionary<char, char[]> map = new Dictionary<char, char[]>(8272);

			// C0 Controls and Basic Latin (includes ASCII), LATIN-1 Supplement
			GetBasicLatinMap(map);
			// Latin-1 comes right after Basic Latin, and its characters are all above 127, so the
			// two loaders never add the same key.
			GetLatin1SupMap(map);

			// Latin Extended-A
			GetLatinExtAMap(map);

			// Latin Extended-B
			GetLatinExtBMap(map);

			// IPA Extensions
			GetIpaExtMap(map);

			// Greek and Coptic
			GetGreekMap(map);

			// Cyrillic
			GetCyrillicMap(map);

			// Armenian
			GetArmenianMap(map);

			// Hebrew
			GetHebrewMap(map);

			// Arabic
			GetArabicMap(map);

			// Arabic Supplement
			GetArabicSupMap(map);

			// Arabic Extended-A
			GetArabicExtAMap(map);

			// Devanagari
			GetDevanagariMap(map);

			// Bengali
			GetBengaliMap(map);

			// Thai
			GetThaiMap(map);

			// Georgian
			GetGeorgianMap(map);

			// Ethiopic
			GetEthiopicMap(map);

			// Unified Canadian Aboriginal Syllabics
			GetUnifiedCanadianAboriginalSyllabicsMap(map);

			// Tagalog
			GetTagalogMap(map);

			// Unified Canadian Aboriginal Syllabics Extended
			GetUnifiedCanadianAboriginalSyllabicsExtendedMap(map);

			// Cyrillic Extended-C
			GetCyrillicExtendedCMap(map);

			// Georgian Extended
			GetGeorgianExtendedMap(map);

			// Latin Extended Additional
			GetLatinExtAddMap(map);

			// Greek Extended
			GetGreekExtMap(map);

			// General Punctuation
			GetGeneralPunctMap(map);

			// Superscripts and Subscripts
			GetSuperSubMap(map);

			// Currency Symbols
			GetCurrencySymbolsMap(map);

			// Diatricitical Symbols
			GetDiacriticalSymbolsMap(map);

			// Letterlike Symbols
			GetLetterlikeSymbolsMap(map);

			// Number Forms
			GetNumberFormsMap(map);

			// Arrows to Optical Character Recognition
			GetArrowsToOcrMap(map);

			// Enclosed Alphanumerics
			GetEnclosedAlphaNumsMap(map);

			// Box Drawing to Miscellaneous Symbols
			GetBoxToMiscSymbMap(map);

			// Dingbats
			GetDingbatMap(map);

			// Mathematical Alphanumeric Symbols to Supplemental Arrows-C
			GetMathAToSymbArrowsMap(map);

			// Latin Extended-C
			GetLatinExtCMap(map);

			// Coptic
			GetCopticMap(map);

			// Georgian Suppliment
			GetGeorgianSuppMap(map);

			// Ethiopic Extended
			GetEthiopicExtMap(map);

			// Cyrillic Extended-A
			GetCyrillicExtAMap(map);

			// Suppliment Punctuation
			GetSupplementalPunctMap(map);

			// CJK Symbols and Punctuation
			GetCjkPunctMap(map);

			// Hirigana
			GetHiragana(map);

			// Katakana
			GetKatakana(map);

			// Katakana Phonetic Extensions
			GetKatakanaPhoneticExtensions(map);

			// Cyrillic Extended-B
			GetCyrillicExtBMap(map);

			// Latin Extended-D
			GetLatinExtDMap(map);

			// Common Indic Number Forms
			GetCmnIndicNumberFormsMap(map);

			// Devanagari Extended
			GetDevanagariExtMap(map);

			// Ethiopic Extended-A
			GetEthiopicExtAMap(map);

			// Latin Extended-E
			GetLatinExtEMap(map);

			// Alphabetic Presentation Forms
			GetAlphaPresFormsMap(map);

			// Arabic Presentation Forms-A
			GetArabicPresFormsAMap(map);

			// Vertical Forms
			GetVerticalFormsMap(map);

			// Small Forms
			GetSmallFormsMap(map);

			// Arabic Presentation Forms-B
			GetArabicPresFormsBMap(map);

			// Halfwidth and Fullwidth Forms
			GetHalfWFullWFormsMap(map);

			// Every character has at least one entry here, but some entries are empty arrays,
			// which remove the character from the output.
			return map;
		}

		/// <summary>
		/// Maps every code point from 0 to 127 to itself, control characters included, so ASCII
		/// text passes through unchanged.
		/// </summary>
		private static void GetBasicLatinMap(Dictionary<char, char[]> map)
		{
			// The upper bound is inclusive, so DEL (127) is mapped as well.
			for (int i = 0; i <= 127; i++)
			{
				char d = (char)i;
				map.Add(d, new char[] { d });
			}
		}

		/// <summary>
		/// Single-character replacements come from two parallel strings, where the character at
		/// index i of from becomes the character at index i of to. Characters that need more than
		/// one output character are added one by one afterwards.
		/// </summary>
		private static void GetLatin1SupMap(Dictionary<char, char[]> map)
		{
			// Every character here must also have a slot at the same position in to. Inserting or
			// removing one character on only one side shifts every later pairing.
			const string from = "¡¢£¤¥¦§ª¬¯´·¸¿" +
			                    "ÀÁÂÃÄÅÇÈÉÊËÌÍÎÏ" +
			                    "ÐÒÓÔÕÖ×ØÙÚÛÜÝ" +
			                    "àáâãäåçèéêëìíîï" +
			                    "ðòóôõö÷øùúûüýÿ";

			// Blanks are placeholders whose characters become a single space; they are not
			// separators. This string must be at least as long as from, or the loop throws
			// IndexOutOfRangeException. Any extra characters at the end are never read.
			const string to = " $$*$|#@  '-  " +
			                  "AAAAAASEEEEIIIIDOOOOO*OUUUUY" +
			                  "aaaaaaseeeeiiiidooooo/ouuuuyy";

			// Each entry is a new one-element array, so no two keys share storage.
			for (int i = 0; i < from.Length; i++)
			{
				map.Add(from[i], new char[] { to[i] });
			}

			// These characters are kept out of the from string so that the parallel strings stay
			// aligned.
			map.Add('\xa0', new char[] { ' ' });     // No-Break Space
			map.Add('¨', new char[] { '\"' });       // Diaeresis
			map.Add('«', new char[] { '\"' });       // Left Guillemet
			map.Add('\xad', new char[] { '-' });     // Soft Hyphen
			// Word replacements are padded with spaces on both sides so they do not join the
			// letters around them. For example, "a©b" becomes "a COPY b".
			map.Add('©', new char[] { ' ', 'C', 'O', 'P', 'Y', ' ' });    // Copyright Symbol
			map.Add('®', new char[] { ' ', 'R', 'E', 'G', 'D', ' ' });    // Registered Trade Mark Symbol
			map.Add('°', new char[] { ' ', 'D', 'E', 'G', ' ' });    // Degree Symbol
			map.Add('±', new char[] { ' ', 'P', 'M', 'N', ' ' });    // Plus-Minus Sign
			map.Add('²', new char[] { ' ', 'S', 'Q', 'R', ' ' });    // Superscript Two / Squared
			map.Add('³', new char[] { ' ', 'C', 'B', 'E', ' ' });    // Superscript Three / Cubed
			map.Add('µ', new char[] { ' ', 'M', 'C', 'R', ' ' });    // Micro Sign
			map.Add('¶', new char[] { ' ', 'G', 'R', 'F', ' ' });    // Pilcrow / Paragraph Sign
			map.Add('¹', new char[] { ' ', 'S', 'U', 'P', '1', ' ' });    // Superscript One
			map.Add('º', new char[] { ' ', 'X', '0', ' ' });    // Masculine Ordinal Indicator
			map.Add('»', new char[] { '\"' });       // Right Guillemet
			// The fractions map to a digit followed by Q, always padded with spaces.
			map.Add('¼', new char[] { ' ', '1', 'Q', ' ' });    // Vulgar Fractural One Quarter
			map.Add('½', new char[] { ' ', '2', 'Q', ' ' });    // Vulgar Fraction One Half
			map.Add('¾', new char[] { ' ', '3', 'Q', ' ' });    // Vulgar Fraction Three Quarters
			map.Add('Æ', new char[] { 'A', 'E' });   // Latin Capital Letter AE
			// Ñ maps to GN instead of a plain N, keeping the sound apart from N.
			map.Add('Ñ', new char[] { 'G', 'N' });   // Latin Capital Letter N Tilde
			map.Add('Þ', new char[] { 'T', 'H' });   // Latin Capital Letter Thorn
			// ß keeps lower case because it has no capital form in this block.
			map.Add('ß', new char[] { 's', 's' });   // Latin Small Letter Sharp S
			map.Add('æ', new char[] { 'a', 'e' });   // Latin Small Letter AE
			map.Add('ñ', new char[] { 'g', 'n' });   // Latin Small Letter N Tilde
			map.Add('þ', new char[] { 't', 'h' });   // Latin Small Letter Thorn
		}

		/// <summary>
		/// Uses the same parallel-string rule: from[i] maps to to[i], and both strings must stay
		/// the same length.
		/// </summary>
		private static void GetLatinExtAMap(Dictionary<char, char[]> map)
		{
			const string from = "ĀāĂăĄąĆćĈĉĊċČčĎďĐđĒēĔĕĖėĘęĚěĜĝĞğĠġĢģĤĥĦħĨĩĪīĬĭĮįİıĴĵĶķĸĹĺĻļĽľĿŀŁłŃńŅņŇňŉŊŋŌōŎŏŐőŔŕŖŗŘřŚśŜŝŞşŠšŢţŤťŦŧŨũŪūŬŭŮůŰűŲųŴŵŶŷŸŹźŻżŽžſ";

			// Each character lines up with one character of from. Editing one string without the
			// other shifts every mapping after that point.
			const string to = "AaAaAaCcCcCcCcDdDdEeEeEeEeEeGgGgGgGgHhHhIiIiIiIiIiJjKkkLlLlLlLlLlNnNnNnnNnOoOoOoRrRrRrSsSsSsSsTtTtTtUuUuUuUuUuUuWwYyYZzZzZzs";

			for (int i = 0; i < from.Length; i++)
			{
				map.Add(from[i], new char[] { to[i] });
			}

			// The ligatures expand to two letters, so they are kept out of the parallel strings.
			map.Add('Ĳ', new char[] { 'I', 'J' }); // Latin Capital Letter Ligature IJ
			map.Add('ĳ', new char[] { 'i', 'j' }); // Latin Small Letter Ligature IJ
			map.Add('Œ', new char[] { 'O', 'E' }); // Latin Capital Letter Ligature OE
			map.Add('œ', new char[] { 'o', 'e' }); // Latin Small Letter Ligature OE
		}

		/// <summary>
		/// Also holds a few Cyrillic letters at the end of from, which GetCyrillicMap must not add
		/// again, or Add throws.
		/// </summary>
		private static void GetLatinExtBMap(Dictionary<char, char[]> map)
		{
			const string from = "ƀƁƂƃƄƅƆƇƈƉƊƋƌƍƎƏƐƑƒƓƔƖƗƘƙƚƛƜƝƞƟƠơƤƥƧƨƩƪƫƬƭƮƯưƱƲƳƴƵƶƷƸƹƺƻƼƽƾƿǀǁǂǃǍǎǏǐǑǒǓǔǕǖǗǘǙǚǛǜǝǞǟǠǡǤǥǦǧǨǩǪǫǬǭǮǯǰǴǵǷǸǹǺǻǾǿȀȁȂȃȄȅȆȇȈȉȊȋȌȍȎȏȐȑȒȓȔȕȖȗȘșȚțȜȝȞȟȠȡȤȥȦȧȨȩȪȫȬȭȮȯȰȱȲȳȴȵȶȷȺȻȼȽȾȿɀɁɂɃɄɅɆɇɈɉɊɋɌɍɎɏӃӄӅӆ";

			// Must match from character for character. The blank slots give a space for the
			// characters at those positions.
			const string to = "bBBBbbOCcDDDDdEAEFfGGIIƘkllMNnOOoPpSsSstTtTUuUUYyZzZZzzZZzZWTTQQAaIiOoUuUuUuUuUueAaAaGgGgKkQqQqZzJGgWNnAaOoAaAaEeEeIiIiOoOoRrRrUuUuSsTtZzHhNdZzAaEeOoOoOoOoYylntjACcLTsz  BUVEeJjQqRrYyKkFf";

			for (int i = 0; i < from.Length; i++)
			{
				map.Add(from[i], new char[] { to[i] });
			}

			// The two-letter outputs keep the case pattern of the source. Title-case digraphs such
			// as ǅ become "Dz", not "DZ".
			map.Add('ƕ', new char[] { 'h', 'v' });   // Latin Small Letter Hv
			map.Add('Ƣ', new char[] { 'O', 'I' });   // Latin Capital Letter OI 
			map.Add('ƣ', new char[] { 'o', 'i' });   // Latin Small Letter OI
			map.Add('Ʀ', new char[] { 'Y', 'R' });   // Latin Letter YR
			map.Add('Ǆ', new char[] { 'D', 'Z' });   // Latin Capital Letter DZ With Caron
			map.Add('ǅ', new char[] { 'D', 'z' });   // Latin Capital Letter D With Small Letter Z With Caron
			map.Add('ǆ', new char[] { 'd', 'z' });   // Latin Small Letter DZ With Caron
			map.Add('Ǉ', new char[] { 'L', 'J' });   // Latin Capital Letter LJ
			map.Add('ǈ', new char[] { 'L', 'j' });   // Latin Capital Letter L With Small Letter J
			map.Add('ǉ', new char[] { 'l', 'j' });   // Latin Small Letter LJ
			map.Add('Ǌ', new char[] { 'N', 'J' });   // Latin Capital Letter NJ
			map.Add('ǋ', new char[] { 'N', 'j' });   // Latin Capital Letter N With Small Letter J
			map.Add('ǌ', new char[] { 'n', 'j' });   // Latin Small Letter NJ
			map.Add('Ǣ', new char[] { 'A', 'E' });   // Latin Capital Letter AE With Macron
			map.Add('ǣ', new char[] { 'a', 'e' });   // Latin Small Letter AE With Macron 
			map.Add('Ǳ', new char[] { 'D', 'Z' });   // Latin Capital Letter DZ
			map.Add('ǲ', new char[] { 'D', 'z' });   // Latin Capital Letter D With Small Letter Z
			map.Add('ǳ', new char[] { 'd', 'z' });   // Latin Small Letter DZ
			map.Add('Ƕ', new char[] { 'W', 'H' });   // Latin Capital Letter Hwair
			map.Add('Ǽ', new char[] { 'A', 'E' });   // Latin Capital Letter AE With Acute
			map.Add('ǽ', new char[] { 'a', 'e' });   // Latin Small Letter AE With Acute
			map.Add('Ȣ', new char[] { 'O', 'U' });   // Latin Capital Letter OU
			map.Add('ȣ', new char[] { 'o', 'u' });   // Latin Small Letter OU
			map.Add('ȸ', new char[] { 'd', 'b' });   // Latin Small Letter DB Digraph
			map.Add('ȹ', new char[] { 'q', 'p' });   // Latin Small Letter Qp Digraph
		}

		/// <summary>
		/// The from text is split across several string pieces, but the pairing runs over the
		/// joined string. Line breaks in from and to do not need to line up, only the total index
		/// positions.
		/// </summary>
		private static void GetIpaExtMap(Dictionary<char, char[]> map)
		{
			const string from = "ɐɑɒɓɔɕɖɗɘəɚɛɜɝɞɟɠɡɢɣɤɥɦɧɨɩɪɫɬɭɯɰɱɲɳɴɵɷɸɹɺɻɼɽɾɿ" +
			                    "ʀʁʂʃʄʅʆʇʈʉʊʋʌʍʎʏʐʑʒʓʔʕʖʗʘʙʚʛʜʝʞʟ" +
			                    "ʠʡʢ" +
			                    "ʬʭʮʯ";

			// The pieces are joined before indexing. A blank maps its matching from character to a
			// space.
			const string to = "aaabocddeaeeeeejggGguhhhiiilllmmmnnnooorrrrrrrrrssjssttuuvvwyyzzzz h" +
			                   " cpbeghjklq" +
			                   "    " +
			                    "hh";

			for (int i = 0; i < from.Length; i++)
			{
				map.Add(from[i], new char[] { to[i] });
			}

			// Digraphs and ligatures need two output letters, so they are kept out of the parallel
			// strings.
			map.Add('ɮ', new char[] { 'l', 'z' });   // Latin Small Letter Lezh
			map.Add('ɶ', new char[] { 'o', 'e' });   // Latin Letter Small Capital Oe
			map.Add('ʣ', new char[] { 'd', 'z' });   // Latin Small Letter DZ Digraph
			map.Add('ʤ', new char[] { 'd', 'z' });   // Latin Small Letter Dezh Digraph
			map.Add('ʥ', new char[] { 'd', 'z' });   // Latin Small Letter DZ Digraph With Curl
			map.Add('ʦ', new char[] { 't', 's' });   // Latin Small Letter TS Digraph
			map.Add('ʧ', new char[] { 't', 's' });   // Latin Small Letter Tesh Digraph
			map.Add('ʨ', new char[] { 't', 'c' });   // Latin Small Letter TC Digraph With Curl
			map.Add('ʩ', new char[] { 'f', 'n' });   // Latin Small Letter FN Digraph
			map.Add('ʪ', new char[] { 'l', 's' });   // Latin Small Letter LS Digraph
			map.Add('ʫ', new char[] { 'l', 'z' });   // Latin Small Letter LZ Digraph
		}

		private static void GetGreekMap(Dictionary<char, char[]> map)
		{
			// The ';' in this string is the Greek question mark (U+037E), not the ASCII semicolon.
			// Plain ';' is already added by GetBasicLatinMap, and adding it again here would make
			// Add throw.
			const string from = "ͰͱͲͳ\u0374͵Ͷͷ\u0378\u0379ͺͻͼͽ\u037EͿ" + // Greek and Coptic
			                    "\u0380\u0381\u0382\u0383΄΅Ά\u0387ΈΉΊ\u038BΌ\u038DΎΏ" +
			                    "ΐΑΒΓΔΕΖΗΘΙΚΛΜΝΞΟΠΡ\u03A2ΣΤΥΦΧΩΪΫ" +
			                    "άέήίΰαβγδεζηθικλμνξο" +
			                    "πρςστυφχωϊϋόύώϐϑϒϓϔϕϖϘϙϜϝϞϟ" +
			                    "ϠϡϢϣϤϥϦϧϨϩϮϯϰϱϲϳϴϵ϶ϷϸϹϺϻϼϽϾϿ";

			// Positions must match the joined from string one for one. The blanks give a space for
			// unassigned and symbol positions.
			const string to = "HhSs  Ww   sss;       A-EII O YOiABGDEZITIKLMNXOPR STYFKOIUaeiiuabgdezitiklmnxoprsstyfkoiuouobtyyyfoQqWwQqSsSsFfXxHhTtkrsyTeeSsS" +
			                    "SsrSSS";

			for (int i = 0; i < from.Length; i++)
			{
				map.Add(from[i], new char[] { to[i] });
			}

			// Psi and the ligature symbols need more than one output letter. The kai symbols are
			// padded with spaces the way word replacements are.
			map.Add('Ψ', new char[] { 'P', 'S' });   // Greek Capital Letter Psi
			map.Add('ψ', new char[] { 'p', 's' });   // Greek Small Letter Psi
			map.Add('Ϗ', new char[] { ' ', 'K', 'A', 'I', ' ' });  // Greek Capital Kai Symbol
			map.Add('ϗ', new char[] { ' ', 'k', 'a', 'i', ' ' });    // Greek Kai Symbol
			map.Add('Ϛ', new char[] { 'S', 'T' });   // Greek Letter Stigma
			map.Add('ϛ', new char[] { 's', 't' });   // Greek Small Letter Stigma
			map.Add('Ϫ', new char[] { 'D', 'Z' });   // Greek Letter Sampi
			map.Add('ϫ', new char[] { 'd', 'z' });   // Greek Small Letter Sampi
			map.Add('Ϭ', new char[] { 'T', 'S' });   // Greek Letter Digamma
			map.Add('ϭ', new char[] { 't', 's' });   // Greek Small Letter Digamma
		}

		/// <summary>
		/// Letters whose Latin spelling has several characters are added one by one below. Signs
		/// with no sound get an empty array, which drops them.
		/// </summary>
		private static void GetCyrillicMap(Dictionary<char, char[]> map)
		{
			// Every character must appear here or in the Add calls below, never in both, or Add
			// throws on the repeated key.
			const string from = "ЀЁЃЄІЈЌЍЎЏАБВГДЕЖЗИЙКЛМНОПРСТУФЫЭабвгдежзийклмнопрстуфыэѐёѓєіјќѝўџѠѡѮѯѲѳѴѵѶѷѸѹѺѻѼѽѾѿ" + // Cyrillic
			                    "Ҁҁ҂ҊҋҎҏҐґҒғҔҕҖҗҘҙҚқҜҝҞҟҠҡҦҧҨҩҬҭҮүҰұҲҳҺһӉӊӍӎӐӑӒӓӔӕӖӗӘәӚӛӢӣӤӥӦӧӪӫӬӭӮӯӰӱӲӳӶӷӸӹӺӻӼӽӾӿԀԁԐԑԖԗԚԛԜԝԞԟԠԡԢԣԤԥԨԪԫԬԭԮԯ";

			// The trailing spaces pair with the last letters of from, so they map to a space. They
			// are not padding that can be trimmed.
			const string to = "EEGEIYKIUJABVGDEJZIIKLMNOPRSTUFYEabvgdejziiklmnoprstufyeeegeiykiujOoXxFfUuUuUuOoOoOoQq" +
			                    " IiRrGgRrRrJjZzKkGgQqKkPpUuTtUuOoHhHhNnMmAaAaAaEeAaEeIiIiOoUuEeEeUuUuRrOoRrHhHhDdZxRrQqWwKkLlNnPp       ";

			for (int i = 0; i < from.Length; i++)
			{
				map.Add(from[i], new char[] { to[i] });
			}

			map.Add('Ђ', new char[] { 'D', 'J' });   // Cyrillic Capital Letter Dje
			map.Add('Ѕ', new char[] { 'D', 'Z' });   // Cyrillic Capital Letter Dze
			map.Add('Ї', new char[] { 'Y', 'I' });   // Cyrillic Capital Letter Yi
			map.Add('Љ', new char[] { 'L', 'I' });   // Cyrillic Capital Letter Lje
			map.Add('Њ', new char[] { 'N', 'I' });   // Cyrillic Capital Letter Nje
			map.Add('Ћ', new char[] { 'T', 'S', 'H' });  // Cyrillic Capital Letter Tshe
			map.Add('Х', new char[] { 'K', 'H' });   // Cyrillic Capital Letter Xa
			map.Add('Ц', new char[] { 'T', 'S' });   // Cyrillic Capital Letter Tse
			map.Add('Ч', new char[] { 'T', 'S', 'H' });  // Cyrillic Capital Letter Che
			map.Add('Ш', new char[] { 'S', 'H' });   // Cyrillic Capital Letter Sha
			map.Add('Щ', new char[] { 'S', 'H', 'T', 'S', 'H' });  // Cyrillic Capital Letter Shcha
			// The hard and soft signs have no Latin letter, so they are removed from the output
			// instead of becoming a space.
			map.Add('Ъ', new char[] { });   // Cyrillic Capital Letter Hard Sign
			map.Add('Ь', new char[] { });   // Cyrillic Capital Letter Soft Sign
			map.Add('Ю', new char[] { 'Y', 'U' });   // Cyrillic Capital Letter Yu
			map.Add('Я', new char[] { 'Y', 'A' });   // Cyrillic Capital Letter Ya
			map.Add('х', new char[] { 'k', 'h' });   // Cyrillic Small Letter Ha
			map.Add('ц', new char[] { 't', 's' });   // Cyrillic Small Letter Tse
			map.Add('ч', new char[] { 't', 's', 'h' });  // Cyrillic Small Letter Che
			map.Add('ш', new char[] { 's', 'h' });   // Cyrillic Small Letter Sha
			map.Add('щ', new char[] { 's', 'h', 't', 's', 'h' });  // Cyrillic Small Letter Shcha
			map.Add('ъ', new char[] { });   // Cyrillic Small Letter Hard Sign
			map.Add('ь', new char[] { });   // Cyrillic Small Letter Soft Sign
			map.Add('ю', new char[] { 'y', 'u' });   // Cyrillic Small Letter Yu
			map.Add('я', new char[] { 'y', 'a' });   // Cyrillic Small Letter Ya
			map.Add('ђ', new char[] { 'd', 'j' });   // Cyrillic Small Letter Dje
			map.Add('ѕ', new char[] { 'd', 'z' });   // Cyrillic Small Letter Dze
			map.Add('ї', new char[] { 'y', 'i' });   // Cyrillic Small Letter Yi
			map.Add('љ', new char[] { 'l', 'i' });   // Cyrillic Small Letter Lje
			map.Add('њ', new char[] { 'n', 'i' });   // Cyrillic Small Letter Nje
			map.Add('ћ', new char[] { 't', 's', 'h' });  // Cyrillic Small Letter Tshe
			map.Add('Ѣ', new char[] { 'Y', 'A', 'T' });  // Cyrillic Capital Letter Yat
			map.Add('ѣ', new char[] { 'y', 'a', 't' });  // Cyrillic Small Letter Yat
			map.Add('Ѥ', new char[] { 'I', 'E' });   // Cyrillic Capital Letter Ye
			map.Add('ѥ', new char[] { 'i', 'e' });   // Cyrillic Small Letter Ye
			map.Add('Ѧ', new char[] { });   // Cyrillic Capital Letter Little Yus
			map.Add('ѧ', new char[] { });   // Cyrillic Small Letter Little Yus
			map.Add('Ѩ', new char[] { 'I', 'E' });   // Cyrillic Capital Letter Iotified Little Yus
			map.Add('ѩ', new char[] { 'i', 'e' });   // Cyrillic Small Letter Iotified Little Yus
			map.Add('Ѫ', new char[] { });   // Cyrillic Capital Letter Big Yus
			map.Add('ѫ', new char[] { });   // Cyrillic Small Letter Big Yus
			map.Add('Ѭ', new char[] { 'I', 'E' });   // Cyrillic Capital Letter Iotified Big Yus
			map.Add('ѭ', new char[] { 'i', 'e' });   // Cyrillic Small Letter Iotified Big Yus
			map.Add('Ѱ', new char[] { 'P', 'S' });   // Cyrillic Capital Letter Psi
			map.Add('ѱ', new char[] { 'p', 's' });   // Cyrillic Small Letter Psi
			// Combining marks map to nothing, so the base letter they sit on comes through alone.
			map.Add('҃', new char[] { });   // Cyrillic Titlo
			map.Add('҄', new char[] { });   // Cyrillic Pokrytie
			map.Add('҅', new char[] { });   // Cyrillic Palatalization
			map.Add('҆', new char[] { });   // Cyrillic Dasia Pneumata
			map.Add('҇', new char[] { });   // Cyrillic Psili Pneumata
			map.Add('҈', new char[] { });   // Cyrillic Combining Numeral Sign Millions
			map.Add('҉', new char[] { });   // Cyrillic Combining Numeral Sign Thousand Thousands
			map.Add('Ҍ', new char[] { });   // Cyrillic Capital Letter Semisoft Sign
			map.Add('ҍ', new char[] { });   // Cyrillic Small Letter Semisoft Sign
			map.Add('Ң', new char[] { 'N', 'G' });   // Cyrillic Capital Letter En With Descender
			map.Add('ң', new char[] { 'n', 'g' });   // Cyrillic Small Letter En With Descender
			map.Add('Ҥ', new char[] { 'N', 'G' });   // Cyrillic Capital Ligature En Ghe
			map.Add('ҥ', new char[] { 'n', 'g' });   // Cyrillic Small Ligature En Ghe
			map.Add('Ҫ', new char[] { 'T', 'H' });   // Cyrillic Capital Letter Es With Descender
			map.Add('ҫ', new char[] { 't', 'h' });   // Cyrillic Small Letter Es With Descender
			map.Add('Ҵ', new char[] { 'T', 'S' });   // Cyrillic Capital Letter Te Tse
			map.Add('ҵ', new char[] { 't', 's' });   // Cyrillic Small Letter Te Tse
			map.Add('Ҷ', new char[] { 'D', 'J' });   // Cyrillic Capital Letter Straight U With Stroke
			map.Add('ҷ', new char[] { 'd', 'j' });   // Cyrillic Small Letter Straight U With Stroke
			map.Add('Ҹ', new char[] { 'D', 'J' });   // Cyrillic Capital Ligature De Je
			map.Add('ҹ', new char[] { 'd', 'j' });   // Cyrillic Small Ligature De Je
			map.Add('Ҽ', new char[] { 'T', 'S', 'H' });  // Cyrillic Capital Letter Che With Middle Hook
			map.Add('ҽ', new char[] { 't', 's', 'h' });  // Cyrillic Small Letter Che With Middle Hook
			map.Add('Ҿ', new char[] { 'T', 'S', 'H' });  // Cyrillic Capital Letter Che With Descender
			map.Add('ҿ', new char[] { 't', 's', 'h' });  // Cyrillic Small Letter Che With Descender
			map.Add('Ӏ', new char[] { });   // Cyrillic Letter Palochka
			map.Add('Ӂ', new char[] { 'D', 'J' });   // Cyrillic Capital Letter Short I With Tail
			map.Add('ӂ', new char[] { 'd', 'j' });   // Cyrillic Small Letter Short I With Tail
			map.Add('Ӈ', new char[] { 'N', 'G' });   // Cyrillic Capital Ligature El Ghe
			map.Add('ӈ', new char[] { 'n', 'g' });   // Cyrillic Small Ligature El Ghe
			map.Add('Ӌ', new char[] { 'D', 'J' });   // Cyrillic Capital Ligature El Yu
			map.Add('ӌ', new char[] { 'd', 'j' });   // Cyrillic Small Ligature El Yu
			map.Add('ӏ', new char[] { });   // Cyrillic Small Letter Palochka
			map.Add('Ӝ', new char[] { 'D', 'J' });   // Cyrillic Capital Letter Zhe With Descender
			map.Add('ӝ', new char[] { 'd', 'j' });   // Cyrillic Small Letter Zhe With Descender
			map.Add('Ӟ', new char[] { 'D', 'Z' });   // Cyrillic Capital Letter Z With Descender
			map.Add('ӟ', new char[] { 'd', 'z' });   // Cyrillic Small Letter Z With Descender
			map.Add('Ӡ', new char[] { 'D', 'Z' });   // Cyrillic Capital Letter Abkhasian Dze
			map.Add('ӡ', new char[] { 'd', 'z' });   // Cyrillic Small Letter Abkhasian Dze
			map.Add('Ө', new char[] { 'O', 'E' });   // Cyrillic Capital Letter Barred O
			map.Add('ө', new char[] { 'o', 'e' });   // Cyrillic Small Letter Barred O
			map.Add('Ӵ', new char[] { 'T', 'S', 'H' });  // Cyrillic Capital Letter Che With Vertical Stroke
			map.Add('ӵ', new char[] { 't', 's', 'h' });  // Cyrillic Small Letter Che With Vertical Stroke
			map.Add('Ԃ', new char[] { 'D', 'I' });   // Cyrillic Capital Letter Komi De
			map.Add('ԃ', new char[] { 'd', 'i' });   // Cyrillic Small Letter Komi De
			map.Add('Ԅ', new char[] { 'J', 'I' });   // Cyrillic Capital Letter Komi Dje
			map.Add('ԅ', new char[] { 'j', 'i' });   // Cyrillic Small Letter Komi Dje
			map.Add('Ԇ', new char[] { 'D', 'J' });   // Cyrillic Capital Letter Komi Zje
			map.Add('ԇ', new char[] { 'd', 'j' });   // Cyrillic Small Letter Komi Zje
			map.Add('Ԉ', new char[] { 'L', 'I' });   // Cyrillic Capital Letter Komi Lje
			map.Add('ԉ', new char[] { 'l', 'i' });   // Cyrillic Small Letter Komi Lje
			map.Add('Ԋ', new char[] { 'N', 'I' });   // Cyrillic Capital Letter Komi Nje
			map.Add('ԋ', new char[] { 'n', 'i' });   // Cyrillic Small Letter Komi Nje
			map.Add('Ԍ', new char[] { 'S', 'H' });   // Cyrillic Capital Letter Komi Sje
			map.Add('ԍ', new char[] { 's', 'h' });   // Cyrillic Small Letter Komi Sje
			map.Add('Ԏ', new char[] { 'T', 'I' });   // Cyrillic Capital Letter Komi Tje
			map.Add('ԏ', new char[] { 't', 'i' });   // Cyrillic Small Letter Komi Tje
			map.Add('Ԓ', new char[] { });   // Cyrillic Capital Letter DE
			map.Add('ԓ', new char[] { });   // Cyrillic Small Letter DE
			map.Add('Ԕ', new char[] { });   // Cyrillic Capital Letter El With Hook
			map.Add('ԕ', new char[] { });   // Cyrillic Small Letter El With Hook
			map.Add('Ԙ', new char[] { 'Y', 'A' });   // Cyrillic Capital Letter Koryak La
			map.Add('ԙ', new char[] { 'y', 'a' });   // Cyrillic Small Letter Koryak La
			map.Add('Ԧ', new char[] { });   // Cyrillic Capital Letter PE With Descender
			map.Add('ԧ', new char[] { });   // Cyrillic Small Letter PE With Descender
		}

		/// <summary>
		/// Unassigned code points in the block map to a space, so they count as supported instead
		/// of failing the lookup.
		/// </summary>
		private static void GetArmenianMap(Dictionary<char, char[]> map)
		{
			map.Add('\u0530', new char[] { ' ' });	// Undefined
			map.Add('Ա', new char[] { 'A' });	// Armenian Capital Letter Ayb
			map.Add('Բ', new char[] { 'B' });	// Armenian Capital Letter Ben
			map.Add('Գ', new char[] { 'G' });	// Armenian Capital Letter Gim
			map.Add('Դ', new char[] { 'D' });	// Armenian Capital Latter Da
			map.Add('Ե', new char[] { 'Y', 'E' });	// Armenian Capital Letter Ech
			map.Add('Զ', new char[] { 'Z' });	// Armenian Capital Letter Za
			map.Add('Է', new char[] { 'E' });	// Armenian Capital Letter Eh
			map.Add('Ը', new char[] { 'E' });	// Armenian Capital Letter Et
			map.Add('Թ', new char[] { 'T' });	// Armenian Capital Letter To
			map.Add('Ժ', new char[] { 'J' });	// Armenian Capital Letter Zhe
			map.Add('Ի', new char[] { 'I' });	// Armenian Capital Letter Ini
			map.Add('Լ', new char[] { 'L' });	// Armenian Capital Letter Liwn
			map.Add('Խ', new char[] { 'R', 'H' });	// Armenian Capital Letter Xeh
			map.Add('Ծ', new char[] { 'T', 'S' });	// Armenian Capital Letter Ca
			map.Add('Կ', new char[] { 'K' });	// Armenian Capital Letter Ken
			map.Add('Հ', new char[] { 'H' });	// Armenian Capital Letter Ho
			map.Add('Ձ', new char[] { 'D', 'Z' });	// Armenian Capital Letter Ja
			map.Add('Ղ', new char[] { 'R' });	// Armenian Capital Letter Ghad
			// Capital letters expand to all capitals, for example Ճ to "TSH".
			map.Add('Ճ', new char[] { 'T', 'S', 'H' });  // Armenian Capital Letter Cheh
			map.Add('Մ', new char[] { 'M' });	// Armenian Capital Letter Men
			map.Add('Յ', new char[] { 'Y' });	// Armenian Capital Letter Yi
			map.Add('Ն', new char[] { 'N' });	// Armenian Capital Letter Now
			map.Add('Շ', new char[] { 'S', 'H' });	// Armenian Capital Letter Sha
			map.Add('Ո', new char[] { 'O' });	// Armenian Capital Letter Vo
			map.Add('Չ', new char[] { 'T', 'S', 'H' });	// Armenian Capital Letter Cha
			map.Add('Պ', new char[] { 'P' });	// Armenian Capital Letter Peh
			map.Add('Ջ', new char[] { 'D', 'J' });	// Armenian Capital Letter Jheh
			map.Add('Ռ', new char[] { 'R' });	// Armenian Capital Letter Ra
			map.Add('Ս', new char[] { 'S' });	// Armenian Capital Letter Seh
			map.Add('Վ', new char[] { 'V' });	// Armenian Capital Letter Vew
			map.Add('Տ', new char[] { 'T' });	// Armenian Capital Letter Tiwn
			map.Add('Ր', new char[] { 'R' });	// Armenian Capital Letter Reh
			map.Add('Ց', new char[] { 'T', 'S' });	// Armenian Capital Letter Co
			map.Add('Ւ', new char[] { 'V' });	// Armenian Capital Letter Yiwn
			map.Add('Փ', new char[] { 'P' });	// Armenian Capital Letter Piwr
			map.Add('Ք', new char[] { 'K' });	// Armenian Capital Letter Keh
			map.Add('Օ', new char[] { 'O' });	// Armenian Capital Letter Oh
			map.Add('Ֆ', new char[] { 'F' });	// Armenian Capital Letter Feh
			map.Add('\u0557', new char[] { ' ' });	// Undefined
			map.Add('\u0558', new char[] { ' ' });	// Undefined
			map.Add('ՙ', new char[] { ' ' });	// Armenian Modifier Letter Left Half Ring
			map.Add('՚', new char[] { ' ' });	// Armenian Apostrophe
			map.Add('՛', new char[] { ' ' });	// Armenian Emphasis Mark
			map.Add('՜', new char[] { '!' });	// Armenian Exclamation Mark
			map.Add('՝', new char[] { ',' });	// Armenian Comma
			map.Add('՞', new char[] { '?' });	// Armenian Question Mark
			map.Add('՟', new char[] { '.' });	// Armenian Abbreviation Mark
			map.Add('ՠ', new char[] { ' ' });	// Armenian Small Letter Turned Ayb
			map.Add('ա', new char[] { 'a' });	// Armenian Small Letter Ayb
			map.Add('բ', new char[] { 'b' });	// Armenian Small Letter Ben
			map.Add('գ', new char[] { 'g' });	// Armenian Small Letter Gim
			map.Add('դ', new char[] { 'd' });	// Armenian Small Letter Da
			map.Add('ե', new char[] { 'y', 'e' });	// Armenian Small Letter Ech
			map.Add('զ', new char[] { 'z' });	// Armenian Small Letter Za
			map.Add('է', new char[] { 'e' });	// Armenian Small Letter Eh
			map.Add('ը', new char[] { 'e' });	// Armenian Small Letter Et
			map.Add('թ', new char[] { 't' });	// Armenian Small Letter To
			map.Add('ժ', new char[] { 'j' });	// Armenian Small Letter Zhe
			map.Add('ի', new char[] { 'i' });	// Armenian Small Letter Ini
			map.Add('լ', new char[] { 'l' });	// Armenian Small Letter Liwn
			map.Add('խ', new char[] { 'r', 'h' });	// Armenian Small Letter Xeh
			map.Add('ծ', new char[] { 't', 's' });	// Armenian Small Letter Ca
			map.Add('կ', new char[] { 'k' });	// Armenian Small Letter Ken
			map.Add('հ', new char[] { 'h' });	// Armenian Small Letter Ho
			map.Add('ձ', new char[] { 'd', 'z' });	// Armenian Small Letter Ja
			map.Add('ղ', new char[] { 'r' });	// Armenian Small Letter Ghad
			map.Add('ճ', new char[] { 't', 's', 'h' });	// Armenian Small Letter Che
			map.Add('մ', new char[] { 'm' });	// Armenian Small Letter Men
			map.Add('յ', new char[] { 'y' });	// Armenian Small Letter Yi
			map.Add('ն', new char[] { 'n' });	// Armenian Small Letter Now
			map.Add('շ', new char[] { 's', 'h' });	// Armenian Small Letter Sha
			map.Add('ո', new char[] { 'o' });	// Armenian Small Letter Vo
			map.Add('չ', new char[] { 't', 's', 'h' });	// Armenian Small Letter Cha
			map.Add('պ', new char[] { 'p' });	// Armenian Small Letter Peh
			map.Add('ջ', new char[] { 'd', 'j' });	// Armenian Small Letter Jheh
			map.Add('ռ', new char[] { 'r' });	// Armenian Small Letter Ra
			map.Add('ս', new char[] { 's' });	// Armenian Small Letter Seh
			map.Add('վ', new char[] { 'v' });	// Armenian Small Letter Vew
			map.Add('տ', new char[] { 't' });	// Armenian Small Letter Tiwn
			map.Add('ր', new char[] { 'r' });	// Armenian Small Letter Reh
			map.Add('ց', new char[] { 't', 's' });	// Armenian Small Letter Co
			map.Add('ւ', new char[] { 'v' });	// Armenian Small Letter Yiwn
			map.Add('փ', new char[] { 'p' });	// Armenian Small Letter Piwr
			map.Add('ք', new char[] { 'k' });	// Armenian Small Letter Keh
			map.Add('օ', new char[] { 'o' });	// Armenian Small Letter Oh
			map.Add('ֆ', new char[] { 'f' });	// Armenian Small Letter Feh
			map.Add('և', new char[] { 'y', 'e', 'v' });	// Armenian Small Ligature Ech Yiwn
			map.Add('ֈ', new char[] { ' ' });	// Armenian Small Letter Yi With Stroke
			// The full stop is followed by a space so that the next sentence does not run into it.
			map.Add('։', new char[] { '.', ' ' });	// Armenian Full Stop
			map.Add('֊', new char[] { '-' });	// Armenian Hyphon
			map.Add('\u058B', new char[] { ' ' });	// Undefined
			map.Add('\u058C', new char[] { ' ' });	// Undefined
			map.Add('֍', new char[] { ' ' });	// RIGHT-FACING ARMENIAN ETERNITY SIGN
			map.Add('֎', new char[] { ' ' });	// LEFT-FACING ARMENIAN ETERNITY SIGN
			map.Add('֏', new char[] { '$' });	// Armenian Dram Sign
		}

		/// <summary>
		/// Cantillation accents and most points map to empty arrays and vanish. Vowel points map to
		/// a vowel letter. Unassigned code points map to a space.
		/// </summary>
		private static void GetHebrewMap(Dictionary<char, char[]> map)
		{
			map.Add('\u0590', new char[] { ' ' });	// Undefined
			map.Add('֑', new char[] { });	// Hebrew Accent Etnahta
			map.Add('֒', new char[] { });	// Hebrew Accent Segol
			map.Add('֓', new char[] { });	// Hebrew Accent Shalshelet
			map.Add('֔', new char[] { });	// Hebrew Accent Zaqef Qaton
			map.Add('֕', new char[] { });	// Hebrew Accent Zaqef Gadol
			map.Add('֖', new char[] { });	// Hebrew Accent Tipeha
			map.Add('֗', new char[] { });	// Hebrew Accent Revia
			map.Add('֘', new char[] { });	// Hebrew Accent Zarqa
			map.Add('֙', new char[] { });	// Hebrew Accent Pashta
			map.Add('֚', new char[] { });	// Hebrew Accent Yetiv
			map.Add('֛', new char[] { });	// Hebrew Accent Tevir
			map.Add('֜', new char[] { });	// Hebrew Accent Geresh
			map.Add('֝', new char[] { });	// Hebrew Accent Geresh Muqdam
			map.Add('֞', new char[] { });	// Hebrew Accent Gershayim
			map.Add('֟', new char[] { });	// Hebrew Accent Qarny Para
			map.Add('֠', new char[] { });	// Hebrew Accent Telisha Gedola
			map.Add('֡', new char[] { });	// Hebrew Accent Pazer
			map.Add('֢', new char[] { });	// Hebrew Accent Atnah Hafukh
			map.Add('֣', new char[] { });	// Hebrew Accent Munah
			map.Add('֤', new char[] { });	// Hebrew Accent Mahapakh
			map.Add('֥', new char[] { });	// Hebrew Accent Merkha
			map.Add('֦', new char[] { });	// Hebrew Accent Merkha Kefula
			map.Add('֧', new char[] { });	// Hebrew Accent Darga
			map.Add('֨', new char[] { });	// Hebrew Accent Qadma
			map.Add('֩', new char[] { });	// Hebrew Accent Telisha Qetana
			map.Add('֪', new char[] { });	// Hebrew Accent Yerah Ben Yomo
			map.Add('֫', new char[] { });	// Hebrew Accent Ole
			map.Add('֬', new char[] { });	// Hebrew Accent Iluy
			map.Add('֭', new char[] { });	// Hebrew Accent Dehi
			map.Add('֮', new char[] { });	// Hebrew Accent Zinor
			map.Add('֯', new char[] { });	// Hebrew Mark Masora Circle
			// Vowel points come out as a letter placed wherever the point sits in the character
			// sequence.
			map.Add('ְ', new char[] { 'e' });	// Hebrew Point Sheva
			map.Add('ֱ', new char[] { 'e' });	// Hebrew Point Hataf Segol
			map.Add('ֲ', new char[] { 'a' });	// Hebrew Point Hataf Patah
			map.Add('ֳ', new char[] { 'o' });	// Hebrew Point Hataf Qamats
			map.Add('ִ', new char[] { 'i' });	// Hebrew Point Hiriq
			map.Add('ֵ', new char[] { 'e' });	// Hebrew Point Tsere
			map.Add('ֶ', new char[] { 'e' });	// Hebrew Point Segol
			map.Add('ַ', new char[] { 'a' });	// Hebrew Point Patah
			map.Add('ָ', new char[] { 'a' });	// Hebrew Point Qamats
			map.Add('ֹ', new char[] { 'o' });	// Hebrew Point Holam
			map.Add('ֺ', new char[] { 'o' });	// Hebrew Point Holam Haser for Vav
			map.Add('ֻ', new char[] { });	// Hebrew Point Qubuts
			map.Add('ּ', new char[] { });	// Hebrew Point Dagesh or Mapiq
			map.Add('ֽ', new char[] { });	// Hebrew Point Meteg
			map.Add('־', new char[] { '-' });	// Hebrew Punctuation Maqaf
			map.Add('ֿ', new char[] { });	// Hebrew Point Rafe
			map.Add('׀', new char[] { '|' });	// Hebrew Punctuation Paseq
			// The shin dot adds 'h', so shin followed by its dot comes out as "sh".
			map.Add('ׁ', new char[] { 'h' });	// Hebrew Point Shin Dot
			map.Add('ׂ', new char[] { });	// Hebrew Point Sin Dot
			map.Add('׃', new char[] { '.', ' ' });	// Hebrew Punctuation Sof Pasuq
			map.Add('ׄ', new char[] { });	// Hebrew Mark Upper Dot
			map.Add('ׅ', new char[] { });	// Hebrew Mark Lower Dot
			map.Add('׆', new char[] { ' ' });	// Hebrew Punctuation Nun Hafukha
			map.Add('ׇ', new char[] { 'o' });	// Hebrew Point Qamats Qatan
			map.Add('\u05C8', new char[] { ' ' });	// Undefined
			map.Add('\u05C9', new char[] { ' ' });	// Undefined
			map.Add('\u05CA', new char[] { ' ' });	// Undefined
			map.Add('\u05CB', new char[] { ' ' });	// Undefined
			map.Add('\u05CC', new char[] { ' ' });	// Undefined
			map.Add('\u05CD', new char[] { ' ' });	// Undefined
			map.Add('\u05CE', new char[] { ' ' });	// Undefined
			map.Add('\u05CF', new char[] { ' ' });	// Undefined
			// Alef and ayin are silent in this scheme, so they map to nothing.
			map.Add('א', new char[] { });	// Hebrew Letter Alef
			map.Add('ב', new char[] { 'b' });	// Hebrew Letter Bet
			map.Add('ג', new char[] { 'g' });	// Hebrew Letter Gimel
			map.Add('ד', new char[] { 'd' });	// Hebrew Letter Dalet
			map.Add('ה', new char[] { 'h' });	// Hebrew Letter He
			map.Add('ו', new char[] { 'v' });	// Hebrew Letter Vav
			map.Add('ז', new char[] { 'z' });	// Hebrew Letter Zayin
			map.Add('ח', new char[] { 'k', 'h' });	// Hebrew Letter Het
			map.Add('ט', new char[] { 't' });	// Hebrew Letter Tet
			map.Add('י', new char[] { 'y' });	// Hebrew Letter Yod
			map.Add('ך', new char[] { 'k' });	// Hebrew Letter Final Kaf
			map.Add('כ', new char[] { 'k' });	// Hebrew Letter Kaf
			map.Add('ל', new char[] { 'l' });	// Hebrew Letter Lamed
			map.Add('ם', new char[] { 'm' });	// Hebrew Letter Final Mem
			map.Add('מ', new char[] { 'm' });	// Hebrew Letter Mem
			map.Add('ן', new char[] { 'n' });	// Hebrew Letter Final Nun
			map.Add('נ', new char[] { 'n' });	// Hebrew Letter Nun
			map.Add('ס', new char[] { 's' });	// Hebrew Letter Samekh
			map.Add('ע', new char[] { });	// Hebrew Letter Ayin
			map.Add('ף', new char[] { 'p' });	// Hebrew Letter Final Piqa
			map.Add('פ', new char[] { 'p' });	// Hebrew Letter Piqa
			// Final and non-final forms give the same output, so word position makes no
			// difference.
			map.Add('ץ', new char[] { 't', 's' });	// Hebrew Letter Final Tsadi
			map.Add('צ', new char[] { 't', 's' });	// Hebrew Letter Tsadi
			map.Add('ק', new char[] { 'k' });	// Hebrew Letter Qof
			map.Add('ר', new char[] { 'r' });	// Hebrew Letter Resh
			map.Add('ש', new char[] { 's' });	// Hebrew Letter Shin
			map.Add('ת', new char[] { 't' });	// Hebrew Letter Tav
			map.Add('\u05EB', new char[] { ' ' });	// Undefined
			map.Add('\u05EC', new char[] { ' ' });	// Undefined
			map.Add('\u05ED', new char[] { ' ' });	// Undefined
			map.Add('\u05EE', new char[] { ' ' });	// Undefined
			map.Add('ׯ', new char[] { ' ' });	// Hebrew Yod Triangle
			map.Add('װ', new char[] { 'v' });	// Hebrew Ligature Yiddish Double Vav
			map.Add('ױ', new char[] { 'o', 'i' });	// Hebrew Ligature Yiddish Vav Yod
			map.Add('ײ', new char[] { 'e', 'i' });	// Hebrew Ligature Yiddish Double Yod
			map.Add('׳', new char[] { '\'' });	// Hebrew Punctuation Geresh
			map.Add('״', new char[] { '\"' });	// Hebrew Punctuation Gershayim
			map.Add('\u05F5', new char[] { ' ' });	// Undefined
			map.Add('\u05F6', new char[] { ' ' });	// Undefined
			map.Add('\u05F7', new char[] { ' ' });	// Undefined
			map.Add('\u05F8', new char[] { ' ' });	// Undefined
			map.Add('\u05F9', new char[] { ' ' });	// Undefined
			map.Add('\u05FA', new char[] { ' ' });	// Undefined
			map.Add('\u05FB', new char[] { ' ' });	// Undefined
			map.Add('\u05FC', new char[] { ' ' });	// Undefined
			map.Add('\u05FD', new char[] { ' ' });	// Undefined
			map.Add('\u05FE', new char[] { ' ' });	// Undefined
			map.Add('\u05FF', new char[] { ' ' });	// Undefined
		}
	}
}
