using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dorvevex.Globalization;

namespace Dorvevex.IO.Bitext
{
    /// <summary>
    /// Base for writers that emit aligned source/target segments; subclasses supply header, segment
    /// and footer output, and this class owns the writer, stream and handle for disposal.
    /// </summary>
    internal abstract class BitextWriter : IDisposable
    {
        #region Attributes

        protected static AssemblyName _callingAssembly;

        private SafeFileHandle _handle;

        private Stream _stream;

        private TextWriter _writer;

        private string _docTitle;

        private Language _srcLang;
        private Language _tgtLang;

        private string _srcPath;
        private string _tgtPath;

        private Dictionary<string, string> _meta;

        #endregion Attributes

        #region Constructors

        static BitextWriter()
        {
            // The entry assembly can be null when called from unmanaged code, so the executing
            // assembly stands in.
            var entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
            if(entryAssembly == null)
            {
                entryAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            }

            _callingAssembly = entryAssembly.GetName();
        }

        #endregion Constructors

        protected SafeFileHandle Handle
        {
            get { return _handle; }
            set { _handle = value; }
        }

        protected Stream Stream
        {
            get { return _stream; }
            set { _stream = value; }
        }

        protected TextWriter Writer
        {
            get { return _writer; }
            set { _writer = value; }
        }

        protected string DocTitle
        {
            get { return _docTitle; }
            set { _docTitle = value; }
        }

        protected Language SrcLang
        {
            get { return _srcLang; }
        }

        protected Language TgtLang
        {
            get { return _tgtLang; }
        }

        protected string SrcPath
        {
            get { return _srcPath; }
        }

        protected string TgtPath
        {
            get { return _tgtPath; }
        }

        /// <summary>
        /// Sets the source and target file paths.  Both values are stored as-is into segment attributes @file.
        /// </summary>
        /// <param name="srcPath"></param>
        /// <param name="tgtPath"></param>
        public void SetSourceFilePair(string srcPath, string tgtPath)
        {
            this._srcPath = srcPath;
            this._tgtPath = tgtPath;
        }

        protected Dictionary<string, string> Meta
        {
            get { return _meta; }
        }

        /// <summary>
        /// Set the value of the meta from name-value pair.
        /// </summary>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">The text value of the parameter</param>
        public void SetMetaValue(string name, string value)
        {
            _meta[name] = value;
        }

        #region Constructors

        /// <summary>
        /// The meta dictionary is kept by reference, so SetMetaValue changes the caller's
        /// dictionary too. A null meta makes SetMetaValue and GetMetaInfo throw.
        /// </summary>
        protected BitextWriter(Language srcLang, Language tgtLang, 
                Dictionary<string,string> meta)
        {
            _srcLang = srcLang;
            _tgtLang = tgtLang;
            _meta = meta;
        }

        protected BitextWriter(TextWriter writer, string docTitle, Language srcLang, Language tgtLang,
                Dictionary<string,string> meta)
            : this(srcLang, tgtLang, meta)
        {
            _docTitle = docTitle;
            _writer = writer;
        }

        #endregion Constructors

        #region Methods

        protected abstract void WriteHeader();

        public virtual void WriteTraceableSegment(SegmentBase seg)
        {
            // Dictionary.Add throws if "file" is already present, so a segment can pass through
            // here only once. The paths are null until SetSourceFilePair is called.
            seg.SrcValueAttributes.Add("file", this.SrcPath);
            seg.TgtValueAttributes.Add("file", this.TgtPath);

            WriteSegment(seg);
        }

        public abstract void WriteSegment(SegmentBase seg);

        protected abstract void WriteFooter();

        /// <summary>
        /// Writes the footer of the document, then closes the TextWriter
        /// (flushing data and releasing resources).
        /// </summary>
        public virtual void Close()
        {
            // The footer must be written before closing, since a closed writer rejects further
            // writes.
            WriteFooter();
            _writer.Close();
        }

        #endregion Methods

        #region Utility Methods

        /// <summary>
        /// Takes the name of meta (for out-of-band data)... the header attribute names
        /// of the meta data section are expected to be the same as sgml-style
        /// attribute names.
        /// </summary>
        /// <param name="name">The name of the meta attribute name for a 
        /// STREAM header</param>
        /// <param name="defaultVal">Default value if not found in _meta.</param>
        /// <returns>Returns the meta info or the defaultVal, in that order.</returns>
        protected string GetMetaInfo(string name, string defaultVal)
        {
            // A key mapped to null counts as missing and yields defaultVal.
            if (_meta.ContainsKey(name) && _meta[name] != null)
                return _meta[name];

            return defaultVal;
        }

        /// <summary>
        /// Takes the textData (source/target) and embeds the codeInserts, which
        /// are code for markers.
        /// </summary>
        /// <param name="w"></param>
        /// <param name="textData"></param>
        /// <param name="codeInserts"></param>
        protected static void WriteXmlSegData(System.Xml.XmlWriter w, string textData,
            IEnumerable<FormatCode> codeInserts)
        {
            int s = 0;
            foreach (FormatCode c in codeInserts)
            {
                // Each code's Position is an offset into textData and must not be below the
                // previous one or beyond textData.Length, otherwise Substring throws. For "abcdef"
                // with codes at 2 and 4 the output is "ab", code, "cd", code, "ef"; equal
                // positions just write an empty run.
                w.WriteString(textData.Substring(s, c.Position - s));
                // Code data goes out unescaped, so it must already be well-formed XML.
                w.WriteRaw(c.Data);
                s = c.Position;
            }

            w.WriteString(textData.Substring(s, textData.Length - s));
        }

        #endregion Utility Methods

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        bool _disposed;
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing once _disposed is set.
            if(!_disposed)
            {
                // The writer is disposed before the stream and handle so its buffered text is
                // flushed into them first.
                if(disposing)
                {
                    // Dispose managed resources.
                    if(_writer != null)
                        _writer.Dispose();
                    if(_stream != null)
                        _stream.Dispose();
                    if(_handle != null)
                        _handle.Dispose();
                }
                // There are no unmanaged resources to release, but
                // if we add them, they need to be released here.

                _writer = null;
                _stream = null;
                _handle = null;
                _disposed = true;
            }
        }
        #endregion IDisposable Members
    }
}
