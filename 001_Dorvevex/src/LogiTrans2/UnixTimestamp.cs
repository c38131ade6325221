/*
 * Holds a count of seconds that only an explicit cast from long creates, and prints it as
 * invariant-culture digits.
 */
using System.Globalization;

namespace Dorvevex.LogiTrans2
{
    /// <summary>
    /// Seconds since 1970-01-01 UTC; the default value is the epoch.
    /// </summary>
    public struct UnixTimestamp
    {
        private readonly long _seconds;

        private UnixTimestamp(long seconds)
        {
            _seconds = seconds;
        }

        /// <summary>
        /// WeightedReference casts the parsed timestamp attribute through this, or 0 when the
        /// attribute is absent.
        /// </summary>
        public static explicit operator UnixTimestamp(long seconds) => new UnixTimestamp(seconds);

        /// <summary>
        /// Takes a numeric format for long: "D12" turns 1700000000 into 001700000000.
        /// </summary>
        public string ToString(string format) => _seconds.ToString(format, CultureInfo.InvariantCulture);

        public override string ToString() => _seconds.ToString(CultureInfo.InvariantCulture);
    }
}
