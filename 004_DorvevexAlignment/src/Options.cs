using System.Runtime.Serialization;

using Dorvevex.Text.Segmentation;
using Dorvevex.IO.Bitext;

namespace Dorvevex.Alignment
{

    /// <summary>
    /// Serialized via DataContract; OutputFormat and BreakOptions have private setters and are set only by the
    /// constructor or the serializer.
    /// </summary>
    [DataContract]
    [KnownType(typeof(FilterOptions))]
    public class Options : IAlignmentOptions
    {
        /// <summary>
        /// Translation file format.
        /// </summary>
        [DataMember]
        public OutputFormat OutputFormat
        {
            get; private set;
        }

        /// <summary>
        /// This and the next two flags default to true; all other bool options default to false.
        /// </summary>
        [DataMember]
        public bool WritePathsInBitextMeta { get; set; } = true;

        [DataMember]
        public bool ReadUnencodedHtmlAsUtf8 { get; set; } = true;

        [DataMember]
        public bool InsertFileNameAsFirstSegment { get; set; } = true;

        /// <summary>
        /// Format used for the break options.
        /// </summary> 
        [DataMember]
        public BreakOptions BreakOptions
        {
            get; private set;
        }

        /// <summary>
        /// true if formatting (bold, italic, etc) of the source file to be preserved in the bitext.
        /// </summary> 
        [DataMember]
        public bool PreserveTextFormat
        {
            get; set;
        }

        /// <summary>
        /// true if extracting notes in ppt files.
        /// </summary>
        [DataMember]
        public bool ExtractPptNotes
        {
            get; set;
        }

        [DataMember]
        public bool WritePathsInSegmentMeta
        {
            get; set;
        }

        /// <summary>
        /// true if merging the files.
        /// </summary>
        [DataMember]
        public bool Merge
        {
            get; set;
        }

        /// <summary>
        /// true if removing the bullets in the source file.
        /// </summary>
        [DataMember]
        public bool RemoveBullets
        {
            get; set;
        }


        /// <summary>
        /// true if including the path in the file name.
        /// </summary>
        [DataMember]
        public bool IncludePathInFileName
        {
            get; set;
        }


        /// <summary>
        /// true to ommit language-tags in the HTML Bitexts
        /// </summary>
        [DataMember]
        public bool OmmitLangTagsInHtmlBitexts
        {
            get; set;
        }



        /// <summary>
        /// true ot fix bitext file dates based on source/target
        /// </summary>
        [DataMember]
        public bool FixBitextFileDate
        {
            get; set;
        }
        /// <summary>
        /// Defaults to a FilterOptions instance so callers can read filters without a null check.
        /// </summary>
        [DataMember]
        public IFilterOptions FilterOptions
        {
            get; set;
        } = new FilterOptions();

        /// <summary>
        /// Format and break options are fixed for the lifetime of the instance.
        /// </summary>
        public Options( OutputFormat outputFormat, BreakOptions breakOptions )
        {
            OutputFormat = outputFormat;
            BreakOptions = breakOptions;
        }
    }
}
