/*
 * Base for text extractors: subclasses define WriteLine, output goes to a StreamWriter that
 * overwrites the file at path, and Close must be called to flush it.
 */
using System.IO;

namespace Dorvevex.ContentParsing.Documents
{
    internal abstract class UserDocTextExtractor
    {
        public abstract void WriteLine(string text);

        protected UserDocTextExtractor(string path)
        {
            this._writer = new StreamWriter(path);
        }

        public void Close()
        {
            this._writer.Close();
        }

        protected TextWriter _writer;
    }
}
