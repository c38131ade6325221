/*
 * Fills a caller-supplied Dictionary<char, char[]> with replacement text for symbol and letter
 * characters from the Number Forms block through the Georgian Supplement block. Each entry maps
 * one character to plain ASCII: letters, digits, simple punctuation, a single space, or an empty
 * array, which yields nothing. Each method only adds to the map it is given and keeps no state of
 * its own. Keys go in through Dictionary.Add, which throws ArgumentException on a duplicate key.
 * If several of these methods fill the same dictionary, their key sets must stay disjoint, so
 * changing any range bound needs care.
 */
using System.Collections.Generic;

namespace Dorvevex.Globalization
{
    internal static partial class TransliterationMap
    {
        /// <summary>
        /// Adds fractions, Roman numerals and the few remaining Number Forms characters. Every
        /// value is a new array, so no two keys share an array instance.
        /// </summary>
        private static void GetNumberFormsMap( Dictionary<char, char[]> map )
        {
            // Fraction entries are padded with a space on both sides. If each character is
            // replaced by its array in turn, "2⅔" becomes "2 2/3 ". Without the leading space that
            // would read "22/3".
            map.Add( '⅐', new char[5] { ' ', '1', '/', '7', ' ' } );
            map.Add( '⅑', new char[5] { ' ', '1', '/', '9', ' ' } );
            map.Add( '⅒', new char[6] { ' ', '1', '/', '1', '0', ' ' } );
            map.Add( '⅓', new char[5] { ' ', '1', '/', '3', ' ' } );
            map.Add( '⅔', new char[5] { ' ', '2', '/', '3', ' ' } );
            map.Add( '⅕', new char[5] { ' ', '1', '/', '5', ' ' } );
            map.Add( '⅖', new char[5] { ' ', '2', '/', '5', ' ' } );
            map.Add( '⅗', new char[5] { ' ', '3', '/', '5', ' ' } );
            map.Add( '⅘', new char[5] { ' ', '4', '/', '5', ' ' } );
            map.Add( '⅙', new char[5] { ' ', '1', '/', '6', ' ' } );
            map.Add( '⅚', new char[5] { ' ', '5', '/', '6', ' ' } );
            map.Add( '⅛', new char[5] { ' ', '1', '/', '8', ' ' } );
            map.Add( '⅜', new char[5] { ' ', '3', '/', '8', ' ' } );
            map.Add( '⅝', new char[5] { ' ', '5', '/', '8', ' ' } );
            map.Add( '⅞', new char[5] { ' ', '7', '/', '8', ' ' } );
            // This key gives " 1/" with no trailing space, so a following character is appended
            // directly. "⅟4" becomes " 1/4", which reads as one quarter.
            map.Add( '⅟', new char[3] { ' ', '1', '/' } );
            // Roman numeral signs become their ASCII letter spelling, e.g. 'Ⅷ' gives the four
            // letters "VIII". Multi-letter results lengthen the text, so callers cannot assume one
            // output char per input char.
            map.Add( 'Ⅰ', new char[1] { 'I' } );
            map.Add( 'Ⅱ', new char[2] { 'I', 'I' } );
            map.Add( 'Ⅲ', new char[3] { 'I', 'I', 'I' } );
            map.Add( 'Ⅳ', new char[2] { 'I', 'V' } );
            map.Add( 'Ⅴ', new char[1] { 'V' } );
            map.Add( 'Ⅵ', new char[2] { 'V', 'I' } );
            map.Add( 'Ⅶ', new char[3] { 'V', 'I', 'I' } );
            map.Add( 'Ⅷ', new char[4] { 'V', 'I', 'I', 'I' } );
            map.Add( 'Ⅸ', new char[2] { 'I', 'X' } );
            map.Add( 'Ⅹ', new char[1] { 'X' } );
            map.Add( 'Ⅺ', new char[2] { 'X', 'I' } );
            map.Add( 'Ⅻ', new char[3] { 'X', 'I', 'I' } );
            map.Add( 'Ⅼ', new char[1] { 'L' } );
            map.Add( 'Ⅽ', new char[1] { 'C' } );
            map.Add( 'Ⅾ', new char[1] { 'D' } );
            map.Add( 'Ⅿ', new char[1] { 'M' } );
            // The small Roman numeral forms map to the same uppercase letters as the capital
            // forms. 'ⅳ' and 'Ⅳ' both give "IV", so case is not kept for this group.
            map.Add( 'ⅰ', new char[1] { 'I' } );
            map.Add( 'ⅱ', new char[2] { 'I', 'I' } );
            map.Add( 'ⅲ', new char[3] { 'I', 'I', 'I' } );
            map.Add( 'ⅳ', new char[2] { 'I', 'V' } );
            map.Add( 'ⅴ', new char[1] { 'V' } );
            map.Add( 'ⅵ', new char[2] { 'V', 'I' } );
            map.Add( 'ⅶ', new char[3] { 'V', 'I', 'I' } );
            map.Add( 'ⅷ', new char[4] { 'V', 'I', 'I', 'I' } );
            map.Add( 'ⅸ', new char[2] { 'I', 'X' } );
            map.Add( 'ⅹ', new char[1] { 'X' } );
            map.Add( 'ⅺ', new char[2] { 'X', 'I' } );
            map.Add( 'ⅻ', new char[3] { 'X', 'I', 'I' } );
            map.Add( 'ⅼ', new char[1] { 'L' } );
            map.Add( 'ⅽ', new char[1] { 'C' } );
            map.Add( 'ⅾ', new char[1] { 'D' } );
            map.Add( 'ⅿ', new char[1] { 'M' } );
            // These numeral forms map to the letter pairs or single characters shown. 'ↅ' is the
            // only entry in this method whose output is one digit with no padding.
            map.Add( 'ↀ', new char[2] { 'C', 'D' } );
            map.Add( 'ↁ', new char[2] { 'V', 'M' } );
            map.Add( 'ↂ', new char[2] { 'X', 'M' } );
            map.Add( 'Ↄ', new char[1] { 'C' } );
            map.Add( 'ↄ', new char[1] { 'C' } );
            map.Add( 'ↅ', new char[1] { '6' } );
            map.Add( 'ↆ', new char[1] { 'L' } );
            map.Add( 'ↇ', new char[2] { 'L', 'M' } );
            map.Add( 'ↈ', new char[2] { 'C', 'M' } );
            // Uses the same space padding as the earlier fraction entries, so the result is " 0/3
            // ".
            map.Add( '↉', new char[5] { ' ', '0', '/', '3', ' ' } );
            // The last six keys of this block get a single space each, so they leave a gap rather
            // than vanishing.
            map.Add( '↊', new char[1] { ' ' } );
            map.Add( '↋', new char[1] { ' ' } );
            map.Add( '↌', new char[1] { ' ' } );
            map.Add( '↍', new char[1] { ' ' } );
            map.Add( '↎', new char[1] { ' ' } );
            map.Add( '↏', new char[1] { ' ' } );
        }

        /// <summary>
        /// Maps every code point in the inclusive range from '←' to '\x245F' to a single space.
        /// That removes arrows and the other symbols in that span while keeping word separation.
        /// </summary>
        private static void GetArrowsToOcrMap( Dictionary<char, char[]> map )
        {
            for ( int index = '←'; index <= '\x245F'; index++ )
                map.Add( (char)index, new char[]{' '} );
        }

        /// <summary>
        /// Adds enclosed and bracketed digits and letters. Each variant keeps a different amount of
        /// its decoration: circles are dropped, parentheses and full stops are kept.
        /// </summary>
        private static void GetEnclosedAlphaNumsMap( Dictionary<char, char[]> map )
        {
            // Circled numbers lose the circle entirely and become bare digits. Adjacent ones
            // therefore merge: "①②" becomes "12", which cannot be told apart from a circled
            // twelve, '⑫', which also gives "12".
            map.Add( '①', new char[] { '1' } );
            map.Add( '②', new char[] { '2' } );
            map.Add( '③', new char[] { '3' } );
            map.Add( '④', new char[] { '4' } );
            map.Add( '⑤', new char[] { '5' } );
            map.Add( '⑥', new char[] { '6' } );
            map.Add( '⑦', new char[] { '7' } );
            map.Add( '⑧', new char[] { '8' } );
            map.Add( '⑨', new char[] { '9' } );
            map.Add( '⑩', new char[] { '1', '0' } );
            map.Add( '⑪', new char[] { '1', '1' } );
            map.Add( '⑫', new char[] { '1', '2' } );
            map.Add( '⑬', new char[] { '1', '3' } );
            map.Add( '⑭', new char[] { '1', '4' } );
            map.Add( '⑮', new char[] { '1', '5' } );
            map.Add( '⑯', new char[] { '1', '6' } );
            map.Add( '⑰', new char[] { '1', '7' } );
            map.Add( '⑱', new char[] { '1', '8' } );
            map.Add( '⑲', new char[] { '1', '9' } );
            map.Add( '⑳', new char[] { '2', '0' } );
            // Parenthesized numbers keep their brackets, so "⑴⑵" becomes "(1)(2)" and the
            // boundaries stay visible.
            map.Add( '⑴', new char[] { '(', '1', ')' } );
            map.Add( '⑵', new char[] { '(', '2', ')' } );
            map.Add( '⑶', new char[] { '(', '3', ')' } );
            map.Add( '⑷', new char[] { '(', '4', ')' } );
            map.Add( '⑸', new char[] { '(', '5', ')' } );
            map.Add( '⑹', new char[] { '(', '6', ')' } );
            map.Add( '⑺', new char[] { '(', '7', ')' } );
            map.Add( '⑻', new char[] { '(', '8', ')' } );
            map.Add( '⑼', new char[] { '(', '9', ')' } );
            map.Add( '⑽', new char[] { '(', '1', '0', ')' } );
            map.Add( '⑾', new char[] { '(', '1', '1', ')' } );
            map.Add( '⑿', new char[] { '(', '1', '2', ')' } );
            map.Add( '⒀', new char[] { '(', '1', '3', ')' } );
            map.Add( '⒁', new char[] { '(', '1', '4', ')' } );
            map.Add( '⒂', new char[] { '(', '1', '5', ')' } );
            map.Add( '⒃', new char[] { '(', '1', '6', ')' } );
            map.Add( '⒄', new char[] { '(', '1', '7', ')' } );
            map.Add( '⒅', new char[] { '(', '1', '8', ')' } );
            map.Add( '⒆', new char[] { '(', '1', '9', ')' } );
            map.Add( '⒇', new char[] { '(', '2', '0', ')' } );
            // Numbers followed by a full stop keep the period after the digits, e.g. '⒓' gives
            // "12.".
            map.Add( '⒈', new char[] { '1', '.' } );
            map.Add( '⒉', new char[] { '2', '.' } );
            map.Add( '⒊', new char[] { '3', '.' } );
            map.Add( '⒋', new char[] { '4', '.' } );
            map.Add( '⒌', new char[] { '5', '.' } );
            map.Add( '⒍', new char[] { '6', '.' } );
            map.Add( '⒎', new char[] { '7', '.' } );
            map.Add( '⒏', new char[] { '8', '.' } );
            map.Add( '⒐', new char[] { '9', '.' } );
            map.Add( '⒑', new char[] { '1', '0', '.' } );
            map.Add( '⒒', new char[] { '1', '1', '.' } );
            map.Add( '⒓', new char[] { '1', '2', '.' } );
            map.Add( '⒔', new char[] { '1', '3', '.' } );
            map.Add( '⒕', new char[] { '1', '4', '.' } );
            map.Add( '⒖', new char[] { '1', '5', '.' } );
            map.Add( '⒗', new char[] { '1', '6', '.' } );
            map.Add( '⒘', new char[] { '1', '7', '.' } );
            map.Add( '⒙', new char[] { '1', '8', '.' } );
            map.Add( '⒚', new char[] { '1', '9', '.' } );
            map.Add( '⒛', new char[] { '2', '0', '.' } );
            // Parenthesized letters exist only in lowercase here, so every key in this run yields
            // "(", one lowercase letter and ")".
            map.Add( '⒜', new char[] { '(', 'a', ')' } );
            map.Add( '⒝', new char[] { '(', 'b', ')' } );
            map.Add( '⒞', new char[] { '(', 'c', ')' } );
            map.Add( '⒟', new char[] { '(', 'd', ')' } );
            map.Add( '⒠', new char[] { '(', 'e', ')' } );
            map.Add( '⒡', new char[] { '(', 'f', ')' } );
            map.Add( '⒢', new char[] { '(', 'g', ')' } );
            map.Add( '⒣', new char[] { '(', 'h', ')' } );
            map.Add( '⒤', new char[] { '(', 'i', ')' } );
            map.Add( '⒥', new char[] { '(', 'j', ')' } );
            map.Add( '⒦', new char[] { '(', 'k', ')' } );
            map.Add( '⒧', new char[] { '(', 'l', ')' } );
            map.Add( '⒨', new char[] { '(', 'm', ')' } );
            map.Add( '⒩', new char[] { '(', 'n', ')' } );
            map.Add( '⒪', new char[] { '(', 'o', ')' } );
            map.Add( '⒫', new char[] { '(', 'p', ')' } );
            map.Add( '⒬', new char[] { '(', 'q', ')' } );
            map.Add( '⒭', new char[] { '(', 'r', ')' } );
            map.Add( '⒮', new char[] { '(', 's', ')' } );
            map.Add( '⒯', new char[] { '(', 't', ')' } );
            map.Add( '⒰', new char[] { '(', 'u', ')' } );
            map.Add( '⒱', new char[] { '(', 'v', ')' } );
            map.Add( '⒲', new char[] { '(', 'w', ')' } );
            map.Add( '⒳', new char[] { '(', 'x', ')' } );
            map.Add( '⒴', new char[] { '(', 'y', ')' } );
            map.Add( '⒵', new char[] { '(', 'z', ')' } );
            // Circled capital letters map to uppercase and the circled small letters below map to
            // lowercase, so case is kept. This differs from the Roman numeral entries, which fold
            // to uppercase.
            map.Add( 'Ⓐ', new char[] { 'A' } );
            map.Add( 'Ⓑ', new char[] { 'B' } );
            map.Add( 'Ⓒ', new char[] { 'C' } );
            map.Add( 'Ⓓ', new char[] { 'D' } );
            map.Add( 'Ⓔ', new char[] { 'E' } );
            map.Add( 'Ⓕ', new char[] { 'F' } );
            map.Add( 'Ⓖ', new char[] { 'G' } );
            map.Add( 'Ⓗ', new char[] { 'H' } );
            map.Add( 'Ⓘ', new char[] { 'I' } );
            map.Add( 'Ⓙ', new char[] { 'J' } );
            map.Add( 'Ⓚ', new char[] { 'K' } );
            map.Add( 'Ⓛ', new char[] { 'L' } );
            map.Add( 'Ⓜ', new char[] { 'M' } );
            map.Add( 'Ⓝ', new char[] { 'N' } );
            map.Add( 'Ⓞ', new char[] { 'O' } );
            map.Add( 'Ⓟ', new char[] { 'P' } );
            map.Add( 'Ⓠ', new char[] { 'Q' } );
            map.Add( 'Ⓡ', new char[] { 'R' } );
            map.Add( 'Ⓢ', new char[] { 'S' } );
            map.Add( 'Ⓣ', new char[] { 'T' } );
            map.Add( 'Ⓤ', new char[] { 'U' } );
            map.Add( 'Ⓥ', new char[] { 'V' } );
            map.Add( 'Ⓦ', new char[] { 'W' } );
            map.Add( 'Ⓧ', new char[] { 'X' } );
            map.Add( 'Ⓨ', new char[] { 'Y' } );
            map.Add( 'Ⓩ', new char[] { 'Z' } );
            map.Add( 'ⓐ', new char[] { 'a' } );
            map.Add( 'ⓑ', new char[] { 'b' } );
            map.Add( 'ⓒ', new char[] { 'c' } );
            map.Add( 'ⓓ', new char[] { 'd' } );
            map.Add( 'ⓔ', new char[] { 'e' } );
            map.Add( 'ⓕ', new char[] { 'f' } );
            map.Add( 'ⓖ', new char[] { 'g' } );
            map.Add( 'ⓗ', new char[] { 'h' } );
            map.Add( 'ⓘ', new char[] { 'i' } );
            map.Add( 'ⓙ', new char[] { 'j' } );
            map.Add( 'ⓚ', new char[] { 'k' } );
            map.Add( 'ⓛ', new char[] { 'l' } );
            map.Add( 'ⓜ', new char[] { 'm' } );
            map.Add( 'ⓝ', new char[] { 'n' } );
            map.Add( 'ⓞ', new char[] { 'o' } );
            map.Add( 'ⓟ', new char[] { 'p' } );
            map.Add( 'ⓠ', new char[] { 'q' } );
            map.Add( 'ⓡ', new char[] { 'r' } );
            map.Add( 'ⓢ', new char[] { 's' } );
            map.Add( 'ⓣ', new char[] { 't' } );
            map.Add( 'ⓤ', new char[] { 'u' } );
            map.Add( 'ⓥ', new char[] { 'v' } );
            map.Add( 'ⓦ', new char[] { 'w' } );
            map.Add( 'ⓧ', new char[] { 'x' } );
            map.Add( 'ⓨ', new char[] { 'y' } );
            map.Add( 'ⓩ', new char[] { 'z' } );
            // Circled zero and the following filled forms of eleven to twenty map to bare digits
            // like the circled ones above, with no marker of the enclosure.
            map.Add( '⓪', new char[] { '0' } );
            map.Add( '⓫', new char[] { '1', '1' } );
            map.Add( '⓬', new char[] { '1', '2' } );
            map.Add( '⓭', new char[] { '1', '3' } );
            map.Add( '⓮', new char[] { '1', '4' } );
            map.Add( '⓯', new char[] { '1', '5' } );
            map.Add( '⓰', new char[] { '1', '6' } );
            map.Add( '⓱', new char[] { '1', '7' } );
            map.Add( '⓲', new char[] { '1', '8' } );
            map.Add( '⓳', new char[] { '1', '9' } );
            map.Add( '⓴', new char[] { '2', '0' } );
            // The double-circled digits one to ten become plain digits. '⓾' gives the two
            // characters "10", and the final key '⓿' gives "0".
            map.Add( '⓵', new char[] { '1' } );
            map.Add( '⓶', new char[] { '2' } );
            map.Add( '⓷', new char[] { '3' } );
            map.Add( '⓸', new char[] { '4' } );
            map.Add( '⓹', new char[] { '5' } );
            map.Add( '⓺', new char[] { '6' } );
            map.Add( '⓻', new char[] { '7' } );
            map.Add( '⓼', new char[] { '8' } );
            map.Add( '⓽', new char[] { '9' } );
            map.Add( '⓾', new char[] { '1', '0' } );
            map.Add( '⓿', new char[] { '0' } );
        }

        /// <summary>
        /// Maps every code point from '─' through '\x26FF' inclusive to one space. This clears box
        /// drawing, block elements, geometric shapes and miscellaneous symbols in a single pass.
        /// The int counter has the same role as in the arrows loop.
        /// </summary>
        private static void GetBoxToMiscSymbMap( Dictionary<char, char[]> map )
        {
            for ( int index = '─'; index <= '\x26FF'; index++ )
                map.Add( (char)index, new char[]{' '} );
        }

        /// <summary>
        /// Adds the Dingbats block in three parts: a leading range of spaces, thirty digit entries,
        /// then a trailing range of spaces. Because all three parts add to the same map, their key
        /// ranges must not touch.
        /// </summary>
        private static void GetDingbatMap( Dictionary<char, char[]> map )
        {
            // The upper bound is written as the integer 10101 rather than a char literal; the
            // comparison works the same because char promotes to int. The explicit digit entries
            // that follow must all lie above this bound, or Add throws on the first overlapping
            // key.
            for ( int index = '✀'; index <= 10101; index++ )
                map.Add( (char)index, new char[]{' '} );
            // Three runs of ten enclosed digits each map to plain digits. The tenth of each run
            // gives "10", so '❿' and '➉' and '➓' all yield the same two characters.
            map.Add( '❶', new char[]{ '1' } );
            map.Add( '❷', new char[]{ '2' } );
            map.Add( '❸', new char[]{ '3' } );
            map.Add( '❹', new char[]{ '4' } );
            map.Add( '❺', new char[]{ '5' } );
            map.Add( '❻', new char[]{ '6' } );
            map.Add( '❼', new char[]{ '7' } );
            map.Add( '❽', new char[]{ '8' } );
            map.Add( '❾', new char[]{ '9' } );
            map.Add( '❿', new char[]{ '1', '0' } );
            map.Add( '➀', new char[]{ '1' } );
            map.Add( '➁', new char[]{ '2' } );
            map.Add( '➂', new char[]{ '3' } );
            map.Add( '➃', new char[]{ '4' } );
            map.Add( '➄', new char[]{ '5' } );
            map.Add( '➅', new char[]{ '6' } );
            map.Add( '➆', new char[]{ '7' } );
            map.Add( '➇', new char[]{ '8' } );
            map.Add( '➈', new char[]{ '9' } );
            map.Add( '➉', new char[]{ '1', '0' } );
            map.Add( '➊', new char[]{ '1' } );
            map.Add( '➋', new char[]{ '2' } );
            map.Add( '➌', new char[]{ '3' } );
            map.Add( '➍', new char[]{ '4' } );
            map.Add( '➎', new char[]{ '5' } );
            map.Add( '➏', new char[]{ '6' } );
            map.Add( '➐', new char[]{ '7' } );
            map.Add( '➑', new char[]{ '8' } );
            map.Add( '➒', new char[]{ '9' } );
            map.Add( '➓', new char[]{ '1', '0' } );
            // Starts at the character directly after '➓', so it cannot repeat a key added above.
            // It runs through '➿' inclusive, mapping each to one space.
            for ( int index = '➔'; index <= '➿'; index++ )
                map.Add( (char)index, new char[]{' '} );
        }

        /// <summary>
        /// Maps every code point from '⟀' through '⯿' inclusive to one space. That one range spans
        /// several symbol and arrow blocks, and none of its characters keep any visible form.
        /// </summary>
        private static void GetMathAToSymbArrowsMap( Dictionary<char, char[]> map )
        {
            for ( int index = '⟀'; index <= '⯿'; index++ )
                map.Add( (char)index, new char[1] { ' ' } );
        }

        /// <summary>
        /// Maps the listed Latin Extended-C letters to a single ASCII letter each; characters of
        /// the block not listed here get no entry from this method. The output case is fixed per
        /// entry rather than derived: 'ⱻ' and 'ⱽ' give uppercase 'E' and 'V', while their
        /// neighbours give lowercase letters.
        /// </summary>
        private static void GetLatinExtCMap( Dictionary<char, char[]> map )
        {
            map.Add( 'Ⱡ', new char[1] { 'L' } );
            map.Add( 'ⱡ', new char[1] { 'l' } );
            map.Add( 'Ɫ', new char[1] { 'L' } );
            map.Add( 'Ᵽ', new char[1] { 'P' } );
            map.Add( 'Ɽ', new char[1] { 'R' } );
            map.Add( 'ⱥ', new char[1] { 'a' } );
            map.Add( 'ⱦ', new char[1] { 't' } );
            map.Add( 'Ⱨ', new char[1] { 'H' } );
            map.Add( 'ⱨ', new char[1] { 'h' } );
            map.Add( 'Ⱪ', new char[1] { 'K' } );
            map.Add( 'ⱪ', new char[1] { 'k' } );
            map.Add( 'Ⱬ', new char[1] { 'Z' } );
            map.Add( 'ⱬ', new char[1] { 'z' } );
            map.Add( 'Ɑ', new char[1] { 'A' } );
            map.Add( 'Ɱ', new char[1] { 'M' } );
            map.Add( 'Ɐ', new char[1] { 'A' } );
            map.Add( 'Ɒ', new char[1] { 'A' } );
            map.Add( 'ⱱ', new char[1] { 'v' } );
            map.Add( 'Ⱳ', new char[1] { 'W' } );
            map.Add( 'ⱳ', new char[1] { 'w' } );
            map.Add( 'ⱴ', new char[1] { 'v' } );
            map.Add( 'Ⱶ', new char[1] { 'H' } );
            map.Add( 'ⱶ', new char[1] { 'h' } );
            map.Add( 'ⱷ', new char[1] { 'p' } );
            map.Add( 'ⱸ', new char[1] { 'e' } );
            map.Add( 'ⱹ', new char[1] { 'r' } );
            map.Add( 'ⱺ', new char[1] { 'o' } );
            map.Add( 'ⱻ', new char[1] { 'E' } );
            map.Add( 'ⱼ', new char[1] { 'j' } );
            map.Add( 'ⱽ', new char[1] { 'V' } );
            map.Add( 'Ȿ', new char[1] { 'S' } );
            map.Add( 'Ɀ', new char[1] { 'Z' } );
        }

        /// <summary>
        /// Maps Coptic capital and small letter pairs to matching uppercase and lowercase ASCII
        /// letters. It then adds symbols and punctuation, using a space, nothing, or a punctuation
        /// mark.
        /// </summary>
        private static void GetCopticMap( Dictionary<char, char[]> map )
        {
            map.Add( 'Ⲁ', new char[1] { 'A' } );
            map.Add( 'ⲁ', new char[1] { 'a' } );
            map.Add( 'Ⲃ', new char[1] { 'B' } );
            map.Add( 'ⲃ', new char[1] { 'b' } );
            map.Add( 'Ⲅ', new char[1] { 'G' } );
            map.Add( 'ⲅ', new char[1] { 'g' } );
            map.Add( 'Ⲇ', new char[1] { 'D' } );
            map.Add( 'ⲇ', new char[1] { 'd' } );
            map.Add( 'Ⲉ', new char[1] { 'E' } );
            map.Add( 'ⲉ', new char[1] { 'e' } );
            map.Add( 'Ⲋ', new char[1] { 'S' } );
            map.Add( 'ⲋ', new char[1] { 's' } );
            map.Add( 'Ⲍ', new char[1] { 'Z' } );
            map.Add( 'ⲍ', new char[1] { 'z' } );
            map.Add( 'Ⲏ', new char[1] { 'H' } );
            map.Add( 'ⲏ', new char[1] { 'h' } );
            map.Add( 'Ⲑ', new char[1] { 'T' } );
            map.Add( 'ⲑ', new char[1] { 't' } );
            map.Add( 'Ⲓ', new char[1] { 'I' } );
            map.Add( 'ⲓ', new char[1] { 'i' } );
            map.Add( 'Ⲕ', new char[1] { 'K' } );
            map.Add( 'ⲕ', new char[1] { 'k' } );
            map.Add( 'Ⲗ', new char[1] { 'L' } );
            map.Add( 'ⲗ', new char[1] { 'l' } );
            map.Add( 'Ⲙ', new char[1] { 'M' } );
            map.Add( 'ⲙ', new char[1] { 'm' } );
            map.Add( 'Ⲛ', new char[1] { 'N' } );
            map.Add( 'ⲛ', new char[1] { 'n' } );
            map.Add( 'Ⲝ', new char[1] { 'X' } );
            map.Add( 'ⲝ', new char[1] { 'x' } );
            map.Add( 'Ⲟ', new char[1] { 'O' } );
            map.Add( 'ⲟ', new char[1] { 'o' } );
            map.Add( 'Ⲡ', new char[1] { 'P' } );
            map.Add( 'ⲡ', new char[1] { 'p' } );
            map.Add( 'Ⲣ', new char[1] { 'R' } );
            map.Add( 'ⲣ', new char[1] { 'r' } );
            map.Add( 'Ⲥ', new char[1] { 'S' } );
            map.Add( 'ⲥ', new char[1] { 's' } );
            map.Add( 'Ⲧ', new char[1] { 'T' } );
            map.Add( 'ⲧ', new char[1] { 't' } );
            map.Add( 'Ⲩ', new char[1] { 'U' } );
            map.Add( 'ⲩ', new char[1] { 'u' } );
            map.Add( 'Ⲫ', new char[1] { 'F' } );
            map.Add( 'ⲫ', new char[1] { 'f' } );
            map.Add( 'Ⲭ', new char[1] { 'K' } );
            map.Add( 'ⲭ', new char[1] { 'k' } );
            // A few letters expand to two characters, e.g. 'Ⲯ' gives "PS" and its small form "ps".
            // Output length can therefore grow past the input length.
            map.Add( 'Ⲯ', new char[2] { 'P', 'S' } );
            map.Add( 'ⲯ', new char[2] { 'p', 's' } );
            map.Add( 'Ⲱ', new char[1] { 'O' } );
            map.Add( 'ⲱ', new char[1] { 'o' } );
            map.Add( 'Ⲳ', new char[1] { 'A' } );
            map.Add( 'ⲳ', new char[1] { 'a' } );
            map.Add( 'Ⲵ', new char[1] { 'A' } );
            map.Add( 'ⲵ', new char[1] { 'a' } );
            map.Add( 'Ⲷ', new char[1] { 'E' } );
            map.Add( 'ⲷ', new char[1] { 'e' } );
            map.Add( 'Ⲹ', new char[1] { 'K' } );
            map.Add( 'ⲹ', new char[1] { 'k' } );
            map.Add( 'Ⲻ', new char[1] { 'N' } );
            map.Add( 'ⲻ', new char[1] { 'n' } );
            map.Add( 'Ⲽ', new char[1] { 'N' } );
            map.Add( 'ⲽ', new char[1] { 'n' } );
            map.Add( 'Ⲿ', new char[1] { 'O' } );
            map.Add( 'ⲿ', new char[1] { 'o' } );
            map.Add( 'Ⳁ', new char[1] { 'P' } );
            map.Add( 'ⳁ', new char[1] { 'p' } );
            map.Add( 'Ⳃ', new char[1] { 'S' } );
            map.Add( 'ⳃ', new char[1] { 's' } );
            map.Add( 'Ⳅ', new char[1] { 'S' } );
            map.Add( 'ⳅ', new char[1] { 's' } );
            map.Add( 'Ⳇ', new char[1] { 'E' } );
            map.Add( 'ⳇ', new char[1] { 'e' } );
            map.Add( 'Ⳉ', new char[1] { 'K' } );
            map.Add( 'ⳉ', new char[1] { 'k' } );
            map.Add( 'Ⳋ', new char[1] { 'H' } );
            map.Add( 'ⳋ', new char[1] { 'h' } );
            map.Add( 'Ⳍ', new char[1] { 'H' } );
            map.Add( 'ⳍ', new char[1] { 'h' } );
            map.Add( 'Ⳏ', new char[1] { 'H' } );
            map.Add( 'ⳏ', new char[1] { 'h' } );
            map.Add( 'Ⳑ', new char[1] { 'H' } );
            map.Add( 'ⳑ', new char[1] { 'h' } );
            map.Add( 'Ⳓ', new char[1] { 'H' } );
            map.Add( 'ⳓ', new char[1] { 'h' } );
            map.Add( 'Ⳕ', new char[1] { 'H' } );
            map.Add( 'ⳕ', new char[1] { 'h' } );
            map.Add( 'Ⳗ', new char[1] { 'G' } );
            map.Add( 'ⳗ', new char[1] { 'g' } );
            map.Add( 'Ⳙ', new char[2] { 'D', 'J' } );
            map.Add( 'ⳙ', new char[2] { 'd', 'j' } );
            map.Add( 'Ⳛ', new char[1] { 'S' } );
            map.Add( 'ⳛ', new char[1] { 's' } );
            map.Add( 'Ⳝ', new char[1] { 'S' } );
            map.Add( 'ⳝ', new char[1] { 's' } );
            map.Add( 'Ⳟ', new char[1] { 'N' } );
            map.Add( 'ⳟ', new char[1] { 'n' } );
            map.Add( 'Ⳡ', new char[2] { 'N', 'Y' } );
            map.Add( 'ⳡ', new char[2] { 'n', 'y' } );
            map.Add( 'Ⳣ', new char[1] { 'W' } );
            map.Add( 'ⳣ', new char[1] { 'w' } );
            // These seven symbol keys become a single space each, so surrounding words stay
            // separated.
            map.Add( 'ⳤ', new char[1] { ' ' } );
            map.Add( '⳥', new char[1] { ' ' } );
            map.Add( '⳦', new char[1] { ' ' } );
            map.Add( '⳧', new char[1] { ' ' } );
            map.Add( '⳨', new char[1] { ' ' } );
            map.Add( '⳩', new char[1] { ' ' } );
            map.Add( '⳪', new char[1] { ' ' } );
            map.Add( 'Ⳬ', new char[1] { 'S' } );
            map.Add( 'ⳬ', new char[1] { 's' } );
            map.Add( 'Ⳮ', new char[1] { 'G' } );
            map.Add( 'ⳮ', new char[1] { 'g' } );
            // These three keys map to an empty array. If each character is replaced by its array,
            // nothing is emitted for them at all, unlike the space entries, which leave a gap.
            map.Add( '⳯', new char[0] { } );
            map.Add( '⳰', new char[0] { } );
            map.Add( '⳱', new char[0] { } );
            map.Add( 'Ⳳ', new char[1] { 'K' } );
            map.Add( 'ⳳ', new char[1] { 'k' } );
            for ( int index = '⳴'; index <= '⳸'; index++ )
                map.Add( (char)index, new char[1] { ' ' } );
            // Coptic punctuation marks are replaced by the nearest ASCII mark: a full stop or a
            // question mark.
            map.Add( '⳹', new char[1] { '.' } );
            map.Add( '⳺', new char[1] { '?' } );
            map.Add( '⳻', new char[1] { '?' } );
            map.Add( '⳼', new char[1] { ' ' } );
            // This fraction sign gives "1/2" without the surrounding spaces used by the fraction
            // entries in GetNumberFormsMap. A digit directly before it would merge, e.g. "3⳽"
            // gives "31/2".
            map.Add( '⳽', new char[3] { '1', '/', '2' } );
            map.Add( '⳾', new char[1] { '.' } );
            map.Add( '⳿', new char[1] { ' ' } );
        }

        /// <summary>
        /// Maps Georgian Supplement letters to lowercase ASCII letters or digraphs, then fills the
        /// remaining keys of the block with spaces, plus one empty result.
        /// </summary>
        private static void GetGeorgianSuppMap( Dictionary<char, char[]> map )
        {
            map.Add( 'ⴀ', new char[1] { 'a' } );
            map.Add( 'ⴁ', new char[1] { 'b' } );
            map.Add( 'ⴂ', new char[1] { 'g' } );
            map.Add( 'ⴃ', new char[1] { 'd' } );
            map.Add( 'ⴄ', new char[1] { 'e' } );
            map.Add( 'ⴅ', new char[1] { 'v' } );
            map.Add( 'ⴆ', new char[1] { 'z' } );
            map.Add( 'ⴇ', new char[1] { 't' } );
            map.Add( 'ⴈ', new char[1] { 'i' } );
            map.Add( 'ⴉ', new char[1] { 'k' } );
            map.Add( 'ⴊ', new char[1] { 'l' } );
            map.Add( 'ⴋ', new char[1] { 'm' } );
            map.Add( 'ⴌ', new char[1] { 'n' } );
            map.Add( 'ⴍ', new char[1] { 'o' } );
            map.Add( 'ⴎ', new char[1] { 'p' } );
            map.Add( 'ⴏ', new char[1] { 'j' } );
            map.Add( 'ⴐ', new char[1] { 'r' } );
            map.Add( 'ⴑ', new char[1] { 's' } );
            map.Add( 'ⴒ', new char[1] { 't' } );
            map.Add( 'ⴓ', new char[1] { 'u' } );
            map.Add( 'ⴔ', new char[1] { 'p' } );
            // Several letters expand to two or three letters, such as "kh", "sh" or "tsh".
            // Different keys can share an output, e.g. 'ⴙ' and 'ⴝ' both give "tsh", so the mapping
            // cannot be reversed.
            map.Add( 'ⴕ', new char[2] { 'k', 'h' } );
            map.Add( 'ⴖ', new char[2] { 'g', 'h' } );
            map.Add( 'ⴗ', new char[1] { 'q' } );
            map.Add( 'ⴘ', new char[2] { 's', 'h' } );
            map.Add( 'ⴙ', new char[3] { 't', 's', 'h' } );
            map.Add( 'ⴚ', new char[2] { 't', 's' } );
            map.Add( 'ⴛ', new char[2] { 'd', 'z' } );
            map.Add( 'ⴜ', new char[2] { 't', 's' } );
            map.Add( 'ⴝ', new char[3] { 't', 's', 'h' } );
            map.Add( 'ⴞ', new char[2] { 'k', 'h' } );
            map.Add( 'ⴟ', new char[2] { 'd', 'j' } );
            map.Add( 'ⴠ', new char[1] { 'h' } );
            map.Add( 'ⴡ', new char[2] { 'e', 'y' } );
            map.Add( 'ⴢ', new char[1] { 'y' } );
            map.Add( 'ⴣ', new char[1] { 'w' } );
            map.Add( 'ⴤ', new char[1] { 'q' } );
            map.Add( 'ⴥ', new char[1] { 'o' } );
            // This key yields a space rather than a letter, unlike the keys around it.
            map.Add( '⴦', new char[1] { ' ' } );
            map.Add( 'ⴧ', new char[1] { 'e' } );
            for ( int index = '\x2D28'; index <= '⴫'; index++ )
                map.Add( (char)index, new char[1] { ' ' } );
            // Maps to an empty array, so this character yields no output rather than a space.
            map.Add( 'ⴭ', new char[0] { } );
            // This inclusive range adds the final two keys of the method, each mapped to a single
            // space.
            for ( int index = '⴮'; index <= '⴯'; index++ )
                map.Add( (char)index, new char[1] { ' ' } );
        }
    }
}
