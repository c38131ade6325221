/*
 * Fills a caller-supplied Dictionary<char, char[]> with ASCII replacement text for code points in
 * six Unicode blocks: Latin Extended-D, Common Indic Number Forms, Devanagari Extended, Ethiopic
 * Extended-A, Latin Extended-E and Alphabetic Presentation Forms. Each private method adds one
 * block's entries and returns nothing, so the dictionary passed in is the only shared state. A
 * value holds zero or more characters: empty means no replacement, a single space stands for code
 * points given no letter, and longer arrays spell out ligatures, digraphs or syllables.
 * Dictionary.Add throws ArgumentException on an existing key, so each method can run only once per
 * dictionary.
 */
using System.Collections.Generic;

namespace Dorvevex.Globalization
{
    internal static partial class TransliterationMap
    {
		#region Additional Unicode blocks

		/// <summary>
		/// Adds entries between U+A720 and U+A7FF, mostly reducing each letter to a plain Latin
		/// base letter with its case kept and writing ligature-like letters as two letters.
		/// </summary>
		private static void GetLatinExtDMap(Dictionary<char, char[]> map)
		{
			// U+A720 through U+A725 map to empty arrays, so each has zero replacement characters.
			map.Add('\ua720', new char[] { });
			map.Add('\ua721', new char[] { });
			map.Add('\ua722', new char[] { });
			map.Add('\ua723', new char[] { });
			map.Add('\ua724', new char[] { });
			map.Add('\ua725', new char[] { });
			// From here entries mostly come in pairs: an even code point takes the uppercase
			// replacement and the next odd one takes the lowercase form of the same letters, as
			// U+A726 gives "H" and U+A727 gives "h".
			map.Add('\ua726', new char[] { 'H' });
			map.Add('\ua727', new char[] { 'h' });
			// A two-character value replaces one input character with two, so U+A728 becomes "TZ".
			map.Add('\ua728', new char[] { 'T', 'Z' });
			map.Add('\ua729', new char[] { 't', 'z' });
			map.Add('\ua72a', new char[] { 'E' });
			map.Add('\ua72b', new char[] { 'e' });
			map.Add('\ua72c', new char[] { 'K' });
			map.Add('\ua72d', new char[] { 'k' });
			map.Add('\ua72e', new char[] { 'T', 'S' });
			map.Add('\ua72f', new char[] { 't', 's' });
			map.Add('\ua730', new char[] { 'f' });
			map.Add('\ua731', new char[] { 's' });
			map.Add('\ua732', new char[] { 'A' });
			map.Add('\ua733', new char[] { 'a' });
			map.Add('\ua734', new char[] { 'A', 'O' });
			map.Add('\ua735', new char[] { 'a', 'o' });
			map.Add('\ua736', new char[] { 'A', 'U' });
			map.Add('\ua737', new char[] { 'a', 'u' });
			map.Add('\ua738', new char[] { 'A', 'V' });
			map.Add('\ua739', new char[] { 'a', 'v' });
			// U+A73A and U+A73B reuse the "AV" and "av" of U+A738 and U+A739, so different inputs
			// can give identical output and the mapping cannot be reversed.
			map.Add('\ua73a', new char[] { 'A', 'V' });
			map.Add('\ua73b', new char[] { 'a', 'v' });
			map.Add('\ua73c', new char[] { 'A', 'Y' });
			map.Add('\ua73d', new char[] { 'a', 'y' });
			map.Add('\ua73e', new char[] { 'C' });
			map.Add('\ua73f', new char[] { 'c' });
			map.Add('\ua740', new char[] { 'K' });
			map.Add('\ua741', new char[] { 'k' });
			map.Add('\ua742', new char[] { 'K' });
			map.Add('\ua743', new char[] { 'k' });
			map.Add('\ua744', new char[] { 'K' });
			map.Add('\ua745', new char[] { 'k' });
			map.Add('\ua746', new char[] { 'L' });
			map.Add('\ua747', new char[] { 'l' });
			map.Add('\ua748', new char[] { 'L' });
			map.Add('\ua749', new char[] { 'l' });
			map.Add('\ua74a', new char[] { 'O' });
			map.Add('\ua74b', new char[] { 'o' });
			map.Add('\ua74c', new char[] { 'O' });
			map.Add('\ua74d', new char[] { 'o' });
			map.Add('\ua74e', new char[] { 'O' });
			map.Add('\ua74f', new char[] { 'o' });
			map.Add('\ua750', new char[] { 'P' });
			map.Add('\ua751', new char[] { 'p' });
			map.Add('\ua752', new char[] { 'P' });
			map.Add('\ua753', new char[] { 'p' });
			map.Add('\ua754', new char[] { 'P' });
			map.Add('\ua755', new char[] { 'p' });
			map.Add('\ua756', new char[] { 'Q' });
			map.Add('\ua757', new char[] { 'q' });
			map.Add('\ua758', new char[] { 'Q' });
			map.Add('\ua759', new char[] { 'q' });
			map.Add('\ua75a', new char[] { 'R' });
			map.Add('\ua75b', new char[] { 'r' });
			map.Add('\ua75c', new char[] { 'R' });
			map.Add('\ua75d', new char[] { 'r' });
			map.Add('\ua75e', new char[] { 'V' });
			map.Add('\ua75f', new char[] { 'v' });
			map.Add('\ua760', new char[] { 'V', 'Y' });
			map.Add('\ua761', new char[] { 'v', 'y' });
			map.Add('\ua762', new char[] { 'Z' });
			map.Add('\ua763', new char[] { 'z' });
			map.Add('\ua764', new char[] { 'T', 'H' });
			map.Add('\ua765', new char[] { 't', 'h' });
			map.Add('\ua766', new char[] { 'T', 'H' });
			map.Add('\ua767', new char[] { 't', 'h' });
			map.Add('\ua768', new char[] { 'V' });
			map.Add('\ua769', new char[] { 'v' });
			map.Add('\ua76a', new char[] { 'E', 'T' });
			map.Add('\ua76b', new char[] { 'e', 't' });
			map.Add('\ua76c', new char[] { 'I', 'S' });
			map.Add('\ua76d', new char[] { 'i', 's' });
			// U+A76E and U+A76F become a single space rather than letters, unlike their
			// neighbours.
			map.Add('\ua76e', new char[] { ' ' });
			map.Add('\ua76f', new char[] { ' ' });
			// U+A770 is empty, while U+A771 through U+A778 each give one lowercase letter.
			map.Add('\ua770', new char[] { });
			map.Add('\ua771', new char[] { 'd' });
			map.Add('\ua772', new char[] { 'l' });
			map.Add('\ua773', new char[] { 'm' });
			map.Add('\ua774', new char[] { 'n' });
			map.Add('\ua775', new char[] { 'r' });
			map.Add('\ua776', new char[] { 'r' });
			map.Add('\ua777', new char[] { 't' });
			map.Add('\ua778', new char[] { 'u' });
			// The case pairing shifts by one here: U+A779 (odd) takes the uppercase "D" and U+A77A
			// (even) the lowercase "d", through U+A77E; U+A77F is lowercase again, and from U+A780
			// the even code point is uppercase once more.
			map.Add('\ua779', new char[] { 'D' });
			map.Add('\ua77a', new char[] { 'd' });
			map.Add('\ua77b', new char[] { 'F' });
			map.Add('\ua77c', new char[] { 'f' });
			map.Add('\ua77d', new char[] { 'G' });
			map.Add('\ua77e', new char[] { 'g' });
			map.Add('\ua77f', new char[] { 'g' });
			map.Add('\ua780', new char[] { 'L' });
			map.Add('\ua781', new char[] { 'l' });
			map.Add('\ua782', new char[] { 'R' });
			map.Add('\ua783', new char[] { 'r' });
			map.Add('\ua784', new char[] { 'S' });
			map.Add('\ua785', new char[] { 's' });
			map.Add('\ua786', new char[] { 'T' });
			map.Add('\ua787', new char[] { 't' });
			// Three empty entries come first, then U+A78B and U+A78C both reduce to an ASCII
			// apostrophe.
			map.Add('\ua788', new char[] { });
			map.Add('\ua789', new char[] { });
			map.Add('\ua78a', new char[] { });
			map.Add('\ua78b', new char[] { '\'' });
			map.Add('\ua78c', new char[] { '\'' });
			map.Add('\ua78d', new char[] { 'H' });
			map.Add('\ua78e', new char[] { 'l' });
			map.Add('\ua790', new char[] { 'N' });
			map.Add('\ua791', new char[] { 'n' });
			map.Add('\ua792', new char[] { 'C' });
			map.Add('\ua793', new char[] { 'c' });
			// Adds the twelve code points U+A794 through U+A79F, each with its own new one-space
			// array; casting the int counter to char stays in range because 0xA79F is below
			// 0xFFFF.
			for (int i = 0xa794; i <= 0xa79f; ++i) { map.Add((char)i, new char[] { ' ' }); }
			map.Add('\ua7a0', new char[] { 'G' });
			map.Add('\ua7a1', new char[] { 'g' });
			map.Add('\ua7a2', new char[] { 'K' });
			map.Add('\ua7a3', new char[] { 'k' });
			map.Add('\ua7a4', new char[] { 'N' });
			map.Add('\ua7a5', new char[] { 'n' });
			map.Add('\ua7a6', new char[] { 'R' });
			map.Add('\ua7a7', new char[] { 'r' });
			map.Add('\ua7a8', new char[] { 'S' });
			map.Add('\ua7a9', new char[] { 's' });
			map.Add('\ua7aa', new char[] { 'H' });
			// This loop and the next cover U+A7AB through U+A7F7 with single spaces and stop just
			// before U+A7F8, so the explicit Add calls that follow do not hit an existing key and
			// throw.
			for (int i = 0xa7ab; i <= 0xa7af; ++i) { map.Add((char)i, new char[] { ' ' }); }
			for (int i = 0xa7b0; i <= 0xa7f7; ++i) { map.Add((char)i, new char[] { ' ' }); }
			map.Add('\ua7f8', new char[] { });
			map.Add('\ua7f9', new char[] { });
			// U+A7FA through U+A7FF each map to a single uppercase letter.
			map.Add('\ua7fa', new char[] { 'M' });
			map.Add('\ua7fb', new char[] { 'F' });
			map.Add('\ua7fc', new char[] { 'P' });
			map.Add('\ua7fd', new char[] { 'M' });
			map.Add('\ua7fe', new char[] { 'I' });
			map.Add('\ua7ff', new char[] { 'M' });
		}

		/// <summary>
		/// Spells fractions from this block as ASCII digits and a slash, and maps the remaining
		/// code points to "$" or to nothing.
		/// </summary>
		private static void GetCmnIndicNumberFormsMap(Dictionary<char, char[]> map)
		{
			// Each fraction is wrapped in spaces, so a "3" followed by U+A831 gives "3 1/2 "
			// rather than "31/2"; the padding makes U+A833 six characters long: space, 1, /, 1, 6,
			// space.
			map.Add('\ua830', new char[] { ' ', '1', '/', '4', ' ' });
			map.Add('\ua831', new char[] { ' ', '1', '/', '2', ' ' });
			map.Add('\ua832', new char[] { ' ', '3', '/', '4', ' ' });
			map.Add('\ua833', new char[] { ' ', '1', '/', '1', '6', ' ' });
			map.Add('\ua834', new char[] { ' ', '1', '/', '8', ' ' });
			map.Add('\ua835', new char[] { ' ', '3', '/', '1', '6', ' ' });
			// U+A836, U+A837 and U+A839 give no characters, while U+A838 between them becomes "$".
			map.Add('\ua836', new char[] { });
			map.Add('\ua837', new char[] { });
			map.Add('\ua838', new char[] { '$' });
			map.Add('\ua839', new char[] { });
		}

		/// <summary>
		/// Maps this block's digits to ASCII digits and some signs to single letters; the rest
		/// become empty or a space.
		/// </summary>
		private static void GetDevanagariExtMap(Dictionary<char, char[]> map)
		{
			// U+A8E0 through U+A8E9 map to '0' through '9' in order, so the digit equals the code
			// point minus 0xA8E0; for example, U+A8E5 gives '5'.
			map.Add('\ua8e0', new char[] { '0' });
			map.Add('\ua8e1', new char[] { '1' });
			map.Add('\ua8e2', new char[] { '2' });
			map.Add('\ua8e3', new char[] { '3' });
			map.Add('\ua8e4', new char[] { '4' });
			map.Add('\ua8e5', new char[] { '5' });
			map.Add('\ua8e6', new char[] { '6' });
			map.Add('\ua8e7', new char[] { '7' });
			map.Add('\ua8e8', new char[] { '8' });
			map.Add('\ua8e9', new char[] { '9' });
			// U+A8EA through U+A8F0 each give one lowercase letter.
			map.Add('\ua8ea', new char[] { 'a' });
			map.Add('\ua8eb', new char[] { 'u' });
			map.Add('\ua8ec', new char[] { 'k' });
			map.Add('\ua8ed', new char[] { 'n' });
			map.Add('\ua8ee', new char[] { 'p' });
			map.Add('\ua8ef', new char[] { 'r' });
			map.Add('\ua8f0', new char[] { 'v' });
			// The empty runs U+A8F1 to U+A8F4 and U+A8F7 to U+A8FB are broken only by U+A8F5 and
			// U+A8F6, which give '2' and '3'.
			map.Add('\ua8f1', new char[] { });
			map.Add('\ua8f2', new char[] { });
			map.Add('\ua8f3', new char[] { });
			map.Add('\ua8f4', new char[] { });
			map.Add('\ua8f5', new char[] { '2' });
			map.Add('\ua8f6', new char[] { '3' });
			map.Add('\ua8f7', new char[] { });
			map.Add('\ua8f8', new char[] { });
			map.Add('\ua8f9', new char[] { });
			map.Add('\ua8fa', new char[] { });
			map.Add('\ua8fb', new char[] { });
			// The four code points U+A8FC through U+A8FF become single spaces.
			for (int i = 0xa8fc; i <= 0xa8ff; ++i) { map.Add((char)i, new char[] { ' ' }); }
		}

		/// <summary>
		/// Writes syllables from this block as a consonant cluster followed by a vowel letter.
		/// </summary>
		private static void GetEthiopicExtAMap(Dictionary<char, char[]> map)
		{
			// Entries run in groups of eight starting at U+AB00; in the first three groups slot 0
			// and slot 7 are spaces and slots 1 to 6 carry the vowels u, i, a, e, e, o, so U+AB04
			// and U+AB05 both give "the".
			map.Add('\uab00', new char[] { ' ' });
			map.Add('\uab01', new char[] { 't', 'h', 'u' });
			map.Add('\uab02', new char[] { 't', 'h', 'i' });
			map.Add('\uab03', new char[] { 't', 'h', 'a' });
			map.Add('\uab04', new char[] { 't', 'h', 'e' });
			map.Add('\uab05', new char[] { 't', 'h', 'e' });
			map.Add('\uab06', new char[] { 't', 'h', 'o' });
			map.Add('\uab07', new char[] { ' ' });
			map.Add('\uab08', new char[] { ' ' });
			map.Add('\uab09', new char[] { 'd', 'h', 'u' });
			map.Add('\uab0a', new char[] { 'd', 'h', 'i' });
			map.Add('\uab0b', new char[] { 'd', 'h', 'a' });
			map.Add('\uab0c', new char[] { 'd', 'h', 'e' });
			map.Add('\uab0d', new char[] { 'd', 'h', 'e' });
			map.Add('\uab0e', new char[] { 'd', 'h', 'o' });
			map.Add('\uab0f', new char[] { ' ' });
			map.Add('\uab10', new char[] { ' ' });
			map.Add('\uab11', new char[] { 'd', 'z', 'u' });
			map.Add('\uab12', new char[] { 'd', 'z', 'i' });
			map.Add('\uab13', new char[] { 'd', 'z', 'a' });
			map.Add('\uab14', new char[] { 'd', 'z', 'e' });
			map.Add('\uab15', new char[] { 'd', 'z', 'e' });
			map.Add('\uab16', new char[] { 'd', 'z', 'o' });
			// The nine code points U+AB17 through U+AB1F become spaces: U+AB17 closes the third
			// group and U+AB18 onward fill a whole group.
			for (int i = 0xab17; i <= 0xab1f; ++i) { map.Add((char)i, new char[] { ' ' }); }
			// From U+AB20 slot 0 also carries a syllable, so U+AB20 and U+AB23 both give "tsha"
			// and U+AB28 and U+AB2B both give "ba".
			map.Add('\uab20', new char[] { 't', 's', 'h', 'a' });
			map.Add('\uab21', new char[] { 't', 's', 'h', 'u' });
			map.Add('\uab22', new char[] { 't', 's', 'h', 'i' });
			map.Add('\uab23', new char[] { 't', 's', 'h', 'a' });
			map.Add('\uab24', new char[] { 't', 's', 'h', 'e' });
			map.Add('\uab25', new char[] { 't', 's', 'h', 'e' });
			map.Add('\uab26', new char[] { 't', 's', 'h', 'o' });
			map.Add('\uab27', new char[] { ' ' });
			map.Add('\uab28', new char[] { 'b', 'a' });
			map.Add('\uab29', new char[] { 'b', 'u' });
			map.Add('\uab2a', new char[] { 'b', 'i' });
			map.Add('\uab2b', new char[] { 'b', 'a' });
			map.Add('\uab2c', new char[] { 'b', 'e' });
			map.Add('\uab2d', new char[] { 'b', 'e' });
			map.Add('\uab2e', new char[] { 'b', 'o' });
			map.Add('\uab2f', new char[] { ' ' });
		}

		/// <summary>
		/// Reduces this block's variant and modifier letters to one to three plain lowercase
		/// letters.
		/// </summary>
		private static void GetLatinExtEMap(Dictionary<char, char[]> map)
		{
			// Many code points collapse to one letter here; for example, U+AB45 through U+AB4C all
			// give "r", so the output cannot tell them apart.
			map.Add('\uab30', new char[] { 'a' });
			map.Add('\uab31', new char[] { 'a' });
			map.Add('\uab32', new char[] { 'e' });
			map.Add('\uab33', new char[] { 'e' });
			map.Add('\uab34', new char[] { 'e' });
			map.Add('\uab35', new char[] { 'f' });
			map.Add('\uab36', new char[] { 'g' });
			map.Add('\uab37', new char[] { 'l', 's' });
			map.Add('\uab38', new char[] { 'l', 's' });
			map.Add('\uab39', new char[] { 'l' });
			map.Add('\uab3a', new char[] { 'm' });
			map.Add('\uab3b', new char[] { 'n' });
			map.Add('\uab3c', new char[] { 'n', 'g' });
			map.Add('\uab3d', new char[] { 'o' });
			map.Add('\uab3e', new char[] { 'o' });
			map.Add('\uab3f', new char[] { 'o' });
			map.Add('\uab40', new char[] { 'o', 'e' });
			map.Add('\uab41', new char[] { 'o', 'e' });
			map.Add('\uab42', new char[] { 'o', 'e' });
			map.Add('\uab43', new char[] { 'o' });
			map.Add('\uab44', new char[] { 'o' });
			map.Add('\uab45', new char[] { 'r' });
			map.Add('\uab46', new char[] { 'r' });
			map.Add('\uab47', new char[] { 'r' });
			map.Add('\uab48', new char[] { 'r' });
			map.Add('\uab49', new char[] { 'r' });
			map.Add('\uab4a', new char[] { 'r' });
			map.Add('\uab4b', new char[] { 'r' });
			map.Add('\uab4c', new char[] { 'r' });
			// The longest values in this method are three letters, such as "esh" for U+AB4D and
			// "chi" for each of U+AB53 through U+AB55.
			map.Add('\uab4d', new char[] { 'e', 's', 'h' });
			map.Add('\uab4e', new char[] { 'u' });
			map.Add('\uab4f', new char[] { 'u' });
			map.Add('\uab50', new char[] { 'u', 'i' });
			map.Add('\uab51', new char[] { 'u', 'i' });
			map.Add('\uab52', new char[] { 'u' });
			map.Add('\uab53', new char[] { 'c', 'h', 'i' });
			map.Add('\uab54', new char[] { 'c', 'h', 'i' });
			map.Add('\uab55', new char[] { 'c', 'h', 'i' });
			map.Add('\uab56', new char[] { 'x' });
			map.Add('\uab57', new char[] { 'x' });
			map.Add('\uab58', new char[] { 'x' });
			map.Add('\uab59', new char[] { 'x' });
			map.Add('\uab5a', new char[] { 'y' });
			// U+AB5B and U+AB5C produce no characters, although the entries on both sides produce
			// letters.
			map.Add('\uab5b', new char[] { });
			map.Add('\uab5c', new char[] { });
			map.Add('\uab5d', new char[] { 'l', 's' });
			map.Add('\uab5e', new char[] { 'l' });
			map.Add('\uab5f', new char[] { 'u' });
			// U+AB60 expands one code point into the three letters "yat".
			map.Add('\uab60', new char[] { 'y', 'a', 't' });
			map.Add('\uab61', new char[] { 'e' });
			map.Add('\uab62', new char[] { 'o', 'e' });
			map.Add('\uab63', new char[] { 'u', 'o' });
			map.Add('\uab64', new char[] { 'a' });
			map.Add('\uab65', new char[] { 'o' });
			map.Add('\uab66', new char[] { 'd', 'z' });
			map.Add('\uab67', new char[] { 't', 's' });
		}

		#endregion

		#region Unicode block Alphabetic Presentation Forms

		/// <summary>
		/// Splits ligatures into their component letters and maps this block's other presentation
		/// forms to one or two Latin letters, or to a space.
		/// </summary>
		private static void GetAlphaPresFormsMap(Dictionary<char, char[]> map)
        {
			// U+FB00 through U+FB04 expand into two or three letters; U+FB03 gives "ffi", three
			// characters for one.
			map.Add('\ufb00', new char[] { 'f','f' });
            map.Add('\ufb01', new char[] { 'f','i' });
            map.Add('\ufb02', new char[] { 'f','l' });
            map.Add('\ufb03', new char[] { 'f','f','i' });
            map.Add('\ufb04', new char[] { 'f','f','l' });
            // U+FB05 and U+FB06 both become "st", so the output cannot tell them apart.
            map.Add('\ufb05', new char[] { 's','t' });
            map.Add('\ufb06', new char[] { 's','t' });
			// This loop and the next cover the twelve code points U+FB07 through U+FB12 with
			// spaces, ending just before the explicit entry for U+FB13.
			for (int i = 0xfb07; i <= 0xfb0f; ++i) { map.Add((char)i, new char[] { ' ' }); }
			for (int i = 0xfb10; i <= 0xfb12; ++i) { map.Add((char)i, new char[] { ' ' }); }
            // U+FB13 through U+FB17 each become two lowercase letters.
            map.Add('\ufb13', new char[] { 'm','n' });
            map.Add('\ufb14', new char[] { 'm','e' });
            map.Add('\ufb15', new char[] { 'm','i' });
            map.Add('\ufb16', new char[] { 'v','m' });
            map.Add('\ufb17', new char[] { 'm','r' });
			// The five code points U+FB18 through U+FB1C become single spaces.
			for (int i = 0xfb18; i <= 0xfb1c; ++i) { map.Add((char)i, new char[] { ' ' }); }
            map.Add('\ufb1d', new char[] { 'y' });
            // U+FB1E and U+FB20 are empty, while U+FB1F between them gives the two letters "yy".
            map.Add('\ufb1e', new char[] { });
            map.Add('\ufb1f', new char[] { 'y','y' });
            map.Add('\ufb20', new char[] { });
            map.Add('\ufb21', new char[] { 'a' });
            map.Add('\ufb22', new char[] { 'd' });
            map.Add('\ufb23', new char[] { 'h' });
            map.Add('\ufb24', new char[] { 'k' });
            map.Add('\ufb25', new char[] { 'l' });
            map.Add('\ufb26', new char[] { 'm' });
            map.Add('\ufb27', new char[] { 'r' });
            map.Add('\ufb28', new char[] { 't' });
            // U+FB29 becomes an ASCII plus sign rather than a letter.
            map.Add('\ufb29', new char[] { '+' });
            // U+FB2A through U+FB2D all give "s", and U+FB2E through U+FB30 all give "a".
            map.Add('\ufb2a', new char[] { 's' });
            map.Add('\ufb2b', new char[] { 's' });
            map.Add('\ufb2c', new char[] { 's' });
            map.Add('\ufb2d', new char[] { 's' });
            map.Add('\ufb2e', new char[] { 'a' });
            map.Add('\ufb2f', new char[] { 'a' });
            map.Add('\ufb30', new char[] { 'a' });
            map.Add('\ufb31', new char[] { 'b' });
            map.Add('\ufb32', new char[] { 'g' });
            map.Add('\ufb33', new char[] { 'd' });
            map.Add('\ufb34', new char[] { 'h' });
            map.Add('\ufb35', new char[] { 'v' });
            map.Add('\ufb36', new char[] { 'z' });
			// U+FB37, U+FB3F, U+FB42 and U+FB45 map to a single space among the letter entries.
			map.Add('\ufb37', new char[] { ' ' });
            map.Add('\ufb38', new char[] { 't' });
            map.Add('\ufb39', new char[] { 'y' });
            map.Add('\ufb3a', new char[] { 'k' });
            map.Add('\ufb3b', new char[] { 'k' });
            map.Add('\ufb3c', new char[] { 'l' });
            map.Add('\ufb3e', new char[] { 'm' });
			map.Add('\ufb3f', new char[] { ' ' });
            map.Add('\ufb40', new char[] { 'n' });
            map.Add('\ufb41', new char[] { 's' });
			map.Add('\ufb42', new char[] { ' ' });
            map.Add('\ufb43', new char[] { 'p' });
            map.Add('\ufb44', new char[] { 'p' });
			map.Add('\ufb45', new char[] { ' ' });
            // U+FB46 becomes the two letters "ts".
            map.Add('\ufb46', new char[] { 't','s' });
            map.Add('\ufb47', new char[] { 'q' });
            map.Add('\ufb48', new char[] { 'r' });
            map.Add('\ufb49', new char[] { 's' });
            map.Add('\ufb4a', new char[] { 't' });
            // U+FB4B through U+FB4F each become two letters, ending with "al" for U+FB4F.
            map.Add('\ufb4b', new char[] { 'v','h' });
            map.Add('\ufb4c', new char[] { 'b','r' });
            map.Add('\ufb4d', new char[] { 'k','r' });
            map.Add('\ufb4e', new char[] { 'p','r' });
            map.Add('\ufb4f', new char[] { 'a','l' });
        }

		#endregion
	}
}
