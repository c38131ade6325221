/*
 * Builds transliteration entries for the UTF-16 code units U+FB50 through U+FDFF by adding keys
 * one at a time to a dictionary the caller passes in. The method returns nothing and keeps no
 * state of its own, so the caller's dictionary is the only thing it changes. Keys are added in
 * strictly ascending order. Most come from explicit Add calls, and three short for loops give
 * every key in their span a single space. Values are char arrays of length zero to nine, so text
 * can shrink, keep its length or grow. Many distinct keys share identical letters, so the output
 * cannot be mapped back to a unique input.
 */
using System.Collections.Generic;

namespace Dorvevex.Globalization
{
    /// <summary>
    /// Holds lookup tables from single UTF-16 code units to Latin letter sequences. Each value is a
    /// separate char array, so changing one entry's contents never affects another key that happens
    /// to map to the same letters.
    /// </summary>
    internal static partial class TransliterationMap
    {
        /// <summary>
        /// Fills the given dictionary with entries for the range U+FB50 through U+FDFF. The map
        /// must not already contain any of these keys, and this method must run at most once per
        /// map: Dictionary.Add throws ArgumentException on a duplicate key, so a second call or an
        /// overlapping key from another filler fails partway and leaves the map half filled. Some
        /// code points are never added: U+FBC2 to U+FBD2 and U+FD40 to U+FD4F are skipped. A lookup
        /// of those keys finds nothing, which is different from finding an empty array. A null map
        /// throws NullReferenceException on the first Add.
        /// </summary>
        private static void GetArabicPresFormsAMap(Dictionary<char, char[]> map)
        {
            // Values come in three kinds. A non-empty array is the Latin replacement. An empty
            // array removes the character from the output. A single space keeps a word gap where a
            // character is dropped. Consecutive code points often share one value, as in the four
            // 'b' entries that follow.
            map.Add('\uFB50', new char[] { 'a' });
            // U+FB51 has the same value as U+FB50, so the two keys give the same text. Latin
            // output cannot show which of them was in the input.
            map.Add('\uFB51', new char[] { 'a' });
            map.Add('\uFB52', new char[] { 'b' });
            map.Add('\uFB53', new char[] { 'b' });
            map.Add('\uFB54', new char[] { 'b' });
            map.Add('\uFB55', new char[] { 'b' });
            // Keys in this stretch come in runs of four with identical arrays. If one key in a run
            // is given a different letter and the others are not, the same group transliterates
            // differently depending on which member appears in the input.
            map.Add('\uFB56', new char[] { 'p' });
            map.Add('\uFB57', new char[] { 'p' });
            map.Add('\uFB58', new char[] { 'p' });
            map.Add('\uFB59', new char[] { 'p' });
            // This run yields 'v', and so does U+FB6A to U+FB6D further down. Two separate
            // four-key groups therefore produce the same single letter.
            map.Add('\uFB5A', new char[] { 'v' });
            map.Add('\uFB5B', new char[] { 'v' });
            map.Add('\uFB5C', new char[] { 'v' });
            map.Add('\uFB5D', new char[] { 'v' });
            // Values may be longer than one char, so output text can be longer than the input.
            // Here one code unit becomes two, "th".
            map.Add('\uFB5E', new char[] { 't', 'h' });
            map.Add('\uFB5F', new char[] { 't', 'h' });
            map.Add('\uFB60', new char[] { 't', 'h' });
            map.Add('\uFB61', new char[] { 't', 'h' });
            map.Add('\uFB62', new char[] { 't', 'h' });
            map.Add('\uFB63', new char[] { 't', 'h' });
            map.Add('\uFB64', new char[] { 't', 'h' });
            map.Add('\uFB65', new char[] { 't', 'h' });
            // These four give only 't', one char shorter than the eight 'th' keys just before
            // them. Output size depends on the exact key, not on which run it sits near.
            map.Add('\uFB66', new char[] { 't' });
            map.Add('\uFB67', new char[] { 't' });
            map.Add('\uFB68', new char[] { 't' });
            map.Add('\uFB69', new char[] { 't' });
            map.Add('\uFB6A', new char[] { 'v' });
            map.Add('\uFB6B', new char[] { 'v' });
            map.Add('\uFB6C', new char[] { 'v' });
            map.Add('\uFB6D', new char[] { 'v' });
            map.Add('\uFB6E', new char[] { 'f' });
            map.Add('\uFB6F', new char[] { 'f' });
            map.Add('\uFB70', new char[] { 'f' });
            map.Add('\uFB71', new char[] { 'f' });
            // Two-letter values resume here. The eight keys from U+FB72 to U+FB79 each add two
            // chars, so an input made of those eight code units becomes sixteen Latin chars.
            map.Add('\uFB72', new char[] { 'd', 'y' });
            map.Add('\uFB73', new char[] { 'd', 'y' });
            map.Add('\uFB74', new char[] { 'd', 'y' });
            map.Add('\uFB75', new char[] { 'd', 'y' });
            map.Add('\uFB76', new char[] { 'n', 'y' });
            map.Add('\uFB77', new char[] { 'n', 'y' });
            map.Add('\uFB78', new char[] { 'n', 'y' });
            map.Add('\uFB79', new char[] { 'n', 'y' });
            // Three-letter values grow the text threefold for this character. For example, two of
            // these code units in a row produce six Latin chars.
            map.Add('\uFB7A', new char[] { 't', 's', 'h' });
            map.Add('\uFB7B', new char[] { 't', 's', 'h' });
            map.Add('\uFB7C', new char[] { 't', 's', 'h' });
            map.Add('\uFB7D', new char[] { 't', 's', 'h' });
            map.Add('\uFB7E', new char[] { 't', 's', 'h' });
            map.Add('\uFB7F', new char[] { 't', 's', 'h' });
            map.Add('\uFB80', new char[] { 't', 's', 'h' });
            map.Add('\uFB81', new char[] { 't', 's', 'h' });
            // A 'dh' run is followed by plain 'd' at U+FB86 to U+FB89. The two values differ only
            // by the trailing 'h', so an edit to either run should be checked against the other.
            map.Add('\uFB82', new char[] { 'd', 'h' });
            map.Add('\uFB83', new char[] { 'd', 'h' });
            map.Add('\uFB84', new char[] { 'd', 'h' });
            map.Add('\uFB85', new char[] { 'd', 'h' });
            map.Add('\uFB86', new char[] { 'd' });
            map.Add('\uFB87', new char[] { 'd' });
            map.Add('\uFB88', new char[] { 'd' });
            map.Add('\uFB89', new char[] { 'd' });
            // The run length drops to two here. U+FB8A and U+FB8B give 'j', and U+FB8C and U+FB8D
            // give 'r', before four-key runs return at U+FB8E.
            map.Add('\uFB8A', new char[] { 'j' });
            map.Add('\uFB8B', new char[] { 'j' });
            map.Add('\uFB8C', new char[] { 'r' });
            map.Add('\uFB8D', new char[] { 'r' });
            // 'k' covers U+FB8E to U+FB91 and 'g' covers U+FB92 to U+FB95. Output can match across
            // key boundaries: U+FB92 followed by U+FBD7 ('u') yields "gu", the same as U+FB96
            // alone.
            map.Add('\uFB8E', new char[] { 'k' });
            map.Add('\uFB8F', new char[] { 'k' });
            map.Add('\uFB90', new char[] { 'k' });
            map.Add('\uFB91', new char[] { 'k' });
            map.Add('\uFB92', new char[] { 'g' });
            map.Add('\uFB93', new char[] { 'g' });
            map.Add('\uFB94', new char[] { 'g' });
            map.Add('\uFB95', new char[] { 'g' });
            map.Add('\uFB96', new char[] { 'g', 'u' });
            map.Add('\uFB97', new char[] { 'g', 'u' });
            map.Add('\uFB98', new char[] { 'g', 'u' });
            map.Add('\uFB99', new char[] { 'g', 'u' });
            // This 'ng' run covers six keys, U+FB9A to U+FB9F, not four. The same value appears
            // again at U+FBD3 to U+FBD6.
            map.Add('\uFB9A', new char[] { 'n', 'g' });
            map.Add('\uFB9B', new char[] { 'n', 'g' });
            map.Add('\uFB9C', new char[] { 'n', 'g' });
            map.Add('\uFB9D', new char[] { 'n', 'g' });
            map.Add('\uFB9E', new char[] { 'n', 'g' });
            map.Add('\uFB9F', new char[] { 'n', 'g' });
            // Every letter in these arrays is a lowercase ASCII letter. No key added by this
            // method produces an uppercase char.
            map.Add('\uFBA0', new char[] { 'r', 'n' });
            map.Add('\uFBA1', new char[] { 'r', 'n' });
            map.Add('\uFBA2', new char[] { 'r', 'n' });
            map.Add('\uFBA3', new char[] { 'r', 'n' });
            // Only two keys give 'hy'. The 'h' run that follows is eight keys long, U+FBA6 to
            // U+FBAD, matching the length of the 'th' and 'tsh' runs above.
            map.Add('\uFBA4', new char[] { 'h', 'y' });
            map.Add('\uFBA5', new char[] { 'h', 'y' });
            map.Add('\uFBA6', new char[] { 'h' });
            map.Add('\uFBA7', new char[] { 'h' });
            map.Add('\uFBA8', new char[] { 'h' });
            map.Add('\uFBA9', new char[] { 'h' });
            map.Add('\uFBAA', new char[] { 'h' });
            map.Add('\uFBAB', new char[] { 'h' });
            map.Add('\uFBAC', new char[] { 'h' });
            map.Add('\uFBAD', new char[] { 'h' });
            // U+FBAE to U+FBB1 give 'y', the last letters before the fourteen empty entries. The
            // input U+FBB1, U+FBB2, U+FBAE becomes "yy" because the middle key contributes
            // nothing.
            map.Add('\uFBAE', new char[] { 'y' });
            map.Add('\uFBAF', new char[] { 'y' });
            map.Add('\uFBB0', new char[] { 'y' });
            map.Add('\uFBB1', new char[] { 'y' });
            // These fourteen code points map to empty arrays, so the character disappears rather
            // than becoming a space. Adjacent letters therefore join directly.
            map.Add('\uFBB2', new char[] { });
            map.Add('\uFBB3', new char[] { });
            map.Add('\uFBB4', new char[] { });
            map.Add('\uFBB5', new char[] { });
            map.Add('\uFBB6', new char[] { });
            map.Add('\uFBB7', new char[] { });
            map.Add('\uFBB8', new char[] { });
            map.Add('\uFBB9', new char[] { });
            map.Add('\uFBBA', new char[] { });
            map.Add('\uFBBB', new char[] { });
            map.Add('\uFBBC', new char[] { });
            map.Add('\uFBBD', new char[] { });
            map.Add('\uFBBE', new char[] { });
            // U+FBBF ends the empty run. An empty array is still a stored value, so ContainsKey
            // and TryGetValue succeed for these keys but fail for the unfilled span after U+FBC1.
            map.Add('\uFBBF', new char[] { });
            // Entries resume after the empty run and stop at U+FBC1. The next key added is U+FBD3,
            // so nothing in between is in the map.
            map.Add('\uFBC0', new char[] { 't' });
            // Both keys give 't'. No Add in this method uses U+FBC2 to U+FBD2, so entries for
            // those keys could be added without a duplicate-key exception.
            map.Add('\uFBC1', new char[] { 't' });
            // The block picks up again here after the gap that begins at U+FBC2.
            map.Add('\uFBD3', new char[] { 'n', 'g' });
            // This four-key 'ng' run repeats the value of U+FB9A to U+FB9F. In total, ten keys in
            // this method produce "ng".
            map.Add('\uFBD4', new char[] { 'n', 'g' });
            map.Add('\uFBD5', new char[] { 'n', 'g' });
            map.Add('\uFBD6', new char[] { 'n', 'g' });
            // Runs of two resume here: 'u', 'oe' and 'yu' each cover two keys. U+FBDD below stands
            // alone with 'u', the same value as this pair.
            map.Add('\uFBD7', new char[] { 'u' });
            map.Add('\uFBD8', new char[] { 'u' });
            map.Add('\uFBD9', new char[] { 'o', 'e' });
            map.Add('\uFBDA', new char[] { 'o', 'e' });
            map.Add('\uFBDB', new char[] { 'y', 'u' });
            map.Add('\uFBDC', new char[] { 'y', 'u' });
            map.Add('\uFBDD', new char[] { 'u' });
            map.Add('\uFBDE', new char[] { 'v' });
            map.Add('\uFBDF', new char[] { 'v' });
            // 'oe' and 'yu' repeat the values of U+FBD9 to U+FBDC. Each of these two strings
            // therefore comes from four different keys.
            map.Add('\uFBE0', new char[] { 'o', 'e' });
            map.Add('\uFBE1', new char[] { 'o', 'e' });
            map.Add('\uFBE2', new char[] { 'y', 'u' });
            map.Add('\uFBE3', new char[] { 'y', 'u' });
            // Four 'e' keys are followed by two 'a' keys. U+FBE8 and U+FBE9 give the same letter
            // as U+FB50 and U+FB51 at the start.
            map.Add('\uFBE4', new char[] { 'e' });
            map.Add('\uFBE5', new char[] { 'e' });
            map.Add('\uFBE6', new char[] { 'e' });
            map.Add('\uFBE7', new char[] { 'e' });
            map.Add('\uFBE8', new char[] { 'a' });
            map.Add('\uFBE9', new char[] { 'a' });
            map.Add('\uFBEA', new char[] { 'y', 'a' });
            map.Add('\uFBEB', new char[] { 'y', 'a' });
            // A single key yields three chars here. The input U+FBEC, U+FBED becomes "yaeyae", six
            // chars from two code units.
            map.Add('\uFBEC', new char[] { 'y', 'a', 'e' });
            map.Add('\uFBED', new char[] { 'y', 'a', 'e' });
            map.Add('\uFBEE', new char[] { 'y', 'w' });
            map.Add('\uFBEF', new char[] { 'y', 'w' });
            map.Add('\uFBF0', new char[] { 'y', 'u' });
            map.Add('\uFBF1', new char[] { 'y', 'u' });
            map.Add('\uFBF2', new char[] { 'y', 'o', 'e' });
            map.Add('\uFBF3', new char[] { 'y', 'o', 'e' });
            map.Add('\uFBF4', new char[] { 'y', 'u' });
            map.Add('\uFBF5', new char[] { 'y', 'u' });
            // Runs of three begin here. U+FBF6 to U+FBF8 give 'ye', and U+FBF9 to U+FBFB give
            // 'ya', which is also the value of U+FBEA and U+FBEB.
            map.Add('\uFBF6', new char[] { 'y', 'e' });
            map.Add('\uFBF7', new char[] { 'y', 'e' });
            map.Add('\uFBF8', new char[] { 'y', 'e' });
            map.Add('\uFBF9', new char[] { 'y', 'a' });
            map.Add('\uFBFA', new char[] { 'y', 'a' });
            map.Add('\uFBFB', new char[] { 'y', 'a' });
            // These four 'y' keys are the last below U+FC00. The next explicit key, U+FC00,
            // follows directly with nothing skipped.
            map.Add('\uFBFC', new char[] { 'y' });
            map.Add('\uFBFD', new char[] { 'y' });
            map.Add('\uFBFE', new char[] { 'y' });
            map.Add('\uFBFF', new char[] { 'y' });
            // From here on, a single code unit often stands for two or three letters, and the
            // value lists them in order. For example, U+FC05 yields "bj".
            map.Add('\uFC00', new char[] { 'j' });
            // U+FC00 to U+FC04 give one letter each. These letters reappear as second letters in
            // the two-letter values that follow.
            map.Add('\uFC01', new char[] { 'h' });
            map.Add('\uFC02', new char[] { 'm' });
            map.Add('\uFC03', new char[] { 'a' });
            map.Add('\uFC04', new char[] { 'y' });
            map.Add('\uFC05', new char[] { 'b', 'j' });
            map.Add('\uFC06', new char[] { 'b', 'h' });
            map.Add('\uFC07', new char[] { 'b', 'k' });
            map.Add('\uFC08', new char[] { 'b', 'm' });
            map.Add('\uFC09', new char[] { 'b', 'a' });
            map.Add('\uFC0A', new char[] { 'b', 'y' });
            // The 't' series repeats the pattern of the 'b' series above: the same second letters
            // j, h, k, m, a, y in the same order. U+FC0B gives "tj" where U+FC05 gives "bj".
            map.Add('\uFC0B', new char[] { 't', 'j' });
            map.Add('\uFC0C', new char[] { 't', 'h' });
            map.Add('\uFC0D', new char[] { 't', 'k' });
            map.Add('\uFC0E', new char[] { 't', 'm' });
            map.Add('\uFC0F', new char[] { 't', 'a' });
            map.Add('\uFC10', new char[] { 't', 'y' });
            // These values start with 'th', giving three chars each. The output is ambiguous:
            // U+FC11 alone gives "thj", and so does U+FC0C ("th") followed by U+FC00 ("j").
            map.Add('\uFC11', new char[] { 't', 'h', 'j' });
            map.Add('\uFC12', new char[] { 't', 'h', 'm' });
            map.Add('\uFC13', new char[] { 't', 'h', 'a' });
            map.Add('\uFC14', new char[] { 't', 'h', 'y' });
            map.Add('\uFC15', new char[] { 'j', 'h' });
            map.Add('\uFC16', new char[] { 'j', 'm' });
            map.Add('\uFC17', new char[] { 'h', 'j' });
            map.Add('\uFC18', new char[] { 'h', 'm' });
            map.Add('\uFC19', new char[] { 'k', 'j' });
            map.Add('\uFC1A', new char[] { 'k', 'h' });
            map.Add('\uFC1B', new char[] { 'k', 'm' });
            // The 's' series has j, h, k, m at U+FC1C to U+FC1F. U+FC20 and U+FC21 then repeat
            // "sh" and "sm", so each of those strings comes from two keys.
            map.Add('\uFC1C', new char[] { 's', 'j' });
            map.Add('\uFC1D', new char[] { 's', 'h' });
            map.Add('\uFC1E', new char[] { 's', 'k' });
            map.Add('\uFC1F', new char[] { 's', 'm' });
            map.Add('\uFC20', new char[] { 's', 'h' });
            map.Add('\uFC21', new char[] { 's', 'm' });
            map.Add('\uFC22', new char[] { 'd', 'j' });
            map.Add('\uFC23', new char[] { 'd', 'h' });
            map.Add('\uFC24', new char[] { 'd', 'k' });
            map.Add('\uFC25', new char[] { 'd', 'm' });
            // U+FC26 gives "th", the same as U+FC0C and the eight-key run at U+FB5E. The string
            // "th" is produced by many keys across the range.
            map.Add('\uFC26', new char[] { 't', 'h' });
            map.Add('\uFC27', new char[] { 't', 'm' });
            map.Add('\uFC28', new char[] { 'z', 'm' });
            // Single letters again, matching U+FC00 and U+FC02.
            map.Add('\uFC29', new char[] { 'j' });
            map.Add('\uFC2A', new char[] { 'm' });
            // These two values start with 'gh', giving three chars each.
            map.Add('\uFC2B', new char[] { 'g', 'h', 'j' });
            map.Add('\uFC2C', new char[] { 'g', 'h', 'm' });
            map.Add('\uFC2D', new char[] { 'f', 'j' });
            map.Add('\uFC2E', new char[] { 'f', 'h' });
            map.Add('\uFC2F', new char[] { 'f', 'k' });
            map.Add('\uFC30', new char[] { 'f', 'm' });
            map.Add('\uFC31', new char[] { 'f', 'a' });
            map.Add('\uFC32', new char[] { 'f', 'y' });
            map.Add('\uFC33', new char[] { 'q', 'h' });
            map.Add('\uFC34', new char[] { 'q', 'm' });
            map.Add('\uFC35', new char[] { 'q', 'a' });
            map.Add('\uFC36', new char[] { 'q', 'y' });
            // The 'k' series has eight keys and lists "ka" twice, at U+FC37 and U+FC3D. The text
            // "ka" here can come from either key.
            map.Add('\uFC37', new char[] { 'k', 'a' });
            map.Add('\uFC38', new char[] { 'k', 'j' });
            map.Add('\uFC39', new char[] { 'k', 'h' });
            map.Add('\uFC3A', new char[] { 'k', 'k' });
            map.Add('\uFC3B', new char[] { 'k', 'l' });
            map.Add('\uFC3C', new char[] { 'k', 'm' });
            map.Add('\uFC3D', new char[] { 'k', 'a' });
            map.Add('\uFC3E', new char[] { 'k', 'y' });
            // The 'l', 'm' and 'n' series each follow the j, h, k, m, a, y order of second letters
            // seen in the 'b' series.
            map.Add('\uFC3F', new char[] { 'l', 'j' });
            map.Add('\uFC40', new char[] { 'l', 'h' });
            map.Add('\uFC41', new char[] { 'l', 'k' });
            map.Add('\uFC42', new char[] { 'l', 'm' });
            map.Add('\uFC43', new char[] { 'l', 'a' });
            map.Add('\uFC44', new char[] { 'l', 'y' });
            map.Add('\uFC45', new char[] { 'm', 'j' });
            map.Add('\uFC46', new char[] { 'm', 'h' });
            map.Add('\uFC47', new char[] { 'm', 'k' });
            map.Add('\uFC48', new char[] { 'm', 'm' });
            map.Add('\uFC49', new char[] { 'm', 'a' });
            map.Add('\uFC4A', new char[] { 'm', 'y' });
            map.Add('\uFC4B', new char[] { 'n', 'j' });
            map.Add('\uFC4C', new char[] { 'n', 'h' });
            map.Add('\uFC4D', new char[] { 'n', 'k' });
            map.Add('\uFC4E', new char[] { 'n', 'm' });
            map.Add('\uFC4F', new char[] { 'n', 'a' });
            map.Add('\uFC50', new char[] { 'n', 'y' });
            // The 'h' series takes only j, m, a and y. It has no "hh" or "hk" value.
            map.Add('\uFC51', new char[] { 'h', 'j' });
            map.Add('\uFC52', new char[] { 'h', 'm' });
            map.Add('\uFC53', new char[] { 'h', 'a' });
            map.Add('\uFC54', new char[] { 'h', 'y' });
            // The 'y' series uses the full j, h, k, m, a, y set. U+FC5A gives "yy", a doubled
            // letter.
            map.Add('\uFC55', new char[] { 'y', 'j' });
            map.Add('\uFC56', new char[] { 'y', 'h' });
            map.Add('\uFC57', new char[] { 'y', 'k' });
            map.Add('\uFC58', new char[] { 'y', 'm' });
            map.Add('\uFC59', new char[] { 'y', 'a' });
            map.Add('\uFC5A', new char[] { 'y', 'y' });
            // Shorter values lead into the empty run: "tha", "ra", and then U+FC5D with only 'a'.
            map.Add('\uFC5B', new char[] { 't', 'h', 'a' });
            map.Add('\uFC5C', new char[] { 'r', 'a' });
            map.Add('\uFC5D', new char[] { 'a' });
            // Another run of empty values. Neighbouring letters are concatenated with nothing
            // between them.
            map.Add('\uFC5E', new char[] { });
            // Six keys, U+FC5E to U+FC63, are empty. For example, U+FC05, U+FC5E, U+FC09 gives
            // "bj", then nothing, then "ba", for "bjba".
            map.Add('\uFC5F', new char[] { });
            map.Add('\uFC60', new char[] { });
            map.Add('\uFC61', new char[] { });
            map.Add('\uFC62', new char[] { });
            map.Add('\uFC63', new char[] { });
            // A new set of second letters starts here: r, z, m, n, a, y. The 'y', 'b', 't' and 'n'
            // series in the next stretch all use it.
            map.Add('\uFC64', new char[] { 'y', 'r' });
            map.Add('\uFC65', new char[] { 'y', 'z' });
            map.Add('\uFC66', new char[] { 'y', 'm' });
            map.Add('\uFC67', new char[] { 'y', 'n' });
            map.Add('\uFC68', new char[] { 'y', 'a' });
            map.Add('\uFC69', new char[] { 'y', 'y' });
            map.Add('\uFC6A', new char[] { 'b', 'r' });
            map.Add('\uFC6B', new char[] { 'b', 'z' });
            map.Add('\uFC6C', new char[] { 'b', 'm' });
            map.Add('\uFC6D', new char[] { 'b', 'n' });
            map.Add('\uFC6E', new char[] { 'b', 'a' });
            map.Add('\uFC6F', new char[] { 'b', 'y' });
            // U+FC70 to U+FC75 and U+FC76 to U+FC7B hold the same six values in the same order.
            // Twelve keys give only six distinct strings.
            map.Add('\uFC70', new char[] { 't', 'r' });
            map.Add('\uFC71', new char[] { 't', 'z' });
            map.Add('\uFC72', new char[] { 't', 'm' });
            map.Add('\uFC73', new char[] { 't', 'n' });
            map.Add('\uFC74', new char[] { 't', 'a' });
            map.Add('\uFC75', new char[] { 't', 'y' });
            map.Add('\uFC76', new char[] { 't', 'r' });
            map.Add('\uFC77', new char[] { 't', 'z' });
            map.Add('\uFC78', new char[] { 't', 'm' });
            map.Add('\uFC79', new char[] { 't', 'n' });
            map.Add('\uFC7A', new char[] { 't', 'a' });
            map.Add('\uFC7B', new char[] { 't', 'y' });
            // 'f' and 'q' take only a and y here. The 'k' series below takes a, l, m, a, y, with
            // "ka" twice, like the earlier 'k' series.
            map.Add('\uFC7C', new char[] { 'f', 'a' });
            map.Add('\uFC7D', new char[] { 'f', 'y' });
            map.Add('\uFC7E', new char[] { 'q', 'a' });
            map.Add('\uFC7F', new char[] { 'q', 'y' });
            map.Add('\uFC80', new char[] { 'k', 'a' });
            map.Add('\uFC81', new char[] { 'k', 'l' });
            map.Add('\uFC82', new char[] { 'k', 'm' });
            map.Add('\uFC83', new char[] { 'k', 'a' });
            map.Add('\uFC84', new char[] { 'k', 'y' });
            map.Add('\uFC85', new char[] { 'l', 'm' });
            map.Add('\uFC86', new char[] { 'l', 'a' });
            map.Add('\uFC87', new char[] { 'l', 'y' });
            // 'm' has only "ma" and "mm" in this stretch, in the order a then m.
            map.Add('\uFC88', new char[] { 'm', 'a' });
            map.Add('\uFC89', new char[] { 'm', 'm' });
            // The 'n' series uses the full r, z, m, n, a, y set. U+FC8D gives "nn".
            map.Add('\uFC8A', new char[] { 'n', 'r' });
            map.Add('\uFC8B', new char[] { 'n', 'z' });
            map.Add('\uFC8C', new char[] { 'n', 'm' });
            map.Add('\uFC8D', new char[] { 'n', 'n' });
            map.Add('\uFC8E', new char[] { 'n', 'a' });
            map.Add('\uFC8F', new char[] { 'n', 'y' });
            // A lone 'a' sits between the 'n' and 'y' series, the same value as U+FC5D.
            map.Add('\uFC90', new char[] { 'a' });
            // U+FC91 to U+FC96 repeat the values of U+FC64 to U+FC69 key for key.
            map.Add('\uFC91', new char[] { 'y', 'r' });
            map.Add('\uFC92', new char[] { 'y', 'z' });
            map.Add('\uFC93', new char[] { 'y', 'm' });
            map.Add('\uFC94', new char[] { 'y', 'n' });
            map.Add('\uFC95', new char[] { 'y', 'a' });
            map.Add('\uFC96', new char[] { 'y', 'y' });
            // From U+FC97 the second letters switch back to j, h, k, m. U+FC9B repeats "yh" from
            // U+FC98.
            map.Add('\uFC97', new char[] { 'y', 'j' });
            map.Add('\uFC98', new char[] { 'y', 'h' });
            map.Add('\uFC99', new char[] { 'y', 'k' });
            map.Add('\uFC9A', new char[] { 'y', 'm' });
            map.Add('\uFC9B', new char[] { 'y', 'h' });
            // This 'b' series ends with a second "bh" at U+FCA0, the same value as U+FC9D.
            map.Add('\uFC9C', new char[] { 'b', 'j' });
            map.Add('\uFC9D', new char[] { 'b', 'h' });
            map.Add('\uFC9E', new char[] { 'b', 'k' });
            map.Add('\uFC9F', new char[] { 'b', 'm' });
            map.Add('\uFCA0', new char[] { 'b', 'h' });
            map.Add('\uFCA1', new char[] { 't', 'j' });
            map.Add('\uFCA2', new char[] { 't', 'h' });
            map.Add('\uFCA3', new char[] { 't', 'k' });
            map.Add('\uFCA4', new char[] { 't', 'm' });
            map.Add('\uFCA5', new char[] { 't', 'h' });
            // "thm" is a three-char value among two-char ones. It also appears at U+FC12, so both
            // keys give the same text.
            map.Add('\uFCA6', new char[] { 't', 'h', 'm' });
            map.Add('\uFCA7', new char[] { 'j', 'h' });
            map.Add('\uFCA8', new char[] { 'j', 'm' });
            map.Add('\uFCA9', new char[] { 'h', 'j' });
            map.Add('\uFCAA', new char[] { 'h', 'm' });
            // These two values start with 'kh', three chars each, like the 'gh' pair at U+FC2B.
            map.Add('\uFCAB', new char[] { 'k', 'h', 'j' });
            map.Add('\uFCAC', new char[] { 'k', 'h', 'm' });
            // The 's' series runs through j, h, k, m and then h, k, m again. "sh", "sk" and "sm"
            // each come from two keys in this run.
            map.Add('\uFCAD', new char[] { 's', 'j' });
            map.Add('\uFCAE', new char[] { 's', 'h' });
            map.Add('\uFCAF', new char[] { 's', 'k' });
            map.Add('\uFCB0', new char[] { 's', 'm' });
            map.Add('\uFCB1', new char[] { 's', 'h' });
            map.Add('\uFCB2', new char[] { 's', 'k' });
            map.Add('\uFCB3', new char[] { 's', 'm' });
            map.Add('\uFCB4', new char[] { 'd', 'j' });
            map.Add('\uFCB5', new char[] { 'd', 'h' });
            map.Add('\uFCB6', new char[] { 'd', 'k' });
            map.Add('\uFCB7', new char[] { 'd', 'm' });
            map.Add('\uFCB8', new char[] { 't', 'h' });
            map.Add('\uFCB9', new char[] { 'z', 'm' });
            // Four single-letter keys alternate 'j' and 'm'. U+FCBA and U+FCBC give the same
            // output, as do U+FCBB and U+FCBD.
            map.Add('\uFCBA', new char[] { 'j' });
            map.Add('\uFCBB', new char[] { 'm' });
            map.Add('\uFCBC', new char[] { 'j' });
            map.Add('\uFCBD', new char[] { 'm' });
            map.Add('\uFCBE', new char[] { 'f', 'j' });
            map.Add('\uFCBF', new char[] { 'f', 'h' });
            map.Add('\uFCC0', new char[] { 'f', 'k' });
            map.Add('\uFCC1', new char[] { 'f', 'm' });
            map.Add('\uFCC2', new char[] { 'q', 'h' });
            map.Add('\uFCC3', new char[] { 'q', 'm' });
            map.Add('\uFCC4', new char[] { 'k', 'j' });
            map.Add('\uFCC5', new char[] { 'k', 'h' });
            map.Add('\uFCC6', new char[] { 'k', 'k' });
            map.Add('\uFCC7', new char[] { 'k', 'l' });
            map.Add('\uFCC8', new char[] { 'k', 'm' });
            map.Add('\uFCC9', new char[] { 'l', 'j' });
            map.Add('\uFCCA', new char[] { 'l', 'h' });
            map.Add('\uFCCB', new char[] { 'l', 'k' });
            map.Add('\uFCCC', new char[] { 'l', 'm' });
            // U+FCCD repeats "lh" from U+FCCA. U+FCD6 below likewise repeats "nh" from U+FCD3.
            map.Add('\uFCCD', new char[] { 'l', 'h' });
            map.Add('\uFCCE', new char[] { 'm', 'j' });
            map.Add('\uFCCF', new char[] { 'm', 'h' });
            map.Add('\uFCD0', new char[] { 'm', 'k' });
            map.Add('\uFCD1', new char[] { 'm', 'm' });
            map.Add('\uFCD2', new char[] { 'n', 'j' });
            map.Add('\uFCD3', new char[] { 'n', 'h' });
            map.Add('\uFCD4', new char[] { 'n', 'k' });
            map.Add('\uFCD5', new char[] { 'n', 'm' });
            map.Add('\uFCD6', new char[] { 'n', 'h' });
            map.Add('\uFCD7', new char[] { 'h', 'j' });
            map.Add('\uFCD8', new char[] { 'h', 'm' });
            map.Add('\uFCD9', new char[] { 'h', 'a' });
            // After U+FCDC the 'y' series alternates h and m. Among seven keys, "yh" appears three
            // times and "ym" twice.
            map.Add('\uFCDA', new char[] { 'y', 'j' });
            map.Add('\uFCDB', new char[] { 'y', 'h' });
            map.Add('\uFCDC', new char[] { 'y', 'k' });
            map.Add('\uFCDD', new char[] { 'y', 'm' });
            map.Add('\uFCDE', new char[] { 'y', 'h' });
            map.Add('\uFCDF', new char[] { 'y', 'm' });
            map.Add('\uFCE0', new char[] { 'y', 'h' });
            // From here each first letter pairs with m and h. For 't' and 's', a three-char "thm"
            // or "shm" sits between the two.
            map.Add('\uFCE1', new char[] { 'b', 'm' });
            map.Add('\uFCE2', new char[] { 'b', 'h' });
            map.Add('\uFCE3', new char[] { 't', 'm' });
            map.Add('\uFCE4', new char[] { 't', 'h' });
            map.Add('\uFCE5', new char[] { 't', 'h', 'm' });
            map.Add('\uFCE6', new char[] { 't', 'h' });
            map.Add('\uFCE7', new char[] { 's', 'm' });
            map.Add('\uFCE8', new char[] { 's', 'h' });
            map.Add('\uFCE9', new char[] { 's', 'h', 'm' });
            map.Add('\uFCEA', new char[] { 's', 'h' });
            // U+FCEB to U+FCF1 give seven two-char values. U+FCF1 ("yh") is the last letter output
            // before the three empty keys.
            map.Add('\uFCEB', new char[] { 'k', 'l' });
            map.Add('\uFCEC', new char[] { 'k', 'm' });
            map.Add('\uFCED', new char[] { 'l', 'm' });
            map.Add('\uFCEE', new char[] { 'n', 'm' });
            map.Add('\uFCEF', new char[] { 'n', 'h' });
            map.Add('\uFCF0', new char[] { 'y', 'm' });
            map.Add('\uFCF1', new char[] { 'y', 'h' });
            // Three more code points map to nothing, between entries that do produce letters.
            map.Add('\uFCF2', new char[] { });
            // U+FCF3 and U+FCF4 complete the empty trio. An input made only of U+FCF2 to U+FCF4
            // converts to an empty string.
            map.Add('\uFCF3', new char[] { });
            map.Add('\uFCF4', new char[] { });
            // After "ta" and "ty", single 'a' and 'y' alternate over four keys, U+FCF7 to U+FCFA.
            map.Add('\uFCF5', new char[] { 't', 'a' });
            map.Add('\uFCF6', new char[] { 't', 'y' });
            map.Add('\uFCF7', new char[] { 'a' });
            map.Add('\uFCF8', new char[] { 'y' });
            map.Add('\uFCF9', new char[] { 'a' });
            map.Add('\uFCFA', new char[] { 'y' });
            // 's' alternates a and y twice. "sa" comes from U+FCFB and U+FCFD, and "sy" comes from
            // U+FCFC and U+FCFE.
            map.Add('\uFCFB', new char[] { 's', 'a' });
            map.Add('\uFCFC', new char[] { 's', 'y' });
            map.Add('\uFCFD', new char[] { 's', 'a' });
            map.Add('\uFCFE', new char[] { 's', 'y' });
            map.Add('\uFCFF', new char[] { 'h', 'a' });
            map.Add('\uFD00', new char[] { 'h', 'y' });
            map.Add('\uFD01', new char[] { 'j', 'a' });
            map.Add('\uFD02', new char[] { 'j', 'y' });
            map.Add('\uFD03', new char[] { 'k', 'a' });
            map.Add('\uFD04', new char[] { 'k', 'y' });
            map.Add('\uFD05', new char[] { 's', 'a' });
            map.Add('\uFD06', new char[] { 's', 'y' });
            map.Add('\uFD07', new char[] { 'd', 'a' });
            map.Add('\uFD08', new char[] { 'd', 'y' });
            // 'sh' followed by one letter gives three chars. U+FD0A yields "shh", with 'h' twice
            // in a row.
            map.Add('\uFD09', new char[] { 's', 'h', 'j' });
            map.Add('\uFD0A', new char[] { 's', 'h', 'h' });
            map.Add('\uFD0B', new char[] { 's', 'h', 'k' });
            map.Add('\uFD0C', new char[] { 's', 'h', 'm' });
            map.Add('\uFD0D', new char[] { 's', 'h', 'r' });
            map.Add('\uFD0E', new char[] { 's', 'r' });
            map.Add('\uFD0F', new char[] { 's', 'r' });
            map.Add('\uFD10', new char[] { 'd', 'r' });
            // The 28 keys from U+FD11 to U+FD2C repeat the values of U+FCF5 to U+FD10 key for key.
            // The one exception is noted at U+FD19.
            map.Add('\uFD11', new char[] { 't', 'a' });
            map.Add('\uFD12', new char[] { 't', 'y' });
            map.Add('\uFD13', new char[] { 'a' });
            map.Add('\uFD14', new char[] { 'y' });
            map.Add('\uFD15', new char[] { 'a' });
            map.Add('\uFD16', new char[] { 'y' });
            map.Add('\uFD17', new char[] { 's', 'a' });
            map.Add('\uFD18', new char[] { 's', 'y' });
            // Here the copy differs. U+FD19 and U+FD1A give "sha" and "shy", while the matching
            // keys U+FCFD and U+FCFE give "sa" and "sy".
            map.Add('\uFD19', new char[] { 's', 'h', 'a' });
            map.Add('\uFD1A', new char[] { 's', 'h', 'y' });
            map.Add('\uFD1B', new char[] { 'h', 'a' });
            map.Add('\uFD1C', new char[] { 'h', 'y' });
            map.Add('\uFD1D', new char[] { 'j', 'a' });
            map.Add('\uFD1E', new char[] { 'j', 'y' });
            map.Add('\uFD1F', new char[] { 'k', 'a' });
            map.Add('\uFD20', new char[] { 'k', 'y' });
            map.Add('\uFD21', new char[] { 's', 'a' });
            map.Add('\uFD22', new char[] { 's', 'y' });
            map.Add('\uFD23', new char[] { 'd', 'a' });
            map.Add('\uFD24', new char[] { 'd', 'y' });
            map.Add('\uFD25', new char[] { 's', 'h', 'j' });
            map.Add('\uFD26', new char[] { 's', 'h', 'h' });
            map.Add('\uFD27', new char[] { 's', 'h', 'k' });
            map.Add('\uFD28', new char[] { 's', 'h', 'm' });
            map.Add('\uFD29', new char[] { 's', 'h', 'r' });
            map.Add('\uFD2A', new char[] { 's', 'r' });
            map.Add('\uFD2B', new char[] { 's', 'r' });
            map.Add('\uFD2C', new char[] { 'd', 'r' });
            // After the copied block, U+FD2D to U+FD30 repeat "shj", "shh", "shk" and "shm" a
            // third time. U+FD31 and U+FD32 both give "sh".
            map.Add('\uFD2D', new char[] { 's', 'h', 'j' });
            map.Add('\uFD2E', new char[] { 's', 'h', 'h' });
            map.Add('\uFD2F', new char[] { 's', 'h', 'k' });
            map.Add('\uFD30', new char[] { 's', 'h', 'm' });
            map.Add('\uFD31', new char[] { 's', 'h' });
            map.Add('\uFD32', new char[] { 's', 'h' });
            // U+FD33 and U+FD3A both give "tm". U+FD3B gives "zm", the same as U+FC28 and U+FCB9.
            map.Add('\uFD33', new char[] { 't', 'm' });
            map.Add('\uFD34', new char[] { 's', 'j' });
            map.Add('\uFD35', new char[] { 's', 'h' });
            map.Add('\uFD36', new char[] { 's', 'k' });
            map.Add('\uFD37', new char[] { 's', 'h', 'j' });
            map.Add('\uFD38', new char[] { 's', 'h', 'h' });
            map.Add('\uFD39', new char[] { 's', 'h', 'k' });
            map.Add('\uFD3A', new char[] { 't', 'm' });
            map.Add('\uFD3B', new char[] { 'z', 'm' });
            // U+FD3C and U+FD3D both give 'a', the last letters before the two bracket entries.
            map.Add('\uFD3C', new char[] { 'a' });
            map.Add('\uFD3D', new char[] { 'a' });
            // These two entries map to ASCII parentheses rather than letters, so bracket
            // punctuation survives the conversion.
            map.Add('\uFD3E', new char[] { '(' });
            // U+FD3E gives '(' and U+FD3F gives ')'. Swapping these two values would reverse the
            // bracket direction in every converted text.
            map.Add('\uFD3F', new char[] { ')' });
            // Keys jump from U+FD3F to U+FD50. U+FD40 through U+FD4F are never added.
            map.Add('\uFD50', new char[] { 't', 'j', 'm' });
            // Three-letter values dominate from here. U+FD51 to U+FD53 all give "thm", so one
            // string stands for three consecutive keys.
            map.Add('\uFD51', new char[] { 't', 'h', 'm' });
            map.Add('\uFD52', new char[] { 't', 'h', 'm' });
            map.Add('\uFD53', new char[] { 't', 'h', 'm' });
            map.Add('\uFD54', new char[] { 't', 'k', 'm' });
            map.Add('\uFD55', new char[] { 't', 'm', 'j' });
            map.Add('\uFD56', new char[] { 't', 'm', 'h' });
            map.Add('\uFD57', new char[] { 't', 'm', 'k' });
            // Adjacent duplicate pairs are common in this stretch; for example, U+FD58 and U+FD59
            // both give "jmh".
            map.Add('\uFD58', new char[] { 'j', 'm', 'h' });
            map.Add('\uFD59', new char[] { 'j', 'm', 'h' });
            map.Add('\uFD5A', new char[] { 'h', 'm', 'y' });
            map.Add('\uFD5B', new char[] { 'h', 'm', 'a' });
            // 's' leads the values through U+FD69. "sm", "sh" and "shm" each occur on two
            // consecutive keys.
            map.Add('\uFD5C', new char[] { 's', 'h', 'j' });
            map.Add('\uFD5D', new char[] { 's', 'j', 'h' });
            map.Add('\uFD5E', new char[] { 's', 'j', 'a' });
            map.Add('\uFD5F', new char[] { 's', 'm', 'h' });
            map.Add('\uFD60', new char[] { 's', 'm', 'h' });
            map.Add('\uFD61', new char[] { 's', 'm', 'j' });
            map.Add('\uFD62', new char[] { 's', 'm' });
            map.Add('\uFD63', new char[] { 's', 'm' });
            map.Add('\uFD64', new char[] { 's', 'h' });
            map.Add('\uFD65', new char[] { 's', 'h' });
            map.Add('\uFD66', new char[] { 's', 'm' });
            map.Add('\uFD67', new char[] { 's', 'h', 'm' });
            map.Add('\uFD68', new char[] { 's', 'h', 'm' });
            map.Add('\uFD69', new char[] { 's', 'h' });
            // The longest letter-only values in the table are four chars, as here: one code unit
            // becomes "shmk".
            map.Add('\uFD6A', new char[] { 's', 'h', 'm', 'k' });
            // U+FD6B repeats the four-char value of U+FD6A. Two of these keys in sequence already
            // yield eight chars.
            map.Add('\uFD6B', new char[] { 's', 'h', 'm', 'k' });
            map.Add('\uFD6C', new char[] { 's', 'h', 'm' });
            map.Add('\uFD6D', new char[] { 's', 'h', 'm' });
            // U+FD6E gives "dha", and the next two keys both give "dkm".
            map.Add('\uFD6E', new char[] { 'd', 'h', 'a' });
            map.Add('\uFD6F', new char[] { 'd', 'k', 'm' });
            map.Add('\uFD70', new char[] { 'd', 'k', 'm' });
            map.Add('\uFD71', new char[] { 't', 'm', 'h' });
            map.Add('\uFD72', new char[] { 't', 'm', 'h' });
            map.Add('\uFD73', new char[] { 't', 'm' });
            map.Add('\uFD74', new char[] { 't', 'm', 'y' });
            map.Add('\uFD75', new char[] { 'j', 'm' });
            // 'm' and "ma" form a pattern that repeats: m, m, ma, then m, m, ma again over U+FD76
            // to U+FD7B.
            map.Add('\uFD76', new char[] { 'm' });
            map.Add('\uFD77', new char[] { 'm' });
            map.Add('\uFD78', new char[] { 'm', 'a' });
            map.Add('\uFD79', new char[] { 'm' });
            map.Add('\uFD7A', new char[] { 'm' });
            map.Add('\uFD7B', new char[] { 'm', 'a' });
            // "fkm" covers two keys, then 'q' gives "qmh" and "qm".
            map.Add('\uFD7C', new char[] { 'f', 'k', 'm' });
            map.Add('\uFD7D', new char[] { 'f', 'k', 'm' });
            map.Add('\uFD7E', new char[] { 'q', 'm', 'h' });
            map.Add('\uFD7F', new char[] { 'q', 'm' });
            // The 'l' series runs from U+FD80 to U+FD88. From U+FD83 on, each value appears on two
            // adjacent keys.
            map.Add('\uFD80', new char[] { 'l', 'h', 'm' });
            map.Add('\uFD81', new char[] { 'l', 'h', 'y' });
            map.Add('\uFD82', new char[] { 'l', 'h', 'a' });
            map.Add('\uFD83', new char[] { 'l', 'j' });
            map.Add('\uFD84', new char[] { 'l', 'j' });
            map.Add('\uFD85', new char[] { 'l', 'k', 'm' });
            map.Add('\uFD86', new char[] { 'l', 'k', 'm' });
            map.Add('\uFD87', new char[] { 'l', 'm', 'h' });
            map.Add('\uFD88', new char[] { 'l', 'm', 'h' });
            // The 'm' series stops at U+FD8F because the first loop below fills U+FD90 and U+FD91.
            map.Add('\uFD89', new char[] { 'm', 'h', 'j' });
            map.Add('\uFD8A', new char[] { 'm', 'h', 'm' });
            map.Add('\uFD8B', new char[] { 'm', 'h', 'y' });
            map.Add('\uFD8C', new char[] { 'm', 'j', 'h' });
            map.Add('\uFD8D', new char[] { 'm', 'j', 'm' });
            map.Add('\uFD8E', new char[] { 'm', 'k', 'j' });
            map.Add('\uFD8F', new char[] { 'm', 'k', 'm' });
            // The decimal bounds are 0xFD90 and 0xFD91, so this adds exactly those two keys,
            // between U+FD8F above and U+FD92 below. Changing a bound by one would collide with an
            // explicit Add and throw.
            for (int i = 64912; i <= 64913; i++)
            {
                // A space, not an empty array, so the surrounding text keeps a word gap.
                map.Add((char)i, new char[] { ' ' });
            }
            // Explicit keys resume directly after the loop's upper bound of U+FD91.
            map.Add('\uFD92', new char[] { 'm', 'j', 'k' });
            map.Add('\uFD93', new char[] { 'h', 'm', 'j' });
            map.Add('\uFD94', new char[] { 'h', 'm' });
            // The 'n' series repeats "njm" on two keys, U+FD97 and U+FD98.
            map.Add('\uFD95', new char[] { 'n', 'h', 'm' });
            map.Add('\uFD96', new char[] { 'n', 'h', 'a' });
            map.Add('\uFD97', new char[] { 'n', 'j', 'm' });
            map.Add('\uFD98', new char[] { 'n', 'j', 'm' });
            map.Add('\uFD99', new char[] { 'n', 'j', 'a' });
            map.Add('\uFD9A', new char[] { 'n', 'm', 'y' });
            map.Add('\uFD9B', new char[] { 'n', 'm', 'a' });
            map.Add('\uFD9C', new char[] { 'y', 'm' });
            map.Add('\uFD9D', new char[] { 'y', 'm' });
            // Values from U+FD9E onward follow no repeating series, so each key has to be checked
            // on its own. For example, U+FDB1 gives two chars, "my", between three-char
            // neighbours.
            map.Add('\uFD9E', new char[] { 'b', 'k', 'y' });
            map.Add('\uFD9F', new char[] { 't', 'j', 'y' });
            map.Add('\uFDA0', new char[] { 't', 'j', 'a' });
            map.Add('\uFDA1', new char[] { 't', 'k', 'y' });
            map.Add('\uFDA2', new char[] { 't', 'k', 'a' });
            map.Add('\uFDA3', new char[] { 't', 'm', 'y' });
            map.Add('\uFDA4', new char[] { 't', 'm', 'a' });
            map.Add('\uFDA5', new char[] { 'j', 'm', 'y' });
            map.Add('\uFDA6', new char[] { 'j', 'h', 'a' });
            map.Add('\uFDA7', new char[] { 'j', 'm', 'a' });
            map.Add('\uFDA8', new char[] { 's', 'k', 'a' });
            map.Add('\uFDA9', new char[] { 's', 'h', 'y' });
            map.Add('\uFDAA', new char[] { 's', 'h', 'y' });
            map.Add('\uFDAB', new char[] { 'd', 'h', 'y' });
            map.Add('\uFDAC', new char[] { 'l', 'j', 'y' });
            map.Add('\uFDAD', new char[] { 'l', 'm', 'y' });
            // "yhy", "yjy" and "ymy" all begin and end with 'y'.
            map.Add('\uFDAE', new char[] { 'y', 'h', 'y' });
            map.Add('\uFDAF', new char[] { 'y', 'j', 'y' });
            map.Add('\uFDB0', new char[] { 'y', 'm', 'y' });
            map.Add('\uFDB1', new char[] { 'm', 'y' });
            map.Add('\uFDB2', new char[] { 'q', 'm', 'y' });
            map.Add('\uFDB3', new char[] { 'n', 'h', 'y' });
            map.Add('\uFDB4', new char[] { 'q', 'm', 'h' });
            map.Add('\uFDB5', new char[] { 'l', 'h', 'm' });
            map.Add('\uFDB6', new char[] { 'm', 'y' });
            map.Add('\uFDB7', new char[] { 'q', 'm', 'y' });
            map.Add('\uFDB8', new char[] { 'n', 'j', 'h' });
            map.Add('\uFDB9', new char[] { 'm', 'k', 'y' });
            map.Add('\uFDBA', new char[] { 'l', 'j', 'm' });
            // U+FDBB and U+FDC3 both give "km". U+FDBA and U+FDBC both give "ljm".
            map.Add('\uFDBB', new char[] { 'k', 'm' });
            map.Add('\uFDBC', new char[] { 'l', 'j', 'm' });
            map.Add('\uFDBD', new char[] { 'n', 'j', 'h' });
            map.Add('\uFDBE', new char[] { 'j', 'h', 'y' });
            map.Add('\uFDBF', new char[] { 'h', 'j', 'y' });
            map.Add('\uFDC0', new char[] { 'm', 'j', 'y' });
            map.Add('\uFDC1', new char[] { 'f', 'm', 'y' });
            map.Add('\uFDC2', new char[] { 'b', 'h', 'y' });
            map.Add('\uFDC3', new char[] { 'k', 'm' });
            map.Add('\uFDC4', new char[] { 'j', 'm' });
            map.Add('\uFDC5', new char[] { 's', 'm' });
            map.Add('\uFDC6', new char[] { 's', 'k', 'y' });
            // U+FDC7 is the last explicit key before the second loop, which starts at U+FDC8.
            map.Add('\uFDC7', new char[] { 'n', 'j', 'y' });
            // 64968 to 64975 is 0xFDC8 to 0xFDCF, which is eight keys. They follow U+FDC7 and end
            // just before the explicit U+FDD0 entry. Extending the upper bound would make the
            // explicit Add below throw a duplicate-key exception.
            for (int i = 64968; i <= 64975; i++)
            {
                // Each of the eight keys U+FDC8 to U+FDCF becomes one space. For example, U+FDC7
                // then U+FDC8 gives "njy ", four chars from two code units.
                map.Add((char)i, new char[] { ' ' });
            }
            // U+FDD0 through U+FDEF, thirty-two code points, all map to nothing and are removed
            // from the output.
            map.Add('\uFDD0', new char[] { });
            // Like the other empty runs, these keys are present in the map. A lookup finds a
            // zero-length array, so a check for an absent key treats them as found.
            map.Add('\uFDD1', new char[] { });
            map.Add('\uFDD2', new char[] { });
            map.Add('\uFDD3', new char[] { });
            map.Add('\uFDD4', new char[] { });
            map.Add('\uFDD5', new char[] { });
            map.Add('\uFDD6', new char[] { });
            map.Add('\uFDD7', new char[] { });
            map.Add('\uFDD8', new char[] { });
            map.Add('\uFDD9', new char[] { });
            map.Add('\uFDDA', new char[] { });
            map.Add('\uFDDB', new char[] { });
            map.Add('\uFDDC', new char[] { });
            map.Add('\uFDDD', new char[] { });
            map.Add('\uFDDE', new char[] { });
            map.Add('\uFDDF', new char[] { });
            map.Add('\uFDE0', new char[] { });
            map.Add('\uFDE1', new char[] { });
            map.Add('\uFDE2', new char[] { });
            map.Add('\uFDE3', new char[] { });
            map.Add('\uFDE4', new char[] { });
            map.Add('\uFDE5', new char[] { });
            map.Add('\uFDE6', new char[] { });
            map.Add('\uFDE7', new char[] { });
            map.Add('\uFDE8', new char[] { });
            map.Add('\uFDE9', new char[] { });
            map.Add('\uFDEA', new char[] { });
            map.Add('\uFDEB', new char[] { });
            map.Add('\uFDEC', new char[] { });
            map.Add('\uFDED', new char[] { });
            map.Add('\uFDEE', new char[] { });
            map.Add('\uFDEF', new char[] { });
            // Each of these two entries yields a period and then a space, so a following word does
            // not run into the period.
            map.Add('\uFDF0', new char[] { '.', ' ' });
            // U+FDF1 gives the same two chars as U+FDF0.
            map.Add('\uFDF1', new char[] { '.', ' ' });
            // These multi-letter words are wrapped in spaces on both sides, so they stay separate
            // words when they sit between other letters. Output can grow by up to nine chars per
            // input code unit, as with U+FDF4 below. Callers that size buffers from input length
            // must allow for this.
            map.Add('\uFDF2', new char[] { ' ', 'a', 'l', 'l', 'a', 'h', ' ' });
            // This value is seven chars: a space, five letters and a space. U+FDF2 then U+FDF3
            // gives " allah  akbar ", with two spaces in the middle because each value brings its
            // own.
            map.Add('\uFDF3', new char[] { ' ', 'a', 'k', 'b', 'a', 'r', ' ' });
            // Nine chars, the most of any value here; U+FDF8 below is also nine.
            map.Add('\uFDF4', new char[] { ' ', 'm', 'o', 'h', 'a', 'm', 'e', 'd', ' ' });
            map.Add('\uFDF5', new char[] { ' ', 's', 'a', 'l', 'a', 'm', ' ' });
            map.Add('\uFDF6', new char[] { ' ', 'r', 'a', 's', 'o', 'u', 'l', ' ' });
            map.Add('\uFDF7', new char[] { ' ', 'a', 'l', 'a', 'y', 'h', 'e', ' ' });
            // Nine chars: a space, seven letters and a space.
            map.Add('\uFDF8', new char[] { ' ', 'w', 'a', 's', 'a', 'l', 'a', 'm', ' ' });
            // Seven chars, with a space at each end like the entries above.
            map.Add('\uFDF9', new char[] { ' ', 's', 'a', 'l', 'l', 'a', ' ' });
            // This value starts with a space but has none at the end, so the next character's
            // output attaches directly to the final letter.
            map.Add('\uFDFA', new char[] { ' ', 's', 'a', 'l', 'a', 'l', 'a', 'w' });
            // Empty value: this code point is dropped, not spaced.
            map.Add('\uFDFB', new char[] { });
            // Maps to the ASCII dollar sign, a symbol rather than a letter.
            map.Add('\uFDFC', new char[] { '$' });
            // U+FDFD is dropped like U+FDFB, so the '$' of U+FDFC sits between two empty entries.
            map.Add('\uFDFD', new char[] { });
            // 65022 and 65023 are 0xFDFE and 0xFDFF, the last two code units of this range. Both
            // become a space. This loop is the final step, so any new key above U+FDFD must either
            // not fall in this span or replace the loop.
            for (int i = 65022; i <= 65023; i++)
            {
                // The cast from int to char is exact because both bounds are below 65536. After
                // this last Add the method returns, having added U+FDFF as its final key.
                map.Add((char)i, new char[] { ' ' });
            }
        }
    }
}
