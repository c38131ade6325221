/*
 * Read-only view of the settings that steer one alignment run: the output format, segment
 * breaking, on/off switches for text extraction and metadata, and the filter options; Options
 * implements it.
 */
using Dorvevex.IO.Bitext;
using Dorvevex.Text.Segmentation;

namespace Dorvevex.Alignment
{
    public interface IAlignmentOptions
    {
        OutputFormat OutputFormat { get; }
        BreakOptions BreakOptions { get; }
        bool Merge { get; }
        bool PreserveTextFormat { get; }
        bool RemoveBullets { get; }
        bool InsertFileNameAsFirstSegment { get; }
        bool IncludePathInFileName { get; }
        bool WritePathsInSegmentMeta { get; }
        bool WritePathsInBitextMeta { get; }
        bool ReadUnencodedHtmlAsUtf8 { get; }
        bool ExtractPptNotes { get; }
        bool OmmitLangTagsInHtmlBitexts { get; }
        bool FixBitextFileDate { get; }
        IFilterOptions FilterOptions { get; }
    }
}
