/*
 * Fills a caller-supplied dictionary so that each Thai or Georgian character key maps to the Latin
 * characters that replace it. A replacement is a char array that may hold several letters, a
 * space, punctuation, a digit or nothing at all. Each method only adds to the dictionary it is
 * given and returns nothing, so the caller owns the dictionary and chooses which scripts go into
 * it. Every entry goes through Dictionary.Add, which throws ArgumentException on a key already
 * present, so each method can run only once per dictionary and their keys must not overlap.
 */
#nullable enable
using System.Collections.Generic;

namespace Dorvevex.Globalization
{
    internal static partial class TransliterationMap
    {
        
        /// <summary>
        /// Adds the Thai entries, and a null map throws NullReferenceException at the first Add.
        /// Several consonants share one output, for example 'ข', 'ฃ', 'ค', 'ฅ' and 'ฆ' all become
        /// "kh", so the output cannot be turned back into Thai.
        /// </summary>
        private static void GetThaiMap(Dictionary<char, char[]> map)
        {
            // The first code point of the range has no glyph, so it is written as an escape, and
            // it maps to a single space.
            map.Add('\u0E00', new char[] { ' ' });
            map.Add('ก', new char[] { 'k' });
            // Multi-letter outputs are whole sequences, so joining the arrays for 'ข' and 'า'
            // gives "kha".
            map.Add('ข', new char[] { 'k', 'h' });
            map.Add('ฃ', new char[] { 'k', 'h' });
            map.Add('ค', new char[] { 'k', 'h' });
            map.Add('ฅ', new char[] { 'k', 'h' });
            map.Add('ฆ', new char[] { 'k', 'h' });
            map.Add('ง', new char[] { 'g', 'n' });
            map.Add('จ', new char[] { 't', 's', 'h' });
            map.Add('ฉ', new char[] { 't', 's', 'h' });
            map.Add('ช', new char[] { 't', 's', 'h' });
            map.Add('ซ', new char[] { 's' });
            map.Add('ฌ', new char[] { 't', 's', 'h' });
            map.Add('ญ', new char[] { 'y' });
            map.Add('ฎ', new char[] { 'd' });
            map.Add('ฏ', new char[] { 't' });
            map.Add('ฐ', new char[] { 't', 'h' });
            map.Add('ฑ', new char[] { 't', 'h' });
            map.Add('ฒ', new char[] { 't', 'h' });
            map.Add('ณ', new char[] { 'n' });
            map.Add('ด', new char[] { 'd' });
            map.Add('ต', new char[] { 't' });
            map.Add('ถ', new char[] { 't', 'h' });
            map.Add('ท', new char[] { 't', 'h' });
            map.Add('ธ', new char[] { 't', 'h' });
            map.Add('น', new char[] { 'n' });
            map.Add('บ', new char[] { 'b' });
            map.Add('ป', new char[] { 'p' });
            map.Add('ผ', new char[] { 'p', 'h' });
            map.Add('ฝ', new char[] { 'f' });
            map.Add('พ', new char[] { 'p', 'h' });
            map.Add('ฟ', new char[] { 'f' });
            map.Add('ภ', new char[] { 'p', 'h' });
            map.Add('ม', new char[] { 'm' });
            map.Add('ย', new char[] { 'y' });
            map.Add('ร', new char[] { 'r' });
            map.Add('ฤ', new char[] { 'e' });
            map.Add('ล', new char[] { 'l' });
            map.Add('ฦ', new char[] { 'l' });
            map.Add('ว', new char[] { 'w' });
            map.Add('ศ', new char[] { 's' });
            map.Add('ษ', new char[] { 's' });
            map.Add('ส', new char[] { 's' });
            map.Add('ห', new char[] { 'h' });
            map.Add('ฬ', new char[] { 'l' });
            // An empty array means this character adds nothing, so joining 'ข' and 'อ' gives just
            // "kh".
            map.Add('อ', new char[] { });
            map.Add('ฮ', new char[] { 'h' });
            // One input here expands to two characters, a hyphen and then a space.
            map.Add('ฯ', new char[] { '-', ' ' });
            map.Add('ะ', new char[] { 'a' });
            map.Add('ั', new char[] { 'a' });
            map.Add('า', new char[] { 'a' });
            map.Add('ำ', new char[] { 'a','m' });
            map.Add('ิ', new char[] { 'i' });
            map.Add('ี', new char[] { 'i' });
            map.Add('ึ', new char[] { 'u' });
            map.Add('ื', new char[] { 'u' });
            map.Add('ุ', new char[] { 'w' });
            map.Add('ู', new char[] { 'w' });
            map.Add('ฺ', new char[] { 'w' });

            // 3643 to 3646 are U+0E3B to U+0E3E, the four code points between 'ฺ' (U+0E3A) and '฿'
            // (U+0E3F), and each becomes a space. The bounds are inclusive, so widening them onto
            // a key listed nearby would make Add throw.
            for (int j = 3643; j <= 3646; j++)
            {
                map.Add((char)j, new char[] { ' ' });
            }
            // The currency sign maps to the ASCII dollar sign.
            map.Add('฿', new char[] { '$' });
            map.Add('เ', new char[] { 'e' });
            map.Add('แ', new char[] { 'a' });
            map.Add('โ', new char[] { 'o' });
            map.Add('ใ', new char[] { 'a','y' });
            map.Add('ไ', new char[] { 'a','y' });
            map.Add('ๅ', new char[] { 'o' });
            map.Add('ๆ', new char[] { 'o' });
            map.Add('็', new char[] { 'e' });
            map.Add('่', new char[] { 'a' });
            map.Add('้', new char[] { 'o' });
            map.Add('๊', new char[] { 'i' });
            map.Add('๋', new char[] { 'e' });

            map.Add('์', new char[] { 'e' });
            map.Add('ํ', new char[] { 'e' });
            map.Add('๎', new char[] { 'e' });
            map.Add('๏', new char[] { ' ' });
            // Thai digits map one-to-one onto ASCII digits, so '๒' then '๕' gives "25".
            map.Add('๐', new char[] { '0' });
            map.Add('๑', new char[] { '1' });
            map.Add('๒', new char[] { '2' });
            map.Add('๓', new char[] { '3' });
            map.Add('๔', new char[] { '4' });
            map.Add('๕', new char[] { '5' });
            map.Add('๖', new char[] { '6' });
            map.Add('๗', new char[] { '7' });
            map.Add('๘', new char[] { '8' });
            map.Add('๙', new char[] {'9'});
            // Both marks become a period followed by a space.
            map.Add('๚', new char[] {'.',' '});
            map.Add('๛', new char[] { '.',' '});

            // 3676 to 3711 are U+0E5C to U+0E7F, the 36 code points after '๛' (U+0E5B) up to the
            // end of the Thai block, all mapped to a single space. This range must not reach back
            // onto '๛' or any other key added above.
            for (int i = 3676; i <= 3711; i++)
            {
                map.Add((char)i, new char[] {' '});
            }
        }

        /// <summary>
        /// Adds the Georgian entries in two runs, capitals with uppercase Latin output and
        /// lowercase letters with lowercase output, so case carries through: 'Ⴕ' gives "KH" while
        /// 'ქ' gives "kh". A null map throws here too.
        /// </summary>
        private static void GetGeorgianMap (Dictionary<char, char[]> map)
        {
            // Capital
            map.Add('Ⴀ', new char[] { 'A' });
            map.Add('Ⴁ', new char[] { 'B' });
            map.Add('Ⴂ', new char[] { 'G' });
            map.Add('Ⴃ', new char[] { 'D' });
            map.Add('Ⴄ', new char[] { 'E' });
            map.Add('Ⴅ', new char[] { 'V' });
            map.Add('Ⴆ', new char[] { 'Z' });
            map.Add('Ⴇ', new char[] { 'T' });
            map.Add('Ⴈ', new char[] { 'I' });
            map.Add('Ⴉ', new char[] { 'K' });
            map.Add('Ⴊ', new char[] { 'L' });
            map.Add('Ⴋ', new char[] { 'M' });
            map.Add('Ⴌ', new char[] { 'N' });
            map.Add('Ⴍ', new char[] { 'O' });
            map.Add('Ⴎ', new char[] { 'P' });
            map.Add('Ⴏ', new char[] { 'J' });
            map.Add('Ⴐ', new char[] { 'R' });
            map.Add('Ⴑ', new char[] { 'S' });
            map.Add('Ⴒ', new char[] { 'T' });
            map.Add('Ⴓ', new char[] { 'U' });
            map.Add('Ⴔ', new char[] { 'P' });
            map.Add('Ⴕ', new char[] { 'K','H' });
            map.Add('Ⴖ', new char[] { 'G','H' });
            map.Add('Ⴗ', new char[] { 'Q' });
            map.Add('Ⴘ', new char[] { 'S','H' });
            map.Add('Ⴙ', new char[] { 'T', 'S', 'H' });
            map.Add('Ⴚ', new char[] { 'T', 'S' });
            map.Add('Ⴛ', new char[] { 'D', 'Z' });
            map.Add('Ⴜ', new char[] { 'T', 'S' });
            map.Add('Ⴝ', new char[] { 'T', 'S', 'H' });
            map.Add('Ⴞ', new char[] { 'K', 'H' });
            map.Add('Ⴟ', new char[] { 'D', 'J' });
            map.Add('Ⴠ', new char[] { 'H' });
            map.Add('Ⴡ', new char[] { 'E', 'Y' });
            map.Add('Ⴢ', new char[] { 'Y' });
            map.Add('Ⴣ', new char[] { 'W' });
            map.Add('Ⴤ', new char[] { 'Q' });
            map.Add('Ⴥ', new char[] { 'O' });
            // Code points in this run that have no glyph are written as escapes and map to a
            // space.
            map.Add('\u10C6', new char[] { ' ' });
            map.Add('Ⴧ', new char[] { 'E' });

            // 4296 to 4300 are U+10C8 to U+10CC, the five code points between 'Ⴧ' (U+10C7) and 'Ⴭ'
            // (U+10CD), each mapped to a space. The loop has no braces, so only the next statement
            // repeats.
            for (var i = 4296; i <= 4300; i++)
                map.Add((char)i, new char[] { ' ' });

            map.Add('Ⴭ', new char[] { 'A' });
            map.Add('\u10CE', new char[] { ' ' });
            map.Add('\u10CF', new char[] { ' ' });

            // Lowercase
            map.Add('ა', new char[] { 'a' });
            map.Add('ბ', new char[] { 'b' });
            map.Add('გ', new char[] { 'g' });
            map.Add('დ', new char[] { 'd' });
            map.Add('ე', new char[] { 'e' });
            map.Add('ვ', new char[] { 'v' });
            map.Add('ზ', new char[] { 'z' });
            map.Add('თ', new char[] { 't' });
            map.Add('ი', new char[] { 'i' });
            map.Add('კ', new char[] { 'k' });
            map.Add('ლ', new char[] { 'l' });
            map.Add('მ', new char[] { 'm' });
            map.Add('ნ', new char[] { 'n' });
            map.Add('ო', new char[] { 'o' });
            map.Add('პ', new char[] { 'p' });
            map.Add('ჟ', new char[] { 'j' });
            map.Add('რ', new char[] { 'r' });
            map.Add('ს', new char[] { 's' });
            map.Add('ტ', new char[] { 't' });
            map.Add('უ', new char[] { 'u' });
            map.Add('ფ', new char[] { 'p' });
            map.Add('ქ', new char[] { 'k','h' });
            map.Add('ღ', new char[] { 'g','h' });
            map.Add('ყ', new char[] { 'q' });
            map.Add('შ', new char[] { 's','h' });
            map.Add('ჩ', new char[] { 't','s','h' });
            map.Add('ც', new char[] { 't','s' });
            map.Add('ძ', new char[] { 'd','z' });
            map.Add('წ', new char[] { 't','s' });
            map.Add('ჭ', new char[] { 't','s','h' });
            map.Add('ხ', new char[] { 'k','h' });
            map.Add('ჯ', new char[] { 'd','j' });
            map.Add('ჰ', new char[] { 'h' });
            map.Add('ჱ', new char[] { 'e','y' });
            map.Add('ჲ', new char[] { 'y' });
            map.Add('ჳ', new char[] { 'w' });
            map.Add('ჴ', new char[] { 'q' });
            map.Add('ჵ', new char[] { 'o' });
            // After the letters that mirror the capitals, each remaining key up to 'ჿ' (U+10FF) is
            // mapped on its own, and several of them map to an empty array.
            map.Add('ჶ', new char[] { 'f' });
            map.Add('ჷ', new char[] { 'e' });
            // As with 'อ', these empty arrays drop the character from the output, unlike '჻',
            // which yields a space.
            map.Add('ჸ', new char[] { });
            map.Add('ჹ', new char[] { 'g' });
            map.Add('ჺ', new char[] { });
            map.Add('჻', new char[] { ' ' });
            map.Add('ჼ', new char[] { 'n' });
            map.Add('ჽ', new char[] { });
            map.Add('ჾ', new char[] { });
            map.Add('ჿ', new char[] { });
        }
    }
}
