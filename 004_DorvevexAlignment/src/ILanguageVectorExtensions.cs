/*
 * Builds "source-target" tags from each language's TxName in Languages.Ref; the array form maps
 * each vector in order.
 */
using System;
using Dorvevex.Globalization;

namespace Dorvevex.Alignment
{
    public static class ILanguageVectorExtensions
    {
        public static String ToTxLangTag(this ILanguageVector v)
        {
            return Languages.Ref[v.SourceLanguage].TxName + "-" + Languages.Ref[v.TargetLanguage].TxName;
        }
        public static string[] ToTxPairTagArray(this ILanguageVector[] v)
        {
            var r = new string[v.Length];
            for (int i = 0; i < r.Length; i++)
            {
                r[i] = v[i].ToTxLangTag();
            }
            return r;
        }
    }
}
