/*
 * Writes trace output through a timestamping inner listener into log files in one folder, and
 * filters categorised messages against a one-character level threshold. With a positive interval,
 * each file name carries the day's yyyyMMdd stamp. A System.Timers timer then checks on each tick
 * whether the day has changed, and if so closes the current file and opens the next one. Without a
 * positive interval, one undated file is used. CleanOldLogs reads the stamp back from file names
 * to delete files older than a given number of days.
 */
namespace Dorvevex.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using Timers = System.Timers;

    public class DailyLogFileTraceListener : TraceListener
    {
        private readonly string _logName;
        private readonly string _logFolder;
        private readonly string _logPath;

        private string _logDateStamp;

        private TextWriterTraceListener _listener;

        private readonly Timers.Timer _timer;
        private readonly double _interval;

        /// <summary>
        /// Holds a TraceLevel digit string and defaults to "2", so only categories whose first
        /// character is '1' or '2' pass the filters.
        /// </summary>
        private string _threshold = TraceLevel.Warning;

        public string Level {
            get { return _threshold; }
            set { _threshold = value; }
        }

        public DailyLogFileTraceListener(string logFolder, string logName, double interval)
        {
            _logName = logName;
            _logFolder = logFolder;
            _logPath = Path.Combine(_logFolder, _logName);

            // The interval is in milliseconds, as System.Timers.Timer takes it; zero or negative
            // leaves _timer null and _logDateStamp unset, so no rollover ever happens.
            if (interval > 0)
            {
                _logDateStamp = GetSystemDateStamp();
                _listener = GetNewListener(_logPath, _logDateStamp);

                _interval = interval;
                _timer = new Timers.Timer(_interval);
                _timer.Elapsed += new Timers.ElapsedEventHandler(timer_Elapsed);
                _timer.Start();
            }
            else
            {
                _listener = GetNewListener(_logPath + ".log");
            }
        }

        public int CleanOldLogs(int days)
        {
            int deleted = 0;

            if (days > 0)
            {
                // The comparison below is strict: with days 7, a file stamped exactly seven days
                // before today is kept and one stamped eight days before is deleted.
                DateTime edge = DateTime.Today.AddDays(-days);
                string[] logFiles = Directory.GetFiles(_logFolder, _logName + "*");

                foreach (string log in logFiles)
                {
                    DateTime date;

                    // Files that match the name prefix but have no parsable stamp, such as the
                    // undated .log file, are skipped.
                    if (TryGetDateFromLogName(log, out date) && date < edge)
                    {
                        File.Delete(log);
                        deleted++;
                    }
                }
            }

            return deleted;
        }

        private void timer_Elapsed(object sender, Timers.ElapsedEventArgs e)
        {
            WriteLine("Log File Change Verification");

            string currentDateStamp = GetSystemDateStamp();

            // Messages written before the swap go to the expiring file; the stamp is updated only
            // after the continuation message, so that message can name the previous file.
            if (!currentDateStamp.Equals(_logDateStamp))
            {
                WriteLine("Log file " + _logDateStamp + " has expired. Logging will continue in file " + currentDateStamp + ".");

                _listener.Close();
                _listener = GetNewListener(_logPath, currentDateStamp);

                WriteLine("Session continued from log file " + _logDateStamp + ".");
                _logDateStamp = currentDateStamp;
            }
            else
            {
                WriteLine("System date stamp consistent with log file signature. Logging will continue...");
            }

            _listener.Flush();
        }

        public override void Write(string message, string category)
        {
            // Only first characters are compared, so a category must be non-empty; with threshold
            // "2", category "3" is dropped and "1" is written.
            if (category[0] <= _threshold[0])
            {
                Write(message);
            }
        }

        public override void Write(string message)
        {
            _listener.Write(message);
        }

        public override void WriteLine(string message, string category)
        {
            if (category[0] <= _threshold[0])
            {
                WriteLine(message);
            }
        }

        public override void WriteLine(string message)
        {
            _listener.WriteLine(message);
        }

        public override void Flush()
        {
            _listener.Flush();
        }

        public override void Close()
        {
            base.Close();
            _listener.Close();
        }

        private static TextWriterTraceListener GetNewListener(string logPath, string logDateStamp)
        {
            return GetNewListener(GetLogFileName(logPath, logDateStamp));
        }

        private static TextWriterTraceListener GetNewListener(string logFileName)
        {
            return new TimestampedWriterTraceListener(logFileName);
        }

        private static string GetLogFileName(string logPath, string logDateStamp)
        {
            return logPath + logDateStamp + ".log";
        }

        /// <summary>
        /// Expects names ending in yyyyMMdd.log, with the year at Length-12, month at Length-8 and
        /// day at Length-6. NumberStyles.None admits only digits, and an impossible date such as
        /// month 13 makes the DateTime constructor throw and the method return false.
        /// </summary>
        private static bool TryGetDateFromLogName(string logName, out DateTime date)
        {
            int year;
            int month;
            int day;

            if (logName.Length > 11 &&
                Int32.TryParse(logName.Substring(logName.Length - 12, 4), NumberStyles.None, CultureInfo.InvariantCulture, out year) &&
                Int32.TryParse(logName.Substring(logName.Length - 8, 2), NumberStyles.None, CultureInfo.InvariantCulture, out month) &&
                Int32.TryParse(logName.Substring(logName.Length - 6, 2), NumberStyles.None, CultureInfo.InvariantCulture, out day))
            {
                try
                {
                    date = new DateTime(year, month, day);
                }
                catch (ArgumentOutOfRangeException)
                {
                    date = DateTime.Now;
                    return false;
                }

                return true;
            }
            else
            {
                date = DateTime.Now;
                return false;
            }
        }

        private static string GetSystemDateStamp()
        {
            // Invariant culture keeps the stamp digits-only and eight characters long, matching
            // the layout TryGetDateFromLogName reads back.
            return DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
