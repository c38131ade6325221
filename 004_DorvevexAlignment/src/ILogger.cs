/*
 * A log sink that takes one line at a time and then closes; FileLogger and TraceLogger implement
 * it.
 */
namespace Dorvevex.Alignment
{
    public interface ILogger
    {
        void WriteLine( string line );
        void Close();
    }
}
