/*
 * Finds the longest run of characters shared by two strings using dynamic programming, returning
 * its length and, through sequence, its text. A null or empty input gives 0 and an empty string.
 * When several common substrings share the maximum length, the first one reached while scanning
 * str1 is kept, since only a strictly longer match replaces it.
 */
using System.Text;

namespace Dorvevex.TranslationSpotting
{
    public class LongestCommonSubstringFinder
    {
        public static int Find(string str1, string str2, out string sequence)
        {
            sequence = string.Empty;
            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
                return 0;

            // num[i, j] is the length of the common substring ending at str1[i] and str2[j]; the
            // table takes memory proportional to the product of the two lengths.
            var num = new int[str1.Length, str2.Length];
            var maxlen = 0;
            var lastSubsBegin = 0;
            var sequenceBuilder = new StringBuilder();

            for (var i = 0; i < str1.Length; i++)
            {
                for (var j = 0; j < str2.Length; j++)
                {
                    if (str1[i] != str2[j])
                    {
                        num[i, j] = 0;
                    }
                    else
                    {
                        if ((i == 0) || (j == 0))
                            num[i, j] = 1;
                        else
                            num[i, j] = 1 + num[i - 1, j - 1];
                        if (num[i, j] > maxlen)
                        {
                            maxlen = num[i, j];
                            // Example with "abcde" and "xbcdy": lengths 1, 2 and 3 are reached at
                            // i = 1, 2 and 3, all starting at index 1. So 'c' and 'd' are appended
                            // to "b", giving "bcd" and a length of 3.
                            var thisSubsBegin = i - num[i, j] + 1;
                            if (lastSubsBegin == thisSubsBegin)
                            {//if the current LCS is the same as the last time this block ran
                                sequenceBuilder.Append(str1[i]);
                            }
                            else //this block resets the string builder if a different LCS is found
                            {
                                lastSubsBegin = thisSubsBegin;
                                sequenceBuilder.Length = 0; //clear it
                                sequenceBuilder.Append(str1.Substring(lastSubsBegin, (i + 1) - lastSubsBegin));
                            }
                        }
                    }
                }
            }
            sequence = sequenceBuilder.ToString();
            return maxlen;
        }
    }
}
