using System;

namespace Dorvevex.Net
{
    /// <summary>
    /// An error reply from the LogiTerm web server, or a reply that can't be read.
    /// </summary>
    public class LogiTermServerException : Exception
    {
        public LogiTermServerException(string message) : base(message) { }
    }
}
