using System.Collections.Generic;

namespace Dorvevex.Globalization
{
    /// <summary>
    /// Class containing dictionaries of font character to virtual phonetic transliteration maps.
    /// </summary>
    internal static partial class TransliterationMap
    {
        #region Arabic

        /// <summary>
        /// Gets the Arabic Unicode (http://www.unicode.org/charts/PDF/U0600.pdf)
        /// to virtual phonetic map.
        /// </summary>
        /// <param name="map">The map that receives the Arabic Unicode to virtual phonetic entries.</param>
        private static void GetArabicMap(Dictionary<char, char[]> map)
        {
            // Dictionary.Add throws ArgumentException on a key that is already present. This
            // method can therefore fill a given map only once, and its range U+0600 to U+06FF must
            // not overlap any other block added to the same map. The entries here use two kinds of
            // "nothing". An empty array makes the character vanish, so the letters on each side
            // join up. A single space turns the character into a separator, so the text splits
            // there.
            map.Add('\u0600'/*ARABIC NUMBER SIGN*/, new char[] { });
            map.Add('\u0601'/*ARABIC SIGN SANAH*/, new char[] { ' ' });
            map.Add('\u0602'/*ARABIC FOOTNOTE MARKER*/, new char[] { });
            map.Add('\u0603'/*ARABIC SIGN SAFHA*/, new char[] { ' ' });
            map.Add('\u0604'/*ARABIC SIGN SAMVAT*/, new char[] { ' ' });
            map.Add('\u0605'/*ARABIC NUMBER MARK ABOVE*/, new char[] { ' ' });
            map.Add('\u0606'/*ARABIC-INDIC CUBE ROOT*/, new char[] { ' ' });
            map.Add('\u0607'/*ARABIC-INDIC FOURTH ROOT*/, new char[] { ' ' });
            map.Add('\u0608'/*ARABIC RAY*/, new char[] { ' ' });
            // These values are upper case and run to several characters, while the letters are
            // lower case. If the map feeds a case-sensitive comparison, "PML" will never equal a
            // lowercase rendering. One source character can become up to four output characters,
            // so output length is not bounded by input length.
            map.Add('\u0609'/*ARABIC-INDIC PER MILLE SIGN*/, new char[] { 'P', 'M', 'L' });
            map.Add('\u060A'/*ARABIC-INDIC PER TEN THOUSAND SIGN*/, new char[] { 'P', 'X', 'M', 'L' });
            map.Add('\u060B'/*AFGHANI SIGN*/, new char[] { ' ' });
            map.Add('\u060C'/*ARABIC COMMA*/, new char[] { ',' });
            map.Add('\u060D'/*ARABIC DATE SEPARATOR*/, new char[] { '/' });
            map.Add('\u060E'/*ARABIC POETIC VERSE SIGN*/, new char[] { ' ' });
            map.Add('\u060F'/*ARABIC SIGN MISRA*/, new char[] { ' ' });
            map.Add('\u0610'/*ARABIC SIGN SALLALLAHOU ALAYHE WASSALLAM*/, new char[] { ' ' });
            map.Add('\u0611'/*ARABIC SIGN ALAYHE ASSALLAM*/, new char[] { ' ' });
            map.Add('\u0612'/*ARABIC SIGN RAHMATULLAH ALAYHE*/, new char[] { ' ' });
            map.Add('\u0613'/*ARABIC SIGN RADI ALLAHOU ANHU*/, new char[] { ' ' });
            map.Add('\u0614'/*ARABIC SIGN TAKHALLUS*/, new char[] { ' ' });
            map.Add('\u0615'/*ARABIC SMALL HIGH TAH*/, new char[] { ' ' });
            map.Add('\u0616'/*ARABIC SMALL HIGH LIGATURE ALEF WITH LAM WITH YEH*/, new char[] { ' ' });
            map.Add('\u0617'/*ARABIC SMALL HIGH ZAIN*/, new char[] { ' ' });
            map.Add('\u0618'/*ARABIC SMALL FATHA*/, new char[] { ' ' });
            map.Add('\u0619'/*ARABIC SMALL DAMMA*/, new char[] { ' ' });
            map.Add('\u061A'/*ARABIC SMALL KASRA*/, new char[] { ' ' });
            map.Add('\u061B'/*ARABIC SEMICOLON*/, new char[] { ';' });
            map.Add('\u061C'/*ARABIC LETTER MARK*/, new char[] { ' ' });
            map.Add('\u061D'/*ARABIC END OF TEXT MARK*/, new char[] { ' ' });
            // The triple dot becomes two characters, a period and then a space. A sentence mark
            // therefore also ends the word that follows it.
            map.Add('\u061E'/*ARABIC TRIPLE DOT PUNCTUATION MARK*/, new char[] { '.', ' ' });
            map.Add('\u061F'/*ARABIC QUESTION MARK*/, new char[] { '?' });
            map.Add('\u0620'/*ARABIC LETTER KASHMIRI YEH*/, new char[] { 'y' });
            // Hamza, ain and tatweel map to empty arrays. They add nothing, so a word spelled with
            // or without them gives the same phonetic string.
            map.Add('\u0621'/*ARABIC LETTER HAMZA*/, new char[] { });
            map.Add('\u0622'/*ARABIC LETTER ALEF WITH MADDA ABOVE*/, new char[] { 'a' });
            map.Add('\u0623'/*ARABIC LETTER ALEF WITH HAMZA ABOVE*/, new char[] { 'a' });
            map.Add('\u0624'/*ARABIC LETTER WAW WITH HAMZA ABOVE*/, new char[] { 'w' });
            // Alef with hamza below maps to 'i', while the other alef forms give 'a'. Matching
            // depends on this exact choice, so changing it changes which words compare equal.
            map.Add('\u0625'/*ARABIC LETTER ALEF WITH HAMZA BELOW*/, new char[] { 'i' });
            map.Add('\u0626'/*ARABIC LETTER YEH WITH HAMZA ABOVE*/, new char[] { 'y' });
            map.Add('\u0627'/*ARABIC LETTER ALEF*/, new char[] { 'a' });
            map.Add('\u0628'/*ARABIC LETTER BEH*/, new char[] { 'b' });
            // Teh marbuta yields the two letters "ta". Words ending in it gain two characters
            // compared with plain teh at U+062A.
            map.Add('\u0629'/*ARABIC LETTER TEH MARBUTA*/, new char[] { 't', 'a' });
            map.Add('\u062A'/*ARABIC LETTER TEH*/, new char[] { 't' });
            map.Add('\u062B'/*ARABIC LETTER THEH*/, new char[] { 't', 'h' });
            map.Add('\u062C'/*ARABIC LETTER JEEM*/, new char[] { 'j' });
            map.Add('\u062D'/*ARABIC LETTER HAH*/, new char[] { 'h' });
            map.Add('\u062E'/*ARABIC LETTER KHAH*/, new char[] { 'k', 'h' });
            map.Add('\u062F'/*ARABIC LETTER DAL*/, new char[] { 'd' });
            map.Add('\u0630'/*ARABIC LETTER THAL*/, new char[] { 'd', 'h' });
            map.Add('\u0631'/*ARABIC LETTER REH*/, new char[] { 'r' });
            map.Add('\u0632'/*ARABIC LETTER ZAIN*/, new char[] { 'z' });
            map.Add('\u0633'/*ARABIC LETTER SEEN*/, new char[] { 's' });
            map.Add('\u0634'/*ARABIC LETTER SHEEN*/, new char[] { 's', 'h' });
            map.Add('\u0635'/*ARABIC LETTER SAD*/, new char[] { 's' });
            map.Add('\u0636'/*ARABIC LETTER DAD*/, new char[] { 'd' });
            map.Add('\u0637'/*ARABIC LETTER TAH*/, new char[] { 't' });
            map.Add('\u0638'/*ARABIC LETTER ZAH*/, new char[] { 'z' });
            map.Add('\u0639'/*ARABIC LETTER AIN*/, new char[] { });
            map.Add('\u063A'/*ARABIC LETTER GHAIN*/, new char[] { 'g', 'h' });
            map.Add('\u063B'/*ARABIC LETTER KEHEH WITH TWO DOTS ABOVE*/, new char[] { 'k' });
            map.Add('\u063C'/*ARABIC LETTER KEHEH WITH THREE DOTS BELOW*/, new char[] { 'k' });
            map.Add('\u063D'/*ARABIC LETTER FARSI YEH WITH INVERTED V*/, new char[] { 'y' });
            map.Add('\u063E'/*ARABIC LETTER FARSI YEH WITH TWO DOTS ABOVE*/, new char[] { 'y' });
            map.Add('\u063F'/*ARABIC LETTER FARSI YEH WITH THREE DOTS ABOVE*/, new char[] { 'y' });
            map.Add('\u0640'/*ARABIC TATWEEL*/, new char[] { });
            map.Add('\u0641'/*ARABIC LETTER FEH*/, new char[] { 'f' });
            map.Add('\u0642'/*ARABIC LETTER QAF*/, new char[] { 'q' });
            map.Add('\u0643'/*ARABIC LETTER KAF*/, new char[] { 'k' });
            map.Add('\u0644'/*ARABIC LETTER LAM*/, new char[] { 'l' });
            map.Add('\u0645'/*ARABIC LETTER MEEM*/, new char[] { 'm' });
            map.Add('\u0646'/*ARABIC LETTER NOON*/, new char[] { 'n' });
            map.Add('\u0647'/*ARABIC LETTER HEH*/, new char[] { 'h' });
            map.Add('\u0648'/*ARABIC LETTER WAW*/, new char[] { 'w' });
            map.Add('\u0649'/*ARABIC LETTER ALEF MAKSURA*/, new char[] { 'y' });
            map.Add('\u064A'/*ARABIC LETTER YEH*/, new char[] { 'y' });
            // Harakat and Quranic marks from U+064B to U+065F add nothing. Vocalised and
            // unvocalised spellings of a word therefore produce the same output.
            map.Add('\u064B'/*ARABIC FATHATAN*/, new char[] { });
            map.Add('\u064C'/*ARABIC DAMMATAN*/, new char[] { });
            map.Add('\u064D'/*ARABIC KASRATAN*/, new char[] { });
            map.Add('\u064E'/*ARABIC FATHA*/, new char[] { });
            map.Add('\u064F'/*ARABIC DAMMA*/, new char[] { });
            map.Add('\u0650'/*ARABIC KASRA*/, new char[] { });
            map.Add('\u0651'/*ARABIC SHADDA*/, new char[] { });
            map.Add('\u0652'/*ARABIC SUKUN*/, new char[] { });
            map.Add('\u0653'/*ARABIC MADDAH ABOVE*/, new char[] { });
            map.Add('\u0654'/*ARABIC HAMZA ABOVE*/, new char[] { });
            map.Add('\u0655'/*ARABIC HAMZA BELOW*/, new char[] { });
            map.Add('\u0656'/*ARABIC SUBSCRIPT ALEF*/, new char[] { });
            map.Add('\u0657'/*ARABIC INVERTED DAMMA*/, new char[] { });
            map.Add('\u0658'/*ARABIC MARK NOON GHUNNA*/, new char[] { });
            map.Add('\u0659'/*ARABIC ZWARAKAY*/, new char[] { });
            map.Add('\u065A'/*ARABIC VOWEL SIGN SMALL V ABOVE*/, new char[] { });
            map.Add('\u065B'/*ARABIC VOWEL SIGN INVERTED SMALL V ABOVE*/, new char[] { });
            map.Add('\u065C'/*ARABIC VOWEL SIGN DOT BELOW*/, new char[] { });
            map.Add('\u065D'/*ARABIC REVERSED DAMMA*/, new char[] { });
            map.Add('\u065E'/*ARABIC FATHA WITH TWO DOTS*/, new char[] { });
            map.Add('\u065F'/*ARABIC WAVY HAMZA BELOW*/, new char[] { });
            // Arabic-Indic digits map to ASCII digits, so number strings match across scripts. The
            // Extended Arabic-Indic digits at U+06F0 and the Devanagari and Bengali digits use the
            // same targets.
            map.Add('\u0660'/*ARABIC-INDIC DIGIT ZERO*/, new char[] { '0' });
            map.Add('\u0661'/*ARABIC-INDIC DIGIT ONE*/, new char[] { '1' });
            map.Add('\u0662'/*ARABIC-INDIC DIGIT TWO*/, new char[] { '2' });
            map.Add('\u0663'/*ARABIC-INDIC DIGIT THREE*/, new char[] { '3' });
            map.Add('\u0664'/*ARABIC-INDIC DIGIT FOUR*/, new char[] { '4' });
            map.Add('\u0665'/*ARABIC-INDIC DIGIT FIVE*/, new char[] { '5' });
            map.Add('\u0666'/*ARABIC-INDIC DIGIT SIX*/, new char[] { '6' });
            map.Add('\u0667'/*ARABIC-INDIC DIGIT SEVEN*/, new char[] { '7' });
            map.Add('\u0668'/*ARABIC-INDIC DIGIT EIGHT*/, new char[] { '8' });
            map.Add('\u0669'/*ARABIC-INDIC DIGIT NINE*/, new char[] { '9' });
            map.Add('\u066A'/*ARABIC PERCENT SIGN*/, new char[] { '%' });
            map.Add('\u066B'/*ARABIC DECIMAL SEPARATOR*/, new char[] { '.' });
            map.Add('\u066C'/*ARABIC THOUSANDS SEPARATOR*/, new char[] { ',' });
            map.Add('\u066D'/*ARABIC FIVE POINTED STAR*/, new char[] { '*' });
            map.Add('\u066E'/*ARABIC LETTER DOTLESS BEH*/, new char[] { 'b' });
            map.Add('\u066F'/*ARABIC LETTER DOTLESS QAF*/, new char[] { 'q' });
            // Superscript alef and high hamza are dropped like the other combining marks. The full
            // alef forms nearby still give 'a'.
            map.Add('\u0670'/*ARABIC LETTER SUPERSCRIPT ALEF*/, new char[] { });
            map.Add('\u0671'/*ARABIC LETTER ALEF WASLA*/, new char[] { 'a' });
            map.Add('\u0672'/*ARABIC LETTER ALEF WITH WAVY HAMZA ABOVE*/, new char[] { 'a' });
            map.Add('\u0673'/*ARABIC LETTER ALEF WITH WAVY HAMZA BELOW*/, new char[] { 'a' });
            map.Add('\u0674'/*ARABIC LETTER HIGH HAMZA*/, new char[] { });
            map.Add('\u0675'/*ARABIC LETTER HIGH HAMZA ALEF*/, new char[] { 'a' });
            map.Add('\u0676'/*ARABIC LETTER HIGH HAMZA WAW*/, new char[] { 'w' });
            map.Add('\u0677'/*ARABIC LETTER U WITH HAMZA ABOVE*/, new char[] { 'w' });
            map.Add('\u0678'/*ARABIC LETTER HIGH HAMZA YEH*/, new char[] { 'y' });
            map.Add('\u0679'/*ARABIC LETTER TTEH*/, new char[] { 't' });
            map.Add('\u067A'/*ARABIC LETTER TTEHEH*/, new char[] { 't', 'h' });
            map.Add('\u067B'/*ARABIC LETTER BEEH*/, new char[] { 'b' });
            map.Add('\u067C'/*ARABIC LETTER TEH WITH RING*/, new char[] { 't' });
            map.Add('\u067D'/*ARABIC LETTER TEH WITH THREE DOTS ABOVE DOWNWARDS*/, new char[] { 't' });
            map.Add('\u067E'/*ARABIC LETTER PEH*/, new char[] { 'p' });
            map.Add('\u067F'/*ARABIC LETTER TEHEH*/, new char[] { 't', 'h' });
            // Beheh maps to 'v', not 'b'. It therefore matches veh at U+06A4 and ve at U+06CB
            // rather than the beh family.
            map.Add('\u0680'/*ARABIC LETTER BEHEH*/, new char[] { 'v' });
            map.Add('\u0681'/*ARABIC LETTER HAH WITH HAMZA ABOVE*/, new char[] { 'h' });
            map.Add('\u0682'/*ARABIC LETTER HAH WITH TWO DOTS VERTICAL ABOVE*/, new char[] { 'h' });
            map.Add('\u0683'/*ARABIC LETTER NYEH*/, new char[] { 'n', 'y' });
            // Nyeh with extended arm gives "dy", while plain nyeh above gives "ny". The two
            // letters never produce the same string.
            map.Add('\u0684'/*ARABIC LETTER NYEH WITH EXTENDED ARM*/, new char[] { 'd', 'y' });
            map.Add('\u0685'/*ARABIC LETTER HAH WITH THREE DOTS ABOVE*/, new char[] { 'h' });
            map.Add('\u0686'/*ARABIC LETTER TCHEH*/, new char[] { 't', 's', 'h' });
            map.Add('\u0687'/*ARABIC LETTER TCHEHEH*/, new char[] { 't', 's', 'h' });
            map.Add('\u0688'/*ARABIC LETTER DDAL*/, new char[] { 'd' });
            map.Add('\u0689'/*ARABIC LETTER DAL WITH RING*/, new char[] { 'd' });
            map.Add('\u068A'/*ARABIC LETTER DAL WITH DOT BELOW*/, new char[] { 'd' });
            map.Add('\u068B'/*ARABIC LETTER DAL WITH DOT BELOW AND SMALL TAH*/, new char[] { 'd' });
            map.Add('\u068C'/*ARABIC LETTER DAHAL*/, new char[] { 'd', 'h' });
            map.Add('\u068D'/*ARABIC LETTER DDAHAL*/, new char[] { 'd', 'h' });
            map.Add('\u068E'/*ARABIC LETTER DUL*/, new char[] { 'd' });
            map.Add('\u068F'/*ARABIC LETTER DAL WITH THREE DOTS ABOVE DOWNWARDS*/, new char[] { 'd' });
            map.Add('\u0690'/*ARABIC LETTER DAL WITH FOUR DOTS ABOVE*/, new char[] { 'd' });
            map.Add('\u0691'/*ARABIC LETTER RREH*/, new char[] { 'r' });
            map.Add('\u0692'/*ARABIC LETTER REH WITH SMALL V*/, new char[] { 'r' });
            map.Add('\u0693'/*ARABIC LETTER REH WITH RING*/, new char[] { 'r' });
            map.Add('\u0694'/*ARABIC LETTER REH WITH DOT BELOW*/, new char[] { 'r' });
            map.Add('\u0695'/*ARABIC LETTER REH WITH SMALL V BELOW*/, new char[] { 'r' });
            map.Add('\u0696'/*ARABIC LETTER REH WITH DOT BELOW AND DOT ABOVE*/, new char[] { 'r' });
            map.Add('\u0697'/*ARABIC LETTER REH WITH TWO DOTS ABOVE*/, new char[] { 'r' });
            map.Add('\u0698'/*ARABIC LETTER JEH*/, new char[] { 'j' });
            map.Add('\u0699'/*ARABIC LETTER REH WITH FOUR DOTS ABOVE*/, new char[] { 'r' });
            map.Add('\u069A'/*ARABIC LETTER SEEN WITH DOT BELOW AND DOT ABOVE*/, new char[] { 's' });
            map.Add('\u069B'/*ARABIC LETTER SEEN WITH THREE DOTS BELOW*/, new char[] { 's' });
            map.Add('\u069C'/*ARABIC LETTER SEEN WITH THREE DOTS BELOW AND THREE DOTS ABOVE*/, new char[] { 't', 's', 'h' });
            map.Add('\u069D'/*ARABIC LETTER SAD WITH TWO DOTS BELOW AND DOT ABOVE*/, new char[] { 's' });
            map.Add('\u069E'/*ARABIC LETTER SAD WITH THREE DOTS ABOVE*/, new char[] { 's' });
            map.Add('\u069F'/*ARABIC LETTER TAH WITH THREE DOTS ABOVE*/, new char[] { 't' });
            // All ain variants, here and in the supplement at U+075D to U+075F, map to empty
            // arrays, just like the base ain at U+0639.
            map.Add('\u06A0'/*ARABIC LETTER AIN WITH THREE DOTS ABOVE*/, new char[] { });
            map.Add('\u06A1'/*ARABIC LETTER DOTLESS FEH*/, new char[] { 'f' });
            map.Add('\u06A2'/*ARABIC LETTER FEH WITH DOT MOVED BELOW*/, new char[] { 'f' });
            map.Add('\u06A3'/*ARABIC LETTER FEH WITH DOT BELOW*/, new char[] { 'f' });
            map.Add('\u06A4'/*ARABIC LETTER VEH*/, new char[] { 'v' });
            map.Add('\u06A5'/*ARABIC LETTER FEH WITH THREE DOTS BELOW*/, new char[] { 'f' });
            // Peheh maps to 'f', and qaf with three dots above below maps to 'g'. Neither entry
            // follows the base letter its name suggests.
            map.Add('\u06A6'/*ARABIC LETTER PEHEH*/, new char[] { 'f' });
            map.Add('\u06A7'/*ARABIC LETTER QAF WITH DOT ABOVE*/, new char[] { 'q' });
            map.Add('\u06A8'/*ARABIC LETTER QAF WITH THREE DOTS ABOVE*/, new char[] { 'g' });
            map.Add('\u06A9'/*ARABIC LETTER KEHEH*/, new char[] { 'k' });
            map.Add('\u06AA'/*ARABIC LETTER SWASH KAF*/, new char[] { 'k' });
            map.Add('\u06AB'/*ARABIC LETTER KAF WITH RING*/, new char[] { 'k' });
            map.Add('\u06AC'/*ARABIC LETTER KAF WITH DOT ABOVE*/, new char[] { 'k' });
            map.Add('\u06AD'/*ARABIC LETTER NG*/, new char[] { 'n', 'g' });
            map.Add('\u06AE'/*ARABIC LETTER KAF WITH THREE DOTS BELOW*/, new char[] { 'k' });
            map.Add('\u06AF'/*ARABIC LETTER GAF*/, new char[] { 'g' });
            map.Add('\u06B0'/*ARABIC LETTER GAF WITH RING*/, new char[] { 'g' });
            map.Add('\u06B1'/*ARABIC LETTER NGOEH*/, new char[] { 'n', 'g' });
            map.Add('\u06B2'/*ARABIC LETTER GAF WITH TWO DOTS BELOW*/, new char[] { 'g' });
            map.Add('\u06B3'/*ARABIC LETTER GUEH*/, new char[] { 'g', 'u' });
            map.Add('\u06B4'/*ARABIC LETTER GAF WITH THREE DOTS ABOVE*/, new char[] { 'g' });
            map.Add('\u06B5'/*ARABIC LETTER LAM WITH SMALL V*/, new char[] { 'l' });
            map.Add('\u06B6'/*ARABIC LETTER LAM WITH DOT ABOVE*/, new char[] { 'l' });
            map.Add('\u06B7'/*ARABIC LETTER LAM WITH THREE DOTS ABOVE*/, new char[] { 'l' });
            map.Add('\u06B8'/*ARABIC LETTER LAM WITH THREE DOTS BELOW*/, new char[] { 'l' });
            map.Add('\u06B9'/*ARABIC LETTER NOON WITH DOT BELOW*/, new char[] { 'n' });
            map.Add('\u06BA'/*ARABIC LETTER NOON GHUNNA*/, new char[] { 'n', 'g' });
            map.Add('\u06BB'/*ARABIC LETTER RNOON*/, new char[] { 'r', 'n' });
            map.Add('\u06BC'/*ARABIC LETTER NOON WITH RING*/, new char[] { 'n' });
            map.Add('\u06BD'/*ARABIC LETTER NOON WITH THREE DOTS ABOVE*/, new char[] { 'n' });
            map.Add('\u06BE'/*ARABIC LETTER HEH DOACHASHMEE*/, new char[] { 'h' });
            map.Add('\u06BF'/*ARABIC LETTER TCHEH WITH DOT ABOVE*/, new char[] { 't', 's', 'h' });
            map.Add('\u06C0'/*ARABIC LETTER HEH WITH YEH ABOVE*/, new char[] { 'h', 'y' });
            map.Add('\u06C1'/*ARABIC LETTER HEH GOAL*/, new char[] { 'h' });
            map.Add('\u06C2'/*ARABIC LETTER HEH GOAL WITH HAMZA ABOVE*/, new char[] { 'h' });
            map.Add('\u06C3'/*ARABIC LETTER TEH MARBUTA GOAL*/, new char[] { 't', 'a' });
            map.Add('\u06C4'/*ARABIC LETTER WAW WITH RING*/, new char[] { 'w' });
            map.Add('\u06C5'/*ARABIC LETTER KIRGHIZ OE*/, new char[] { 'o', 'e' });
            map.Add('\u06C6'/*ARABIC LETTER OE*/, new char[] { 'o', 'e' });
            map.Add('\u06C7'/*ARABIC LETTER U*/, new char[] { 'u' });
            map.Add('\u06C8'/*ARABIC LETTER YU*/, new char[] { 'y', 'u' });
            map.Add('\u06C9'/*ARABIC LETTER KIRGHIZ YU*/, new char[] { 'y', 'u' });
            map.Add('\u06CA'/*ARABIC LETTER WAW WITH TWO DOTS ABOVE*/, new char[] { 'w' });
            map.Add('\u06CB'/*ARABIC LETTER VE*/, new char[] { 'v' });
            map.Add('\u06CC'/*ARABIC LETTER FARSI YEH*/, new char[] { 'y' });
            map.Add('\u06CD'/*ARABIC LETTER YEH WITH TAIL*/, new char[] { 'y' });
            map.Add('\u06CE'/*ARABIC LETTER YEH WITH SMALL V*/, new char[] { 'y' });
            map.Add('\u06CF'/*ARABIC LETTER WAW WITH DOT ABOVE*/, new char[] { 'w' });
            map.Add('\u06D0'/*ARABIC LETTER E*/, new char[] { 'e' });
            map.Add('\u06D1'/*ARABIC LETTER YEH WITH THREE DOTS BELOW*/, new char[] { 'y' });
            map.Add('\u06D2'/*ARABIC LETTER YEH BARREE*/, new char[] { 'y' });
            map.Add('\u06D3'/*ARABIC LETTER YEH BARREE WITH HAMZA ABOVE*/, new char[] { 'y' });
            map.Add('\u06D4'/*ARABIC FULL STOP*/, new char[] { '.' });
            map.Add('\u06D5'/*ARABIC LETTER AE*/, new char[] { 'a', 'e' });
            // Small high Quranic annotation marks add nothing. The rubric signs at U+06DD, U+06DE
            // and U+06E9 become spaces instead and split words.
            map.Add('\u06D6'/*ARABIC SMALL HIGH LIGATURE SAD WITH LAM WITH ALEF MAKSURA*/, new char[] { });
            map.Add('\u06D7'/*ARABIC SMALL HIGH LIGATURE QAF WITH LAM WITH ALEF MAKSURA*/, new char[] { });
            map.Add('\u06D8'/*ARABIC SMALL HIGH MEEM INITIAL FORM*/, new char[] { });
            map.Add('\u06D9'/*ARABIC SMALL HIGH LAM ALEF*/, new char[] { });
            map.Add('\u06DA'/*ARABIC SMALL HIGH JEEM*/, new char[] { });
            map.Add('\u06DB'/*ARABIC SMALL HIGH THREE DOTS*/, new char[] { });
            map.Add('\u06DC'/*ARABIC SMALL HIGH SEEN*/, new char[] { });
            map.Add('\u06DD'/*ARABIC END OF AYAH*/, new char[] { ' ' });
            map.Add('\u06DE'/*ARABIC START OF RUB EL HIZB*/, new char[] { ' ' });
            // The small high zero marks map to the digit '0'. A vowelled Quranic text can
            // therefore gain digits that its unvowelled form lacks.
            map.Add('\u06DF'/*ARABIC SMALL HIGH ROUNDED ZERO*/, new char[] { '0' });
            map.Add('\u06E0'/*ARABIC SMALL HIGH UPRIGHT RECTANGULAR ZERO*/, new char[] { '0' });
            map.Add('\u06E1'/*ARABIC SMALL HIGH DOTLESS HEAD OF KHAH*/, new char[] { });
            map.Add('\u06E2'/*ARABIC SMALL HIGH MEEM ISOLATED FORM*/, new char[] { });
            map.Add('\u06E3'/*ARABIC SMALL LOW SEEN*/, new char[] { });
            map.Add('\u06E4'/*ARABIC SMALL HIGH MADDA*/, new char[] { });
            // Small waw and small yeh produce letters, but the small high yeh and noon that follow
            // add nothing.
            map.Add('\u06E5'/*ARABIC SMALL WAW*/, new char[] { 'w' });
            map.Add('\u06E6'/*ARABIC SMALL YEH*/, new char[] { 'y' });
            map.Add('\u06E7'/*ARABIC SMALL HIGH YEH*/, new char[] { });
            map.Add('\u06E8'/*ARABIC SMALL HIGH NOON*/, new char[] { });
            map.Add('\u06E9'/*ARABIC PLACE OF SAJDAH*/, new char[] { ' ' });
            map.Add('\u06EA'/*ARABIC EMPTY CENTRE LOW STOP*/, new char[] { });
            map.Add('\u06EB'/*ARABIC EMPTY CENTRE HIGH STOP*/, new char[] { });
            map.Add('\u06EC'/*ARABIC ROUNDED HIGH STOP WITH FILLED CENTRE*/, new char[] { });
            map.Add('\u06ED'/*ARABIC SMALL LOW MEEM*/, new char[] { });
            map.Add('\u06EE'/*ARABIC LETTER DAL WITH INVERTED V*/, new char[] { 'd' });
            map.Add('\u06EF'/*ARABIC LETTER REH WITH INVERTED V*/, new char[] { 'r' });
            map.Add('\u06F0'/*EXTENDED ARABIC-INDIC DIGIT ZERO*/, new char[] { '0' });
            map.Add('\u06F1'/*EXTENDED ARABIC-INDIC DIGIT ONE*/, new char[] { '1' });
            map.Add('\u06F2'/*EXTENDED ARABIC-INDIC DIGIT TWO*/, new char[] { '2' });
            map.Add('\u06F3'/*EXTENDED ARABIC-INDIC DIGIT THREE*/, new char[] { '3' });
            map.Add('\u06F4'/*EXTENDED ARABIC-INDIC DIGIT FOUR*/, new char[] { '4' });
            map.Add('\u06F5'/*EXTENDED ARABIC-INDIC DIGIT FIVE*/, new char[] { '5' });
            map.Add('\u06F6'/*EXTENDED ARABIC-INDIC DIGIT SIX*/, new char[] { '6' });
            map.Add('\u06F7'/*EXTENDED ARABIC-INDIC DIGIT SEVEN*/, new char[] { '7' });
            map.Add('\u06F8'/*EXTENDED ARABIC-INDIC DIGIT EIGHT*/, new char[] { '8' });
            map.Add('\u06F9'/*EXTENDED ARABIC-INDIC DIGIT NINE*/, new char[] { '9' });
            map.Add('\u06FA'/*ARABIC LETTER SHEEN WITH DOT BELOW*/, new char[] { 's', 'h' });
            map.Add('\u06FB'/*ARABIC LETTER DAD WITH DOT BELOW*/, new char[] { 'd' });
            map.Add('\u06FC'/*ARABIC LETTER GHAIN WITH DOT BELOW*/, new char[] { 'g', 'h' });
            map.Add('\u06FD'/*ARABIC SIGN SINDHI AMPERSAND*/, new char[] { '&' });
            map.Add('\u06FE'/*ARABIC SIGN SINDHI POSTPOSITION MEN*/, new char[] { ' ' });
            // This is the last entry of the main Arabic range. The Supplement starts at U+0750, so
            // the main Arabic map and the Supplement map can go into the same dictionary without a
            // key clash.
            map.Add('\u06FF'/*ARABIC LETTER HEH WITH INVERTED V*/, new char[] { 'h' });
        }

        /// <summary>
        /// Gets the Arabic Supplement Unicode (http://www.unicode.org/charts/PDF/U0750.pdf)
        /// to virtual phonetic map.
        /// </summary>
        /// <param name="map">The map that receives the Arabic Supplement Unicode to virtual phonetic entries.</param>
        private static void GetArabicSupMap(Dictionary<char, char[]> map)
        {
            // This method throws on a duplicate key, like the others. U+0750 to U+077F must not
            // already be in the map it is given.
            map.Add('\u0750'/*ARABIC LETTER BEH WITH THREE DOTS HORIZONTALLY BELOW*/, new char[] { 'b' });
            map.Add('\u0751'/*ARABIC LETTER BEH WITH DOT BELOW AND THREE DOTS ABOVE*/, new char[] { 'b' });
            map.Add('\u0752'/*ARABIC LETTER BEH WITH THREE DOTS POINTING UPWARDS BELOW*/, new char[] { 'b' });
            map.Add('\u0753'/*ARABIC LETTER BEH WITH THREE DOTS POINTING UPWARDS BELOW AND TWO DOTS ABOVE*/, new char[] { 'b' });
            map.Add('\u0754'/*ARABIC LETTER BEH WITH TWO DOTS BELOW AND DOT ABOVE*/, new char[] { 'b' });
            map.Add('\u0755'/*ARABIC LETTER BEH WITH INVERTED SMALL V BELOW*/, new char[] { 'b' });
            map.Add('\u0756'/*ARABIC LETTER BEH WITH SMALL V*/, new char[] { 'b' });
            map.Add('\u0757'/*ARABIC LETTER HAH WITH TWO DOTS ABOVE*/, new char[] { 'h' });
            map.Add('\u0758'/*ARABIC LETTER HAH WITH THREE DOTS POINTING UPWARDS BELOW*/, new char[] { 'h' });
            map.Add('\u0759'/*ARABIC LETTER DAL WITH TWO DOTS VERTICALLY BELOW AND SMALL TAH*/, new char[] { 'd' });
            map.Add('\u075A'/*ARABIC LETTER DAL WITH INVERTED SMALL V BELOW*/, new char[] { 'd' });
            map.Add('\u075B'/*ARABIC LETTER REH WITH STROKE*/, new char[] { 'r' });
            map.Add('\u075C'/*ARABIC LETTER SEEN WITH FOUR DOTS ABOVE*/, new char[] { 's' });
            map.Add('\u075D'/*ARABIC LETTER AIN WITH TWO DOTS ABOVE*/, new char[] { });
            map.Add('\u075E'/*ARABIC LETTER AIN WITH THREE DOTS POINTING DOWNWARDS ABOVE*/, new char[] { });
            map.Add('\u075F'/*ARABIC LETTER AIN WITH TWO DOTS VERTICALLY ABOVE*/, new char[] { });
            map.Add('\u0760'/*ARABIC LETTER FEH WITH TWO DOTS BELOW*/, new char[] { 'f' });
            map.Add('\u0761'/*ARABIC LETTER FEH WITH THREE DOTS POINTING UPWARDS BELOW*/, new char[] { 'f' });
            // These keheh variants give "kh", while plain keheh at U+06A9 and the keheh forms at
            // U+063B and U+063C give only 'k'.
            map.Add('\u0762'/*ARABIC LETTER KEHEH WITH DOT ABOVE AND TWO DOTS BELOW*/, new char[] { 'k', 'h' });
            map.Add('\u0763'/*ARABIC LETTER KEHEH WITH THREE DOTS BELOW*/, new char[] { 'k', 'h' });
            map.Add('\u0764'/*ARABIC LETTER KEHEH WITH THREE DOTS POINTING UPWARDS BELOW*/, new char[] { 'k', 'h' });
            map.Add('\u0765'/*ARABIC LETTER MEEM WITH DOT ABOVE*/, new char[] { 'm' });
            map.Add('\u0766'/*ARABIC LETTER MEEM WITH DOT BELOW*/, new char[] { 'm' });
            map.Add('\u0767'/*ARABIC LETTER NOON WITH TWO DOTS BELOW*/, new char[] { 'n' });
            // Letters combined with a small tah add a second character, 't'. So U+0768 becomes
            // "nt" and U+076E becomes "ht".
            map.Add('\u0768'/*ARABIC LETTER NOON WITH SMALL TAH*/, new char[] { 'n', 't' });
            map.Add('\u0769'/*ARABIC LETTER NOON WITH SMALL V*/, new char[] { 'n' });
            map.Add('\u076A'/*ARABIC LETTER LAM WITH BAR*/, new char[] { 'l' });
            map.Add('\u076B'/*ARABIC LETTER REH WITH TWO DOTS VERTICALLY ABOVE*/, new char[] { 'r' });
            map.Add('\u076C'/*ARABIC LETTER REH WITH HAMZA ABOVE*/, new char[] { 'r' });
            map.Add('\u076D'/*ARABIC LETTER SEEN WITH TWO DOTS VERTICALLY ABOVE*/, new char[] { 's' });
            map.Add('\u076E'/*ARABIC LETTER HAH WITH SMALL ARABIC LETTER TAH BELOW*/, new char[] { 'h', 't' });
            map.Add('\u076F'/*ARABIC LETTER HAH WITH SMALL ARABIC LETTER TAH AND TWO DOTS*/, new char[] { 'h', 't' });
            map.Add('\u0770'/*ARABIC LETTER SEEN WITH SMALL ARABIC LETTER TAH AND TWO DOTS*/, new char[] { 's', 't' });
            map.Add('\u0771'/*ARABIC LETTER REH WITH SMALL ARABIC LETTER TAH AND TWO DOTS*/, new char[] { 'r', 't' });
            map.Add('\u0772'/*ARABIC LETTER HAH WITH SMALL ARABIC LETTER TAH ABOVE*/, new char[] { 'h', 't' });
            map.Add('\u0773'/*ARABIC LETTER ALEF WITH EXTENDED ARABIC-INDIC DIGIT TWO ABOVE*/, new char[] { 'a' });
            map.Add('\u0774'/*ARABIC LETTER ALEF WITH EXTENDED ARABIC-INDIC DIGIT THREE ABOVE*/, new char[] { 'a' });
            map.Add('\u0775'/*ARABIC LETTER FARSI YEH WITH EXTENDED ARABIC-INDIC DIGIT TWO ABOVE*/, new char[] { 'y' });
            map.Add('\u0776'/*ARABIC LETTER FARSI YEH WITH EXTENDED ARABIC-INDIC DIGIT TWO BELOW*/, new char[] { 'y' });
            map.Add('\u0777'/*ARABIC LETTER FARSI YEH WITH EXTENDED ARABIC-INDIC DIGIT THREE ABOVE*/, new char[] { 'y' });
            map.Add('\u0778'/*ARABIC LETTER WAW WITH EXTENDED ARABIC-INDIC DIGIT TWO ABOVE*/, new char[] { 'w' });
            map.Add('\u0779'/*ARABIC LETTER WAW WITH EXTENDED ARABIC-INDIC DIGIT THREE ABOVE*/, new char[] { 'w' });
            map.Add('\u077A'/*ARABIC LETTER YEH BARREE WITH EXTENDED ARABIC-INDIC DIGIT TWO ABOVE*/, new char[] { 'y' });
            map.Add('\u077B'/*ARABIC LETTER YEH BARREE WITH EXTENDED ARABIC-INDIC DIGIT THREE ABOVE*/, new char[] { 'y' });
            map.Add('\u077C'/*ARABIC LETTER HAH WITH EXTENDED ARABIC-INDIC DIGIT FOUR BELOW*/, new char[] { 'h' });
            map.Add('\u077D'/*ARABIC LETTER SEEN WITH EXTENDED ARABIC-INDIC DIGIT FOUR ABOVE*/, new char[] { 's' });
            map.Add('\u077E'/*ARABIC LETTER SEEN WITH INVERTED V*/, new char[] { 's' });
            map.Add('\u077F'/*ARABIC LETTER KAF WITH TWO DOTS ABOVE*/, new char[] { 'k' });
        }

        /// <summary>
        /// Gets the Arabic Extended-A Unicode (http://www.unicode.org/charts/PDF/U08A0.pdf)
        /// to virtual phonetic map.
        /// </summary>
        /// <param name="map">The map that receives the Arabic Extended-A Unicode to virtual phonetic entries.</param>
        private static void GetArabicExtAMap(Dictionary<char, char[]> map)
        {
            // U+08A1 is skipped, so a lookup for it finds no entry in this map. U+08AD to U+08E3
            // are skipped as well. Anything reading the map has to handle a missing key for those
            // code points, because none of them map to an empty array.
            map.Add('\u08A0'/*ARABIC LETTER BEH WITH SMALL V BELOW*/, new char[] { 'b' });
            map.Add('\u08A2'/*ARABIC LETTER JEEM WITH TWO DOTS ABOVE*/, new char[] { 'j' });
            map.Add('\u08A3'/*ARABIC LETTER TAH WITH TWO DOTS ABOVE*/, new char[] { 't' });
            map.Add('\u08A4'/*ARABIC LETTER FEH WITH DOT BELOW AND THREE DOTS ABOVE*/, new char[] { 'f' });
            map.Add('\u08A5'/*ARABIC LETTER QAF WITH DOT BELOW*/, new char[] { 'q' });
            map.Add('\u08A6'/*ARABIC LETTER LAM WITH DOUBLE BAR*/, new char[] { 'l' });
            map.Add('\u08A7'/*ARABIC LETTER MEEM WITH THREE DOTS ABOVE*/, new char[] { 'm' });
            map.Add('\u08A8'/*ARABIC LETTER YEH WITH TWO DOTS BELOW AND HAMZA ABOVE*/, new char[] { 'y' });
            map.Add('\u08A9'/*ARABIC LETTER YEH WITH TWO DOTS BELOW AND DOT ABOVE*/, new char[] { 'y' });
            map.Add('\u08AA'/*ARABIC LETTER REH WITH LOOP*/, new char[] { 'r' });
            map.Add('\u08AB'/*ARABIC LETTER WAW WITH DOT WITHIN*/, new char[] { 'w' });
            map.Add('\u08AC'/*ARABIC LETTER ROHINGYA YEH*/, new char[] { 'y' });
            // Curly, open and tone marks from U+08E4 to U+08FE add nothing, the same as the
            // harakat in the main Arabic block. Small high waw at U+08F3 is the one exception and
            // gives 'w'.
            map.Add('\u08E4'/*ARABIC CURLY FATHA*/, new char[] { });
            map.Add('\u08E5'/*ARABIC CURLY DAMMA*/, new char[] { });
            map.Add('\u08E6'/*ARABIC CURLY KASRA*/, new char[] { });
            map.Add('\u08E7'/*ARABIC CURLY FATHATAN*/, new char[] { });
            map.Add('\u08E8'/*ARABIC CURLY DAMMATAN*/, new char[] { });
            map.Add('\u08E9'/*ARABIC CURLY KASRATAN*/, new char[] { });
            map.Add('\u08EA'/*ARABIC TONE ONE DOT ABOVE*/, new char[] { });
            map.Add('\u08EB'/*ARABIC TONE TWO DOTS ABOVE*/, new char[] { });
            map.Add('\u08EC'/*ARABIC TONE LOOP ABOVE*/, new char[] { });
            map.Add('\u08ED'/*ARABIC TONE ONE DOT BELOW*/, new char[] { });
            map.Add('\u08EE'/*ARABIC TONE TWO DOTS BELOW*/, new char[] { });
            map.Add('\u08EF'/*ARABIC TONE LOOP BELOW*/, new char[] { });
            map.Add('\u08F0'/*ARABIC OPEN FATHATAN*/, new char[] { });
            map.Add('\u08F1'/*ARABIC OPEN DAMMATAN*/, new char[] { });
            map.Add('\u08F2'/*ARABIC OPEN KASRATAN*/, new char[] { });
            map.Add('\u08F3'/*ARABIC SMALL HIGH WAW*/, new char[] { 'w' });
            map.Add('\u08F4'/*ARABIC FATHA WITH RING*/, new char[] { });
            map.Add('\u08F5'/*ARABIC FATHA WITH DOT ABOVE*/, new char[] { });
            map.Add('\u08F6'/*ARABIC KASRA WITH DOT BELOW*/, new char[] { });
            map.Add('\u08F7'/*ARABIC LEFT ARROWHEAD ABOVE*/, new char[] { });
            map.Add('\u08F8'/*ARABIC RIGHT ARROWHEAD ABOVE*/, new char[] { });
            map.Add('\u08F9'/*ARABIC LEFT ARROWHEAD BELOW*/, new char[] { });
            map.Add('\u08FA'/*ARABIC RIGHT ARROWHEAD BELOW*/, new char[] { });
            map.Add('\u08FB'/*ARABIC DOUBLE RIGHT ARROWHEAD ABOVE*/, new char[] { });
            map.Add('\u08FC'/*ARABIC DOUBLE RIGHT ARROWHEAD ABOVE WITH DOT*/, new char[] { });
            map.Add('\u08FD'/*ARABIC RIGHT ARROWHEAD ABOVE WITH DOT*/, new char[] { });
            map.Add('\u08FE'/*ARABIC DAMMA WITH DOT*/, new char[] { });
        }

        #endregion

        #region Devanagari

        /// <summary>
        /// Gets the Devanagari Unicode (http://www.unicode.org/charts/PDF/U0900.pdf)
        /// to virtual phonetic map.
        /// </summary>
        /// <param name="map">The map that receives the Devanagari Unicode to virtual phonetic entries.</param>
        private static void GetDevanagariMap(Dictionary<char, char[]> map)
        {
            // This method throws on a duplicate key, so U+0900 to U+097F must be added to a given
            // map only once.
            map.Add('\u0900'/*DEVANAGARI SIGN INVERTED CANDRABINDU*/, new char[] { });
            // Candrabindu and anusvara both give 'n', and visarga gives 'h'. Nasalised and
            // unmarked spellings therefore differ by one letter.
            map.Add('\u0901'/*DEVANAGARI SIGN CANDRABINDU*/, new char[] { 'n' });
            map.Add('\u0902'/*DEVANAGARI SIGN ANUSVARA*/, new char[] { 'n' });
            map.Add('\u0903'/*DEVANAGARI SIGN VISARGA*/, new char[] { 'h' });
            map.Add('\u0904'/*DEVANAGARI LETTER SHORT A*/, new char[] { 'a' });
            map.Add('\u0905'/*DEVANAGARI LETTER A*/, new char[] { 'a' });
            map.Add('\u0906'/*DEVANAGARI LETTER AA*/, new char[] { 'a' });
            map.Add('\u0907'/*DEVANAGARI LETTER I*/, new char[] { 'i' });
            map.Add('\u0908'/*DEVANAGARI LETTER II*/, new char[] { 'i' });
            map.Add('\u0909'/*DEVANAGARI LETTER U*/, new char[] { 'u' });
            map.Add('\u090A'/*DEVANAGARI LETTER UU*/, new char[] { 'u' });
            // Vocalic R maps to 'e', not 'r'. The same choice is used for the vowel signs at
            // U+0943 and U+0944, the letter at U+0960 and the Bengali equivalents.
            map.Add('\u090B'/*DEVANAGARI LETTER VOCALIC R*/, new char[] { 'e' });
            map.Add('\u090C'/*DEVANAGARI LETTER VOCALIC L*/, new char[] { 'l' });
            map.Add('\u090D'/*DEVANAGARI LETTER CANDRA E*/, new char[] { 'e' });
            map.Add('\u090E'/*DEVANAGARI LETTER SHORT E*/, new char[] { 'e' });
            map.Add('\u090F'/*DEVANAGARI LETTER E*/, new char[] { 'e' });
            // Independent vowels and their dependent signs map to the same strings. For example,
            // both U+0910 and U+0948 give "ai", so a vowel spelled either way matches.
            map.Add('\u0910'/*DEVANAGARI LETTER AI*/, new char[] { 'a', 'i' });
            map.Add('\u0911'/*DEVANAGARI LETTER CANDRA O*/, new char[] { 'o' });
            map.Add('\u0912'/*DEVANAGARI LETTER SHORT O*/, new char[] { 'o' });
            map.Add('\u0913'/*DEVANAGARI LETTER O*/, new char[] { 'o' });
            map.Add('\u0914'/*DEVANAGARI LETTER AU*/, new char[] { 'a', 'u' });
            map.Add('\u0915'/*DEVANAGARI LETTER KA*/, new char[] { 'k' });
            map.Add('\u0916'/*DEVANAGARI LETTER KHA*/, new char[] { 'k', 'h' });
            map.Add('\u0917'/*DEVANAGARI LETTER GA*/, new char[] { 'g' });
            map.Add('\u0918'/*DEVANAGARI LETTER GHA*/, new char[] { 'g', 'h' });
            map.Add('\u0919'/*DEVANAGARI LETTER NGA*/, new char[] { 'n', 'g' });
            // Ca gives "ts", while Bengali ca at U+099A gives "tc". The same sound in the two
            // scripts therefore does not produce the same string.
            map.Add('\u091A'/*DEVANAGARI LETTER CA*/, new char[] { 't', 's' });
            map.Add('\u091B'/*DEVANAGARI LETTER CHA*/, new char[] { 't', 's', 'h' });
            map.Add('\u091C'/*DEVANAGARI LETTER JA*/, new char[] { 'j' });
            // Aspirates are not always kept. Jha collapses to 'j', while kha, gha, tha and dha
            // keep their 'h'.
            map.Add('\u091D'/*DEVANAGARI LETTER JHA*/, new char[] { 'j' });
            map.Add('\u091E'/*DEVANAGARI LETTER NYA*/, new char[] { 'n', 'y' });
            map.Add('\u091F'/*DEVANAGARI LETTER TTA*/, new char[] { 't' });
            map.Add('\u0920'/*DEVANAGARI LETTER TTHA*/, new char[] { 't', 'h' });
            map.Add('\u0921'/*DEVANAGARI LETTER DDA*/, new char[] { 'd' });
            map.Add('\u0922'/*DEVANAGARI LETTER DDHA*/, new char[] { 'd', 'h' });
            map.Add('\u0923'/*DEVANAGARI LETTER NNA*/, new char[] { 'n' });
            map.Add('\u0924'/*DEVANAGARI LETTER TA*/, new char[] { 't' });
            map.Add('\u0925'/*DEVANAGARI LETTER THA*/, new char[] { 't', 'h' });
            map.Add('\u0926'/*DEVANAGARI LETTER DA*/, new char[] { 'd' });
            map.Add('\u0927'/*DEVANAGARI LETTER DHA*/, new char[] { 'd', 'h' });
            map.Add('\u0928'/*DEVANAGARI LETTER NA*/, new char[] { 'n' });
            map.Add('\u0929'/*DEVANAGARI LETTER NNNA*/, new char[] { 'n' });
            map.Add('\u092A'/*DEVANAGARI LETTER PA*/, new char[] { 'p' });
            // Pha maps to 'f', but Bengali pha at U+09AB gives "ph". Bha maps to 'v' in both
            // scripts.
            map.Add('\u092B'/*DEVANAGARI LETTER PHA*/, new char[] { 'f' });
            map.Add('\u092C'/*DEVANAGARI LETTER BA*/, new char[] { 'b' });
            map.Add('\u092D'/*DEVANAGARI LETTER BHA*/, new char[] { 'v' });
            map.Add('\u092E'/*DEVANAGARI LETTER MA*/, new char[] { 'm' });
            map.Add('\u092F'/*DEVANAGARI LETTER YA*/, new char[] { 'y' });
            map.Add('\u0930'/*DEVANAGARI LETTER RA*/, new char[] { 'r' });
            map.Add('\u0931'/*DEVANAGARI LETTER RRA*/, new char[] { 'r' });
            map.Add('\u0932'/*DEVANAGARI LETTER LA*/, new char[] { 'l' });
            map.Add('\u0933'/*DEVANAGARI LETTER LLA*/, new char[] { 'l' });
            map.Add('\u0934'/*DEVANAGARI LETTER LLLA*/, new char[] { 'l' });
            map.Add('\u0935'/*DEVANAGARI LETTER VA*/, new char[] { 'v' });
            map.Add('\u0936'/*DEVANAGARI LETTER SHA*/, new char[] { 's', 'h' });
            map.Add('\u0937'/*DEVANAGARI LETTER SSA*/, new char[] { 's' });
            map.Add('\u0938'/*DEVANAGARI LETTER SA*/, new char[] { 's' });
            map.Add('\u0939'/*DEVANAGARI LETTER HA*/, new char[] { 'h' });
            map.Add('\u093A'/*DEVANAGARI VOWEL SIGN OE*/, new char[] { 'e' });
            map.Add('\u093B'/*DEVANAGARI VOWEL SIGN OOE*/, new char[] { 'o' });
            // Nukta, avagraha and virama add nothing. A conjunct joined by virama therefore yields
            // its consonants side by side, with no vowel between them.
            map.Add('\u093C'/*DEVANAGARI SIGN NUKTA*/, new char[] { });
            map.Add('\u093D'/*DEVANAGARI SIGN AVAGRAHA*/, new char[] { });
            map.Add('\u093E'/*DEVANAGARI VOWEL SIGN AA*/, new char[] { 'a' });
            map.Add('\u093F'/*DEVANAGARI VOWEL SIGN I*/, new char[] { 'i' });
            map.Add('\u0940'/*DEVANAGARI VOWEL SIGN II*/, new char[] { 'i' });
            map.Add('\u0941'/*DEVANAGARI VOWEL SIGN U*/, new char[] { 'u' });
            map.Add('\u0942'/*DEVANAGARI VOWEL SIGN UU*/, new char[] { 'u' });
            map.Add('\u0943'/*DEVANAGARI VOWEL SIGN VOCALIC R*/, new char[] { 'e' });
            map.Add('\u0944'/*DEVANAGARI VOWEL SIGN VOCALIC RR*/, new char[] { 'e' });
            map.Add('\u0945'/*DEVANAGARI VOWEL SIGN CANDRA E*/, new char[] { 'e' });
            map.Add('\u0946'/*DEVANAGARI VOWEL SIGN SHORT E*/, new char[] { 'e' });
            map.Add('\u0947'/*DEVANAGARI VOWEL SIGN E*/, new char[] { 'e' });
            map.Add('\u0948'/*DEVANAGARI VOWEL SIGN AI*/, new char[] { 'a', 'i' });
            map.Add('\u0949'/*DEVANAGARI VOWEL SIGN CANDRA O*/, new char[] { 'o' });
            map.Add('\u094A'/*DEVANAGARI VOWEL SIGN SHORT O*/, new char[] { 'o' });
            map.Add('\u094B'/*DEVANAGARI VOWEL SIGN O*/, new char[] { 'o' });
            map.Add('\u094C'/*DEVANAGARI VOWEL SIGN AU*/, new char[] { 'a', 'u' });
            map.Add('\u094D'/*DEVANAGARI SIGN VIRAMA*/, new char[] { });
            map.Add('\u094E'/*DEVANAGARI VOWEL SIGN PRISHTHAMATRA E*/, new char[] { 'e' });
            map.Add('\u094F'/*DEVANAGARI VOWEL SIGN AW*/, new char[] { 'a', 'o' });
            // Om yields upper-case "OM". It is one of the few upper-case outputs, together with
            // the Arabic per mille and per ten thousand signs.
            map.Add('\u0950'/*DEVANAGARI OM*/, new char[] { 'O', 'M' });
            map.Add('\u0951'/*DEVANAGARI STRESS SIGN UDATTA*/, new char[] { });
            map.Add('\u0952'/*DEVANAGARI STRESS SIGN ANUDATTA*/, new char[] { });
            map.Add('\u0953'/*DEVANAGARI GRAVE ACCENT*/, new char[] { });
            map.Add('\u0954'/*DEVANAGARI ACUTE ACCENT*/, new char[] { });
            map.Add('\u0955'/*DEVANAGARI VOWEL SIGN CANDRA LONG E*/, new char[] { 'e' });
            map.Add('\u0956'/*DEVANAGARI VOWEL SIGN UE*/, new char[] { 'u', 'e' });
            map.Add('\u0957'/*DEVANAGARI VOWEL SIGN UUE*/, new char[] { 'u', 'e' });
            map.Add('\u0958'/*DEVANAGARI LETTER QA*/, new char[] { 'q' });
            map.Add('\u0959'/*DEVANAGARI LETTER KHHA*/, new char[] { 'k', 'h' });
            map.Add('\u095A'/*DEVANAGARI LETTER GHHA*/, new char[] { 'g', 'h' });
            // Za gives two characters, "za". The other nukta letters here give only consonants.
            map.Add('\u095B'/*DEVANAGARI LETTER ZA*/, new char[] { 'z', 'a' });
            map.Add('\u095C'/*DEVANAGARI LETTER DDDHA*/, new char[] { 'd', 'h' });
            map.Add('\u095D'/*DEVANAGARI LETTER RHA*/, new char[] { 'r' });
            map.Add('\u095E'/*DEVANAGARI LETTER FA*/, new char[] { 'f' });
            map.Add('\u095F'/*DEVANAGARI LETTER YYA*/, new char[] { 'y' });
            map.Add('\u0960'/*DEVANAGARI LETTER VOCALIC RR*/, new char[] { 'e' });
            map.Add('\u0961'/*DEVANAGARI LETTER VOCALIC LL*/, new char[] { 'l' });
            map.Add('\u0962'/*DEVANAGARI VOWEL SIGN VOCALIC L*/, new char[] { 'l' });
            map.Add('\u0963'/*DEVANAGARI VOWEL SIGN VOCALIC LL*/, new char[] { 'l' });
            // Danda and double danda both become a period followed by a space, so they end the
            // word as well.
            map.Add('\u0964'/*DEVANAGARI DANDA*/, new char[] { '.', ' ' });
            map.Add('\u0965'/*DEVANAGARI DOUBLE DANDA*/, new char[] { '.', ' ' });
            map.Add('\u0966'/*DEVANAGARI DIGIT ZERO*/, new char[] { '0' });
            map.Add('\u0967'/*DEVANAGARI DIGIT ONE*/, new char[] { '1' });
            map.Add('\u0968'/*DEVANAGARI DIGIT TWO*/, new char[] { '2' });
            map.Add('\u0969'/*DEVANAGARI DIGIT THREE*/, new char[] { '3' });
            map.Add('\u096A'/*DEVANAGARI DIGIT FOUR*/, new char[] { '4' });
            map.Add('\u096B'/*DEVANAGARI DIGIT FIVE*/, new char[] { '5' });
            map.Add('\u096C'/*DEVANAGARI DIGIT SIX*/, new char[] { '6' });
            map.Add('\u096D'/*DEVANAGARI DIGIT SEVEN*/, new char[] { '7' });
            map.Add('\u096E'/*DEVANAGARI DIGIT EIGHT*/, new char[] { '8' });
            map.Add('\u096F'/*DEVANAGARI DIGIT NINE*/, new char[] { '9' });
            // The abbreviation sign and the high spacing dot add nothing.
            map.Add('\u0970'/*DEVANAGARI ABBREVIATION SIGN*/, new char[] { });
            map.Add('\u0971'/*DEVANAGARI SIGN HIGH SPACING DOT*/, new char[] { });
            map.Add('\u0972'/*DEVANAGARI LETTER CANDRA A*/, new char[] { 'a' });
            map.Add('\u0973'/*DEVANAGARI LETTER OE*/, new char[] { 'e' });
            map.Add('\u0974'/*DEVANAGARI LETTER OOE*/, new char[] { 'e' });
            map.Add('\u0975'/*DEVANAGARI LETTER AW*/, new char[] { 'a', 'o' });
            map.Add('\u0976'/*DEVANAGARI LETTER UE*/, new char[] { 'u', 'e' });
            map.Add('\u0977'/*DEVANAGARI LETTER UUE*/, new char[] { 'u', 'e' });
            // U+0978 is skipped, so this block has a gap between U+0977 and U+0979. A lookup for
            // U+0978 finds no key at all, which is different from the empty array that silent
            // marks get.
            map.Add('\u0979'/*DEVANAGARI LETTER ZHA*/, new char[] { 'j' });
            map.Add('\u097A'/*DEVANAGARI LETTER HEAVY YA*/, new char[] { 'y' });
            map.Add('\u097B'/*DEVANAGARI LETTER GGA*/, new char[] { 'g' });
            map.Add('\u097C'/*DEVANAGARI LETTER JJA*/, new char[] { 'j' });
            map.Add('\u097D'/*DEVANAGARI LETTER GLOTTAL STOP*/, new char[] { });
            map.Add('\u097E'/*DEVANAGARI LETTER DDDA*/, new char[] { 'd' });
            map.Add('\u097F'/*DEVANAGARI LETTER BBA*/, new char[] { 'b' });
        }

        #endregion

        #region Bengali

        /// <summary>
        /// Gets the Bengali Unicode (http://www.unicode.org/charts/PDF/U0980.pdf)
        /// to virtual phonetic map.
        /// </summary>
        /// <param name="map">The map that receives the Bengali Unicode to virtual phonetic entries.</param>
        private static void GetBengaliMap(Dictionary<char, char[]> map)
        {
            // This method throws on a duplicate key, so U+0980 to U+09FF must be added to a given
            // map only once. Anji maps to a space and so separates words.
            map.Add('\u0980'/*BENGALI ANJI*/, new char[] { ' ' });
            map.Add('\u0981'/*BENGALI SIGN CANDRABINDU*/, new char[] { 'n' });
            map.Add('\u0982'/*BENGALI SIGN ANUSVARA*/, new char[] { 'n' });
            map.Add('\u0983'/*BENGALI SIGN VISARGA*/, new char[] { 'h' });
            // Code points marked unassigned map to a space rather than an empty array. A stray
            // code point in this range therefore splits words instead of joining its neighbours.
            // This block is the only one here that lists its unassigned slots, so the Bengali
            // range has no missing keys from U+0980 to U+09FF.
            map.Add('\u0984'/*unassigned*/, new char[] { ' ' });
            map.Add('\u0985'/*BENGALI LETTER A*/, new char[] { 'a' });
            map.Add('\u0986'/*BENGALI LETTER AA*/, new char[] { 'a' });
            map.Add('\u0987'/*BENGALI LETTER I*/, new char[] { 'i' });
            map.Add('\u0988'/*BENGALI LETTER II*/, new char[] { 'i' });
            map.Add('\u0989'/*BENGALI LETTER U*/, new char[] { 'u' });
            map.Add('\u098A'/*BENGALI LETTER UU*/, new char[] { 'u' });
            map.Add('\u098B'/*BENGALI LETTER VOCALIC R*/, new char[] { 'e' });
            map.Add('\u098C'/*BENGALI LETTER VOCALIC L*/, new char[] { 'l' });
            map.Add('\u098D'/*unassigned*/, new char[] { ' ' });
            map.Add('\u098E'/*unassigned*/, new char[] { ' ' });
            map.Add('\u098F'/*BENGALI LETTER E*/, new char[] { 'e' });
            map.Add('\u0990'/*BENGALI LETTER AI*/, new char[] { 'a', 'i' });
            map.Add('\u0991'/*unassigned*/, new char[] { ' ' });
            map.Add('\u0992'/*unassigned*/, new char[] { ' ' });
            map.Add('\u0993'/*BENGALI LETTER O*/, new char[] { 'o' });
            // Au gives "ao" here and at U+09CC, while Devanagari au gives "au". Equivalent vowels
            // in the two scripts therefore produce different strings.
            map.Add('\u0994'/*BENGALI LETTER AU*/, new char[] { 'a', 'o' });
            map.Add('\u0995'/*BENGALI LETTER KA*/, new char[] { 'k' });
            map.Add('\u0996'/*BENGALI LETTER KHA*/, new char[] { 'k', 'h' });
            map.Add('\u0997'/*BENGALI LETTER GA*/, new char[] { 'g' });
            map.Add('\u0998'/*BENGALI LETTER GHA*/, new char[] { 'g', 'h' });
            map.Add('\u0999'/*BENGALI LETTER NGA*/, new char[] { 'n', 'g' });
            map.Add('\u099A'/*BENGALI LETTER CA*/, new char[] { 't', 'c' });
            map.Add('\u099B'/*BENGALI LETTER CHA*/, new char[] { 't', 's', 'h' });
            map.Add('\u099C'/*BENGALI LETTER JA*/, new char[] { 'j' });
            map.Add('\u099D'/*BENGALI LETTER JHA*/, new char[] { 'j' });
            map.Add('\u099E'/*BENGALI LETTER NYA*/, new char[] { 'n', 'y' });
            map.Add('\u099F'/*BENGALI LETTER TTA*/, new char[] { 't' });
            map.Add('\u09A0'/*BENGALI LETTER TTHA*/, new char[] { 't', 'h' });
            map.Add('\u09A1'/*BENGALI LETTER DDA*/, new char[] { 'd' });
            // Ddha collapses to 'd', while Devanagari ddha at U+0922 gives "dh".
            map.Add('\u09A2'/*BENGALI LETTER DDHA*/, new char[] { 'd' });
            map.Add('\u09A3'/*BENGALI LETTER NNA*/, new char[] { 'n' });
            map.Add('\u09A4'/*BENGALI LETTER TA*/, new char[] { 't' });
            map.Add('\u09A5'/*BENGALI LETTER THA*/, new char[] { 't', 'h' });
            map.Add('\u09A6'/*BENGALI LETTER DA*/, new char[] { 'd' });
            map.Add('\u09A7'/*BENGALI LETTER DHA*/, new char[] { 'd', 'h' });
            map.Add('\u09A8'/*BENGALI LETTER NA*/, new char[] { 'n' });
            map.Add('\u09A9'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09AA'/*BENGALI LETTER PA*/, new char[] { 'p' });
            map.Add('\u09AB'/*BENGALI LETTER PHA*/, new char[] { 'p', 'h' });
            map.Add('\u09AC'/*BENGALI LETTER BA*/, new char[] { 'b' });
            map.Add('\u09AD'/*BENGALI LETTER BHA*/, new char[] { 'v' });
            map.Add('\u09AE'/*BENGALI LETTER MA*/, new char[] { 'm' });
            map.Add('\u09AF'/*BENGALI LETTER YA*/, new char[] { 'y' });
            map.Add('\u09B0'/*BENGALI LETTER RA*/, new char[] { 'r' });
            map.Add('\u09B1'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09B2'/*BENGALI LETTER LA*/, new char[] { 'l' });
            map.Add('\u09B3'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09B4'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09B5'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09B6'/*BENGALI LETTER SHA*/, new char[] { 's', 'h' });
            map.Add('\u09B7'/*BENGALI LETTER SSA*/, new char[] { 's' });
            map.Add('\u09B8'/*BENGALI LETTER SA*/, new char[] { 's' });
            map.Add('\u09B9'/*BENGALI LETTER HA*/, new char[] { 'h' });
            map.Add('\u09BA'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09BB'/*unassigned*/, new char[] { ' ' });
            // Nukta, avagraha, virama and the au length mark at U+09D7 add nothing. Unlike the
            // unassigned slots, they do not split words.
            map.Add('\u09BC'/*BENGALI SIGN NUKTA*/, new char[] { });
            map.Add('\u09BD'/*BENGALI SIGN AVAGRAHA*/, new char[] { });
            map.Add('\u09BE'/*BENGALI VOWEL SIGN AA*/, new char[] { 'a' });
            map.Add('\u09BF'/*BENGALI VOWEL SIGN I*/, new char[] { 'i' });
            map.Add('\u09C0'/*BENGALI VOWEL SIGN II*/, new char[] { 'i' });
            map.Add('\u09C1'/*BENGALI VOWEL SIGN U*/, new char[] { 'u' });
            map.Add('\u09C2'/*BENGALI VOWEL SIGN UU*/, new char[] { 'u' });
            map.Add('\u09C3'/*BENGALI VOWEL SIGN VOCALIC R*/, new char[] { 'e' });
            map.Add('\u09C4'/*BENGALI VOWEL SIGN VOCALIC RR*/, new char[] { 'e' });
            map.Add('\u09C5'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09C6'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09C7'/*BENGALI VOWEL SIGN E*/, new char[] { 'e' });
            map.Add('\u09C8'/*BENGALI VOWEL SIGN AI*/, new char[] { 'a', 'i' });
            map.Add('\u09C9'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09CA'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09CB'/*BENGALI VOWEL SIGN O*/, new char[] { 'o' });
            map.Add('\u09CC'/*BENGALI VOWEL SIGN AU*/, new char[] { 'a', 'o' });
            map.Add('\u09CD'/*BENGALI SIGN VIRAMA*/, new char[] { });
            map.Add('\u09CE'/*BENGALI LETTER KHANDA TA*/, new char[] { 't' });
            map.Add('\u09CF'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09D0'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09D1'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09D2'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09D3'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09D4'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09D5'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09D6'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09D7'/*BENGALI AU LENGTH MARK*/, new char[] { });
            map.Add('\u09D8'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09D9'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09DA'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09DB'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09DC'/*BENGALI LETTER RRA*/, new char[] { 'r' });
            map.Add('\u09DD'/*BENGALI LETTER RHA*/, new char[] { 'r' });
            map.Add('\u09DE'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09DF'/*BENGALI LETTER YYA*/, new char[] { 'y' });
            map.Add('\u09E0'/*BENGALI LETTER VOCALIC RR*/, new char[] { 'e' });
            map.Add('\u09E1'/*BENGALI LETTER VOCALIC LL*/, new char[] { 'l' });
            map.Add('\u09E2'/*BENGALI VOWEL SIGN VOCALIC L*/, new char[] { 'l' });
            map.Add('\u09E3'/*BENGALI VOWEL SIGN VOCALIC LL*/, new char[] { 'l' });
            map.Add('\u09E4'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09E5'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09E6'/*BENGALI DIGIT ZERO*/, new char[] { '0' });
            map.Add('\u09E7'/*BENGALI DIGIT ONE*/, new char[] { '1' });
            map.Add('\u09E8'/*BENGALI DIGIT TWO*/, new char[] { '2' });
            map.Add('\u09E9'/*BENGALI DIGIT THREE*/, new char[] { '3' });
            map.Add('\u09EA'/*BENGALI DIGIT FOUR*/, new char[] { '4' });
            map.Add('\u09EB'/*BENGALI DIGIT FIVE*/, new char[] { '5' });
            map.Add('\u09EC'/*BENGALI DIGIT SIX*/, new char[] { '6' });
            map.Add('\u09ED'/*BENGALI DIGIT SEVEN*/, new char[] { '7' });
            map.Add('\u09EE'/*BENGALI DIGIT EIGHT*/, new char[] { '8' });
            map.Add('\u09EF'/*BENGALI DIGIT NINE*/, new char[] { '9' });
            map.Add('\u09F0'/*BENGALI LETTER RA WITH MIDDLE DIAGONAL*/, new char[] { 'r' });
            map.Add('\u09F1'/*BENGALI LETTER RA WITH LOWER DIAGONAL*/, new char[] { 'r' });
            // Both rupee signs and the ganda mark become '$'. The currency numerators and
            // denominators from U+09F4 to U+09FA add nothing, so a fractional amount loses its
            // fraction.
            map.Add('\u09F2'/*BENGALI RUPEE MARK*/, new char[] { '$' });
            map.Add('\u09F3'/*BENGALI RUPEE SIGN*/, new char[] { '$' });
            map.Add('\u09F4'/*BENGALI CURRENCY NUMERATOR ONE*/, new char[] { });
            map.Add('\u09F5'/*BENGALI CURRENCY NUMERATOR TWO*/, new char[] { });
            map.Add('\u09F6'/*BENGALI CURRENCY NUMERATOR THREE*/, new char[] { });
            map.Add('\u09F7'/*BENGALI CURRENCY NUMERATOR FOUR*/, new char[] { });
            map.Add('\u09F8'/*BENGALI CURRENCY NUMERATOR ONE LESS THAN THE DENOMINATOR*/, new char[] { });
            map.Add('\u09F9'/*BENGALI CURRENCY DENOMINATOR SIXTEEN*/, new char[] { });
            map.Add('\u09FA'/*BENGALI ISSHAR*/, new char[] { });
            map.Add('\u09FB'/*BENGALI GANDA MARK*/, new char[] { '$' });
            // The tail of the block is listed as unassigned. Like the other unassigned entries,
            // these slots map to spaces, which keeps every code point through U+09FF present as a
            // key.
            map.Add('\u09FC'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09FD'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09FE'/*unassigned*/, new char[] { ' ' });
            map.Add('\u09FF'/*unassigned*/, new char[] { ' ' });
        }

        #endregion
    }
}
