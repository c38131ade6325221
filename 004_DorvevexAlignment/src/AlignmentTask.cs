/*
 * Describes an alignment job by plain file paths and languages. Only the three path strings are
 * data-contract members; the languages, properties and write times are not serialized. The
 * explicit IAlignmentData members derive names with Path.GetFileName and pass the paths through
 * unchanged. The Alignment getter builds a fresh IAlignment on every read and queries the file
 * system for both files' last write times each time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dorvevex.Alignment
{
    using System.IO;
    using Dorvevex.Globalization;

    [DataContract]
    public class AlignmentTask : IAlignmentData
    {
        [DataMember]
        public string Source { get; private set; }

        [DataMember]
        public string Target { get; private set; }

        [DataMember]
        public string Bitext { get; private set; }
        public AlignmentTask(Language srcLang, string source, Language tgtLang, string target, string bitext)
        {
            SourceLang = srcLang;
            TargetLang = tgtLang;
            Source = source;
            Target = target;
            Bitext = bitext;
        }

        public Language SourceLang { get; }
        public Language TargetLang { get; }
        /// <summary>
        /// Explicit auto-properties, so these times can be read or set only through an
        /// IAlignmentData reference.
        /// </summary>
        DateTime IAlignmentData.SrcLastWrite { get; set; }
        DateTime IAlignmentData.TgtLastWrite { get; set; }
        string IAlignmentData.SourceName => Path.GetFileName(Source);
        string IAlignmentData.TargetName => Path.GetFileName(Target);
        string IAlignmentData.BitextName => Path.GetFileName(Bitext);
        public IReadOnlyDictionary<string, string> SourceProperties { get; set; }
        public IReadOnlyDictionary<string, string> TargetProperties { get; set; }

        #region Explicit Interface Implementation

        string IAlignmentData.SourcePath => Source;

        string IAlignmentData.TargetPath => Target;

        string IAlignmentData.BitextPath => Bitext;

        #endregion


        /// <summary>
        /// Each read creates new objects and calls File.GetLastWriteTime for source and target, so
        /// repeated reads can reflect files changed on disk.
        /// </summary>
        IAlignment IAlignmentData.Alignment
        {
            get
            {
                return new Alignment()
                {
                    SrcLang = this.SourceLang.CultureName,
                    TgtLang = this.TargetLang.CultureName,
                    SrcFile = new FileResource
                    {
                        Name = Path.GetFileName(this.Source),
                        Path = this.Source,
                        LastWriteTime = System.IO.File.GetLastWriteTime(this.Source)
                    },
                    TgtFile = new FileResource
                    {
                        Name = Path.GetFileName(this.Target),
                        Path = this.Target,
                        LastWriteTime = System.IO.File.GetLastWriteTime(this.Target)
                    },
                    BitextPath = this.Bitext
                };
            }
        }

        private class Alignment : IAlignment
        {
            public string SrcLang { get; set; }
            public string TgtLang { get; set; }
            public IFileResource SrcFile { get; set; }
            public IFileResource TgtFile { get; set; }
            public string BitextPath { get; set; }
        }
        /// <summary>
        /// Url and Data always return null, so a consumer can reach the content only through Path.
        /// </summary>
        private class FileResource : IFileResource
        {
            public string Name { get; set; }
            public string Path { get; set; }
            public string Url => null;
            public byte[] Data => null;
            public DateTime LastWriteTime { get; set; }
        }
    }
}
