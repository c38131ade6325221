using System.Collections.Generic;

namespace Dorvevex.Globalization
{
    internal static partial class TransliterationMap
    {
        /// <summary>
        /// Built once, when the type is first used. Any exception thrown while filling it, such as
        /// a duplicate key, surfaces as a TypeInitializationException on every later use of the
        /// type.
        /// </summary>
        private static Dictionary<char, char[]> _map = LoadMap();

        /// <summary>
        /// Covers the vertical forms block, 0xFE10 through 0xFE1F. Dictionary.Add throws on a key
        /// that is already present, so no code here may also be added by another Get*Map method
        /// feeding the same dictionary.
        /// </summary>
        private static void GetVerticalFormsMap(Dictionary<char, char[]> map)
        {
            map.Add((char)0xFE10, new char[] { ',' });
            map.Add((char)0xFE11, new char[] { ',' });
            // Some entries expand to several characters, so the output can be longer than the
            // input. Here one character becomes two: a period followed by a space.
            map.Add((char)0xFE12, new char[] { '.', ' ' });
            map.Add((char)0xFE13, new char[] { ':' });
            map.Add((char)0xFE14, new char[] { ';' });
            map.Add((char)0xFE15, new char[] { '!' });
            map.Add((char)0xFE16, new char[] { '?' });
            map.Add((char)0xFE17, new char[] { '(' });
            map.Add((char)0xFE18, new char[] { ')' });
            // The longest expansion in this method: one character becomes four, "... ".
            map.Add((char)0xFE19, new char[] { '.', '.', '.', ' ' });

            // The remaining codes up to 0xFE1F all become a single space. The upper bound is
            // inclusive, so this adds six keys.
            for (int code = 0xFE1A; code <= 0xFE1F; code++)
            {
                map.Add((char)code, new char[] { ' ' });
            }
        }

        /// <summary>
        /// Covers the small forms block, 0xFE50 through 0xFE6F. Codes 0xFE53 and 0xFE67 have no
        /// entry, so a lookup for them finds no key at all. That is a different result from a key
        /// that maps to an empty array.
        /// </summary>
        private static void GetSmallFormsMap(Dictionary<char, char[]> map)
        {
            map.Add((char)0xFE50, new char[] { ',' });
            map.Add((char)0xFE51, new char[] { ',' });
            map.Add((char)0xFE52, new char[] { '.', ' ' });
            map.Add((char)0xFE54, new char[] { ';' });
            map.Add((char)0xFE55, new char[] { ':' });
            map.Add((char)0xFE56, new char[] { '?' });
            map.Add((char)0xFE57, new char[] { '!' });
            map.Add((char)0xFE58, new char[] { '-' });
            map.Add((char)0xFE59, new char[] { '(' });
            map.Add((char)0xFE5A, new char[] { ')' });
            map.Add((char)0xFE5B, new char[] { '{' });
            map.Add((char)0xFE5C, new char[] { '}' });
            // 0xFE5D and 0xFE5E reuse the plain parentheses already produced by 0xFE59 and 0xFE5A.
            // Several keys may share one output; only the keys must be unique.
            map.Add((char)0xFE5D, new char[] { '(' });
            map.Add((char)0xFE5E, new char[] { ')' });
            map.Add((char)0xFE5F, new char[] { '#' });
            map.Add((char)0xFE60, new char[] { '&' });
            map.Add((char)0xFE61, new char[] { '*' });
            map.Add((char)0xFE62, new char[] { '+' });
            map.Add((char)0xFE63, new char[] { '-' });
            map.Add((char)0xFE64, new char[] { '<' });
            map.Add((char)0xFE65, new char[] { '>' });
            map.Add((char)0xFE66, new char[] { '=' });
            map.Add((char)0xFE68, new char[] { '\\' });
            map.Add((char)0xFE69, new char[] { '$' });
            map.Add((char)0xFE6A, new char[] { '%' });
            map.Add((char)0xFE6B, new char[] { '@' });

            // Inclusive bound: adds the four codes 0xFE6C through 0xFE6F, each as one space.
            for (int code = 0xFE6C; code <= 0xFE6F; code++)
            {
                map.Add((char)code, new char[] { ' ' });
            }
        }

        /// <summary>
        /// Covers the Arabic presentation forms B block, 0xFE70 through 0xFEFF. Most letters come
        /// in up to four positional forms (isolated, final, initial, medial), and every form of a
        /// letter maps to the same Latin output.
        /// </summary>
        private static void GetArabicPresFormsBMap(Dictionary<char, char[]> map)
        {
            // An empty array is still a real entry. The key is present, but it yields zero output
            // characters, so the character disappears rather than being kept or replaced.
            map.Add((char)0xFE70, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE71, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE72, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE73, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE74, new char[] { });                  // Not Transliterated.
            // This is the one code in the leading run that yields a space instead of nothing,
            // despite the comment beside it.
            map.Add((char)0xFE75, new char[] { ' ' });               // Not Transliterated.
            map.Add((char)0xFE76, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE77, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE78, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE79, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE7A, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE7B, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE7C, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE7D, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE7E, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE7F, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE80, new char[] { });                  // Not Transliterated.
            map.Add((char)0xFE81, new char[] { 'a' });              // Letter ALEF With Madda Above Isolated Form
            map.Add((char)0xFE82, new char[] { 'a' });              // Letter ALEF With Madda Above Final Form
            map.Add((char)0xFE83, new char[] { 'a' });              // Letter ALEF With Hamza Above Isolated Form
            map.Add((char)0xFE84, new char[] { 'a' });              // Letter ALEF With Hamza Above Final Form
            map.Add((char)0xFE85, new char[] { 'w' });              // Arabic Letter Waw With Hamza Above Isolated Form
            map.Add((char)0xFE86, new char[] { 'w' });              // Arabic Letter Waw With Hamza Above Final Form
            map.Add((char)0xFE87, new char[] { 'a' });              // Arabic Letter Alef With Hamza Below Isolated Form
            map.Add((char)0xFE88, new char[] { 'a' });              // Arabic Letter Alef With Hamza Below Final Form
            map.Add((char)0xFE89, new char[] { 'y' });              // Arabic Letter Yeh With Hamza Above Isolated Form
            map.Add((char)0xFE8A, new char[] { 'y' });              // Arabic Letter Yeh With Hamza Above Final Form
            map.Add((char)0xFE8B, new char[] { 'y' });              // Arabic Letter Yeh With Hamza Above Initial Form
            map.Add((char)0xFE8C, new char[] { 'y' });              // Arabic Letter Yeh With Hamza Above Medial Form
            map.Add((char)0xFE8D, new char[] { 'a' });              // Arabic Letter Alef Isolated Form
            map.Add((char)0xFE8E, new char[] { 'a' });              // Arabic Letter Alef Final Form
            map.Add((char)0xFE8F, new char[] { 'b' });              // Arabic Letter Beh Isolated Form
            map.Add((char)0xFE90, new char[] { 'b' });              // Arabic Letter Beh Final Form
            map.Add((char)0xFE91, new char[] { 'b' });              // Arabic Letter Beh Initial Form
            map.Add((char)0xFE92, new char[] { 'b' });              // Arabic Letter Beh Medial Form
            map.Add((char)0xFE93, new char[] { 't' });              // Arabic Letter Teh Marbuta Isolated Form
            map.Add((char)0xFE94, new char[] { 't' });              // Arabic Letter Teh Marbuta Final Form
            map.Add((char)0xFE95, new char[] { 't' });              // Arabic Letter Teh Isolated Form
            map.Add((char)0xFE96, new char[] { 't' });              // Arabic Letter Teh Final Form
            map.Add((char)0xFE97, new char[] { 't' });              // Arabic Letter Teh Initial Form
            map.Add((char)0xFE98, new char[] { 't' });              // Arabic Letter Teh Medial Form
            // A two-character output: one input character becomes "th". Any caller that sizes a
            // buffer from the input length must allow for this growth.
            map.Add((char)0xFE99, new char[] { 't', 'h' });          // Arabic Letter Theh Isolated Form
            map.Add((char)0xFE9A, new char[] { 't', 'h' });          // Arabic Letter Theh Final Form
            map.Add((char)0xFE9B, new char[] { 't', 'h' });          // Arabic Letter Theh Initial Form
            map.Add((char)0xFE9C, new char[] { 't', 'h' });          // Arabic Letter Theh Medial Form
            map.Add((char)0xFE9D, new char[] { 'j' });              // Arabic Letter Jeem Isolated Form
            map.Add((char)0xFE9E, new char[] { 'j' });              // Arabic Letter Jeem Final Form
            map.Add((char)0xFE9F, new char[] { 'j' });              // Arabic Letter Jeem Initial Form
            map.Add((char)0xFEA0, new char[] { 'j' });              // Arabic Letter Jeem Medial Form
            map.Add((char)0xFEA1, new char[] { 'k' });              // Arabic Letter Hah Isolated Form
            map.Add((char)0xFEA2, new char[] { 'k' });              // Arabic Letter Hah Final Form
            map.Add((char)0xFEA3, new char[] { 'k' });              // Arabic Letter Hah Initial Form
            map.Add((char)0xFEA4, new char[] { 'k' });              // Arabic Letter Hah Medial Form
            map.Add((char)0xFEA5, new char[] { 'k' });              // Arabic Letter Khah Isolated Form
            map.Add((char)0xFEA6, new char[] { 'k' });              // Arabic Letter Khah Final Form
            map.Add((char)0xFEA7, new char[] { 'k' });              // Arabic Letter Khah Initial Form
            map.Add((char)0xFEA8, new char[] { 'k' });              // Arabic Letter Khah Medial Form
            map.Add((char)0xFEA9, new char[] { 'd' });              // Arabic Letter Dal Isolated Form
            map.Add((char)0xFEAA, new char[] { 'd' });              // Arabic Letter Dal Final Form
            map.Add((char)0xFEAB, new char[] { 't', 'h' });          // Arabic Letter Thal Isolated Form
            map.Add((char)0xFEAC, new char[] { 't', 'h' });          // Arabic Letter Thal Final Form
            map.Add((char)0xFEAD, new char[] { 'r' });              // Arabic Letter Reh Isolated Form
            map.Add((char)0xFEAE, new char[] { 'r' });              // Arabic Letter Reh Final Form
            map.Add((char)0xFEAF, new char[] { 'z' });              // Arabic Letter Zain Isolated Form
            map.Add((char)0xFEB0, new char[] { 'z' });              // Arabic Letter Zain Final Form
            map.Add((char)0xFEB1, new char[] { 's' });              // Arabic Letter Seen Isolated Form
            map.Add((char)0xFEB2, new char[] { 's' });              // Arabic Letter Seen Final Form
            map.Add((char)0xFEB3, new char[] { 's' });              // Arabic Letter Seen Initial Form
            map.Add((char)0xFEB4, new char[] { 's' });              // Arabic Letter Seen Medial Form
            map.Add((char)0xFEB5, new char[] { 's', 'h' });          // Arabic Letter Sheen Isolated Form
            map.Add((char)0xFEB6, new char[] { 's', 'h' });          // Arabic Letter Sheen Final Form
            map.Add((char)0xFEB7, new char[] { 's', 'h' });          // Arabic Letter Sheen Initial Form
            map.Add((char)0xFEB8, new char[] { 's', 'h' });          // Arabic Letter Sheen Medial Form
            map.Add((char)0xFEB9, new char[] { 's' });              // Arabic Letter Sad Isolated Form
            map.Add((char)0xFEBA, new char[] { 's' });              // Arabic Letter Sad Final Form
            map.Add((char)0xFEBB, new char[] { 's' });              // Arabic Letter Sad Initial Form
            map.Add((char)0xFEBC, new char[] { 's' });              // Arabic Letter Sad Medial Form
            map.Add((char)0xFEBD, new char[] { 'd' });              // Arabic Letter Dad Isolated Form
            map.Add((char)0xFEBE, new char[] { 'd' });              // Arabic Letter Dad Final Form
            map.Add((char)0xFEBF, new char[] { 'd' });              // Arabic Letter Dad Initial Form
            map.Add((char)0xFEC0, new char[] { 'd' });              // Arabic Letter Dad Medial Form
            map.Add((char)0xFEC1, new char[] { 't' });              // Arabic Letter Tah Isolated Form
            map.Add((char)0xFEC2, new char[] { 't' });              // Arabic Letter Tah Final Form
            map.Add((char)0xFEC3, new char[] { 't' });              // Arabic Letter Tah Initial Form
            map.Add((char)0xFEC4, new char[] { 't' });              // Arabic Letter Tah Medial Form
            map.Add((char)0xFEC5, new char[] { 'z' });              // Arabic Letter Zah Isolated Form
            map.Add((char)0xFEC6, new char[] { 'z' });              // Arabic Letter Zah Final Form
            map.Add((char)0xFEC7, new char[] { 'z' });              // Arabic Letter Zah Initial Form
            map.Add((char)0xFEC8, new char[] { 'z' });              // Arabic Letter Zah Medial Form
            // Like the leading run, these keys exist but produce no characters. They are removed
            // from the output, not passed through.
            map.Add((char)0xFEC9, new char[] { });                  // Authentically Not Transliterated.
            map.Add((char)0xFECA, new char[] { });                  // Authentically Not Transliterated.
            map.Add((char)0xFECB, new char[] { });                  // Authentically Not Transliterated.
            map.Add((char)0xFECC, new char[] { });                  // Authentically Not Transliterated.
            map.Add((char)0xFECD, new char[] { 'g', 'h' });          // Arabic Letter Ghain Isolated Form
            map.Add((char)0xFECE, new char[] { 'g', 'h' });          // Arabic Letter Ghain Final Form
            map.Add((char)0xFECF, new char[] { 'g', 'h' });          // Arabic Letter Ghain Initial Form
            map.Add((char)0xFED0, new char[] { 'g', 'h' });          // Arabic Letter Ghain Medial Form
            map.Add((char)0xFED1, new char[] { 'f' });              // Arabic Letter Feh Isolated Form
            map.Add((char)0xFED2, new char[] { 'f' });              // Arabic Letter Feh Final Form
            map.Add((char)0xFED3, new char[] { 'f' });              // Arabic Letter Feh Initial Form
            map.Add((char)0xFED4, new char[] { 'f' });              // Arabic Letter Feh Medial Form
            map.Add((char)0xFED5, new char[] { 'q' });              // Arabic Letter Qaf Isolated Form
            map.Add((char)0xFED6, new char[] { 'q' });              // Arabic Letter Qaf Final Form
            map.Add((char)0xFED7, new char[] { 'q' });              // Arabic Letter Qaf Initial Form
            map.Add((char)0xFED8, new char[] { 'q' });              // Arabic Letter Qaf Medial Form
            map.Add((char)0xFED9, new char[] { 'k' });              // Arabic Letter Kaf Isolated Form
            map.Add((char)0xFEDA, new char[] { 'k' });              // Arabic Letter Kaf Final Form
            map.Add((char)0xFEDB, new char[] { 'k' });              // Arabic Letter Kaf Initial Form
            map.Add((char)0xFEDC, new char[] { 'k' });              // Arabic Letter Kaf Medial Form
            map.Add((char)0xFEDD, new char[] { 'l' });              // Arabic Letter Lam Isolated Form
            map.Add((char)0xFEDE, new char[] { 'l' });              // Arabic Letter Lam Final Form
            map.Add((char)0xFEDF, new char[] { 'l' });              // Arabic Letter Lam Initial Form
            map.Add((char)0xFEE0, new char[] { 'l' });              // Arabic Letter Lam Medial Form
            map.Add((char)0xFEE1, new char[] { 'm' });              // Arabic Letter Meem Isolated Form
            map.Add((char)0xFEE2, new char[] { 'm' });              // Arabic Letter Meem Final Form
            map.Add((char)0xFEE3, new char[] { 'm' });              // Arabic Letter Meem Initial Form
            map.Add((char)0xFEE4, new char[] { 'm' });              // Arabic Letter Meem Medial Form
            map.Add((char)0xFEE5, new char[] { 'n' });              // Arabic Letter Noon Isolated Form
            map.Add((char)0xFEE6, new char[] { 'n' });              // Arabic Letter Noon Final Form
            map.Add((char)0xFEE7, new char[] { 'n' });              // Arabic Letter Noon Initial Form
            map.Add((char)0xFEE8, new char[] { 'n' });              // Arabic Letter Noon Medial Form
            map.Add((char)0xFEE9, new char[] { 'h' });              // Arabic Letter Heh Isolated Form
            map.Add((char)0xFEEA, new char[] { 'h' });              // Arabic Letter Heh Final Form
            map.Add((char)0xFEEB, new char[] { 'h' });              // Arabic Letter Heh Initial Form
            map.Add((char)0xFEEC, new char[] { 'h' });              // Arabic Letter Heh Medial Form
            map.Add((char)0xFEED, new char[] { 'w' });              // Arabic Letter Waw Isolated Form
            map.Add((char)0xFEEE, new char[] { 'w' });              // Arabic Letter Waw Final Form
            map.Add((char)0xFEEF, new char[] { 'a' });              // Arabic Letter Alef Maksura Isolated Form
            map.Add((char)0xFEF0, new char[] { 'a' });              // Arabic Letter Alef Maksura Final Form
            map.Add((char)0xFEF1, new char[] { 'y' });              // Arabic Letter Yeh Isolated Form
            map.Add((char)0xFEF2, new char[] { 'y' });              // Arabic Letter Yeh Final Form
            map.Add((char)0xFEF3, new char[] { 'y' });              // Arabic Letter Yeh Initial Form
            map.Add((char)0xFEF4, new char[] { 'y' });              // Arabic Letter Yeh Medial Form
            // Each lam-alef ligature is a single character that expands to the two letters "la".
            map.Add((char)0xFEF5, new char[] { 'l', 'a' });          // Arabic Letter Lam With Alef With Madda Above Isolated Form
            map.Add((char)0xFEF6, new char[] { 'l', 'a' });          // Arabic Letter Lam With Alef With Madda Above Final Form
            map.Add((char)0xFEF7, new char[] { 'l', 'a' });          // Arabic Letter Lam With Alef With Hamza Above Isolated Form
            map.Add((char)0xFEF8, new char[] { 'l', 'a' });          // Arabic Letter Lam With Alef With Hamza Above Final Form
            map.Add((char)0xFEF9, new char[] { 'l', 'a' });          // Arabic Letter Lam With Alef With Hamza Below Isolated Form
            map.Add((char)0xFEFA, new char[] { 'l', 'a' });          // Arabic Letter Lam With Alef With Hamza Below Final Form
            map.Add((char)0xFEFB, new char[] { 'l', 'a' });          // Arabic Ligature Lam With Alef Isolated Form
            map.Add((char)0xFEFC, new char[] { 'l', 'a' });          // Arabic Ligature Lam With Alef Final Form
            map.Add((char)0xFEFD, new char[] { ' ' });
            map.Add((char)0xFEFE, new char[] { ' ' });
            // The last code of the block becomes a visible space rather than being dropped.
            map.Add((char)0xFEFF, new char[] { ' ' });               // Zero-width No-break Space
        }

        /// <summary>
        /// Covers the halfwidth and fullwidth forms block, 0xFF00 through 0xFFEF. From 0xFF01 to
        /// 0xFF5E each code sits exactly 0xFEE0 above the ASCII character it maps to: for example,
        /// 0xFF21 - 0xFEE0 = 0x41, which is 'A'. Case is preserved for letters.
        /// </summary>
        private static void GetHalfWFullWFormsMap(Dictionary<char, char[]> map)
        {
            // 0xFF00 has no ASCII counterpart under that offset and is mapped to a space.
            map.Add((char)0xFF00, new char[] { ' ' });
            map.Add((char)0xFF01, new char[] { '!' });
            map.Add((char)0xFF02, new char[] { '"' });
            map.Add((char)0xFF03, new char[] { '#' });
            map.Add((char)0xFF04, new char[] { '$' });
            map.Add((char)0xFF05, new char[] { '%' });
            map.Add((char)0xFF06, new char[] { '&' });
            map.Add((char)0xFF07, new char[] { '\'' });
            map.Add((char)0xFF08, new char[] { '(' });
            map.Add((char)0xFF09, new char[] { ')' });
            map.Add((char)0xFF0A, new char[] { '*' });
            map.Add((char)0xFF0B, new char[] { '+' });
            map.Add((char)0xFF0C, new char[] { ',' });
            map.Add((char)0xFF0D, new char[] { '-' });
            map.Add((char)0xFF0E, new char[] { '.' });
            map.Add((char)0xFF0F, new char[] { '/' });
            map.Add((char)0xFF10, new char[] { '0' });
            map.Add((char)0xFF11, new char[] { '1' });
            map.Add((char)0xFF12, new char[] { '2' });
            map.Add((char)0xFF13, new char[] { '3' });
            map.Add((char)0xFF14, new char[] { '4' });
            map.Add((char)0xFF15, new char[] { '5' });
            map.Add((char)0xFF16, new char[] { '6' });
            map.Add((char)0xFF17, new char[] { '7' });
            map.Add((char)0xFF18, new char[] { '8' });
            map.Add((char)0xFF19, new char[] { '9' });
            map.Add((char)0xFF1A, new char[] { ':' });
            map.Add((char)0xFF1B, new char[] { ';' });
            map.Add((char)0xFF1C, new char[] { '<' });
            map.Add((char)0xFF1D, new char[] { '=' });
            map.Add((char)0xFF1E, new char[] { '>' });
            map.Add((char)0xFF1F, new char[] { '?' });
            map.Add((char)0xFF20, new char[] { '@' });
            map.Add((char)0xFF21, new char[] { 'A' });
            map.Add((char)0xFF22, new char[] { 'B' });
            map.Add((char)0xFF23, new char[] { 'C' });
            map.Add((char)0xFF24, new char[] { 'D' });
            map.Add((char)0xFF25, new char[] { 'E' });
            map.Add((char)0xFF26, new char[] { 'F' });
            map.Add((char)0xFF27, new char[] { 'G' });
            map.Add((char)0xFF28, new char[] { 'H' });
            map.Add((char)0xFF29, new char[] { 'I' });
            map.Add((char)0xFF2A, new char[] { 'J' });
            map.Add((char)0xFF2B, new char[] { 'K' });
            map.Add((char)0xFF2C, new char[] { 'L' });
            map.Add((char)0xFF2D, new char[] { 'M' });
            map.Add((char)0xFF2E, new char[] { 'N' });
            map.Add((char)0xFF2F, new char[] { 'O' });
            map.Add((char)0xFF30, new char[] { 'P' });
            map.Add((char)0xFF31, new char[] { 'Q' });
            map.Add((char)0xFF32, new char[] { 'R' });
            map.Add((char)0xFF33, new char[] { 'S' });
            map.Add((char)0xFF34, new char[] { 'T' });
            map.Add((char)0xFF35, new char[] { 'U' });
            map.Add((char)0xFF36, new char[] { 'V' });
            map.Add((char)0xFF37, new char[] { 'W' });
            map.Add((char)0xFF38, new char[] { 'X' });
            map.Add((char)0xFF39, new char[] { 'Y' });
            map.Add((char)0xFF3A, new char[] { 'Z' });
            map.Add((char)0xFF3B, new char[] { '[' });
            map.Add((char)0xFF3C, new char[] { '\\' });
            map.Add((char)0xFF3D, new char[] { ']' });
            map.Add((char)0xFF3E, new char[] { '^' });
            map.Add((char)0xFF3F, new char[] { '_' });
            map.Add((char)0xFF40, new char[] { '`' });
            map.Add((char)0xFF41, new char[] { 'a' });
            map.Add((char)0xFF42, new char[] { 'b' });
            map.Add((char)0xFF43, new char[] { 'c' });
            map.Add((char)0xFF44, new char[] { 'd' });
            map.Add((char)0xFF45, new char[] { 'e' });
            map.Add((char)0xFF46, new char[] { 'f' });
            map.Add((char)0xFF47, new char[] { 'g' });
            map.Add((char)0xFF48, new char[] { 'h' });
            map.Add((char)0xFF49, new char[] { 'i' });
            map.Add((char)0xFF4A, new char[] { 'j' });
            map.Add((char)0xFF4B, new char[] { 'k' });
            map.Add((char)0xFF4C, new char[] { 'l' });
            map.Add((char)0xFF4D, new char[] { 'm' });
            map.Add((char)0xFF4E, new char[] { 'n' });
            map.Add((char)0xFF4F, new char[] { 'o' });
            map.Add((char)0xFF50, new char[] { 'p' });
            map.Add((char)0xFF51, new char[] { 'q' });
            map.Add((char)0xFF52, new char[] { 'r' });
            map.Add((char)0xFF53, new char[] { 's' });
            map.Add((char)0xFF54, new char[] { 't' });
            map.Add((char)0xFF55, new char[] { 'u' });
            map.Add((char)0xFF56, new char[] { 'v' });
            map.Add((char)0xFF57, new char[] { 'w' });
            map.Add((char)0xFF58, new char[] { 'x' });
            map.Add((char)0xFF59, new char[] { 'y' });
            map.Add((char)0xFF5A, new char[] { 'z' });
            map.Add((char)0xFF5B, new char[] { '{' });
            map.Add((char)0xFF5C, new char[] { '|' });
            map.Add((char)0xFF5D, new char[] { '}' });
            map.Add((char)0xFF5E, new char[] { '~' });
            map.Add((char)0xFF5F, new char[] { '(' });
            map.Add((char)0xFF60, new char[] { ')' });
            // Like 0xFE12 and 0xFE52, this becomes a period plus a space, two characters in all.
            map.Add((char)0xFF61, new char[] { '.', ' ' });
            map.Add((char)0xFF62, new char[] { '[' });
            map.Add((char)0xFF63, new char[] { ']' });
            map.Add((char)0xFF64, new char[] { ',' });
            // Everything from 0xFF65 through 0xFFDC becomes a single space. Each of these codes is
            // listed one by one, so none of them may also be added by the loop below.
            map.Add((char)0xFF65, new char[] { ' ' });
            map.Add((char)0xFF66, new char[] { ' ' });
            map.Add((char)0xFF67, new char[] { ' ' });
            map.Add((char)0xFF68, new char[] { ' ' });
            map.Add((char)0xFF69, new char[] { ' ' });
            map.Add((char)0xFF6A, new char[] { ' ' });
            map.Add((char)0xFF6B, new char[] { ' ' });
            map.Add((char)0xFF6C, new char[] { ' ' });
            map.Add((char)0xFF6D, new char[] { ' ' });
            map.Add((char)0xFF6E, new char[] { ' ' });
            map.Add((char)0xFF6F, new char[] { ' ' });
            map.Add((char)0xFF70, new char[] { ' ' });
            map.Add((char)0xFF71, new char[] { ' ' });
            map.Add((char)0xFF72, new char[] { ' ' });
            map.Add((char)0xFF73, new char[] { ' ' });
            map.Add((char)0xFF74, new char[] { ' ' });
            map.Add((char)0xFF75, new char[] { ' ' });
            map.Add((char)0xFF76, new char[] { ' ' });
            map.Add((char)0xFF77, new char[] { ' ' });
            map.Add((char)0xFF78, new char[] { ' ' });
            map.Add((char)0xFF79, new char[] { ' ' });
            map.Add((char)0xFF7A, new char[] { ' ' });
            map.Add((char)0xFF7B, new char[] { ' ' });
            map.Add((char)0xFF7C, new char[] { ' ' });
            map.Add((char)0xFF7D, new char[] { ' ' });
            map.Add((char)0xFF7E, new char[] { ' ' });
            map.Add((char)0xFF7F, new char[] { ' ' });
            map.Add((char)0xFF80, new char[] { ' ' });
            map.Add((char)0xFF81, new char[] { ' ' });
            map.Add((char)0xFF82, new char[] { ' ' });
            map.Add((char)0xFF83, new char[] { ' ' });
            map.Add((char)0xFF84, new char[] { ' ' });
            map.Add((char)0xFF85, new char[] { ' ' });
            map.Add((char)0xFF86, new char[] { ' ' });
            map.Add((char)0xFF87, new char[] { ' ' });
            map.Add((char)0xFF88, new char[] { ' ' });
            map.Add((char)0xFF89, new char[] { ' ' });
            map.Add((char)0xFF8A, new char[] { ' ' });
            map.Add((char)0xFF8B, new char[] { ' ' });
            map.Add((char)0xFF8C, new char[] { ' ' });
            map.Add((char)0xFF8D, new char[] { ' ' });
            map.Add((char)0xFF8E, new char[] { ' ' });
            map.Add((char)0xFF8F, new char[] { ' ' });
            map.Add((char)0xFF90, new char[] { ' ' });
            map.Add((char)0xFF91, new char[] { ' ' });
            map.Add((char)0xFF92, new char[] { ' ' });
            map.Add((char)0xFF93, new char[] { ' ' });
            map.Add((char)0xFF94, new char[] { ' ' });
            map.Add((char)0xFF95, new char[] { ' ' });
            map.Add((char)0xFF96, new char[] { ' ' });
            map.Add((char)0xFF97, new char[] { ' ' });
            map.Add((char)0xFF98, new char[] { ' ' });
            map.Add((char)0xFF99, new char[] { ' ' });
            map.Add((char)0xFF9A, new char[] { ' ' });
            map.Add((char)0xFF9B, new char[] { ' ' });
            map.Add((char)0xFF9C, new char[] { ' ' });
            map.Add((char)0xFF9D, new char[] { ' ' });
            map.Add((char)0xFF9E, new char[] { ' ' });
            map.Add((char)0xFF9F, new char[] { ' ' });
            map.Add((char)0xFFA0, new char[] { ' ' });
            map.Add((char)0xFFA1, new char[] { ' ' });
            map.Add((char)0xFFA2, new char[] { ' ' });
            map.Add((char)0xFFA3, new char[] { ' ' });
            map.Add((char)0xFFA4, new char[] { ' ' });
            map.Add((char)0xFFA5, new char[] { ' ' });
            map.Add((char)0xFFA6, new char[] { ' ' });
            map.Add((char)0xFFA7, new char[] { ' ' });
            map.Add((char)0xFFA8, new char[] { ' ' });
            map.Add((char)0xFFA9, new char[] { ' ' });
            map.Add((char)0xFFAA, new char[] { ' ' });
            map.Add((char)0xFFAB, new char[] { ' ' });
            map.Add((char)0xFFAC, new char[] { ' ' });
            map.Add((char)0xFFAD, new char[] { ' ' });
            map.Add((char)0xFFAE, new char[] { ' ' });
            map.Add((char)0xFFAF, new char[] { ' ' });
            map.Add((char)0xFFB0, new char[] { ' ' });
            map.Add((char)0xFFB1, new char[] { ' ' });
            map.Add((char)0xFFB2, new char[] { ' ' });
            map.Add((char)0xFFB3, new char[] { ' ' });
            map.Add((char)0xFFB4, new char[] { ' ' });
            map.Add((char)0xFFB5, new char[] { ' ' });
            map.Add((char)0xFFB6, new char[] { ' ' });
            map.Add((char)0xFFB7, new char[] { ' ' });
            map.Add((char)0xFFB8, new char[] { ' ' });
            map.Add((char)0xFFB9, new char[] { ' ' });
            map.Add((char)0xFFBA, new char[] { ' ' });
            map.Add((char)0xFFBB, new char[] { ' ' });
            map.Add((char)0xFFBC, new char[] { ' ' });
            map.Add((char)0xFFBD, new char[] { ' ' });
            map.Add((char)0xFFBE, new char[] { ' ' });
            map.Add((char)0xFFBF, new char[] { ' ' });
            map.Add((char)0xFFC0, new char[] { ' ' });
            map.Add((char)0xFFC1, new char[] { ' ' });
            map.Add((char)0xFFC2, new char[] { ' ' });
            map.Add((char)0xFFC3, new char[] { ' ' });
            map.Add((char)0xFFC4, new char[] { ' ' });
            map.Add((char)0xFFC5, new char[] { ' ' });
            map.Add((char)0xFFC6, new char[] { ' ' });
            map.Add((char)0xFFC7, new char[] { ' ' });
            map.Add((char)0xFFC8, new char[] { ' ' });
            map.Add((char)0xFFC9, new char[] { ' ' });
            map.Add((char)0xFFCA, new char[] { ' ' });
            map.Add((char)0xFFCB, new char[] { ' ' });
            map.Add((char)0xFFCC, new char[] { ' ' });
            map.Add((char)0xFFCD, new char[] { ' ' });
            map.Add((char)0xFFCE, new char[] { ' ' });
            map.Add((char)0xFFCF, new char[] { ' ' });
            map.Add((char)0xFFD0, new char[] { ' ' });
            map.Add((char)0xFFD1, new char[] { ' ' });
            map.Add((char)0xFFD2, new char[] { ' ' });
            map.Add((char)0xFFD3, new char[] { ' ' });
            map.Add((char)0xFFD4, new char[] { ' ' });
            map.Add((char)0xFFD5, new char[] { ' ' });
            map.Add((char)0xFFD6, new char[] { ' ' });
            map.Add((char)0xFFD7, new char[] { ' ' });
            map.Add((char)0xFFD8, new char[] { ' ' });
            map.Add((char)0xFFD9, new char[] { ' ' });
            map.Add((char)0xFFDA, new char[] { ' ' });
            map.Add((char)0xFFDB, new char[] { ' ' });
            map.Add((char)0xFFDC, new char[] { ' ' });

            // Inclusive bound: adds 0xFFDD, 0xFFDE and 0xFFDF. A loop starting any lower would
            // repeat 0xFFDC from the list above, and Add would throw.
            for (int code = 0xFFDD; code <= 0xFFDF; code++)
            {
                map.Add((char)code, new char[] { ' ' });
            }

            // Several distinct codes in this range all collapse to '$'.
            map.Add((char)0xFFE0, new char[] { '$' });
            map.Add((char)0xFFE1, new char[] { '$' });
            map.Add((char)0xFFE2, new char[] { ' ' });
            map.Add((char)0xFFE3, new char[] { ' ' });
            map.Add((char)0xFFE4, new char[] { '|' });
            map.Add((char)0xFFE5, new char[] { '$' });
            map.Add((char)0xFFE6, new char[] { '$' });
            // 0xFFE7 has no entry, so a lookup for it finds no key.
            map.Add((char)0xFFE8, new char[] { '|' });
            map.Add((char)0xFFE9, new char[] { ' ' });
            map.Add((char)0xFFEA, new char[] { ' ' });
            map.Add((char)0xFFEB, new char[] { ' ' });
            map.Add((char)0xFFEC, new char[] { ' ' });
            map.Add((char)0xFFED, new char[] { ' ' });
            map.Add((char)0xFFEE, new char[] { ' ' });
            map.Add((char)0xFFEF, new char[] { ' ' });
        }
    }
}
