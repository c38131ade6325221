/*
 * Compares two strings character by character and rewrites both through their ref parameters so
 * each shows a marker at the first differing position, returning whether any difference was found.
 */
using System;
using System.Linq;

namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// SmartAssert helps the programmer/tester to see what is wrong
    ///   when comparing two strings, by marking the place of the
    ///   first difference in both of them.
    /// </summary>
    public class SmartAssert
    {
        /// <summary>
        /// Example: "abc" and "abd" become "ab**&lt;FIRST DIFF HERE&gt;**c" and "ab**&lt;FIRST DIFF
        /// HERE&gt;**d", and the method returns true. Equal strings come back as equal copies, and
        /// it returns false.
        /// </summary>
        public static bool HighlightFirstDifference(
            ref string expected, ref string actual)
        {
            bool isDifferent = false;
            string expectedReadyForDisplay = "";
            string actualReadyForDisplay = "";
            int commonLength = Math.Min(expected.Length, actual.Length);
            int maxLength = Math.Max(expected.Length, actual.Length);
            int i;
            
            for (i = 0; i < commonLength; ++i) {
                if (expected[i] != actual[i]) {
                    expectedReadyForDisplay +=
                        "**<FIRST DIFF HERE>**" + expected.Substring(i);
                    actualReadyForDisplay +=
                        "**<FIRST DIFF HERE>**" + actual.Substring(i);
                    isDifferent = true;
                    break;
                }
                expectedReadyForDisplay += expected[i];
                actualReadyForDisplay += actual[i];
            }
            // This branch handles the case where one string is a prefix of the other. For "ab" and
            // "abc", i ends at 2, so expected becomes "ab**<FIRST DIFF HERE>**" and actual gets
            // "c" after the marker.
            if (!isDifferent && i < maxLength) {
                isDifferent = true;
                expectedReadyForDisplay +=
                    "**<FIRST DIFF HERE>**" + expected.Substring(i);
                actualReadyForDisplay +=
                    "**<FIRST DIFF HERE>**" + actual.Substring(i);
            }
            // Both ref arguments are overwritten even when no difference was found.
            expected = expectedReadyForDisplay;
            actual = actualReadyForDisplay;
            return isDifferent;
        }
    }
}
