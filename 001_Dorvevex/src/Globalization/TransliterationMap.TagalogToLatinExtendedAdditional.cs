/*
 * Fills a caller-supplied Dictionary<char, char[]> with character-to-Latin lookup entries. Each of
 * the five methods adds one block of entries. The key is a single non-Latin or decorated Latin
 * character, and the value is a fresh array of zero or more plain Latin letters. No method
 * creates, reads, clears or returns the dictionary, so the caller must create it and pass it in,
 * and the only result is the change to that argument. Every entry goes through Dictionary.Add, so
 * a key that is already present throws ArgumentException partway through a fill, and the entries
 * added before it stay in place. A null dictionary fails with NullReferenceException on the first
 * Add.
 */
using System.Collections.Generic;

namespace Dorvevex.Globalization
{
    internal static partial class TransliterationMap
    {
        /// <summary>
        /// Adds the Tagalog entries. Independent vowels give one letter, and consonants give the
        /// consonant plus an inherent 'a', so looking up ᜃ yields {'k','a'}. The method only
        /// appends and never checks for existing keys, so calling it twice on the same dictionary
        /// throws at the first key, ᜀ.
        /// </summary>
        private static void GetTagalogMap(Dictionary<char, char[]> map)
        {
            map.Add('ᜀ', new char[] { 'a' });
            map.Add('ᜁ', new char[] { 'i' });
            map.Add('ᜂ', new char[] { 'u' });
            // The 'a' sits inside each consonant's own array. Looking up ᜃ and then ᜒ one at a
            // time gives {'k','a'} followed by {'i'}, because nothing in these entries drops the
            // 'a' when a vowel sign follows.
            map.Add('ᜃ', new char[] { 'k', 'a' });
            map.Add('ᜄ', new char[] { 'g', 'a' });
            // This is the one three-letter Tagalog value, so values here range from zero to three
            // letters. Code that reads the map has to copy the whole array rather than assume one
            // letter per key.
            map.Add('ᜅ', new char[] { 'n', 'g', 'a' });
            map.Add('ᜆ', new char[] { 't', 'a' });
            map.Add('ᜇ', new char[] { 'd', 'a' });
            map.Add('ᜈ', new char[] { 'n', 'a' });
            map.Add('ᜉ', new char[] { 'p', 'a' });
            map.Add('ᜊ', new char[] { 'b', 'a' });
            map.Add('ᜋ', new char[] { 'm', 'a' });
            map.Add('ᜌ', new char[] { 'y', 'a' });
            map.Add('ᜎ', new char[] { 'l', 'a' });
            map.Add('ᜏ', new char[] { 'w', 'a' });
            map.Add('ᜐ', new char[] { 's', 'a' });
            map.Add('ᜑ', new char[] { 'h', 'a' });
            // The two combining vowel signs reuse the spellings of the independent vowels ᜁ and ᜂ.
            // Two different keys therefore give equal output, and mapped text cannot be turned
            // back into the original characters.
            map.Add('ᜒ', new char[] { 'i' });
            map.Add('ᜓ', new char[] { 'u' });
            // An empty array is a valid value: this key maps to zero Latin characters. That
            // differs from a key that is absent, so readers of the map should tell Length 0 apart
            // from a failed lookup.
            map.Add('᜔', new char[] { });
        }

        /// <summary>
        /// Adds the syllabics entries, whose values run from one to five letters. Many end in 'y',
        /// and some place a 'w' between consonant and vowel, as in {'p','w','o','y'}. Every key is
        /// inserted with Add and must not be present yet.
        /// </summary>
        private static void GetUnifiedCanadianAboriginalSyllabicsExtendedMap(Dictionary<char, char[]> map)
        {
            map.Add('ᢰ', new char[] { 'o', 'y' });
            map.Add('ᢱ', new char[] { 'a', 'y' });
            // This key has the same value as the previous one, {'a','y'}, so lookups in this block
            // are many-to-one.
            map.Add('ᢲ', new char[] { 'a', 'y' });
            map.Add('ᢳ', new char[] { 'w', 'a', 'y' });
            map.Add('ᢴ', new char[] { 'p', 'o', 'y' });
            map.Add('ᢵ', new char[] { 'p', 'a', 'y' });
            // The four letters for this one key (consonant p, the w, vowel o and the final y) are
            // written out in full rather than built from other entries.
            map.Add('ᢶ', new char[] { 'p', 'w', 'o', 'y' });
            map.Add('ᢷ', new char[] { 't', 'a', 'y' });
            map.Add('ᢸ', new char[] { 'k', 'a', 'y' });
            map.Add('ᢹ', new char[] { 'k', 'w', 'a', 'y' });
            map.Add('ᢺ', new char[] { 'm', 'a', 'y' });
            map.Add('ᢻ', new char[] { 'n', 'o', 'y' });
            map.Add('ᢼ', new char[] { 'n', 'a', 'y' });
            map.Add('ᢽ', new char[] { 'l', 'a', 'y' });
            map.Add('ᢾ', new char[] { 's', 'o', 'y' });
            map.Add('ᢿ', new char[] { 's', 'a', 'y' });
            map.Add('ᣀ', new char[] { 's', 'h', 'o', 'y' });
            map.Add('ᣁ', new char[] { 's', 'h', 'a', 'y' });
            map.Add('ᣂ', new char[] { 's', 'h', 'w', 'o', 'y' });
            map.Add('ᣃ', new char[] { 'y', 'o', 'y' });
            map.Add('ᣄ', new char[] { 'y', 'a', 'y' });
            map.Add('ᣅ', new char[] { 'r', 'a', 'y' });
            // Five consecutive keys, through ᣊ, all yield {'n','w','i'}, and the next three all
            // yield {'n','w','o'}. The output does not keep the differences between these
            // characters.
            map.Add('ᣆ', new char[] { 'n', 'w', 'i' });
            map.Add('ᣇ', new char[] { 'n', 'w', 'i' });
            map.Add('ᣈ', new char[] { 'n', 'w', 'i' });
            map.Add('ᣉ', new char[] { 'n', 'w', 'i' });
            map.Add('ᣊ', new char[] { 'n', 'w', 'i' });
            map.Add('ᣋ', new char[] { 'n', 'w', 'o' });
            map.Add('ᣌ', new char[] { 'n', 'w', 'o' });
            map.Add('ᣍ', new char[] { 'n', 'w', 'o' });
            map.Add('ᣎ', new char[] { 'r', 'w', 'e' });
            map.Add('ᣏ', new char[] { 'r', 'w', 'i' });
            map.Add('ᣐ', new char[] { 'r', 'w', 'i' });
            map.Add('ᣑ', new char[] { 'r', 'w', 'o' });
            map.Add('ᣒ', new char[] { 'r', 'w', 'o' });
            map.Add('ᣓ', new char[] { 'r', 'w', 'a' });
            // A run of consonant-only values starts here, such as {'p'}, {'t'} and {'k'}. Only ᣛ
            // in this run has two letters, {'s','h'}.
            map.Add('ᣔ', new char[] { 'p' });
            map.Add('ᣕ', new char[] { 't' });
            map.Add('ᣖ', new char[] { 'k' });
            map.Add('ᣗ', new char[] { 'c' });
            map.Add('ᣘ', new char[] { 'm' });
            map.Add('ᣙ', new char[] { 'n' });
            map.Add('ᣚ', new char[] { 's' });
            map.Add('ᣛ', new char[] { 's', 'h' });
            map.Add('ᣜ', new char[] { 'w' });
            map.Add('ᣝ', new char[] { 'w' });
            // These two keys map to empty arrays, so looking them up produces no letters at all.
            map.Add('ᣞ', new char[] { });
            map.Add('ᣟ', new char[] { });
            // This repeats the spelling given to ᣎ above, {'r','w','e'}. The value is its own
            // array instance and is not shared with that entry.
            map.Add('ᣠ', new char[] { 'r', 'w', 'e' });
            map.Add('ᣡ', new char[] { 'l', 'o' });
            map.Add('ᣢ', new char[] { 'l', 'a' });
            map.Add('ᣣ', new char[] { 't', 'h', 'w', 'e' });
            map.Add('ᣤ', new char[] { 't', 'h', 'w', 'a' });
            // This repeats the value of ᣣ two lines up, {'t','h','w','e'}. The sounds ᣣ and ᣥ
            // become indistinguishable after mapping.
            map.Add('ᣥ', new char[] { 't', 'h', 'w', 'e' });
            map.Add('ᣦ', new char[] { 't', 'h', 'o' });
            map.Add('ᣧ', new char[] { 't', 'h', 'a' });
            // These two values, {'t','l','h','w','e'} and {'t','l','h','w','o'}, are the longest
            // in this file at five letters each.
            map.Add('ᣨ', new char[] { 't', 'l', 'h', 'w', 'e' });
            map.Add('ᣩ', new char[] { 't', 'l', 'h', 'w', 'o' });
            map.Add('ᣪ', new char[] { 's', 'h', 'w', 'e' });
            map.Add('ᣫ', new char[] { 's', 'h', 'o' });
            map.Add('ᣬ', new char[] { 'h', 'o' });
            map.Add('ᣭ', new char[] { 'g', 'w', 'u' });
            map.Add('ᣮ', new char[] { 'g', 'e' });
            map.Add('ᣯ', new char[] { 'g', 'a' });
            map.Add('ᣰ', new char[] { 'g', 'w', 'a' });
            map.Add('ᣱ', new char[] { 'j', 'u' });
            map.Add('ᣲ', new char[] { 'j', 'w', 'a' });
            map.Add('ᣳ', new char[] { 'l' });
            map.Add('ᣴ', new char[] { 'r' });
            map.Add('ᣵ', new char[] { 's' });
        }

        /// <summary>
        /// Adds nine entries for Cyrillic letter variants, each spelled with zero to three Latin
        /// letters. ᲄ and ᲅ both give {'t','e'}, and ᲆ gives nothing.
        /// </summary>
        private static void GetCyrillicExtendedCMap(Dictionary<char, char[]> map)
        {
            map.Add('ᲀ', new char[] { 'v', 'e' });
            map.Add('ᲁ', new char[] { 'd', 'e' });
            map.Add('ᲂ', new char[] { 'o' });
            map.Add('ᲃ', new char[] { 'e', 's' });
            map.Add('ᲄ', new char[] { 't', 'e' });
            map.Add('ᲅ', new char[] { 't', 'e' });
            // This key is present in the map but contributes zero characters, unlike a character
            // that has no entry at all.
            map.Add('ᲆ', new char[] { });
            // This key has a three-letter value, {'y','a','t'}, the longest in this method.
            map.Add('ᲇ', new char[] { 'y', 'a', 't' });
            map.Add('ᲈ', new char[] { 'u', 'k' });
        }

        /// <summary>
        /// Adds one entry per Georgian letter in this range, each mapping to one or two lowercase
        /// Latin letters. The keys are capital forms, but no value is upper case. The Latin filler
        /// below works differently: it keeps upper case for upper-case keys.
        /// </summary>
        private static void GetGeorgianExtendedMap(Dictionary<char, char[]> map)
        {
            map.Add('Ა', new char[] { 'a' });
            map.Add('Ბ', new char[] { 'b' });
            map.Add('Გ', new char[] { 'g' });
            map.Add('Დ', new char[] { 'd' });
            map.Add('Ე', new char[] { 'e' });
            map.Add('Ვ', new char[] { 'v' });
            map.Add('Ზ', new char[] { 'z' });
            map.Add('Თ', new char[] { 't' });
            map.Add('Ი', new char[] { 'i' });
            map.Add('Კ', new char[] { 'k' });
            map.Add('Ლ', new char[] { 'l' });
            map.Add('Მ', new char[] { 'm' });
            map.Add('Ნ', new char[] { 'n' });
            map.Add('Ო', new char[] { 'o' });
            map.Add('Პ', new char[] { 'p' });
            // This key gets {'j'}, the same value later given to Ძ and Ჯ, so three different keys
            // share one output.
            map.Add('Ჟ', new char[] { 'j' });
            map.Add('Რ', new char[] { 'r' });
            map.Add('Ს', new char[] { 's' });
            map.Add('Ტ', new char[] { 't' });
            map.Add('Უ', new char[] { 'u' });
            map.Add('Ფ', new char[] { 'p' });
            map.Add('Ქ', new char[] { 'k' });
            map.Add('Ღ', new char[] { 'g' });
            map.Add('Ყ', new char[] { 'q' });
            // This key and Ჩ on the next line both map to {'s','h'}, and Ც, Წ and Ჭ all map to
            // {'c'}. A mapped letter therefore cannot be traced back to a single source key.
            map.Add('Შ', new char[] { 's', 'h' });
            map.Add('Ჩ', new char[] { 's', 'h' });
            map.Add('Ც', new char[] { 'c' });
            map.Add('Ძ', new char[] { 'j' });
            map.Add('Წ', new char[] { 'c' });
            map.Add('Ჭ', new char[] { 'c' });
            map.Add('Ხ', new char[] { 'x' });
            map.Add('Ჯ', new char[] { 'j' });
            map.Add('Ჰ', new char[] { 'h' });
        }

        /// <summary>
        /// Adds decorated Latin letters and maps each to its base letter, dropping the diacritics
        /// but keeping the case. Upper-case keys give an upper-case letter and lower-case keys a
        /// lower-case one, so Ḁ gives {'A'} and ḁ gives {'a'}. Most keys come in upper/lower pairs,
        /// but a few lower-case keys have no partner.
        /// </summary>
        private static void GetLatinExtAddMap(Dictionary<char, char[]> map)
        {
            //Latin Extended Additional
            map.Add('Ḁ', new char[] { 'A' });
            // Every entry gets its own new array and no array is reused across keys, so changing
            // one value through the dictionary cannot change another.
            map.Add('ḁ', new char[] { 'a' });
            map.Add('Ḃ', new char[] { 'B' });
            map.Add('ḃ', new char[] { 'b' });
            map.Add('Ḅ', new char[] { 'B' });
            map.Add('ḅ', new char[] { 'b' });
            map.Add('Ḇ', new char[] { 'B' });
            map.Add('ḇ', new char[] { 'b' });
            map.Add('Ḉ', new char[] { 'C' });
            map.Add('ḉ', new char[] { 'c' });
            map.Add('Ḋ', new char[] { 'D' });
            map.Add('ḋ', new char[] { 'd' });
            map.Add('Ḍ', new char[] { 'D' });
            map.Add('ḍ', new char[] { 'd' });
            map.Add('Ḏ', new char[] { 'D' });
            map.Add('ḏ', new char[] { 'd' });
            map.Add('Ḑ', new char[] { 'D' });
            map.Add('ḑ', new char[] { 'd' });
            map.Add('Ḓ', new char[] { 'D' });
            map.Add('ḓ', new char[] { 'd' });
            map.Add('Ḕ', new char[] { 'E' });
            map.Add('ḕ', new char[] { 'e' });
            map.Add('Ḗ', new char[] { 'E' });
            map.Add('ḗ', new char[] { 'e' });
            map.Add('Ḙ', new char[] { 'E' });
            map.Add('ḙ', new char[] { 'e' });
            map.Add('Ḛ', new char[] { 'E' });
            map.Add('ḛ', new char[] { 'e' });
            map.Add('Ḝ', new char[] { 'E' });
            map.Add('ḝ', new char[] { 'e' });
            map.Add('Ḟ', new char[] { 'F' });
            map.Add('ḟ', new char[] { 'f' });
            map.Add('Ḡ', new char[] { 'G' });
            map.Add('ḡ', new char[] { 'g' });
            map.Add('Ḣ', new char[] { 'H' });
            map.Add('ḣ', new char[] { 'h' });
            map.Add('Ḥ', new char[] { 'H' });
            map.Add('ḥ', new char[] { 'h' });
            map.Add('Ḧ', new char[] { 'H' });
            map.Add('ḧ', new char[] { 'h' });
            map.Add('Ḩ', new char[] { 'H' });
            map.Add('ḩ', new char[] { 'h' });
            map.Add('Ḫ', new char[] { 'H' });
            map.Add('ḫ', new char[] { 'h' });
            map.Add('Ḭ', new char[] { 'I' });
            map.Add('ḭ', new char[] { 'i' });
            map.Add('Ḯ', new char[] { 'I' });
            map.Add('ḯ', new char[] { 'i' });
            map.Add('Ḱ', new char[] { 'K' });
            map.Add('ḱ', new char[] { 'k' });
            map.Add('Ḳ', new char[] { 'K' });
            map.Add('ḳ', new char[] { 'k' });
            map.Add('Ḵ', new char[] { 'K' });
            map.Add('ḵ', new char[] { 'k' });
            map.Add('Ḷ', new char[] { 'L' });
            map.Add('ḷ', new char[] { 'l' });
            map.Add('Ḹ', new char[] { 'L' });
            map.Add('ḹ', new char[] { 'l' });
            map.Add('Ḻ', new char[] { 'L' });
            map.Add('ḻ', new char[] { 'l' });
            map.Add('Ḽ', new char[] { 'L' });
            map.Add('ḽ', new char[] { 'l' });
            map.Add('Ḿ', new char[] { 'M' });
            map.Add('ḿ', new char[] { 'm' });
            map.Add('Ṁ', new char[] { 'M' });
            map.Add('ṁ', new char[] { 'm' });
            map.Add('Ṃ', new char[] { 'M' });
            map.Add('ṃ', new char[] { 'm' });
            map.Add('Ṅ', new char[] { 'N' });
            map.Add('ṅ', new char[] { 'n' });
            map.Add('Ṇ', new char[] { 'N' });
            map.Add('ṇ', new char[] { 'n' });
            map.Add('Ṉ', new char[] { 'N' });
            map.Add('ṉ', new char[] { 'n' });
            map.Add('Ṋ', new char[] { 'N' });
            map.Add('ṋ', new char[] { 'n' });
            map.Add('Ṍ', new char[] { 'O' });
            map.Add('ṍ', new char[] { 'o' });
            map.Add('Ṏ', new char[] { 'O' });
            map.Add('ṏ', new char[] { 'o' });
            map.Add('Ṑ', new char[] { 'O' });
            map.Add('ṑ', new char[] { 'o' });
            map.Add('Ṓ', new char[] { 'O' });
            map.Add('ṓ', new char[] { 'o' });
            map.Add('Ṕ', new char[] { 'P' });
            map.Add('ṕ', new char[] { 'p' });
            map.Add('Ṗ', new char[] { 'P' });
            map.Add('ṗ', new char[] { 'p' });
            map.Add('Ṙ', new char[] { 'R' });
            map.Add('ṙ', new char[] { 'r' });
            map.Add('Ṛ', new char[] { 'R' });
            map.Add('ṛ', new char[] { 'r' });
            map.Add('Ṝ', new char[] { 'R' });
            map.Add('ṝ', new char[] { 'r' });
            map.Add('Ṟ', new char[] { 'R' });
            map.Add('ṟ', new char[] { 'r' });
            map.Add('Ṡ', new char[] { 'S' });
            map.Add('ṡ', new char[] { 's' });
            map.Add('Ṣ', new char[] { 'S' });
            map.Add('ṣ', new char[] { 's' });
            map.Add('Ṥ', new char[] { 'S' });
            map.Add('ṥ', new char[] { 's' });
            map.Add('Ṧ', new char[] { 'S' });
            map.Add('ṧ', new char[] { 's' });
            map.Add('Ṩ', new char[] { 'S' });
            map.Add('ṩ', new char[] { 's' });
            map.Add('Ṫ', new char[] { 'T' });
            map.Add('ṫ', new char[] { 't' });
            map.Add('Ṭ', new char[] { 'T' });
            map.Add('ṭ', new char[] { 't' });
            map.Add('Ṯ', new char[] { 'T' });
            map.Add('ṯ', new char[] { 't' });
            map.Add('Ṱ', new char[] { 'T' });
            map.Add('ṱ', new char[] { 't' });
            map.Add('Ṳ', new char[] { 'U' });
            map.Add('ṳ', new char[] { 'u' });
            map.Add('Ṵ', new char[] { 'U' });
            map.Add('ṵ', new char[] { 'u' });
            map.Add('Ṷ', new char[] { 'U' });
            map.Add('ṷ', new char[] { 'u' });
            map.Add('Ṹ', new char[] { 'U' });
            map.Add('ṹ', new char[] { 'u' });
            map.Add('Ṻ', new char[] { 'U' });
            map.Add('ṻ', new char[] { 'u' });
            map.Add('Ṽ', new char[] { 'V' });
            map.Add('ṽ', new char[] { 'v' });
            map.Add('Ṿ', new char[] { 'V' });
            map.Add('ṿ', new char[] { 'v' });
            map.Add('Ẁ', new char[] { 'W' });
            map.Add('ẁ', new char[] { 'w' });
            map.Add('Ẃ', new char[] { 'W' });
            map.Add('ẃ', new char[] { 'w' });
            map.Add('Ẅ', new char[] { 'W' });
            map.Add('ẅ', new char[] { 'w' });
            map.Add('Ẇ', new char[] { 'W' });
            map.Add('ẇ', new char[] { 'w' });
            map.Add('Ẉ', new char[] { 'W' });
            map.Add('ẉ', new char[] { 'w' });
            map.Add('Ẋ', new char[] { 'X' });
            map.Add('ẋ', new char[] { 'x' });
            map.Add('Ẍ', new char[] { 'X' });
            map.Add('ẍ', new char[] { 'x' });
            map.Add('Ẏ', new char[] { 'Y' });
            map.Add('ẏ', new char[] { 'y' });
            map.Add('Ẑ', new char[] { 'Z' });
            map.Add('ẑ', new char[] { 'z' });
            map.Add('Ẓ', new char[] { 'Z' });
            map.Add('ẓ', new char[] { 'z' });
            map.Add('Ẕ', new char[] { 'Z' });
            map.Add('ẕ', new char[] { 'z' });
            // Lower-case keys without an upper-case partner start here. Each still maps to a
            // single lower-case letter.
            map.Add('ẖ', new char[] { 'h' });
            map.Add('ẗ', new char[] { 't' });
            map.Add('ẘ', new char[] { 'w' });
            map.Add('ẙ', new char[] { 'y' });
            map.Add('ẚ', new char[] { 'a' });
            map.Add('ẛ', new char[] { 's' });
            map.Add('ẜ', new char[] { 'f' });
            map.Add('ẝ', new char[] { 'f' });
            // This upper-case key maps to the single letter {'S'} and is not expanded to two
            // letters. Its value therefore has length 1, like almost every other value in this
            // method.
            map.Add('ẞ', new char[] { 'S' });
            map.Add('ẟ', new char[] { 'd' });
            // From here the keys can carry two marks at once, yet each still reduces to one base
            // letter. For example, Ạ, Ấ, Ầ, Ẩ, Ẫ and Ậ all give {'A'}.
            map.Add('Ạ', new char[] { 'A' });
            map.Add('ạ', new char[] { 'a' });
            map.Add('Ả', new char[] { 'A' });
            map.Add('ả', new char[] { 'a' });
            map.Add('Ấ', new char[] { 'A' });
            map.Add('ấ', new char[] { 'a' });
            map.Add('Ầ', new char[] { 'A' });
            map.Add('ầ', new char[] { 'a' });
            map.Add('Ẩ', new char[] { 'A' });
            map.Add('ẩ', new char[] { 'a' });
            map.Add('Ẫ', new char[] { 'A' });
            map.Add('ẫ', new char[] { 'a' });
            map.Add('Ậ', new char[] { 'A' });
            map.Add('ậ', new char[] { 'a' });
            map.Add('Ắ', new char[] { 'A' });
            map.Add('ắ', new char[] { 'a' });
            map.Add('Ằ', new char[] { 'A' });
            map.Add('ằ', new char[] { 'a' });
            map.Add('Ẳ', new char[] { 'A' });
            map.Add('ẳ', new char[] { 'a' });
            map.Add('Ẵ', new char[] { 'A' });
            map.Add('ẵ', new char[] { 'a' });
            map.Add('Ặ', new char[] { 'A' });
            map.Add('ặ', new char[] { 'a' });
            // The same collapsing applies to E: eight accented forms of each case all give {'E'}
            // or {'e'}, so the accent is lost completely.
            map.Add('Ẹ', new char[] { 'E' });
            map.Add('ẹ', new char[] { 'e' });
            map.Add('Ẻ', new char[] { 'E' });
            map.Add('ẻ', new char[] { 'e' });
            map.Add('Ẽ', new char[] { 'E' });
            map.Add('ẽ', new char[] { 'e' });
            map.Add('Ế', new char[] { 'E' });
            map.Add('ế', new char[] { 'e' });
            map.Add('Ề', new char[] { 'E' });
            map.Add('ề', new char[] { 'e' });
            map.Add('Ể', new char[] { 'E' });
            map.Add('ể', new char[] { 'e' });
            map.Add('Ễ', new char[] { 'E' });
            map.Add('ễ', new char[] { 'e' });
            map.Add('Ệ', new char[] { 'E' });
            map.Add('ệ', new char[] { 'e' });
            map.Add('Ỉ', new char[] { 'I' });
            map.Add('ỉ', new char[] { 'i' });
            map.Add('Ị', new char[] { 'I' });
            map.Add('ị', new char[] { 'i' });
            map.Add('Ọ', new char[] { 'O' });
            map.Add('ọ', new char[] { 'o' });
            map.Add('Ỏ', new char[] { 'O' });
            map.Add('ỏ', new char[] { 'o' });
            map.Add('Ố', new char[] { 'O' });
            map.Add('ố', new char[] { 'o' });
            map.Add('Ồ', new char[] { 'O' });
            map.Add('ồ', new char[] { 'o' });
            map.Add('Ổ', new char[] { 'O' });
            map.Add('ổ', new char[] { 'o' });
            map.Add('Ỗ', new char[] { 'O' });
            map.Add('ỗ', new char[] { 'o' });
            map.Add('Ộ', new char[] { 'O' });
            map.Add('ộ', new char[] { 'o' });
            map.Add('Ớ', new char[] { 'O' });
            map.Add('ớ', new char[] { 'o' });
            map.Add('Ờ', new char[] { 'O' });
            map.Add('ờ', new char[] { 'o' });
            map.Add('Ở', new char[] { 'O' });
            map.Add('ở', new char[] { 'o' });
            map.Add('Ỡ', new char[] { 'O' });
            map.Add('ỡ', new char[] { 'o' });
            map.Add('Ợ', new char[] { 'O' });
            map.Add('ợ', new char[] { 'o' });
            map.Add('Ụ', new char[] { 'U' });
            map.Add('ụ', new char[] { 'u' });
            map.Add('Ủ', new char[] { 'U' });
            map.Add('ủ', new char[] { 'u' });
            map.Add('Ứ', new char[] { 'U' });
            map.Add('ứ', new char[] { 'u' });
            map.Add('Ừ', new char[] { 'U' });
            map.Add('ừ', new char[] { 'u' });
            map.Add('Ử', new char[] { 'U' });
            map.Add('ử', new char[] { 'u' });
            map.Add('Ữ', new char[] { 'U' });
            map.Add('ữ', new char[] { 'u' });
            map.Add('Ự', new char[] { 'U' });
            map.Add('ự', new char[] { 'u' });
            map.Add('Ỳ', new char[] { 'Y' });
            map.Add('ỳ', new char[] { 'y' });
            map.Add('Ỵ', new char[] { 'Y' });
            map.Add('ỵ', new char[] { 'y' });
            map.Add('Ỷ', new char[] { 'Y' });
            map.Add('ỷ', new char[] { 'y' });
            map.Add('Ỹ', new char[] { 'Y' });
            map.Add('ỹ', new char[] { 'y' });
            // This is the only pair in this method with two-letter values. Ỻ gives {'L','L'} and ỻ
            // gives {'l','l'}, so a key from this block does not always yield exactly one
            // character.
            map.Add('Ỻ', new char[] { 'L', 'L' });
            map.Add('ỻ', new char[] { 'l', 'l' });
            map.Add('Ỽ', new char[] { 'V' });
            map.Add('ỽ', new char[] { 'v' });
            map.Add('Ỿ', new char[] { 'Y' });
            // This is the last entry added by this method. A character that none of these lists
            // names is not placed in the dictionary here, so looking it up finds no entry.
            map.Add('ỿ', new char[] { 'y' });
        }
    }
}
