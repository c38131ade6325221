/*
 * Writes log lines to a text file through one StreamWriter, which is opened in append or overwrite
 * mode and held until Close or Dispose.
 */
using System;
using System.IO;

namespace Dorvevex.Alignment
{
    public class FileLogger : ILogger, IDisposable
    {
        private StreamWriter _writer;
        public FileLogger(string path, bool append)
        {
            _writer = new StreamWriter(path, append);
        }

        /// <summary>
        /// The lock object is static, so writes from all FileLogger instances are serialized, not
        /// just writes to one file.
        /// </summary>
        private static readonly object locker = new object();
        public void WriteLine(string line)
        {
            lock (locker)
            {
                _writer.WriteLine(line);
            }
        }

        public void Close()
        {
            _writer.Close();
        }

        public void Dispose()
        {
            ((IDisposable)_writer).Dispose();
        }
    }
}
