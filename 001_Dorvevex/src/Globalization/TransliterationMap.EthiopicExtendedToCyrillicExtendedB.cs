using System.Collections.Generic;

namespace Dorvevex.Globalization
{
    /// <summary>
    /// Static tables of per-character mappings. Each Get* method fills a caller-supplied
    /// Dictionary&lt;char, char[]&gt; with one block. Every method uses Dictionary.Add, which
    /// throws ArgumentException on a duplicate key. So two methods whose ranges overlap can never
    /// be loaded into the same dictionary. No two blocks shown here share a code point, so they can
    /// all feed one map.
    /// </summary>
    internal static partial class TransliterationMap
    {
        #region Ethiopic Extended map

        /// <summary>
        /// Map from alphanumeric sequences from the Ethiopic Extension code page to their alpha characters
        /// </summary>
        /// <param name="map">Dictionary to add map entries to</param>
        private static void GetEthiopicExtMap(Dictionary<char, char[]> map)
        {
            // Ethiopic Extended entries spell each syllable in lowercase Latin letters of varying
            // length. LOA becomes three chars here, and COA becomes the five chars "tshoa".
            // Callers must copy the whole array, not assume a fixed length.
            map.Add('ⶀ', new char[] { 'l', 'o', 'a' });        // U+2D80 ETHIOPIC SYLLABLE LOA
            map.Add('ⶁ', new char[] { 'm', 'o', 'a' });        // U+2D81 ETHIOPIC SYLLABLE MOA
            map.Add('ⶂ', new char[] { 'r', 'o', 'a' });        // U+2D82 ETHIOPIC SYLLABLE ROA
            map.Add('ⶃ', new char[] { 's', 'o', 'a' });        // U+2D83 ETHIOPIC SYLLABLE SOA
            map.Add('ⶄ', new char[] { 's', 'h', 'o', 'a' });        // U+2D84 ETHIOPIC SYLLABLE SHOA
            map.Add('ⶅ', new char[] { 'b', 'o', 'a' });        // U+2D85 ETHIOPIC SYLLABLE BOA
            map.Add('ⶆ', new char[] { 't', 'o', 'a' });        // U+2D86 ETHIOPIC SYLLABLE TOA
            // COA and the CC/CCH rows all begin with "tsh". After transliteration they cannot be
            // told apart from one another.
            map.Add('ⶇ', new char[] { 't', 's', 'h', 'o', 'a' });        // U+2D87 ETHIOPIC SYLLABLE COA
            map.Add('ⶈ', new char[] { 'n', 'o', 'a' });        // U+2D88 ETHIOPIC SYLLABLE NOA
            map.Add('ⶉ', new char[] { 'n', 'y', 'o', 'a' });        // U+2D89 ETHIOPIC SYLLABLE NYOA
            map.Add('ⶊ', new char[] { 'o', 'a' });        // U+2D8A ETHIOPIC SYLLABLE GLOTTAL OA
            map.Add('ⶋ', new char[] { 'z', 'o', 'a' });        // U+2D8B ETHIOPIC SYLLABLE ZOA
            map.Add('ⶌ', new char[] { 'd', 'o', 'a' });        // U+2D8C ETHIOPIC SYLLABLE DOA
            map.Add('ⶍ', new char[] { 'd', 'h', 'o', 'a' });        // U+2D8D ETHIOPIC SYLLABLE DDOA
            map.Add('ⶎ', new char[] { 'd', 'j', 'o', 'a' });        // U+2D8E ETHIOPIC SYLLABLE JOA
            map.Add('ⶏ', new char[] { 't', 'h', 'o', 'a' });        // U+2D8F ETHIOPIC SYLLABLE THOA
            // CHOA maps to "shoa", the same output as SHOA two entries above. Different source
            // characters may share a value; only keys must be unique.
            map.Add('ⶐ', new char[] { 's', 'h', 'o', 'a' });        // U+2D90 ETHIOPIC SYLLABLE CHOA
            map.Add('ⶑ', new char[] { 'p', 'h', 'o', 'a' });        // U+2D91 ETHIOPIC SYLLABLE PHOA
            map.Add('ⶒ', new char[] { 'p', 'o', 'a' });        // U+2D92 ETHIOPIC SYLLABLE POA
            // GGWEE and GGWE both map to "ghwe". The long and short vowel forms are folded
            // together here, as they are in the SS, CC, ZZ, QY, KY, XY and GY rows below.
            map.Add('ⶓ', new char[] { 'g', 'h', 'w', 'a' });        // U+2D93 ETHIOPIC SYLLABLE GGWA
            map.Add('ⶔ', new char[] { 'g', 'h', 'w', 'i' });        // U+2D94 ETHIOPIC SYLLABLE GGWI
            map.Add('ⶕ', new char[] { 'g', 'h', 'w', 'e' });        // U+2D95 ETHIOPIC SYLLABLE GGWEE
            map.Add('ⶖ', new char[] { 'g', 'h', 'w', 'e' });        // U+2D96 ETHIOPIC SYLLABLE GGWE
            // Gap code points get a single space so lookups in this block always hit. The loop
            // covers U+2D97 through U+2D9F inclusive, which is nine keys. Widening the bounds into
            // a character that is added separately would throw on the duplicate key.
            for (int i = 0x2D97; i <= 0x2D9F; ++i) map.Add((char)i, new char[] { ' ' }); // Unassigned
            // From here the block runs in rows of eight: seven syllables (a, u, i, aa, ee, e, o)
            // and then one unassigned slot mapped to a space. The pattern holds through U+2DDF.
            map.Add('ⶠ', new char[] { 's', 'a' });        // U+2DA0 ETHIOPIC SYLLABLE SSA
            map.Add('ⶡ', new char[] { 's', 'u' });        // U+2DA1 ETHIOPIC SYLLABLE SSU
            map.Add('ⶢ', new char[] { 's', 'i' });        // U+2DA2 ETHIOPIC SYLLABLE SSI
            // SSAA gives the same "sa" as SSA. The long vowel is not kept as a separate letter.
            map.Add('ⶣ', new char[] { 's', 'a' });        // U+2DA3 ETHIOPIC SYLLABLE SSAA
            map.Add('ⶤ', new char[] { 's', 'e' });        // U+2DA4 ETHIOPIC SYLLABLE SSEE
            map.Add('ⶥ', new char[] { 's', 'e' });        // U+2DA5 ETHIOPIC SYLLABLE SSE
            map.Add('ⶦ', new char[] { 's', 'o' });        // U+2DA6 ETHIOPIC SYLLABLE SSO
            // This is a single unassigned slot, so it is written out rather than looped. It still
            // maps to a space like the other gaps.
            map.Add('\u2DA7', new char[] { ' ' });        // Unassigned
            map.Add('ⶨ', new char[] { 't', 's', 'h', 'a' });        // U+2DA8 ETHIOPIC SYLLABLE CCA
            map.Add('ⶩ', new char[] { 't', 's', 'h', 'u' });        // U+2DA9 ETHIOPIC SYLLABLE CCU
            map.Add('ⶪ', new char[] { 't', 's', 'h', 'i' });        // U+2DAA ETHIOPIC SYLLABLE CCI
            map.Add('ⶫ', new char[] { 't', 's', 'h', 'a' });        // U+2DAB ETHIOPIC SYLLABLE CCAA
            map.Add('ⶬ', new char[] { 't', 's', 'h', 'e' });        // U+2DAC ETHIOPIC SYLLABLE CCEE
            map.Add('ⶭ', new char[] { 't', 's', 'h', 'e' });        // U+2DAD ETHIOPIC SYLLABLE CCE
            map.Add('ⶮ', new char[] { 't', 's', 'h', 'o' });        // U+2DAE ETHIOPIC SYLLABLE CCO
            map.Add('\u2DAF', new char[] { ' ' });        // Unassigned
            map.Add('ⶰ', new char[] { 'z', 'a' });        // U+2DB0 ETHIOPIC SYLLABLE ZZA
            map.Add('ⶱ', new char[] { 'z', 'u' });        // U+2DB1 ETHIOPIC SYLLABLE ZZU
            map.Add('ⶲ', new char[] { 'z', 'i' });        // U+2DB2 ETHIOPIC SYLLABLE ZZI
            map.Add('ⶳ', new char[] { 'z', 'a' });        // U+2DB3 ETHIOPIC SYLLABLE ZZAA
            map.Add('ⶴ', new char[] { 'z', 'e' });        // U+2DB4 ETHIOPIC SYLLABLE ZZEE
            map.Add('ⶵ', new char[] { 'z', 'e' });        // U+2DB5 ETHIOPIC SYLLABLE ZZE
            map.Add('ⶶ', new char[] { 'z', 'o' });        // U+2DB6 ETHIOPIC SYLLABLE ZZO
            map.Add('\u2DB7', new char[] { ' ' });        // Unassigned
            map.Add('ⶸ', new char[] { 't', 's', 'h', 'a' });        // U+2DB8 ETHIOPIC SYLLABLE CCHA
            map.Add('ⶹ', new char[] { 't', 's', 'h', 'u' });        // U+2DB9 ETHIOPIC SYLLABLE CCHU
            map.Add('ⶺ', new char[] { 't', 's', 'h', 'i' });        // U+2DBA ETHIOPIC SYLLABLE CCHI
            map.Add('ⶻ', new char[] { 't', 's', 'h', 'a' });        // U+2DBB ETHIOPIC SYLLABLE CCHAA
            map.Add('ⶼ', new char[] { 't', 's', 'h', 'e' });        // U+2DBC ETHIOPIC SYLLABLE CCHEE
            map.Add('ⶽ', new char[] { 't', 's', 'h', 'e' });        // U+2DBD ETHIOPIC SYLLABLE CCHE
            map.Add('ⶾ', new char[] { 't', 's', 'h', 'o' });        // U+2DBE ETHIOPIC SYLLABLE CCHO
            map.Add('\u2DBF', new char[] { ' ' });        // Unassigned
            map.Add('ⷀ', new char[] { 'q', 'y', 'a' });        // U+2DC0 ETHIOPIC SYLLABLE QYA
            map.Add('ⷁ', new char[] { 'q', 'y', 'u' });        // U+2DC1 ETHIOPIC SYLLABLE QYU
            map.Add('ⷂ', new char[] { 'q', 'y', 'i' });        // U+2DC2 ETHIOPIC SYLLABLE QYI
            map.Add('ⷃ', new char[] { 'q', 'y', 'a' });        // U+2DC3 ETHIOPIC SYLLABLE QYAA
            map.Add('ⷄ', new char[] { 'q', 'y', 'e' });        // U+2DC4 ETHIOPIC SYLLABLE QYEE
            map.Add('ⷅ', new char[] { 'q', 'y', 'e' });        // U+2DC5 ETHIOPIC SYLLABLE QYE
            map.Add('ⷆ', new char[] { 'q', 'y', 'o' });        // U+2DC6 ETHIOPIC SYLLABLE QYO
            map.Add('\u2DC7', new char[] { ' ' });        // Unassigned
            map.Add('ⷈ', new char[] { 'k', 'y', 'a' });        // U+2DC8 ETHIOPIC SYLLABLE KYA
            map.Add('ⷉ', new char[] { 'k', 'y', 'u' });        // U+2DC9 ETHIOPIC SYLLABLE KYU
            map.Add('ⷊ', new char[] { 'k', 'y', 'i' });        // U+2DCA ETHIOPIC SYLLABLE KYI
            map.Add('ⷋ', new char[] { 'k', 'y', 'a' });        // U+2DCB ETHIOPIC SYLLABLE KYAA
            map.Add('ⷌ', new char[] { 'k', 'y', 'e' });        // U+2DCC ETHIOPIC SYLLABLE KYEE
            map.Add('ⷍ', new char[] { 'k', 'y', 'e' });        // U+2DCD ETHIOPIC SYLLABLE KYE
            map.Add('ⷎ', new char[] { 'k', 'y', 'o' });        // U+2DCE ETHIOPIC SYLLABLE KYO
            map.Add('\u2DCF', new char[] { ' ' });        // Unassigned
            map.Add('ⷐ', new char[] { 'x', 'y', 'a' });        // U+2DD0 ETHIOPIC SYLLABLE XYA
            map.Add('ⷑ', new char[] { 'x', 'y', 'u' });        // U+2DD1 ETHIOPIC SYLLABLE XYU
            map.Add('ⷒ', new char[] { 'x', 'y', 'i' });        // U+2DD2 ETHIOPIC SYLLABLE XYI
            map.Add('ⷓ', new char[] { 'x', 'y', 'a' });        // U+2DD3 ETHIOPIC SYLLABLE XYAA
            map.Add('ⷔ', new char[] { 'x', 'y', 'e' });        // U+2DD4 ETHIOPIC SYLLABLE XYEE
            map.Add('ⷕ', new char[] { 'x', 'y', 'e' });        // U+2DD5 ETHIOPIC SYLLABLE XYE
            map.Add('ⷖ', new char[] { 'x', 'y', 'o' });        // U+2DD6 ETHIOPIC SYLLABLE XYO
            map.Add('\u2DD7', new char[] { ' ' });        // Unassigned
            map.Add('ⷘ', new char[] { 'g', 'y', 'a' });        // U+2DD8 ETHIOPIC SYLLABLE GYA
            map.Add('ⷙ', new char[] { 'g', 'y', 'u' });        // U+2DD9 ETHIOPIC SYLLABLE GYU
            map.Add('ⷚ', new char[] { 'g', 'y', 'i' });        // U+2DDA ETHIOPIC SYLLABLE GYI
            map.Add('ⷛ', new char[] { 'g', 'y', 'a' });        // U+2DDB ETHIOPIC SYLLABLE GYAA
            map.Add('ⷜ', new char[] { 'g', 'y', 'e' });        // U+2DDC ETHIOPIC SYLLABLE GYEE
            map.Add('ⷝ', new char[] { 'g', 'y', 'e' });        // U+2DDD ETHIOPIC SYLLABLE GYE
            map.Add('ⷞ', new char[] { 'g', 'y', 'o' });        // U+2DDE ETHIOPIC SYLLABLE GYO
            // U+2DDF is the last key this method adds. The Cyrillic Extension A method starts at
            // U+2DE0, so together the two methods cover a contiguous run without overlap.
            map.Add('\u2DDF', new char[] { ' ' });        // Unassigned
        }
        #endregion

        #region Cyrillic Extension A map
        /// <summary>
        /// Map from alphanumeric sequences from the Cyrillic Extension A code page to their alpha characters
        /// </summary>
        /// <param name="map">Dictionary to add map entries to</param>
        private static void GetCyrillicExtAMap(Dictionary<char, char[]> map)
        {
            // Cyrillic Extension A entries carry no code-point comments. Each key is a character
            // literal, and its value is one to five lowercase letters, e.g. the shch-like entry
            // below expands to "shtsh".
            map.Add('ⷠ', new char[] { 'b' });
            map.Add('ⷡ', new char[] { 'v' });
            map.Add('ⷢ', new char[] { 'g', 'h' });
            map.Add('ⷣ', new char[] { 'd' });
            map.Add('ⷤ', new char[] { 'j' });
            map.Add('ⷥ', new char[] { 'z' });
            map.Add('ⷦ', new char[] { 'k' });
            map.Add('ⷧ', new char[] { 'l' });
            map.Add('ⷨ', new char[] { 'm' });
            map.Add('ⷩ', new char[] { 'n' });
            map.Add('ⷪ', new char[] { 'o' });
            map.Add('ⷫ', new char[] { 'p' });
            map.Add('ⷬ', new char[] { 'r' });
            map.Add('ⷭ', new char[] { 's' });
            map.Add('ⷮ', new char[] { 't' });
            map.Add('ⷯ', new char[] { 'h' });
            map.Add('ⷰ', new char[] { 't', 's' });
            map.Add('ⷱ', new char[] { 't', 's', 'h' });
            map.Add('ⷲ', new char[] { 's', 'h' });
            // This is the longest value in the method, at five chars: 's','h','t','s','h'.
            map.Add('ⷳ', new char[] { 's', 'h', 't', 's', 'h' });
            map.Add('ⷴ', new char[] { 'f' });
            map.Add('ⷵ', new char[] { 's', 't' });
            map.Add('ⷶ', new char[] { 'a' });
            map.Add('ⷷ', new char[] { 'i' });
            // This value is an empty array, not a space. The character is dropped from the output,
            // while most other unmapped symbols in these tables become ' '. Code that consumes the
            // map must handle a zero-length result.
            map.Add('ⷸ', new char[] { });
            map.Add('ⷹ', new char[] { 'u' });
            map.Add('ⷺ', new char[] { 'y' });
            map.Add('ⷻ', new char[] { 'u' });
            // The last four keys all collapse to "a". The method ends at U+2DFF, and the
            // Supplemental Punctuation method starts at U+2E00.
            map.Add('ⷼ', new char[] { 'a' });
            map.Add('ⷽ', new char[] { 'a' });
            map.Add('ⷾ', new char[] { 'a' });
            map.Add('ⷿ', new char[] { 'a' });
        }
        #endregion

        #region Supplemental punctuation map

        /// <summary>
        /// Map from alphanumeric sequences from the Supplemental Punctuation block to their alpha characters
        /// </summary>
        /// <param name="map">Dictionary to add map entries to</param>
        private static void GetSupplementalPunctMap(Dictionary<char, char[]> map)
        {
            // Supplemental Punctuation maps every entry to a single space. Editorial and bracket
            // marks therefore act as word separators rather than vanishing, so the words on either
            // side do not run together.
            map.Add('⸀', new char[] { ' ' });        // U+2E00	⸀	RIGHT ANGLE SUBSTITUTION MARKER
            map.Add('⸁', new char[] { ' ' });        // U+2E01	⸁	RIGHT ANGLE DOTTED SUBSTITUTION MARKER
            map.Add('⸂', new char[] { ' ' });        // U+2E02	⸂	LEFT SUBSTITUTION BRACKET
            map.Add('⸃', new char[] { ' ' });        // U+2E03	⸃	RIGHT SUBSTITUTION BRACKET
            map.Add('⸄', new char[] { ' ' });        // U+2E04	⸄	LEFT DOTTED SUBSTITUTION BRACKET
            map.Add('⸅', new char[] { ' ' });        // U+2E05	⸅	RIGHT DOTTED SUBSTITUTION BRACKET
            map.Add('⸆', new char[] { ' ' });        // U+2E06	⸆	RAISED INTERPOLATION MARKER
            map.Add('⸇', new char[] { ' ' });        // U+2E07	⸇	RAISED DOTTED INTERPOLATION MARKER
            map.Add('⸈', new char[] { ' ' });        // U+2E08	⸈	DOTTED TRANSPOSITION MARKER
            map.Add('⸉', new char[] { ' ' });        // U+2E09	⸉	LEFT TRANSPOSITION BRACKET
            map.Add('⸊', new char[] { ' ' });        // U+2E0A	⸊	RIGHT TRANSPOSITION BRACKET
            map.Add('⸋', new char[] { ' ' });        // U+2E0B	⸋	RAISED SQUARE
            map.Add('⸌', new char[] { ' ' });        // U+2E0C	⸌	LEFT RAISED OMISSION BRACKET
            map.Add('⸍', new char[] { ' ' });        // U+2E0D	⸍	RIGHT RAISED OMISSION BRACKET
            map.Add('⸎', new char[] { ' ' });        // U+2E0E	⸎	EDITORIAL CORONIS
            map.Add('⸏', new char[] { ' ' });        // U+2E0F	⸏	PARAGRAPHOS
            map.Add('⸐', new char[] { ' ' });        // U+2E10	⸐	FORKED PARAGRAPHOS
            map.Add('⸑', new char[] { ' ' });        // U+2E11	⸑	REVERSED FORKED PARAGRAPHOS
            map.Add('⸒', new char[] { ' ' });        // U+2E12	⸒	HYPODIASTOLE
            map.Add('⸓', new char[] { ' ' });        // U+2E13	⸓	DOTTED OBELOS
            map.Add('⸔', new char[] { ' ' });        // U+2E14	⸔	DOWNWARDS ANCORA
            map.Add('⸕', new char[] { ' ' });        // U+2E15	⸕	UPWARDS ANCORA
            map.Add('⸖', new char[] { ' ' });        // U+2E16	⸖	DOTTED RIGHT-POINTING ANGLE
            map.Add('⸗', new char[] { ' ' });        // U+2E17	⸗	DOUBLE OBLIQUE HYPHEN
            map.Add('⸘', new char[] { ' ' });        // U+2E18	⸘	INVERTED INTERROBANG
            map.Add('⸙', new char[] { ' ' });        // U+2E19	⸙	PALM BRANCH
            map.Add('⸚', new char[] { ' ' });        // U+2E1A	⸚	HYPHEN WITH DIAERESIS
            map.Add('⸛', new char[] { ' ' });        // U+2E1B	⸛	TILDE WITH RING ABOVE
            map.Add('⸜', new char[] { ' ' });        // U+2E1C	⸜	LEFT LOW PARAPHRASE BRACKET
            map.Add('⸝', new char[] { ' ' });        // U+2E1D	⸝	RIGHT LOW PARAPHRASE BRACKET
            map.Add('⸞', new char[] { ' ' });        // U+2E1E	⸞	TILDE WITH DOT ABOVE
            map.Add('⸟', new char[] { ' ' });        // U+2E1F	⸟	TILDE WITH DOT BELOW
            map.Add('⸠', new char[] { ' ' });        // U+2E20	⸠	LEFT VERTICAL BAR WITH QUILL
            map.Add('⸡', new char[] { ' ' });        // U+2E21	⸡	RIGHT VERTICAL BAR WITH QUILL
            map.Add('⸢', new char[] { ' ' });        // U+2E22	⸢	TOP LEFT HALF BRACKET
            map.Add('⸣', new char[] { ' ' });        // U+2E23	⸣	TOP RIGHT HALF BRACKET
            map.Add('⸤', new char[] { ' ' });        // U+2E24	⸤	BOTTOM LEFT HALF BRACKET
            map.Add('⸥', new char[] { ' ' });        // U+2E25	⸥	BOTTOM RIGHT HALF BRACKET
            map.Add('⸦', new char[] { ' ' });        // U+2E26	⸦	LEFT SIDEWAYS U BRACKET
            map.Add('⸧', new char[] { ' ' });        // U+2E27	⸧	RIGHT SIDEWAYS U BRACKET
            map.Add('⸨', new char[] { ' ' });        // U+2E28	⸨	LEFT DOUBLE PARENTHESIS
            map.Add('⸩', new char[] { ' ' });        // U+2E29	⸩	RIGHT DOUBLE PARENTHESIS
            map.Add('⸪', new char[] { ' ' });        // U+2E2A	⸪	TWO DOTS OVER ONE DOT PUNCTUATION
            map.Add('⸫', new char[] { ' ' });        // U+2E2B	⸫	ONE DOT OVER TWO DOTS PUNCTUATION
            map.Add('⸬', new char[] { ' ' });        // U+2E2C	⸬	SQUARED FOUR DOT PUNCTUATION
            map.Add('⸭', new char[] { ' ' });        // U+2E2D	⸭	FIVE DOT MARK
            map.Add('⸮', new char[] { ' ' });        // U+2E2E	⸮	REVERSED QUESTION MARK
            // Unlike the other entries, this comment is tab-separated. The mapping follows the
            // same rule: one space.
            map.Add('ⸯ', new char[] { ' ' });		        //	U+2E2F	ⸯ	VERTICAL TILDE
            map.Add('⸰', new char[] { ' ' });        // U+2E30	⸰	RING POINT
            map.Add('⸱', new char[] { ' ' });        // U+2E31	⸱	WORD SEPARATOR MIDDLE DOT
            map.Add('⸲', new char[] { ' ' });        // U+2E32	⸲	TURNED COMMA
            map.Add('⸳', new char[] { ' ' });        // U+2E33	⸳	RAISED DOT
            map.Add('⸴', new char[] { ' ' });        // U+2E34	⸴	RAISED COMMA
            map.Add('⸵', new char[] { ' ' });        // U+2E35	⸵	TURNED SEMICOLON
            map.Add('⸶', new char[] { ' ' });        // U+2E36	⸶	DAGGER WITH LEFT GUARD
            map.Add('⸷', new char[] { ' ' });        // U+2E37	⸷	DAGGER WITH RIGHT GUARD
            map.Add('⸸', new char[] { ' ' });        // U+2E38	⸸	TURNED DAGGER
            map.Add('⸹', new char[] { ' ' });        // U+2E39	⸹	TOP HALF SECTION SIGN
            map.Add('⸺', new char[] { ' ' });        // U+2E3A	⸺	TWO-EM DASH
            map.Add('⸻', new char[] { ' ' });        // U+2E3B	⸻	THREE-EM DASH
            // Unassigned tail. This loop covers U+2E3C through U+2E7F inclusive, which is 68 keys.
            // U+2E3B, the last named entry above, must stay outside the loop, or Add would throw
            // on the duplicate key.
            for (int i = 0x2E3C; i <= 0x2E7F; ++i) map.Add((char)i, new char[] { ' ' }); // Unassigned
        }
        #endregion

        #region CJK punctuation map
        /// <summary>
        /// Map from alphanumeric sequences from the CJK punctuation block to their alpha characters
        /// </summary>
        /// <param name="map">Dictionary to add map entries to</param>
        private static void GetCjkPunctMap(Dictionary<char, char[]> map)
        {
            // For CJK punctuation, a mark with a plain ASCII counterpart maps to that char, and
            // everything else maps to a space. The ideographic space is written as an escape
            // because its literal form looks like ordinary whitespace.
            map.Add('\u3000', new char[] { ' ' });        // U+3000	　	IDEOGRAPHIC SPACE
            map.Add('、', new char[] { ',' });        // U+3001	、	IDEOGRAPHIC COMMA
            map.Add('。', new char[] { '.' });        // U+3002	。	IDEOGRAPHIC FULL STOP
            map.Add('〃', new char[] { '"' });        // U+3003	〃	DITTO MARK
            map.Add('〄', new char[] { ' ' });        // U+3004	〄	JAPANESE INDUSTRIAL STANDARD SYMBOL
            map.Add('々', new char[] { ' ' });        // U+3005	々	IDEOGRAPHIC ITERATION MARK
            map.Add('〆', new char[] { ' ' });        // U+3006	〆	IDEOGRAPHIC CLOSING MARK
            // The ideographic zero becomes the ASCII digit '0', so numbers written with it still
            // read as numbers after transliteration.
            map.Add('〇', new char[] { '0' });        // U+3007	〇	IDEOGRAPHIC NUMBER ZERO
            map.Add('〈', new char[] { '<' });        // U+3008	〈	LEFT ANGLE BRACKET
            map.Add('〉', new char[] { '>' });        // U+3009	〉	RIGHT ANGLE BRACKET
            // Double angle brackets become '"' rather than '<' or '>'. They are treated as
            // quotation marks, unlike the single angle brackets just above.
            map.Add('《', new char[] { '"' });        // U+300A	《	LEFT DOUBLE ANGLE BRACKET
            map.Add('》', new char[] { '"' });        // U+300B	》	RIGHT DOUBLE ANGLE BRACKET
            // The loop covers U+300C through U+301C inclusive, which is 17 keys, all mapped to a
            // space. The quote marks at U+301D to U+301F are added one by one after it, so the
            // loop's upper bound must stop at 0x301C.
            for (int i = 0x300C; i <= 0x301C; ++i) map.Add((char)i, new char[] { ' ' });  // Enclosing brackets and wave dash
            map.Add('〝', new char[] { '"' });        // U+301D	〝	REVERSED DOUBLE PRIME QUOTATION MARK
            map.Add('〞', new char[] { '"' });        // U+301E	〞	DOUBLE PRIME QUOTATION MARK
            map.Add('〟', new char[] { '"' });        // U+301F	〟	LOW DOUBLE PRIME QUOTATION MARK
            map.Add('〠', new char[] { ' ' });        // U+3020	〠	POSTAL MARK FACE
            map.Add('〡', new char[] { '1' });        // U+3021	〡	HANGZHOU NUMERAL ONE
            map.Add('〢', new char[] { '2' });        // U+3022	〢	HANGZHOU NUMERAL TWO
            map.Add('〣', new char[] { '3' });        // U+3023	〣	HANGZHOU NUMERAL THREE
            map.Add('〤', new char[] { '4' });        // U+3024	〤	HANGZHOU NUMERAL FOUR
            map.Add('〥', new char[] { '5' });        // U+3025	〥	HANGZHOU NUMERAL FIVE
            map.Add('〦', new char[] { '6' });        // U+3026	〦	HANGZHOU NUMERAL SIX
            map.Add('〧', new char[] { '7' });        // U+3027	〧	HANGZHOU NUMERAL SEVEN
            map.Add('〨', new char[] { '8' });        // U+3028	〨	HANGZHOU NUMERAL EIGHT
            map.Add('〩', new char[] { '9' });        // U+3029	〩	HANGZHOU NUMERAL NINE
            // Tone marks U+302A to U+302D become spaces. The next loop starts at 0x302E, so the
            // two ranges meet without overlapping.
            for (int i = 0x302A; i <= 0x302D; ++i) map.Add((char)i, new char[] { ' ' }); // Tone marks
            for (int i = 0x302E; i <= 0x3037; ++i) map.Add((char)i, new char[] { ' ' }); // Hangul tone marks, wavy dash, repeat and misc marks
            // The Hangzhou numerals for ten, twenty and thirty map to a single digit: "1", "2",
            // "3". The value of ten times the digit is not kept; 〸 yields "1", not "10".
            map.Add('〸', new char[] { '1' });        // U+3038	〸	HANGZHOU NUMERAL TEN
            map.Add('〹', new char[] { '2' });        // U+3039	〹	HANGZHOU NUMERAL TWENTY
            map.Add('〺', new char[] { '3' });        // U+303A	〺	HANGZHOU NUMERAL THIRTY
            // This closes the block at U+303F. U+3040 is not added, so a lookup for it misses.
            for (int i = 0x303B; i <= 0x303F; ++i) map.Add((char)i, new char[] { ' ' }); // Misc and ideographic half space
        }
        #endregion

        #region Hiragana and Hiragana exts maps

        /// <summary>
        /// Map from Hiragana characters to their alpha and transliterated characters
        /// </summary>
        /// <param name="map">Dictionary to add map entries to</param>
        private static void GetHiragana(Dictionary<char, char[]> map)
        {
            // Hiragana
            map.Add('ぁ', new char[] { 'a' });        // U+3041	ぁ	HIRAGANA LETTER SMALL A
            // Small and full-size kana share one output, e.g. ぁ and あ both give "a". The size
            // distinction is not kept.
            map.Add('あ', new char[] { 'a' });        // U+3042	あ	HIRAGANA LETTER A
            map.Add('ぃ', new char[] { 'i' });        // U+3043	ぃ	HIRAGANA LETTER SMALL I
            map.Add('い', new char[] { 'i' });        // U+3044	い	HIRAGANA LETTER I
            map.Add('ぅ', new char[] { 'u' });        // U+3045	ぅ	HIRAGANA LETTER SMALL U
            map.Add('う', new char[] { 'u' });        // U+3046	う	HIRAGANA LETTER U
            map.Add('ぇ', new char[] { 'e' });        // U+3047	ぇ	HIRAGANA LETTER SMALL E
            map.Add('え', new char[] { 'e' });        // U+3048	え	HIRAGANA LETTER E
            map.Add('ぉ', new char[] { 'o' });        // U+3049	ぉ	HIRAGANA LETTER SMALL O
            map.Add('お', new char[] { 'o' });        // U+304A	お	HIRAGANA LETTER O
            map.Add('か', new char[] { 'k', 'a' });        // U+304B	か	HIRAGANA LETTER KA
            map.Add('が', new char[] { 'g', 'a' });        // U+304C	が	HIRAGANA LETTER GA
            map.Add('き', new char[] { 'k', 'i' });        // U+304D	き	HIRAGANA LETTER KI
            map.Add('ぎ', new char[] { 'g', 'i' });        // U+304E	ぎ	HIRAGANA LETTER GI
            map.Add('く', new char[] { 'k', 'u' });        // U+304F	く	HIRAGANA LETTER KU
            map.Add('ぐ', new char[] { 'g', 'u' });        // U+3050	ぐ	HIRAGANA LETTER GU
            map.Add('け', new char[] { 'k', 'e' });        // U+3051	け	HIRAGANA LETTER KE
            map.Add('げ', new char[] { 'g', 'e' });        // U+3052	げ	HIRAGANA LETTER GE
            map.Add('こ', new char[] { 'k', 'o' });        // U+3053	こ	HIRAGANA LETTER KO
            map.Add('ご', new char[] { 'g', 'o' });        // U+3054	ご	HIRAGANA LETTER GO
            map.Add('さ', new char[] { 's', 'a' });        // U+3055	さ	HIRAGANA LETTER SA
            map.Add('ざ', new char[] { 'z', 'a' });        // U+3056	ざ	HIRAGANA LETTER ZA
            // し gives "shi" and ち gives "chi", while the rest of this method uses the plain s/t/h
            // rows. Katakana シ and チ below give "si" and "ti", so the same syllable in the two
            // scripts does not always transliterate alike.
            map.Add('し', new char[] { 's', 'h', 'i' });        // U+3057	し	HIRAGANA LETTER SI
            // Hiragana じ gives "zi", but Katakana ジ gives "ji". Text that mixes the two scripts
            // will not match on this syllable.
            map.Add('じ', new char[] { 'z', 'i' });        // U+3058	じ	HIRAGANA LETTER ZI
            map.Add('す', new char[] { 's', 'u' });        // U+3059	す	HIRAGANA LETTER SU
            map.Add('ず', new char[] { 'z', 'u' });        // U+305A	ず	HIRAGANA LETTER ZU
            map.Add('せ', new char[] { 's', 'e' });        // U+305B	せ	HIRAGANA LETTER SE
            map.Add('ぜ', new char[] { 'z', 'e' });        // U+305C	ぜ	HIRAGANA LETTER ZE
            map.Add('そ', new char[] { 's', 'o' });        // U+305D	そ	HIRAGANA LETTER SO
            map.Add('ぞ', new char[] { 'z', 'o' });        // U+305E	ぞ	HIRAGANA LETTER ZO
            map.Add('た', new char[] { 't', 'a' });        // U+305F	た	HIRAGANA LETTER TA
            map.Add('だ', new char[] { 'd', 'a' });        // U+3060	だ	HIRAGANA LETTER DA
            map.Add('ち', new char[] { 'c', 'h', 'i' });        // U+3061	ち	HIRAGANA LETTER TI
            map.Add('ぢ', new char[] { 'd', 'i' });        // U+3062	ぢ	HIRAGANA LETTER DI
            // Small っ spells out "tsu" in full, the same as つ. It does not double the following
            // consonant, so "きって" becomes "kitsute".
            map.Add('っ', new char[] { 't', 's', 'u' });        // U+3063	っ	HIRAGANA LETTER SMALL TU
            map.Add('つ', new char[] { 't', 's', 'u' });        // U+3064	つ	HIRAGANA LETTER TU
            // づ gives "zu", the same output as ず above. The two source characters cannot be told
            // apart afterwards.
            map.Add('づ', new char[] { 'z', 'u' });        // U+3065	づ	HIRAGANA LETTER DU
            map.Add('て', new char[] { 't', 'e' });        // U+3066	て	HIRAGANA LETTER TE
            map.Add('で', new char[] { 'd', 'e' });        // U+3067	で	HIRAGANA LETTER DE
            map.Add('と', new char[] { 't', 'o' });        // U+3068	と	HIRAGANA LETTER TO
            map.Add('ど', new char[] { 'd', 'o' });        // U+3069	ど	HIRAGANA LETTER DO
            map.Add('な', new char[] { 'n', 'a' });        // U+306A	な	HIRAGANA LETTER NA
            map.Add('に', new char[] { 'n', 'i' });        // U+306B	に	HIRAGANA LETTER NI
            map.Add('ぬ', new char[] { 'n', 'u' });        // U+306C	ぬ	HIRAGANA LETTER NU
            map.Add('ね', new char[] { 'n', 'e' });        // U+306D	ね	HIRAGANA LETTER NE
            map.Add('の', new char[] { 'n', 'o' });        // U+306E	の	HIRAGANA LETTER NO
            map.Add('は', new char[] { 'h', 'a' });        // U+306F	は	HIRAGANA LETTER HA
            map.Add('ば', new char[] { 'b', 'a' });        // U+3070	ば	HIRAGANA LETTER BA
            map.Add('ぱ', new char[] { 'p', 'a' });        // U+3071	ぱ	HIRAGANA LETTER PA
            map.Add('ひ', new char[] { 'h', 'i' });        // U+3072	ひ	HIRAGANA LETTER HI
            map.Add('び', new char[] { 'b', 'i' });        // U+3073	び	HIRAGANA LETTER BI
            map.Add('ぴ', new char[] { 'p', 'i' });        // U+3074	ぴ	HIRAGANA LETTER PI
            // ふ gives "hu", while Katakana フ below gives "fu". Do not align one with the other
            // without checking callers that compare mixed-script text.
            map.Add('ふ', new char[] { 'h', 'u' });        // U+3075	ふ	HIRAGANA LETTER HU
            map.Add('ぶ', new char[] { 'b', 'u' });        // U+3076	ぶ	HIRAGANA LETTER BU
            map.Add('ぷ', new char[] { 'p', 'u' });        // U+3077	ぷ	HIRAGANA LETTER PU
            map.Add('へ', new char[] { 'h', 'e' });        // U+3078	へ	HIRAGANA LETTER HE
            map.Add('べ', new char[] { 'b', 'e' });        // U+3079	べ	HIRAGANA LETTER BE
            map.Add('ぺ', new char[] { 'p', 'e' });        // U+307A	ぺ	HIRAGANA LETTER PE
            map.Add('ほ', new char[] { 'h', 'o' });        // U+307B	ほ	HIRAGANA LETTER HO
            map.Add('ぼ', new char[] { 'b', 'o' });        // U+307C	ぼ	HIRAGANA LETTER BO
            map.Add('ぽ', new char[] { 'p', 'o' });        // U+307D	ぽ	HIRAGANA LETTER PO
            map.Add('ま', new char[] { 'm', 'a' });        // U+307E	ま	HIRAGANA LETTER MA
            map.Add('み', new char[] { 'm', 'i' });        // U+307F	み	HIRAGANA LETTER MI
            map.Add('む', new char[] { 'm', 'u' });        // U+3080	む	HIRAGANA LETTER MU
            map.Add('め', new char[] { 'm', 'e' });        // U+3081	め	HIRAGANA LETTER ME
            map.Add('も', new char[] { 'm', 'o' });        // U+3082	も	HIRAGANA LETTER MO
            map.Add('ゃ', new char[] { 'y', 'a' });        // U+3083	ゃ	HIRAGANA LETTER SMALL YA
            map.Add('や', new char[] { 'y', 'a' });        // U+3084	や	HIRAGANA LETTER YA
            map.Add('ゅ', new char[] { 'y', 'u' });        // U+3085	ゅ	HIRAGANA LETTER SMALL YU
            map.Add('ゆ', new char[] { 'y', 'u' });        // U+3086	ゆ	HIRAGANA LETTER YU
            map.Add('ょ', new char[] { 'y', 'o' });        // U+3087	ょ	HIRAGANA LETTER SMALL YO
            map.Add('よ', new char[] { 'y', 'o' });        // U+3088	よ	HIRAGANA LETTER YO
            map.Add('ら', new char[] { 'r', 'a' });        // U+3089	ら	HIRAGANA LETTER RA
            map.Add('り', new char[] { 'r', 'i' });        // U+308A	り	HIRAGANA LETTER RI
            map.Add('る', new char[] { 'r', 'u' });        // U+308B	る	HIRAGANA LETTER RU
            map.Add('れ', new char[] { 'r', 'e' });        // U+308C	れ	HIRAGANA LETTER RE
            map.Add('ろ', new char[] { 'r', 'o' });        // U+308D	ろ	HIRAGANA LETTER RO
            map.Add('ゎ', new char[] { 'w', 'a' });        // U+308E	ゎ	HIRAGANA LETTER SMALL WA
            map.Add('わ', new char[] { 'w', 'a' });        // U+308F	わ	HIRAGANA LETTER WA
            map.Add('ゐ', new char[] { 'w', 'i' });        // U+3090	ゐ	HIRAGANA LETTER WI
            map.Add('ゑ', new char[] { 'w', 'e' });        // U+3091	ゑ	HIRAGANA LETTER WE
            map.Add('を', new char[] { 'w', 'o' });        // U+3092	を	HIRAGANA LETTER WO
            // ん is the only single-letter consonant entry in this method.
            map.Add('ん', new char[] { 'n' });        // U+3093	ん	HIRAGANA LETTER N
            map.Add('ゔ', new char[] { 'v', 'u' });        // U+3094	ゔ	HIRAGANA LETTER VU
            map.Add('ゕ', new char[] { 'k', 'a' });        // U+3095	ゕ	HIRAGANA LETTER SMALL KA
            // The method stops at U+3096. The voicing marks and iteration marks at U+3099 to
            // U+309F are not added here.
            map.Add('ゖ', new char[] { 'k', 'e' });        // U+3096	ゖ	HIRAGANA LETTER SMALL KE
        }
        #endregion

        #region Katakana and Katakana ext maps

        /// <summary>
        /// Map from Katakana characters to their alpha and transliterated characters
        /// </summary>
        /// <param name="map">Dictionary to add map entries to</param>
        private static void GetKatakana(Dictionary<char, char[]> map)
        {
            // Katakana
            map.Add('ァ', new char[] { 'a' });        // U+30A1	ァ	KATAKANA LETTER SMALL A
            // The Katakana table mirrors Hiragana at an offset of 0x60, e.g. ア U+30A2 against あ
            // U+3042. Several rows differ in spelling, though: シ "si", ジ "ji", チ "ti", フ "fu".
            map.Add('ア', new char[] { 'a' });        // U+30A2	ア	KATAKANA LETTER A
            map.Add('ィ', new char[] { 'i' });        // U+30A3	ィ	KATAKANA LETTER SMALL I
            map.Add('イ', new char[] { 'i' });        // U+30A4	イ	KATAKANA LETTER I
            map.Add('ゥ', new char[] { 'u' });        // U+30A5	ゥ	KATAKANA LETTER SMALL U
            map.Add('ウ', new char[] { 'u' });        // U+30A6	ウ	KATAKANA LETTER U
            map.Add('ェ', new char[] { 'e' });        // U+30A7	ェ	KATAKANA LETTER SMALL E
            map.Add('エ', new char[] { 'e' });        // U+30A8	エ	KATAKANA LETTER E
            map.Add('ォ', new char[] { 'o' });        // U+30A9	ォ	KATAKANA LETTER SMALL O
            map.Add('オ', new char[] { 'o' });        // U+30AA	オ	KATAKANA LETTER O
            map.Add('カ', new char[] { 'k', 'a' });        // U+30AB	カ	KATAKANA LETTER KA
            map.Add('ガ', new char[] { 'g', 'a' });        // U+30AC	ガ	KATAKANA LETTER GA
            map.Add('キ', new char[] { 'k', 'i' });        // U+30AD	キ	KATAKANA LETTER KI
            map.Add('ギ', new char[] { 'g', 'i' });        // U+30AE	ギ	KATAKANA LETTER GI
            map.Add('ク', new char[] { 'k', 'u' });        // U+30AF	ク	KATAKANA LETTER KU
            map.Add('グ', new char[] { 'g', 'u' });        // U+30B0	グ	KATAKANA LETTER GU
            map.Add('ケ', new char[] { 'k', 'e' });        // U+30B1	ケ	KATAKANA LETTER KE
            map.Add('ゲ', new char[] { 'g', 'e' });        // U+30B2	ゲ	KATAKANA LETTER GE
            map.Add('コ', new char[] { 'k', 'o' });        // U+30B3	コ	KATAKANA LETTER KO
            map.Add('ゴ', new char[] { 'g', 'o' });        // U+30B4	ゴ	KATAKANA LETTER GO
            map.Add('サ', new char[] { 's', 'a' });        // U+30B5	サ	KATAKANA LETTER SA
            map.Add('ザ', new char[] { 'z', 'a' });        // U+30B6	ザ	KATAKANA LETTER ZA
            map.Add('シ', new char[] { 's', 'i' });        // U+30B7	シ	KATAKANA LETTER SI
            map.Add('ジ', new char[] { 'j', 'i' });        // U+30B8	ジ	KATAKANA LETTER ZI
            map.Add('ス', new char[] { 's', 'u' });        // U+30B9	ス	KATAKANA LETTER SU
            map.Add('ズ', new char[] { 'z', 'u' });        // U+30BA	ズ	KATAKANA LETTER ZU
            map.Add('セ', new char[] { 's', 'e' });        // U+30BB	セ	KATAKANA LETTER SE
            map.Add('ゼ', new char[] { 'z', 'e' });        // U+30BC	ゼ	KATAKANA LETTER ZE
            map.Add('ソ', new char[] { 's', 'o' });        // U+30BD	ソ	KATAKANA LETTER SO
            map.Add('ゾ', new char[] { 'z', 'o' });        // U+30BE	ゾ	KATAKANA LETTER ZO
            map.Add('タ', new char[] { 't', 'a' });        // U+30BF	タ	KATAKANA LETTER TA
            map.Add('ダ', new char[] { 'd', 'a' });        // U+30C0	ダ	KATAKANA LETTER DA
            map.Add('チ', new char[] { 't', 'i' });        // U+30C1	チ	KATAKANA LETTER TI
            map.Add('ヂ', new char[] { 'd', 'i' });        // U+30C2	ヂ	KATAKANA LETTER DI
            // As with the hiragana small tsu, ッ expands to "tsu" and does not double the next
            // consonant.
            map.Add('ッ', new char[] { 't', 's', 'u' });        // U+30C3	ッ	KATAKANA LETTER SMALL TU
            map.Add('ツ', new char[] { 't', 's', 'u' });        // U+30C4	ツ	KATAKANA LETTER TU
            map.Add('ヅ', new char[] { 'z', 'u' });        // U+30C5	ヅ	KATAKANA LETTER DU
            map.Add('テ', new char[] { 't', 'e' });        // U+30C6	テ	KATAKANA LETTER TE
            map.Add('デ', new char[] { 'd', 'e' });        // U+30C7	デ	KATAKANA LETTER DE
            map.Add('ト', new char[] { 't', 'o' });        // U+30C8	ト	KATAKANA LETTER TO
            map.Add('ド', new char[] { 'd', 'o' });        // U+30C9	ド	KATAKANA LETTER DO
            map.Add('ナ', new char[] { 'n', 'a' });        // U+30CA	ナ	KATAKANA LETTER NA
            map.Add('ニ', new char[] { 'n', 'i' });        // U+30CB	ニ	KATAKANA LETTER NI
            map.Add('ヌ', new char[] { 'n', 'u' });        // U+30CC	ヌ	KATAKANA LETTER NU
            map.Add('ネ', new char[] { 'n', 'e' });        // U+30CD	ネ	KATAKANA LETTER NE
            map.Add('ノ', new char[] { 'n', 'o' });        // U+30CE	ノ	KATAKANA LETTER NO
            map.Add('ハ', new char[] { 'h', 'a' });        // U+30CF	ハ	KATAKANA LETTER HA
            map.Add('バ', new char[] { 'b', 'a' });        // U+30D0	バ	KATAKANA LETTER BA
            map.Add('パ', new char[] { 'p', 'a' });        // U+30D1	パ	KATAKANA LETTER PA
            map.Add('ヒ', new char[] { 'h', 'i' });        // U+30D2	ヒ	KATAKANA LETTER HI
            map.Add('ビ', new char[] { 'b', 'i' });        // U+30D3	ビ	KATAKANA LETTER BI
            map.Add('ピ', new char[] { 'p', 'i' });        // U+30D4	ピ	KATAKANA LETTER PI
            map.Add('フ', new char[] { 'f', 'u' });        // U+30D5	フ	KATAKANA LETTER HU
            map.Add('ブ', new char[] { 'b', 'u' });        // U+30D6	ブ	KATAKANA LETTER BU
            map.Add('プ', new char[] { 'p', 'u' });        // U+30D7	プ	KATAKANA LETTER PU
            map.Add('ヘ', new char[] { 'h', 'e' });        // U+30D8	ヘ	KATAKANA LETTER HE
            map.Add('ベ', new char[] { 'b', 'e' });        // U+30D9	ベ	KATAKANA LETTER BE
            map.Add('ペ', new char[] { 'p', 'e' });        // U+30DA	ペ	KATAKANA LETTER PE
            map.Add('ホ', new char[] { 'h', 'o' });        // U+30DB	ホ	KATAKANA LETTER HO
            map.Add('ボ', new char[] { 'b', 'o' });        // U+30DC	ボ	KATAKANA LETTER BO
            map.Add('ポ', new char[] { 'p', 'o' });        // U+30DD	ポ	KATAKANA LETTER PO
            map.Add('マ', new char[] { 'm', 'a' });        // U+30DE	マ	KATAKANA LETTER MA
            map.Add('ミ', new char[] { 'm', 'i' });        // U+30DF	ミ	KATAKANA LETTER MI
            map.Add('ム', new char[] { 'm', 'u' });        // U+30E0	ム	KATAKANA LETTER MU
            map.Add('メ', new char[] { 'm', 'e' });        // U+30E1	メ	KATAKANA LETTER ME
            map.Add('モ', new char[] { 'm', 'o' });        // U+30E2	モ	KATAKANA LETTER MO
            map.Add('ャ', new char[] { 'y', 'a' });        // U+30E3	ャ	KATAKANA LETTER SMALL YA
            map.Add('ヤ', new char[] { 'y', 'a' });        // U+30E4	ヤ	KATAKANA LETTER YA
            map.Add('ュ', new char[] { 'y', 'u' });        // U+30E5	ュ	KATAKANA LETTER SMALL YU
            map.Add('ユ', new char[] { 'y', 'u' });        // U+30E6	ユ	KATAKANA LETTER YU
            map.Add('ョ', new char[] { 'y', 'o' });        // U+30E7	ョ	KATAKANA LETTER SMALL YO
            map.Add('ヨ', new char[] { 'y', 'o' });        // U+30E8	ヨ	KATAKANA LETTER YO
            map.Add('ラ', new char[] { 'r', 'a' });        // U+30E9	ラ	KATAKANA LETTER RA
            map.Add('リ', new char[] { 'r', 'i' });        // U+30EA	リ	KATAKANA LETTER RI
            map.Add('ル', new char[] { 'r', 'u' });        // U+30EB	ル	KATAKANA LETTER RU
            map.Add('レ', new char[] { 'r', 'e' });        // U+30EC	レ	KATAKANA LETTER RE
            map.Add('ロ', new char[] { 'r', 'o' });        // U+30ED	ロ	KATAKANA LETTER RO
            map.Add('ヮ', new char[] { 'w', 'a' });        // U+30EE	ヮ	KATAKANA LETTER SMALL WA
            map.Add('ワ', new char[] { 'w', 'a' });        // U+30EF	ワ	KATAKANA LETTER WA
            map.Add('ヰ', new char[] { 'w', 'i' });        // U+30F0	ヰ	KATAKANA LETTER WI
            map.Add('ヱ', new char[] { 'w', 'e' });        // U+30F1	ヱ	KATAKANA LETTER WE
            map.Add('ヲ', new char[] { 'w', 'o' });        // U+30F2	ヲ	KATAKANA LETTER WO
            map.Add('ン', new char[] { 'n' });        // U+30F3	ン	KATAKANA LETTER N
            map.Add('ヴ', new char[] { 'v', 'u' });        // U+30F4	ヴ	KATAKANA LETTER VU
            map.Add('ヵ', new char[] { 'k', 'a' });        // U+30F5	ヵ	KATAKANA LETTER SMALL KA
            map.Add('ヶ', new char[] { 'k', 'e' });        // U+30F6	ヶ	KATAKANA LETTER SMALL KE
            // ヷ through ヺ have no hiragana counterparts in GetHiragana. They are the only
            // "va/vi/ve/vo" outputs in either method.
            map.Add('ヷ', new char[] { 'v', 'a' });        // U+30F7	ヷ	KATAKANA LETTER VA
            map.Add('ヸ', new char[] { 'v', 'i' });        // U+30F8	ヸ	KATAKANA LETTER VI
            map.Add('ヹ', new char[] { 'v', 'e' });        // U+30F9	ヹ	KATAKANA LETTER VE
            map.Add('ヺ', new char[] { 'v', 'o' });        // U+30FA	ヺ	KATAKANA LETTER VO
            // The middle dot, the prolonged-sound mark and the iteration marks become spaces. A
            // lengthened vowel such as "コーヒー" therefore transliterates with gaps, as "ko hi ".
            map.Add('・', new char[] { ' ' });        // U+30FB	・	KATAKANA MIDDLE DOT
            map.Add('ー', new char[] { ' ' });        // U+30FC	ー	KATAKANA-HIRAGANA PROLONGED SOUND MARK
            map.Add('ヽ', new char[] { ' ' });        // U+30FD	ヽ	KATAKANA ITERATION MARK
            map.Add('ヾ', new char[] { ' ' });        // U+30FE	ヾ	KATAKANA VOICED ITERATION MARK
            map.Add('ヿ', new char[] { ' ' });		        // U+30FF	ヿ	KATAKANA DIGRAPH KOTO
        }

        /// <summary>
        /// Map from Katakana characters to their alpha and transliterated characters
        /// </summary>
        /// <param name="map">Dictionary to add map entries to</param>
        private static void GetKatakanaPhoneticExtensions(Dictionary<char, char[]> map)
        {
            // The phonetic extension small letters map to full syllables, like the small kana
            // above. ㇱ gives "si", consistent with Katakana シ, not with Hiragana し.
            map.Add('ㇰ', new char[] { 'k', 'u' });        // U+31F0	ㇰ	KATAKANA LETTER SMALL KU
            map.Add('ㇱ', new char[] { 's', 'i' });        // U+31F1	ㇱ	KATAKANA LETTER SMALL SI
            map.Add('ㇲ', new char[] { 's', 'u' });        // U+31F2	ㇲ	KATAKANA LETTER SMALL SU
            map.Add('ㇳ', new char[] { 't', 'o' });        // U+31F3	ㇳ	KATAKANA LETTER SMALL TO
            map.Add('ㇴ', new char[] { 'n', 'u' });        // U+31F4	ㇴ	KATAKANA LETTER SMALL NU
            map.Add('ㇵ', new char[] { 'h', 'a' });        // U+31F5	ㇵ	KATAKANA LETTER SMALL HA
            map.Add('ㇶ', new char[] { 'h', 'i' });        // U+31F6	ㇶ	KATAKANA LETTER SMALL HI
            map.Add('ㇷ', new char[] { 'h', 'u' });        // U+31F7	ㇷ	KATAKANA LETTER SMALL HU
            map.Add('ㇸ', new char[] { 'h', 'e' });        // U+31F8	ㇸ	KATAKANA LETTER SMALL HE
            map.Add('ㇹ', new char[] { 'h', 'o' });        // U+31F9	ㇹ	KATAKANA LETTER SMALL HO
            map.Add('ㇺ', new char[] { 'm', 'u' });        // U+31FA	ㇺ	KATAKANA LETTER SMALL MU
            map.Add('ㇻ', new char[] { 'r', 'a' });        // U+31FB	ㇻ	KATAKANA LETTER SMALL RA
            map.Add('ㇼ', new char[] { 'r', 'i' });        // U+31FC	ㇼ	KATAKANA LETTER SMALL RI
            map.Add('ㇽ', new char[] { 'r', 'u' });        // U+31FD	ㇽ	KATAKANA LETTER SMALL RU
            map.Add('ㇾ', new char[] { 'r', 'e' });        // U+31FE	ㇾ	KATAKANA LETTER SMALL RE
            map.Add('ㇿ', new char[] { 'r', 'o' });        // U+31FF	ㇿ	KATAKANA LETTER SMALL RO
        }

        #endregion

        #region Cyrillic Extension B map
        /// <summary>
        /// Map from alphanumeric sequences from the Cyrillic Extension B code page to their alpha characters
        /// </summary>
        /// <param name="map">Dictionary to add map entries to</param>
        private static void GetCyrillicExtBMap(Dictionary<char, char[]> map)
        {
            // Cyrillic Extension B is the only shown table that keeps letter case. Capital keys
            // map to uppercase Latin and small keys to lowercase, e.g. Ꙉ gives "TSH" and ꙉ gives
            // "tsh". Callers that fold case must do so after lookup.
            map.Add('Ꙁ', new char[] { 'Z' });        // U+A640 CYRILLIC CAPITAL LETTER ZEMLYA
            map.Add('ꙁ', new char[] { 'z' });        // U+A641 CYRILLIC SMALL LETTER ZEMLYA
            map.Add('Ꙃ', new char[] { 'Z' });        // U+A642 CYRILLIC CAPITAL LETTER DZELO
            map.Add('ꙃ', new char[] { 'z' });        // U+A643 CYRILLIC SMALL LETTER DZELO
            map.Add('Ꙅ', new char[] { 'Z' });        // U+A644 CYRILLIC CAPITAL LETTER REVERSED DZE
            map.Add('ꙅ', new char[] { 'z' });        // U+A645 CYRILLIC SMALL LETTER REVERSED DZE
            map.Add('Ꙇ', new char[] { 'I' });        // U+A646 CYRILLIC CAPITAL LETTER IOTA
            map.Add('ꙇ', new char[] { 'i' });        // U+A647 CYRILLIC SMALL LETTER IOTA
            map.Add('Ꙉ', new char[] { 'T', 'S', 'H' });        // U+A648 CYRILLIC CAPITAL LETTER DJERV
            map.Add('ꙉ', new char[] { 't', 's', 'h' });        // U+A649 CYRILLIC SMALL LETTER DJERV
            map.Add('Ꙋ', new char[] { 'Y' });        // U+A64A CYRILLIC CAPITAL LETTER MONOGRAPH UK
            map.Add('ꙋ', new char[] { 'y' });        // U+A64B CYRILLIC SMALL LETTER MONOGRAPH UK
            map.Add('Ꙍ', new char[] { 'O' });        // U+A64C CYRILLIC CAPITAL LETTER BROAD OMEGA
            map.Add('ꙍ', new char[] { 'o' });        // U+A64D CYRILLIC SMALL LETTER BROAD OMEGA
            // The neutral yer maps to an empty array in both cases, so it is removed rather than
            // turned into a space.
            map.Add('Ꙏ', new char[] { });        // U+A64E CYRILLIC CAPITAL LETTER NEUTRAL YER
            map.Add('ꙏ', new char[] { });        // U+A64F CYRILLIC SMALL LETTER NEUTRAL YER
            map.Add('Ꙑ', new char[] { 'I' });        // U+A650 CYRILLIC CAPITAL LETTER YERU WITH BACK YER
            map.Add('ꙑ', new char[] { 'i' });        // U+A651 CYRILLIC SMALL LETTER YERU WITH BACK YER
            map.Add('Ꙓ', new char[] { 'Y' });        // U+A652 CYRILLIC CAPITAL LETTER IOTIFIED YAT
            map.Add('ꙓ', new char[] { 'y' });        // U+A653 CYRILLIC SMALL LETTER IOTIFIED YAT
            map.Add('Ꙕ', new char[] { 'U' });        // U+A654 CYRILLIC CAPITAL LETTER REVERSED YU
            map.Add('ꙕ', new char[] { 'u' });        // U+A655 CYRILLIC SMALL LETTER REVERSED YU
            map.Add('Ꙗ', new char[] { 'A' });        // U+A656 CYRILLIC CAPITAL LETTER IOTIFIED A
            map.Add('ꙗ', new char[] { 'a' });        // U+A657 CYRILLIC SMALL LETTER IOTIFIED A
            map.Add('Ꙙ', new char[] { 'A' });        // U+A658 CYRILLIC CAPITAL LETTER CLOSED LITTLE YUS
            map.Add('ꙙ', new char[] { 'a' });        // U+A659 CYRILLIC SMALL LETTER CLOSED LITTLE YUS
            map.Add('Ꙛ', new char[] { 'A' });        // U+A65A CYRILLIC CAPITAL LETTER BLENDED YUS
            map.Add('ꙛ', new char[] { 'a' });        // U+A65B CYRILLIC SMALL LETTER BLENDED YUS
            map.Add('Ꙝ', new char[] { 'A' });        // U+A65C CYRILLIC CAPITAL LETTER IOTIFIED CLOSED LITTLE YUS
            map.Add('ꙝ', new char[] { 'a' });        // U+A65D CYRILLIC SMALL LETTER IOTIFIED CLOSED LITTLE YUS
            map.Add('Ꙟ', new char[] { 'I', 'N' });        // U+A65E CYRILLIC CAPITAL LETTER YN
            map.Add('ꙟ', new char[] { 'i', 'n' });        // U+A65F CYRILLIC SMALL LETTER YN
            map.Add('Ꙡ', new char[] { 'T', 'S' });        // U+A660 CYRILLIC CAPITAL LETTER REVERSED TSE
            map.Add('ꙡ', new char[] { 't', 's' });        // U+A661 CYRILLIC SMALL LETTER REVERSED TSE
            map.Add('Ꙣ', new char[] { 'D' });        // U+A662 CYRILLIC CAPITAL LETTER SOFT DE
            map.Add('ꙣ', new char[] { 'd' });        // U+A663 CYRILLIC SMALL LETTER SOFT DE
            map.Add('Ꙥ', new char[] { 'L' });        // U+A664 CYRILLIC CAPITAL LETTER SOFT EL
            map.Add('ꙥ', new char[] { 'l' });        // U+A665 CYRILLIC SMALL LETTER SOFT EL
            map.Add('Ꙧ', new char[] { 'M' });        // U+A666 CYRILLIC CAPITAL LETTER SOFT EM
            map.Add('ꙧ', new char[] { 'm' });        // U+A667 CYRILLIC SMALL LETTER SOFT EM
            map.Add('Ꙩ', new char[] { 'O' });        // U+A668 CYRILLIC CAPITAL LETTER MONOCULAR O
            map.Add('ꙩ', new char[] { 'o' });        // U+A669 CYRILLIC SMALL LETTER MONOCULAR O
            map.Add('Ꙫ', new char[] { 'O' });        // U+A66A CYRILLIC CAPITAL LETTER BINOCULAR O
            map.Add('ꙫ', new char[] { 'o' });        // U+A66B CYRILLIC SMALL LETTER BINOCULAR O
            map.Add('Ꙭ', new char[] { 'O' });        // U+A66C CYRILLIC CAPITAL LETTER DOUBLE MONOCULAR O
            map.Add('ꙭ', new char[] { 'o' });        // U+A66D CYRILLIC SMALL LETTER DOUBLE MONOCULAR O
            // The multiocular O has no small partner in this table. It maps to uppercase 'O',
            // breaking the capital/small pairing used elsewhere here.
            map.Add('ꙮ', new char[] { 'O' });        // U+A66E CYRILLIC LETTER MULTIOCULAR O
            // Combining signs U+A66F to U+A672 yield empty arrays. They attach to a preceding
            // letter, so dropping them avoids inserting a space inside a word.
            map.Add('꙯', new char[] { });        // U+A66F COMBINING CYRILLIC VZMET
            map.Add('꙰', new char[] { });        // U+A670 COMBINING CYRILLIC TEN MILLIONS SIGN
            map.Add('꙱', new char[] { });        // U+A671 COMBINING CYRILLIC HUNDRED MILLIONS SIGN
            map.Add('꙲', new char[] { });        // U+A672 COMBINING CYRILLIC THOUSAND MILLIONS SIGN
            // This is the only entry in this method whose output is a symbol rather than a letter
            // or nothing.
            map.Add('꙳', new char[] { '*' });        // U+A673 SLAVONIC ASTERISK
            // Combining letters that carry a vowel keep it as a lowercase letter. The sign-like
            // ones (hard sign, soft sign, kavyka, payerok) map to empty arrays.
            map.Add('ꙴ', new char[] { 'i' });        // U+A674 COMBINING CYRILLIC LETTER UKRAINIAN IE
            map.Add('ꙵ', new char[] { 'i' });        // U+A675 COMBINING CYRILLIC LETTER I
            map.Add('ꙶ', new char[] { 'i' });        // U+A676 COMBINING CYRILLIC LETTER YI
            map.Add('ꙷ', new char[] { 'u' });        // U+A677 COMBINING CYRILLIC LETTER U
            map.Add('ꙸ', new char[] { });        // U+A678 COMBINING CYRILLIC LETTER HARD SIGN
            map.Add('ꙹ', new char[] { 'y' });        // U+A679 COMBINING CYRILLIC LETTER YERU
            map.Add('ꙺ', new char[] { });        // U+A67A COMBINING CYRILLIC LETTER SOFT SIGN
            map.Add('ꙻ', new char[] { 'o' });        // U+A67B COMBINING CYRILLIC LETTER OMEGA
            map.Add('꙼', new char[] { });        // U+A67C COMBINING CYRILLIC KAVYKA
            map.Add('꙽', new char[] { });        // U+A67D COMBINING CYRILLIC PAYEROK
            // The non-combining kavyka and payerok are dropped as well, giving empty arrays rather
            // than spaces.
            map.Add('꙾', new char[] { });        // U+A67E CYRILLIC KAVYKA
            map.Add('ꙿ', new char[] { });        // U+A67F CYRILLIC PAYEROK
            map.Add('Ꚁ', new char[] { 'D', 'W' });        // U+A680 CYRILLIC CAPITAL LETTER DWE
            map.Add('ꚁ', new char[] { 'd', 'w' });        // U+A681 CYRILLIC SMALL LETTER DWE
            map.Add('Ꚃ', new char[] { 'D', 'Z', 'W' });        // U+A682 CYRILLIC CAPITAL LETTER DZWE
            map.Add('ꚃ', new char[] { 'd', 'z', 'w' });        // U+A683 CYRILLIC SMALL LETTER DZWE
            map.Add('Ꚅ', new char[] { 'Z', 'W' });        // U+A684 CYRILLIC CAPITAL LETTER ZHWE
            map.Add('ꚅ', new char[] { 'z', 'w' });        // U+A685 CYRILLIC SMALL LETTER ZHWE
            map.Add('Ꚇ', new char[] { 'T', 'S', 'H' });        // U+A686 CYRILLIC CAPITAL LETTER CCHE
            map.Add('ꚇ', new char[] { 't', 's', 'h' });        // U+A687 CYRILLIC SMALL LETTER CCHE
            map.Add('Ꚉ', new char[] { 'D', 'J' });        // U+A688 CYRILLIC CAPITAL LETTER DZZE
            map.Add('ꚉ', new char[] { 'd', 'j' });        // U+A689 CYRILLIC SMALL LETTER DZZE
            map.Add('Ꚋ', new char[] { 'T' });        // U+A68A CYRILLIC CAPITAL LETTER TE WITH MIDDLE HOOK
            map.Add('ꚋ', new char[] { 't' });        // U+A68B CYRILLIC SMALL LETTER TE WITH MIDDLE HOOK
            map.Add('Ꚍ', new char[] { 'T', 'W' });        // U+A68C CYRILLIC CAPITAL LETTER TWE
            map.Add('ꚍ', new char[] { 't', 'w' });        // U+A68D CYRILLIC SMALL LETTER TWE
            map.Add('Ꚏ', new char[] { 'T', 'S', 'W' });        // U+A68E CYRILLIC CAPITAL LETTER TSWE
            map.Add('ꚏ', new char[] { 't', 's', 'w' });        // U+A68F CYRILLIC SMALL LETTER TSWE
            map.Add('Ꚑ', new char[] { 'T', 'S' });        // U+A690 CYRILLIC CAPITAL LETTER TSSE
            map.Add('ꚑ', new char[] { 't', 's' });        // U+A691 CYRILLIC SMALL LETTER TSSE
            map.Add('Ꚓ', new char[] { 'T', 'S', 'H' });        // U+A692 CYRILLIC CAPITAL LETTER TCHE
            map.Add('ꚓ', new char[] { 't', 's', 'h' });        // U+A693 CYRILLIC SMALL LETTER TCHE
            map.Add('Ꚕ', new char[] { 'W' });        // U+A694 CYRILLIC CAPITAL LETTER HWE
            map.Add('ꚕ', new char[] { 'w' });        // U+A695 CYRILLIC SMALL LETTER HWE
            map.Add('Ꚗ', new char[] { 'S', 'H', 'W' });        // U+A696 CYRILLIC CAPITAL LETTER SHWE
            map.Add('ꚗ', new char[] { 's', 'h', 'w' });        // U+A697 CYRILLIC SMALL LETTER SHWE
            // The loop covers U+A698 through U+A69E inclusive, which is seven keys, each mapped to
            // a space. U+A69F is added separately after it, so the upper bound must stay at
            // 0xA69E.
            for (int i = 0xA698; i <= 0xA69E; ++i) map.Add((char)i, new char[] { ' ' }); // Unused
            // U+A69F is the last key in this method, and it maps to lowercase "e" with no capital
            // counterpart.
            map.Add('ꚟ', new char[] { 'e' });        // U+A69F COMBINING CYRILLIC LETTER IOTIFIED E
        }
        #endregion
    }
}
