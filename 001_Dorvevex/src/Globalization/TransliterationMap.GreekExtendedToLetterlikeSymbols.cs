/*
 * Fills a caller-supplied Dictionary<char, char[]> with ASCII replacement text for every code
 * point from U+1F00 through U+214F, with one method per Unicode block and each entry added through
 * Dictionary.Add. A value holds one of three kinds of replacement: a single character for a
 * letter, dash or quote; several characters for a symbol spelled out as a short space-padded code;
 * or an empty array for a mark that should produce no output. The methods share no state other
 * than the dictionary passed in, and their key ranges do not overlap, so they can fill one map in
 * any order. Calling any of them twice on the same map throws, because Add rejects a key that is
 * already present.
 */
using System.Collections.Generic;

namespace Dorvevex.Globalization
{    
    internal static partial class TransliterationMap
    {
        /// <summary>
        /// Adds exactly 256 entries, one for each code point from U+1F00 to U+1FFF. Each
        /// precomposed Greek letter becomes a single Latin letter, so breathings, accents and iota
        /// subscripts are dropped. Case follows the literal key: a lowercase form such as ἀ gives
        /// 'a', and a capital such as Ἀ gives 'A'. Code points that have no letter still get a key.
        /// </summary>
        private static void GetGreekExtMap(Dictionary<char, char[]> map)
        {
        // Greek Extended
        map.Add('ἀ', new char[1] { 'a' });
        map.Add('ἁ', new char[1] { 'a' });
        map.Add('ἂ', new char[1] { 'a' });
        map.Add('ἃ', new char[1] { 'a' });
        map.Add('ἄ', new char[1] { 'a' });
        map.Add('ἅ', new char[1] { 'a' });
        map.Add('ἆ', new char[1] { 'a' });
        map.Add('ἇ', new char[1] { 'a' });
        map.Add('Ἀ', new char[1] { 'A' });
        map.Add('Ἁ', new char[1] { 'A' });
        map.Add('Ἂ', new char[1] { 'A' });
        map.Add('Ἃ', new char[1] { 'A' });
        map.Add('Ἄ', new char[1] { 'A' });
        map.Add('Ἅ', new char[1] { 'A' });
        map.Add('Ἆ', new char[1] { 'A' });
        map.Add('Ἇ', new char[1] { 'A' });
        map.Add('ἐ', new char[1] { 'e' });
        map.Add('ἑ', new char[1] { 'e' });
        map.Add('ἒ', new char[1] { 'e' });
        map.Add('ἓ', new char[1] { 'e' });
        map.Add('ἔ', new char[1] { 'e' });
        map.Add('ἕ', new char[1] { 'e' });
        // Escaped code points between the letter runs, here U+1F16 and U+1F17, map to a single
        // space rather than being left out. The block therefore has no missing keys, and a caller
        // sees a space wherever such a character appears.
        map.Add('\u1F16', new char[1] { ' ' });
        map.Add('\u1F17', new char[1] { ' ' });
        map.Add('Ἐ', new char[1] { 'E' });
        map.Add('Ἑ', new char[1] { 'E' });
        map.Add('Ἒ', new char[1] { 'E' });
        map.Add('Ἓ', new char[1] { 'E' });
        map.Add('Ἔ', new char[1] { 'E' });
        map.Add('Ἕ', new char[1] { 'E' });
        map.Add('\u1F1E', new char[1] { ' ' });
        map.Add('\u1F1F', new char[1] { ' ' });
        // Letters built on eta map to 'i', not 'e', so ἠ gives 'i' and Ἠ gives 'I'. The later ὴ, ᾐ
        // and ῂ runs follow the same rule.
        map.Add('ἠ', new char[1] { 'i' });
        map.Add('ἡ', new char[1] { 'i' });
        map.Add('ἢ', new char[1] { 'i' });
        map.Add('ἣ', new char[1] { 'i' });
        map.Add('ἤ', new char[1] { 'i' });
        map.Add('ἥ', new char[1] { 'i' });
        map.Add('ἦ', new char[1] { 'i' });
        map.Add('ἧ', new char[1] { 'i' });
        map.Add('Ἠ', new char[1] { 'I' });
        map.Add('Ἡ', new char[1] { 'I' });
        map.Add('Ἢ', new char[1] { 'I' });
        map.Add('Ἣ', new char[1] { 'I' });
        map.Add('Ἤ', new char[1] { 'I' });
        map.Add('Ἥ', new char[1] { 'I' });
        map.Add('Ἦ', new char[1] { 'I' });
        map.Add('Ἧ', new char[1] { 'I' });
        map.Add('ἰ', new char[1] { 'i' });
        map.Add('ἱ', new char[1] { 'i' });
        map.Add('ἲ', new char[1] { 'i' });
        map.Add('ἳ', new char[1] { 'i' });
        map.Add('ἴ', new char[1] { 'i' });
        map.Add('ἵ', new char[1] { 'i' });
        map.Add('ἶ', new char[1] { 'i' });
        map.Add('ἷ', new char[1] { 'i' });
        map.Add('Ἰ', new char[1] { 'I' });
        map.Add('Ἱ', new char[1] { 'I' });
        map.Add('Ἲ', new char[1] { 'I' });
        map.Add('Ἳ', new char[1] { 'I' });
        map.Add('Ἴ', new char[1] { 'I' });
        map.Add('Ἵ', new char[1] { 'I' });
        map.Add('Ἶ', new char[1] { 'I' });
        map.Add('Ἷ', new char[1] { 'I' });
        map.Add('ὀ', new char[1] { 'o' });
        map.Add('ὁ', new char[1] { 'o' });
        map.Add('ὂ', new char[1] { 'o' });
        map.Add('ὃ', new char[1] { 'o' });
        map.Add('ὄ', new char[1] { 'o' });
        map.Add('ὅ', new char[1] { 'o' });
        map.Add('\u1F46', new char[1] { ' ' });
        map.Add('\u1F47', new char[1] { ' ' });
        map.Add('Ὀ', new char[1] { 'O' });
        map.Add('Ὁ', new char[1] { 'O' });
        map.Add('Ὂ', new char[1] { 'O' });
        map.Add('Ὃ', new char[1] { 'O' });
        map.Add('Ὄ', new char[1] { 'O' });
        map.Add('Ὅ', new char[1] { 'O' });
        map.Add('\u1F4E', new char[1] { ' ' });
        map.Add('\u1F4F', new char[1] { ' ' });
        map.Add('ὐ', new char[1] { 'u' });
        map.Add('ὑ', new char[1] { 'u' });
        map.Add('ὒ', new char[1] { 'u' });
        map.Add('ὓ', new char[1] { 'u' });
        map.Add('ὔ', new char[1] { 'u' });
        map.Add('ὕ', new char[1] { 'u' });
        map.Add('ὖ', new char[1] { 'u' });
        map.Add('ὗ', new char[1] { 'u' });
        // In this run, only the odd code points hold a capital upsilon, so the mapping alternates.
        // U+1F58, U+1F5A, U+1F5C and U+1F5E give a space, while Ὑ, Ὓ, Ὕ and Ὗ give 'U'.
        map.Add('\u1F58', new char[1] { ' ' });
        map.Add('Ὑ', new char[1] { 'U' });
        map.Add('\u1F5A', new char[1] { ' ' });
        map.Add('Ὓ', new char[1] { 'U' });
        map.Add('\u1F5C', new char[1] { ' ' });
        map.Add('Ὕ', new char[1] { 'U' });
        map.Add('\u1F5E', new char[1] { ' ' });
        map.Add('Ὗ', new char[1] { 'U' });
        // Omega forms map to 'o', the same output as omicron, so ὠ and ὀ both become 'o' and the
        // output cannot tell them apart.
        map.Add('ὠ', new char[1] { 'o' });
        map.Add('ὡ', new char[1] { 'o' });
        map.Add('ὢ', new char[1] { 'o' });
        map.Add('ὣ', new char[1] { 'o' });
        map.Add('ὤ', new char[1] { 'o' });
        map.Add('ὥ', new char[1] { 'o' });
        map.Add('ὦ', new char[1] { 'o' });
        map.Add('ὧ', new char[1] { 'o' });
        map.Add('Ὠ', new char[1] { 'O' });
        map.Add('Ὡ', new char[1] { 'O' });
        map.Add('Ὢ', new char[1] { 'O' });
        map.Add('Ὣ', new char[1] { 'O' });
        map.Add('Ὤ', new char[1] { 'O' });
        map.Add('Ὥ', new char[1] { 'O' });
        map.Add('Ὦ', new char[1] { 'O' });
        map.Add('Ὧ', new char[1] { 'O' });
        // Here each odd code point is written as an escape but maps to the same vowel as the
        // literal before it, so ὰ and U+1F71 both give 'a'.
        map.Add('ὰ', new char[1] { 'a' });
        map.Add('\u1F71', new char[1] { 'a' });
        map.Add('ὲ', new char[1] { 'e' });
        map.Add('\u1F73', new char[1] { 'e' });
        map.Add('ὴ', new char[1] { 'i' });
        map.Add('\u1F75', new char[1] { 'i' });
        map.Add('ὶ', new char[1] { 'i' });
        map.Add('\u1F77', new char[1] { 'i' });
        map.Add('ὸ', new char[1] { 'o' });
        map.Add('\u1F79', new char[1] { 'o' });
        map.Add('ὺ', new char[1] { 'u' });
        map.Add('\u1F7B', new char[1] { 'u' });
        map.Add('ὼ', new char[1] { 'o' });
        map.Add('\u1F7D', new char[1] { 'o' });
        map.Add('\u1F7E', new char[1] { ' ' });
        map.Add('\u1F7F', new char[1] { ' ' });
        // The iota-subscript forms from U+1F80 to U+1FAF reduce to their bare vowel with the
        // subscript dropped. For example, ᾀ gives 'a', ᾐ gives 'i' and ᾠ gives 'o', and the
        // capitals ᾈ, ᾘ and ᾨ each give one uppercase letter.
        map.Add('ᾀ', new char[1] { 'a' });
        map.Add('ᾁ', new char[1] { 'a' });
        map.Add('ᾂ', new char[1] { 'a' });
        map.Add('ᾃ', new char[1] { 'a' });
        map.Add('ᾄ', new char[1] { 'a' });
        map.Add('ᾅ', new char[1] { 'a' });
        map.Add('ᾆ', new char[1] { 'a' });
        map.Add('ᾇ', new char[1] { 'a' });
        map.Add('ᾈ', new char[1] { 'A' });
        map.Add('ᾉ', new char[1] { 'A' });
        map.Add('ᾊ', new char[1] { 'A' });
        map.Add('ᾋ', new char[1] { 'A' });
        map.Add('ᾌ', new char[1] { 'A' });
        map.Add('ᾍ', new char[1] { 'A' });
        map.Add('ᾎ', new char[1] { 'A' });
        map.Add('ᾏ', new char[1] { 'A' });
        map.Add('ᾐ', new char[1] { 'i' });
        map.Add('ᾑ', new char[1] { 'i' });
        map.Add('ᾒ', new char[1] { 'i' });
        map.Add('ᾓ', new char[1] { 'i' });
        map.Add('ᾔ', new char[1] { 'i' });
        map.Add('ᾕ', new char[1] { 'i' });
        map.Add('ᾖ', new char[1] { 'i' });
        map.Add('ᾗ', new char[1] { 'i' });
        map.Add('ᾘ', new char[1] { 'I' });
        map.Add('ᾙ', new char[1] { 'I' });
        map.Add('ᾚ', new char[1] { 'I' });
        map.Add('ᾛ', new char[1] { 'I' });
        map.Add('ᾜ', new char[1] { 'I' });
        map.Add('ᾝ', new char[1] { 'I' });
        map.Add('ᾞ', new char[1] { 'I' });
        map.Add('ᾟ', new char[1] { 'I' });
        map.Add('ᾠ', new char[1] { 'o' });
        map.Add('ᾡ', new char[1] { 'o' });
        map.Add('ᾢ', new char[1] { 'o' });
        map.Add('ᾣ', new char[1] { 'o' });
        map.Add('ᾤ', new char[1] { 'o' });
        map.Add('ᾥ', new char[1] { 'o' });
        map.Add('ᾦ', new char[1] { 'o' });
        map.Add('ᾧ', new char[1] { 'o' });
        map.Add('ᾨ', new char[1] { 'O' });
        map.Add('ᾩ', new char[1] { 'O' });
        map.Add('ᾪ', new char[1] { 'O' });
        map.Add('ᾫ', new char[1] { 'O' });
        map.Add('ᾬ', new char[1] { 'O' });
        map.Add('ᾭ', new char[1] { 'O' });
        map.Add('ᾮ', new char[1] { 'O' });
        map.Add('ᾯ', new char[1] { 'O' });
        map.Add('ᾰ', new char[1] { 'a' });
        map.Add('ᾱ', new char[1] { 'a' });
        map.Add('ᾲ', new char[1] { 'a' });
        map.Add('ᾳ', new char[1] { 'a' });
        map.Add('ᾴ', new char[1] { 'a' });
        map.Add('\u1FB5', new char[1] { ' ' });
        map.Add('ᾶ', new char[1] { 'a' });
        map.Add('ᾷ', new char[1] { 'a' });
        map.Add('Ᾰ', new char[1] { 'A' });
        map.Add('Ᾱ', new char[1] { 'A' });
        map.Add('Ὰ', new char[1] { 'A' });
        map.Add('\u1FBB', new char[1] { 'A' });
        map.Add('ᾼ', new char[1] { 'A' });
        // The spacing breathings and accents map to an empty array, so a caller that copies the
        // value writes nothing and the mark disappears. Further runs of this kind sit at
        // U+1FCD–U+1FCF, U+1FDD–U+1FDF, U+1FED–U+1FEF and U+1FFD–U+1FFE. These are the only empty
        // values in this method.
        map.Add('᾽', new char[0]);
        map.Add('\u1FBE', new char[0]);
        map.Add('᾿', new char[0]);
        map.Add('῀', new char[0]);
        map.Add('῁', new char[0]);
        map.Add('ῂ', new char[1] { 'i' });
        map.Add('ῃ', new char[1] { 'i' });
        map.Add('ῄ', new char[1] { 'i' });
        map.Add('\u1FC5', new char[1] { ' ' });
        map.Add('ῆ', new char[1] { 'i' });
        map.Add('ῇ', new char[1] { 'i' });
        map.Add('Ὲ', new char[1] { 'E' });
        map.Add('\u1FC9', new char[1] { 'E' });
        map.Add('Ὴ', new char[1] { 'I' });
        map.Add('\u1FCB', new char[1] { 'I' });
        map.Add('ῌ', new char[1] { 'I' });
        map.Add('῍', new char[0]);
        map.Add('῎', new char[0]);
        map.Add('῏', new char[0]);
        map.Add('ῐ', new char[1] { 'i' });
        map.Add('ῑ', new char[1] { 'i' });
        map.Add('ῒ', new char[1] { 'i' });
        map.Add('\u1FD3', new char[1] { 'i' });
        map.Add('\u1FD4', new char[1] { ' ' });
        map.Add('\u1FD5', new char[1] { ' ' });
        map.Add('ῖ', new char[1] { 'i' });
        map.Add('ῗ', new char[1] { 'i' });
        map.Add('Ῐ', new char[1] { 'I' });
        map.Add('Ῑ', new char[1] { 'I' });
        map.Add('Ὶ', new char[1] { 'I' });
        map.Add('\u1FDB', new char[1] { 'I' });
        map.Add('\u1FDC', new char[1] { ' ' });
        map.Add('῝', new char[0]);
        map.Add('῞', new char[0]);
        map.Add('῟', new char[0]);
        map.Add('ῠ', new char[1] { 'u' });
        map.Add('ῡ', new char[1] { 'u' });
        map.Add('ῢ', new char[1] { 'u' });
        map.Add('\u1FE3', new char[1] { 'u' });
        // ῤ and ῥ are the only entries in this method that give a consonant ('r') instead of a
        // vowel or a space.
        map.Add('ῤ', new char[1] { 'r' });
        map.Add('ῥ', new char[1] { 'r' });
        map.Add('ῦ', new char[1] { 'u' });
        map.Add('ῧ', new char[1] { 'u' });
        map.Add('Ῠ', new char[1] { ' ' });
        map.Add('Ῡ', new char[1] { ' ' });
        map.Add('Ὺ', new char[1] { ' ' });
        map.Add('\u1FEB', new char[1] { ' ' });
        map.Add('Ῥ', new char[1] { ' ' });
        map.Add('῭', new char[0]);
        map.Add('\u1FEE', new char[0]);
        map.Add('\u1FEF', new char[0]);
        map.Add('\u1FF0', new char[1] { ' ' });
        map.Add('\u1FF1', new char[1] { ' ' });
        map.Add('ῲ', new char[1] { 'o' });
        map.Add('ῳ', new char[1] { 'o' });
        map.Add('ῴ', new char[1] { 'o' });
        map.Add('\u1FF5', new char[1] { ' ' });
        map.Add('ῶ', new char[1] { 'o' });
        map.Add('ῷ', new char[1] { 'o' });
        map.Add('Ὸ', new char[1] { 'O' });
        map.Add('\u1FF9', new char[1] { 'O' });
        map.Add('Ὼ', new char[1] { 'O' });
        map.Add('\u1FFB', new char[1] { 'O' });
        map.Add('ῼ', new char[1] { 'O' });
        map.Add('\u1FFD', new char[0]);
        map.Add('῾', new char[0]);
        // U+1FFF, the last code point of the block, gives a space, which completes the unbroken
        // U+1F00..U+1FFF coverage.
        map.Add('\u1FFF', new char[1] { ' ' });
        }

        /// <summary>
        /// Adds 112 entries, one for each code point from U+2000 to U+206F. Spacing and formatting
        /// characters become one space, dashes and most bullets become '-', and curly quotes become
        /// straight ones. Several symbols expand to more than one character, so the output can be
        /// longer than the input.
        /// </summary>
        private static void GetGeneralPunctMap(Dictionary<char, char[]> map)
        {
        // General Punctuations
        map.Add('\u2000', new char[1] { ' ' });
        map.Add('\u2001', new char[1] { ' ' });
        map.Add('\u2002', new char[1] { ' ' });
        map.Add('\u2003', new char[1] { ' ' });
        map.Add('\u2004', new char[1] { ' ' });
        map.Add('\u2005', new char[1] { ' ' });
        map.Add('\u2006', new char[1] { ' ' });
        map.Add('\u2007', new char[1] { ' ' });
        map.Add('\u2008', new char[1] { ' ' });
        map.Add('\u2009', new char[1] { ' ' });
        map.Add('\u200A', new char[1] { ' ' });
        // U+200B through U+200F also map to a space, not to an empty array, so each one adds a
        // visible character to the output. Across all these methods, only GetGreekExtMap and
        // GetDiacriticalSymbolsMap remove characters outright.
        map.Add('\u200B', new char[1] { ' ' });
        map.Add('\u200C', new char[1] { ' ' });
        map.Add('\u200D', new char[1] { ' ' });
        map.Add('\u200E', new char[1] { ' ' });
        map.Add('\u200F', new char[1] { ' ' });
        map.Add('‐', new char[1] { '-' });
        map.Add('‑', new char[1] { '-' });
        map.Add('‒', new char[1] { '-' });
        map.Add('–', new char[1] { '-' });
        map.Add('—', new char[1] { '-' });
        map.Add('―', new char[1] { '-' });
        // '‖' is the first value in this method longer than one character. It becomes "||", so
        // each occurrence adds one character to the output length.
        map.Add('‖', new char[2] { '|', '|' });
        map.Add('‗', new char[1] { '_' });
        // Single curly quotes, including the low '‚' and reversed '‛', all become an apostrophe.
        // The double forms that follow all become '"'.
        map.Add('‘', new char[1] { '\'' });
        map.Add('’', new char[1] { '\'' });
        map.Add('‚', new char[1] { '\'' });
        map.Add('‛', new char[1] { '\'' });
        map.Add('“', new char[1] { '"' });
        map.Add('”', new char[1] { '"' });
        map.Add('„', new char[1] { '"' });
        map.Add('‟', new char[1] { '"' });
        // Daggers, bullets and single leader dots share '-'. The exceptions are '‥', which becomes
        // "--", and '…', which becomes "...", three characters for one.
        map.Add('†', new char[1] { '-' });
        map.Add('‡', new char[1] { '-' });
        map.Add('•', new char[1] { '-' });
        map.Add('‣', new char[1] { '-' });
        map.Add('․', new char[1] { '-' });
        map.Add('‥', new char[2] { '-', '-' });
        map.Add('…', new char[3] { '.', '.', '.' });
        map.Add('‧', new char[1] { '-' });
        // U+2028 and U+2029 map to '\n'. They are the only entries in this method that produce a
        // line break instead of a space.
        map.Add('\u2028', new char[1] { '\n' });
        map.Add('\u2029', new char[1] { '\n' });
        map.Add('\u202A', new char[1] { ' ' });
        map.Add('\u202B', new char[1] { ' ' });
        map.Add('\u202C', new char[1] { ' ' });
        map.Add('\u202D', new char[1] { ' ' });
        map.Add('\u202E', new char[1] { ' ' });
        map.Add('\u202F', new char[1] { ' ' });
        // Symbols with no ASCII twin become a short code with a space before and after, which
        // keeps the code apart from neighbouring text. For example, "5‰" becomes "5 PML ", where
        // the 5-character value replaces one input character.
        map.Add('‰', new char[5] { ' ', 'P', 'M', 'L', ' ' });
        map.Add('‱', new char[6] { ' ', 'P', 'X', 'M', 'L', ' ' });
        // The prime variants share codes: ′ and ‵ both give " PRIM ", ″ and ‶ both give " 2XPR ",
        // and ‴ and ‷ both give " 3XPR ".
        map.Add('′', new char[6] { ' ', 'P', 'R', 'I', 'M', ' ' });
        map.Add('″', new char[6] { ' ', '2', 'X', 'P', 'R', ' ' });
        map.Add('‴', new char[6] { ' ', '3', 'X', 'P', 'R', ' ' });
        map.Add('‵', new char[6] { ' ', 'P', 'R', 'I', 'M', ' ' });
        map.Add('‶', new char[6] { ' ', '2', 'X', 'P', 'R', ' ' });
        map.Add('‷', new char[6] { ' ', '3', 'X', 'P', 'R', ' ' });
        map.Add('‸', new char[1] { ' ' });
        // The single angle quotes become square brackets, '‹' to '[' and '›' to ']', so paired
        // quotes stay paired in the output.
        map.Add('‹', new char[1] { '[' });
        map.Add('›', new char[1] { ']' });
        map.Add('※', new char[5] { ' ', 'R', 'E', 'F', ' ' });
        map.Add('‼', new char[1] { '!' });
        // '‽' and '⁈' both give "?!", while '⁉' gives "!?". The line above shows that '‼'
        // collapses to a single '!'.
        map.Add('‽', new char[2] { '?', '!' });
        map.Add('‾', new char[1] { '_' });
        map.Add('‿', new char[1] { '-' });
        map.Add('⁀', new char[1] { '-' });
        map.Add('⁁', new char[1] { ' ' });
        map.Add('⁂', new char[1] { '*' });
        map.Add('⁃', new char[1] { '-' });
        map.Add('⁄', new char[1] { '/' });
        map.Add('⁅', new char[1] { '[' });
        map.Add('⁆', new char[1] { ']' });
        map.Add('⁇', new char[1] { '?' });
        map.Add('⁈', new char[2] { '?', '!' });
        map.Add('⁉', new char[2] { '!', '?' });
        map.Add('⁊', new char[1] { '&' });
        map.Add('⁋', new char[1] { ' ' });
        map.Add('⁌', new char[1] { '-' });
        map.Add('⁍', new char[1] { '-' });
        map.Add('⁎', new char[1] { '*' });
        map.Add('⁏', new char[1] { ';' });
        map.Add('⁐', new char[1] { '-' });
        map.Add('⁑', new char[1] { '*' });
        map.Add('⁒', new char[1] { '-' });
        map.Add('⁓', new char[1] { '-' });
        map.Add('⁔', new char[1] { '-' });
        map.Add('⁕', new char[1] { '-' });
        map.Add('⁖', new char[1] { '-' });
        // '⁗' follows the same pattern as the other primes, giving " 4XPR ".
        map.Add('⁗', new char[6] { ' ', '4', 'X', 'P', 'R', ' ' });
        map.Add('⁘', new char[1] { '-' });
        map.Add('⁙', new char[1] { '-' });
        map.Add('⁚', new char[1] { ':' });
        map.Add('⁛', new char[1] { '-' });
        map.Add('⁜', new char[1] { ' ' });
        map.Add('⁝', new char[1] { ':' });
        map.Add('⁞', new char[1] { '-' });
        map.Add('\u205F', new char[1] { ' ' });
        map.Add('\u2060', new char[1] { '-' });
        // U+2061 expands to " FUNC ". U+2062, U+2063 and U+2064 become the visible '*', ',' and
        // '+', unlike their neighbours, which become spaces.
        map.Add('\u2061', new char[6] { ' ', 'F', 'U', 'N', 'C', ' ' });
        map.Add('\u2062', new char[1] { '*' });
        map.Add('\u2063', new char[1] { ',' });
        map.Add('\u2064', new char[1] { '+' });
        // The rest of the block, U+2065 to U+206F, maps to a single space.
        map.Add('\u2065', new char[1] { ' ' });
        map.Add('\u2066', new char[1] { ' ' });
        map.Add('\u2067', new char[1] { ' ' });
        map.Add('\u2068', new char[1] { ' ' });
        map.Add('\u2069', new char[1] { ' ' });
        map.Add('\u206A', new char[1] { ' ' });
        map.Add('\u206B', new char[1] { ' ' });
        map.Add('\u206C', new char[1] { ' ' });
        map.Add('\u206D', new char[1] { ' ' });
        map.Add('\u206E', new char[1] { ' ' });
        map.Add('\u206F', new char[1] { ' ' });
        }

        /// <summary>
        /// Adds 48 entries, one for each code point from U+2070 to U+209F. Each superscript or
        /// subscript becomes a six-character tag: a space, "SUP" or "SUB", the base character in
        /// uppercase, then a space. For example, "H₂O" becomes "H SUB2 O". U+2072, U+2073, U+208F
        /// and U+209D–U+209F give a single space instead.
        /// </summary>
        private static void GetSuperSubMap(Dictionary<char, char[]> map)
        {
        // Superscripts and Subscripts
        map.Add('⁰', new char[6] { ' ', 'S', 'U', 'P', '0', ' ' });
        // Letters are uppercased inside the tag, so ⁱ gives " SUPI " and ⁿ gives " SUPN ".
        map.Add('ⁱ', new char[6] { ' ', 'S', 'U', 'P', 'I', ' ' });
        map.Add('\u2072', new char[1] { ' ' });
        map.Add('\u2073', new char[1] { ' ' });
        map.Add('⁴', new char[6] { ' ', 'S', 'U', 'P', '4', ' ' });
        map.Add('⁵', new char[6] { ' ', 'S', 'U', 'P', '5', ' ' });
        map.Add('⁶', new char[6] { ' ', 'S', 'U', 'P', '6', ' ' });
        map.Add('⁷', new char[6] { ' ', 'S', 'U', 'P', '7', ' ' });
        map.Add('⁸', new char[6] { ' ', 'S', 'U', 'P', '8', ' ' });
        map.Add('⁹', new char[6] { ' ', 'S', 'U', 'P', '9', ' ' });
        map.Add('⁺', new char[6] { ' ', 'S', 'U', 'P', '+', ' ' });
        map.Add('⁻', new char[6] { ' ', 'S', 'U', 'P', '-', ' ' });
        map.Add('⁼', new char[6] { ' ', 'S', 'U', 'P', '=', ' ' });
        map.Add('⁽', new char[6] { ' ', 'S', 'U', 'P', '(', ' ' });
        map.Add('⁾', new char[6] { ' ', 'S', 'U', 'P', ')', ' ' });
        map.Add('ⁿ', new char[6] { ' ', 'S', 'U', 'P', 'N', ' ' });
        map.Add('₀', new char[6] { ' ', 'S', 'U', 'B', '0', ' ' });
        map.Add('₁', new char[6] { ' ', 'S', 'U', 'B', '1', ' ' });
        map.Add('₂', new char[6] { ' ', 'S', 'U', 'B', '2', ' ' });
        map.Add('₃', new char[6] { ' ', 'S', 'U', 'B', '3', ' ' });
        map.Add('₄', new char[6] { ' ', 'S', 'U', 'B', '4', ' ' });
        map.Add('₅', new char[6] { ' ', 'S', 'U', 'B', '5', ' ' });
        map.Add('₆', new char[6] { ' ', 'S', 'U', 'B', '6', ' ' });
        map.Add('₇', new char[6] { ' ', 'S', 'U', 'B', '7', ' ' });
        map.Add('₈', new char[6] { ' ', 'S', 'U', 'B', '8', ' ' });
        map.Add('₉', new char[6] { ' ', 'S', 'U', 'B', '9', ' ' });
        map.Add('₊', new char[6] { ' ', 'S', 'U', 'B', '+', ' ' });
        map.Add('₋', new char[6] { ' ', 'S', 'U', 'B', '-', ' ' });
        map.Add('₌', new char[6] { ' ', 'S', 'U', 'B', '=', ' ' });
        map.Add('₍', new char[6] { ' ', 'S', 'U', 'B', '(', ' ' });
        map.Add('₎', new char[6] { ' ', 'S', 'U', 'B', ')', ' ' });
        map.Add('\u208F', new char[1] { ' ' });
        map.Add('ₐ', new char[6] { ' ', 'S', 'U', 'B', 'A', ' ' });
        map.Add('ₑ', new char[6] { ' ', 'S', 'U', 'B', 'E', ' ' });
        map.Add('ₒ', new char[6] { ' ', 'S', 'U', 'B', 'O', ' ' });
        map.Add('ₓ', new char[6] { ' ', 'S', 'U', 'B', 'X', ' ' });
        // ₔ gives the same " SUBE " as ₑ just above, so the output does not distinguish the two.
        map.Add('ₔ', new char[6] { ' ', 'S', 'U', 'B', 'E', ' ' });
        map.Add('ₕ', new char[6] { ' ', 'S', 'U', 'B', 'H', ' ' });
        map.Add('ₖ', new char[6] { ' ', 'S', 'U', 'B', 'K', ' ' });
        map.Add('ₗ', new char[6] { ' ', 'S', 'U', 'B', 'L', ' ' });
        map.Add('ₘ', new char[6] { ' ', 'S', 'U', 'B', 'M', ' ' });
        map.Add('ₙ', new char[6] { ' ', 'S', 'U', 'B', 'N', ' ' });
        map.Add('ₚ', new char[6] { ' ', 'S', 'U', 'B', 'P', ' ' });
        map.Add('ₛ', new char[6] { ' ', 'S', 'U', 'B', 'S', ' ' });
        map.Add('ₜ', new char[6] { ' ', 'S', 'U', 'B', 'T', ' ' });
        map.Add('\u209D', new char[1] { ' ' });
        map.Add('\u209E', new char[1] { ' ' });
        map.Add('\u209F', new char[1] { ' ' });
        }

        /// <summary>
        /// Adds 48 entries, one for each code point from U+20A0 to U+20CF, and every one becomes
        /// '$'. For example, "€10" becomes "$10", and which currency it was is not kept.
        /// </summary>
        private static void GetCurrencySymbolsMap(Dictionary<char, char[]> map)
        {
            // Currency Symbols
            map.Add('₠', new char[1] { '$' });
            map.Add('₡', new char[1] { '$' });
            map.Add('₢', new char[1] { '$' });
            map.Add('₣', new char[1] { '$' });
            map.Add('₤', new char[1] { '$' });
            map.Add('₥', new char[1] { '$' });
            map.Add('₦', new char[1] { '$' });
            map.Add('₧', new char[1] { '$' });
            map.Add('₨', new char[1] { '$' });
            map.Add('₩', new char[1] { '$' });
            map.Add('₪', new char[1] { '$' });
            map.Add('₫', new char[1] { '$' });
            map.Add('€', new char[1] { '$' });
            map.Add('₭', new char[1] { '$' });
            map.Add('₮', new char[1] { '$' });
            map.Add('₯', new char[1] { '$' });
            map.Add('₰', new char[1] { '$' });
            map.Add('₱', new char[1] { '$' });
            map.Add('₲', new char[1] { '$' });
            map.Add('₳', new char[1] { '$' });
            map.Add('₴', new char[1] { '$' });
            map.Add('₵', new char[1] { '$' });
            map.Add('₶', new char[1] { '$' });
            map.Add('₷', new char[1] { '$' });
            map.Add('₸', new char[1] { '$' });
            map.Add('₹', new char[1] { '$' });
            map.Add('₺', new char[1] { '$' });
            // 8379 is 0x20BB, the code point right after '₺' (U+20BA), and 8399 is 0x20CF. The
            // inclusive loop therefore adds the remaining 21 code points with the same '$' value
            // and leaves no gap in the block.
            for (int i = 8379; i <= 8399; i++)
            {
                // The cast to char is exact because every i is below 65536. Add throws if another
                // method has already put one of these keys in the map.
                map.Add((char)i, new char[1] { '$' });
            }
        }

        /// <summary>
        /// Adds 48 entries with empty values, one for each code point from 8400 (U+20D0) to 8447
        /// (U+20FF). Every combining mark in this range is removed from the output rather than
        /// replaced.
        /// </summary>
        private static void GetDiacriticalSymbolsMap(Dictionary<char, char[]> map)
        {
            // Combining Diacritical Marks for Symbols
            for (int i = 8400, j = 8447; i <= j; i++)
            {
                map.Add((char)i, new char[0]);
            }
        }

        /// <summary>
        /// Adds 80 entries, one for each code point from U+2100 to U+214F. A styled Latin letter
        /// maps to its plain letter with case kept, such as ℂ to 'C', ℓ to 'l' and ⅆ to 'd'.
        /// Symbols with a usual abbreviation expand to a space-padded code, and the rest give one
        /// space.
        /// </summary>
        private static void GetLetterlikeSymbolsMap(Dictionary<char, char[]> map)
        {
            // Letter Like Symbols
            map.Add('℀', new char[1] { ' ' });
            map.Add('℁', new char[1] { ' ' });
            map.Add('ℂ', new char[1] { 'C' });
            map.Add('℃', new char[1] { ' ' });
            map.Add('℄', new char[1] { ' ' });
            map.Add('℅', new char[1] { ' ' });
            map.Add('℆', new char[1] { ' ' });
            map.Add('ℇ', new char[1] { ' ' });
            map.Add('℈', new char[1] { ' ' });
            map.Add('℉', new char[1] { ' ' });
            map.Add('ℊ', new char[1] { 'g' });
            map.Add('ℋ', new char[1] { 'H' });
            map.Add('ℌ', new char[1] { 'H' });
            map.Add('ℍ', new char[1] { 'H' });
            map.Add('ℎ', new char[1] { ' ' });
            map.Add('ℏ', new char[1] { ' ' });
            map.Add('ℐ', new char[1] { 'I' });
            map.Add('ℑ', new char[1] { 'I' });
            map.Add('ℒ', new char[1] { 'L' });
            map.Add('ℓ', new char[1] { 'l' });
            map.Add('℔', new char[1] { ' ' });
            map.Add('ℕ', new char[1] { 'N' });
            // '№' expands to " NUM " and '℗' to " PARK ". These use the same space padding as the
            // codes in the other methods.
            map.Add('№', new char[5] { ' ', 'N', 'U', 'M', ' ' });
            map.Add('℗', new char[6] { ' ', 'P', 'A', 'R', 'K', ' ' });
            map.Add('℘', new char[1] { 'P' });
            map.Add('ℙ', new char[1] { 'P' });
            map.Add('ℚ', new char[1] { 'Q' });
            map.Add('ℛ', new char[1] { 'R' });
            map.Add('ℜ', new char[1] { 'R' });
            map.Add('ℝ', new char[1] { 'R' });
            // '℞' gives "Rx" with no padding spaces, unlike the other multi-character values in
            // this method, so it joins directly onto the text beside it.
            map.Add('℞', new char[2] { 'R', 'x' });
            map.Add('℟', new char[1] { ' ' });
            // '℠' and '™' both give " SVMK ", so the output cannot show which one was in the
            // input.
            map.Add('℠', new char[6] { ' ', 'S', 'V', 'M', 'K', ' ' });
            map.Add('℡', new char[5] { ' ', 'T', 'E', 'L', ' ' });
            map.Add('™', new char[6] { ' ', 'S', 'V', 'M', 'K', ' ' });
            map.Add('℣', new char[1] { ' ' });
            map.Add('ℤ', new char[1] { 'Z' });
            map.Add('℥', new char[4] { ' ', 'O', 'Z', ' ' });
            // U+2126, U+212A and U+212B are written as escapes. U+2126 gives a space, while U+212A
            // gives 'K' and U+212B gives 'A'.
            map.Add('\u2126', new char[1] { ' ' });
            map.Add('℧', new char[1] { ' ' });
            map.Add('ℨ', new char[1] { ' ' });
            map.Add('℩', new char[1] { ' ' });
            map.Add('\u212A', new char[1] { 'K' });
            map.Add('\u212B', new char[1] { 'A' });
            map.Add('ℬ', new char[1] { 'B' });
            map.Add('ℭ', new char[1] { 'C' });
            map.Add('℮', new char[1] { 'e' });
            map.Add('ℯ', new char[1] { 'e' });
            map.Add('ℰ', new char[1] { 'E' });
            map.Add('ℱ', new char[1] { 'F' });
            map.Add('Ⅎ', new char[1] { ' ' });
            map.Add('ℳ', new char[1] { 'M' });
            map.Add('ℴ', new char[1] { 'o' });
            map.Add('ℵ', new char[1] { ' ' });
            map.Add('ℶ', new char[1] { ' ' });
            map.Add('ℷ', new char[1] { ' ' });
            map.Add('ℸ', new char[1] { ' ' });
            map.Add('ℹ', new char[1] { 'i' });
            map.Add('℺', new char[1] { 'Q' });
            map.Add('℻', new char[5] { ' ', 'F', 'A', 'X', ' ' });
            // ℼ and ℿ both give " PI ", so the two forms merge into one code.
            map.Add('ℼ', new char[4] { ' ', 'P', 'I', ' ' });
            map.Add('ℽ', new char[1] { ' ' });
            map.Add('ℾ', new char[1] { ' ' });
            map.Add('ℿ', new char[4] { ' ', 'P', 'I', ' ' });
            map.Add('⅀', new char[1] { ' ' });
            map.Add('⅁', new char[1] { 'G' });
            map.Add('⅂', new char[1] { 'L' });
            map.Add('⅃', new char[1] { 'L' });
            map.Add('⅄', new char[1] { 'Y' });
            map.Add('ⅅ', new char[1] { 'D' });
            map.Add('ⅆ', new char[1] { 'd' });
            map.Add('ⅇ', new char[1] { 'e' });
            map.Add('ⅈ', new char[1] { 'i' });
            map.Add('ⅉ', new char[1] { 'j' });
            map.Add('⅊', new char[1] { ' ' });
            // '⅋' maps to '&', the same output that '⁊' gets in GetGeneralPunctMap.
            map.Add('⅋', new char[1] { '&' });
            // '⅌' expands to " PER ", the last multi-character value. The remaining entries up to
            // U+214F give one character each.
            map.Add('⅌', new char[5] { ' ', 'P', 'E', 'R', ' ' });
            map.Add('⅍', new char[1] { ' ' });
            map.Add('ⅎ', new char[1] { 'F' });
            map.Add('⅏', new char[1] { ' ' });
        }
    }
}
