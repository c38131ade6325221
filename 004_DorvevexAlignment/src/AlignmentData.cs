/*
 * Two IAlignmentData implementations are defined here. AlignmentData computes names, paths and
 * languages from a wrapped IAlignment each time they are read. BitextOverride wraps another
 * IAlignmentData and replaces only the bitext path and name. Every other member, setters included,
 * is forwarded to the inner object, so writes through the wrapper change the wrapped instance.
 */
using System;
using System.Collections.Generic;

namespace Dorvevex.Alignment
{
    using System.IO;
    using Dorvevex.Globalization;

    internal class AlignmentData : IAlignmentData
    {
        public IAlignment Alignment { get; }
        public AlignmentData(IAlignment alignment)
        {
            this.Alignment = alignment;
        }
        public string SourceName => this.Alignment.SrcFile.Name;
        public string TargetName => this.Alignment.TgtFile.Name;
        /// <summary>
        /// Null when the alignment has no bitext path; otherwise only the file name part, without
        /// the directory.
        /// </summary>
        public string BitextName => this.Alignment.BitextPath == null ? null : Path.GetFileName(this.Alignment.BitextPath);
        /// <summary>
        /// When the source file has no path of its own, a path in the temp directory is built from
        /// its name, e.g. "a.docx" becomes "&lt;temp&gt;/a.docx". TargetPath below does the same
        /// for the target.
        /// </summary>
        public string SourcePath => this.Alignment.SrcFile.Path ?? Path.Combine(Path.GetTempPath(), this.Alignment.SrcFile.Name);
        public string TargetPath => this.Alignment.TgtFile.Path ?? Path.Combine(Path.GetTempPath(), this.Alignment.TgtFile.Name);
        public string BitextPath => this.Alignment.BitextPath;
        /// <summary>
        /// The language is looked up in Languages.Ref by the culture string stored on the
        /// alignment, on every read.
        /// </summary>
        public Language SourceLang => Languages.Ref[this.Alignment.SrcLang];
        public Language TargetLang => Languages.Ref[this.Alignment.TgtLang];
        public IReadOnlyDictionary<string, string> SourceProperties { get; set; }
        public IReadOnlyDictionary<string, string> TargetProperties { get; set; }
        public DateTime SrcLastWrite { get; set; }
        public DateTime TgtLastWrite { get; set; }
    }
    public class BitextOverride : IAlignmentData
    {
        private IAlignmentData _alignmentData;
        private string _bitextPath;
        public BitextOverride(IAlignmentData alignmentData, string bitextPath)
        {
            _alignmentData = alignmentData;
            _bitextPath = bitextPath;
        }
        public IAlignment Alignment => _alignmentData.Alignment;
        string IAlignmentData.SourceName => _alignmentData.SourceName;
        string IAlignmentData.TargetName => _alignmentData.TargetName;
        /// <summary>
        /// Derived from the override path, not from the wrapped data, so name and path stay
        /// consistent.
        /// </summary>
        string IAlignmentData.BitextName => Path.GetFileName(_bitextPath);
        string IAlignmentData.SourcePath => _alignmentData.SourcePath;
        string IAlignmentData.TargetPath => _alignmentData.TargetPath;
        string IAlignmentData.BitextPath => _bitextPath;
        Language IAlignmentData.SourceLang => _alignmentData.SourceLang;
        Language IAlignmentData.TargetLang => _alignmentData.TargetLang;
        /// <summary>
        /// Setters write into the wrapped data, so values set here are seen by every other holder
        /// of that instance.
        /// </summary>
        IReadOnlyDictionary<string, string> IAlignmentData.SourceProperties { get => _alignmentData.SourceProperties; set => _alignmentData.SourceProperties = value; }
        IReadOnlyDictionary<string, string> IAlignmentData.TargetProperties { get => _alignmentData.TargetProperties; set => _alignmentData.TargetProperties = value; }
        DateTime IAlignmentData.SrcLastWrite { get => _alignmentData.SrcLastWrite; set => _alignmentData.SrcLastWrite = value; }
        DateTime IAlignmentData.TgtLastWrite { get => _alignmentData.TgtLastWrite; set => _alignmentData.TgtLastWrite = value; }
    }
}
