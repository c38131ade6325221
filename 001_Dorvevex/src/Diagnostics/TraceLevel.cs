/*
 * Severity levels as single-digit strings, lower digits more severe; listeners compare only the
 * first character.
 */
namespace Dorvevex.Diagnostics
{
    public static class TraceLevel
    {
        public static readonly string Trace = "4";
        public static readonly string Info = "3";
        public static readonly string Warning = "2";
        public static readonly string Error = "1";
    }
}
