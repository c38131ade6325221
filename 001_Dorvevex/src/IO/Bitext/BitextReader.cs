using System.Collections.Generic;
using Dorvevex.Globalization;
using System;
using System.IO;
using System.Text;
using System.Xml;
using Dorvevex.LogiTrans2.Sentences;


namespace Dorvevex.IO.Bitext
{
    /// <summary>
    /// Abstract class that is inherited for bitext reader objects.
    /// </summary>
    internal abstract class BitextReader
        : IDisposable
    {
        private TextReader _stream;
        private int _fileCrcHash;
        private int _subModuleId;
        private int _segCount;
        private bool _disposed;


        public abstract Language SourceLang
        {
            get;
        }


        public abstract Language TargetLang
        {
            get;
        }


        public abstract string SourceData
        {
            get;
        }


        public abstract string TargetData
        {
            get;
        }


        public abstract SegmentAttributeCollection CurrentAttributes
        {
            get;
        }


        protected TextReader Stream
        {
            get
            {
                return _stream;
            }
            set
            {
                _stream = value;
            }
        }


        /// <summary>
        /// Gets the file checksum that has been embedded in the bitext header.
        /// </summary>
        public int FileCrcHash
        {
            get
            {
                return _fileCrcHash;
            }
            protected set
            {
                _fileCrcHash = value;
            }
        }


        /// <summary>
        /// Gets the ID of the submodule that created the bitext file.
        /// </summary>
        public int SubModuleId
        {
            get
            {
                return _subModuleId;
            }
            protected set
            {
                _subModuleId = value;
            }
        }


        /// <summary>
        /// Number of segments read so far: 0 before the first successful Read, 1 while on the first
        /// segment, and unchanged once Read returns false.
        /// </summary>
        public int CurrentSegmentId
        {
            get
            {
                return _segCount;
            }
        }


        /// <summary>
        /// By default there is no formatting, and each access yields a new empty list, so readers
        /// that have spans must override this.
        /// </summary>
        public virtual IReadOnlyList<FormatSpan> SourceSpans
        {
            get
            {
                return new List<FormatSpan>();
            }
        }

        public virtual IReadOnlyList<FormatSpan> TargetSpans
        {
            get
            {
                return new List<FormatSpan>();
            }
        }


        /// <summary>
        /// Constructor class that takes a stream to read from and a file checksum.
        /// </summary>
        /// <param name="stream">Input stream from which to read.</param>
        /// <param name="fileCrc">File checksum obtained through the bitext header.</param>
        /// <param name="subModId">ID of the submodule that created the bitext file.</param>
        protected BitextReader(TextReader stream, int fileCrc, int subModId)
            : this()
        {
            _stream = stream;
            _fileCrcHash = fileCrc;
            _subModuleId = subModId;
        }


        /// <summary>
        /// Leaves the stream null; a subclass must assign Stream before reading or closing.
        /// </summary>
        protected BitextReader()
        {
            _stream = null;
            _segCount = 0;
        }


        /// <summary>
        /// Obtains the next bitext segment, if available.
        /// </summary>
        /// <returns>True if another segment was read from the stream; otherwise, false.</returns>
        public bool Read()
        {
            // The counter advances only when a segment was actually read, so a failed read at end
            // of data leaves the id on the last segment.
            if (ReadSegment())
            {
                _segCount++;

                return true;
            }
            else
            {
                return false;
            }
        }


        public abstract Segment CurrentSegment();


        /// <summary>
        /// Obtains the next bitext segment, if available.
        /// 
        /// <para />The segment is read from the input stream if found.
        /// </summary>
        /// <returns>True if segment data was found; otherwise, false.</returns>
        protected abstract bool ReadSegment();


        /// <summary>
        /// Builds an element tag from the current node, if it is an element.
        /// </summary>
        /// <param name="r">Reader positioned on the node.</param>
        /// <returns>The element tag with its attributes; otherwise, an empty string.</returns>
        protected static string GetTag(XmlReader r)
        {
            StringBuilder b = new StringBuilder("<");

            // Only element nodes produce a tag, e.g. element seg with attribute id of 3 gives <seg
            // id="3">.
            if (r.NodeType == XmlNodeType.Element)
            {
                b.Append(r.Name);

                // Walking the attributes leaves the reader on the last attribute node rather than
                // on the element itself.
                while (r.MoveToNextAttribute())
                {
                    b.AppendFormat(" {0}=\"{1}\"", r.Name, r.Value);
                }

                b.Append('>');

                return b.ToString();
            }
            else
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Needs a stream to be set; after Dispose the stream is null.
        /// </summary>
        public virtual void Close()
        {
            _stream.Close();
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing. The stream is disposed only on the explicit path, since a
            // finalizer must not touch other managed objects, but the reference is cleared either
            // way.
            if (!_disposed)
            {
                if (disposing && _stream != null)
                {
                    _stream.Dispose();
                }

                _stream = null;
                _disposed = true;
            }
        }
    }
}
