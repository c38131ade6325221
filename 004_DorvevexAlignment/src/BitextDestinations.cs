/*
 * Supplies two fixed, read-only directory names through static properties: "SRC" for source files
 * and "TGT" for target files.
 */
using Dorvevex.Globalization;


namespace Dorvevex.Alignment
{
    public static class BitextDestinations
    {
        public static string SourceFileDirectory
        {
            get;
        } = "SRC";
        public static string TargetFileDirectory
        {
            get;
        } = "TGT";
    }
}
