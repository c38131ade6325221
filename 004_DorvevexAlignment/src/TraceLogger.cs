/*
 * Sends log lines to System.Diagnostics.Trace, tagging each line with the given path. The
 * constructor writes a start marker, and Close writes an end marker.
 */
using System.Diagnostics;

namespace Dorvevex.Alignment
{
    public class TraceLogger : ILogger
    {
        private string _path;
        public TraceLogger( string path )
        {
            _path = path;
            Trace.WriteLine( "START LOG: " + _path );
        }
        public void WriteLine( string line )
        {
            Trace.WriteLine( "\t" + _path + ": " + line );
        }
        public void Close()
        {
            Trace.WriteLine( "END LOG: " + _path );
        }
    }
}
