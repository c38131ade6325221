/*
 * Prefixes each message with a local timestamp and the managed thread id before passing it to the
 * base text writer.
 */
namespace Dorvevex.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Threading;

    public class TimestampedWriterTraceListener : TextWriterTraceListener
    {
        public TimestampedWriterTraceListener(string fileName)
            : base(fileName)
        { }

        public TimestampedWriterTraceListener(string fileName, string name)
            : base(fileName, name)
        { }

        /// <summary>
        /// Wraps the already-bracketed prefix and message in another pair of brackets, so the
        /// output starts with "[[" and has no line ending.
        /// </summary>
        public override void Write(string message)
        {
            base.Write("[" + FormatTraceMessage(message) + "]");
        }

        public override void WriteLine(string message)
        {
            base.WriteLine(FormatTraceMessage(message));
        }

        private static string FormatTraceMessage(string message)
        {
            DateTime now = DateTime.Now;
            int threadId = Thread.CurrentThread.ManagedThreadId;

            // Yields [yyyyMMdd.HHmmss.fff][thread] message; thread id 12 prints as 00012, and the
            // year has no padding.
            return String.Format(CultureInfo.InvariantCulture, @"[{1}{2:00}{3:00}.{4:00}{5:00}{6:00}.{7:000}][{0:00000}] {8}", threadId, now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond, message);
        }
    }
}
