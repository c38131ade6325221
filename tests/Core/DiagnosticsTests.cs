/*
 * Checks that the daily log listener writes to a file named after today's date, drops messages
 * below its level, and deletes old dated logs.
 */
using System.IO;
using Dorvevex.Diagnostics;
using Xunit;

namespace Dorvevex.Tests.Core
{
    public class DiagnosticsTests
    {
        [Fact]
        public void DailyLogFileWritesDatedFileAndFiltersByLevel()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // With the level at Warning, the Error message is written and the Info one is dropped.
            var listener = new DailyLogFileTraceListener(folder, "app", 60000) { Level = TraceLevel.Warning };
            listener.WriteLine("kept error", TraceLevel.Error);
            listener.WriteLine("dropped info", TraceLevel.Info);
            // Closing the listener writes everything out before the file is read.
            listener.Close();

            // The file name is the prefix, today's date as yyyyMMdd, then ".log".
            var file = Path.Combine(folder, "app" + System.DateTime.Today.ToString("yyyyMMdd") + ".log");
            var text = File.ReadAllText(file);
            Assert.Contains("kept error", text);
            Assert.DoesNotContain("dropped info", text);
            Assert.Matches(@"^\[\d{8}\.\d{6}\.\d{3}\]\[\d{5}\] kept error", text);

            // A log with a date stamp far in the past is old enough to be removed.
            var old = Path.Combine(folder, "app20000101.log");
            File.WriteAllText(old, "");
            // CleanOldLogs returns the number of files it deleted: here only the old log, while
            // today's file stays.
            Assert.Equal(1, listener.CleanOldLogs(7));
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(file));
        }
    }
}
