/*
 * Extension methods that export reference data as TMX and classify the source file. OutputAsTmx
 * walks the segments and skips repeats. From each remaining segment it collects the edited applied
 * text and every reference match as source/target pairs, drops duplicates through AddBtSeg, then
 * writes the remaining pairs with a TMX writer and closes it. DocName and UserDocExtension derive
 * names from SourceFilePath, and DocName relies on the extension table in SourceFormat.
 */
using System;
using System.IO;

using Dorvevex.Globalization;
using Dorvevex.IO.Bitext;
using System.Collections.Generic;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.LogiTrans2
{
    using SourceFormatKind = SourceFormat;
    internal static class LogiTransDataExtensions
    {
        /// <summary>
        /// Uses the data's own SrcLang and TgtLang as the TMX languages.
        /// </summary>
        public static void OutputAsTmx(this ILogiTransData refData, string path)
            => OutputAsTmx(refData, path, refData.SrcLang, refData.TgtLang);
        public static void OutputAsTmx(this ILogiTransData refData, string path, Language src, Language tgt)
        {
            // Keyed by the hash that AddBtSeg computes, so each pair that survives is written
            // once.
            var btSegs = new Dictionary<int, SegmentBase>();
            foreach (var seg in refData.Segments)
            {
                // Segments flagged IsRepeat contribute nothing, neither applied text nor matches.
                if (!seg.IsRepeat)
                {
                    // Applied text still of type Original adds no pair; any other applied text is
                    // paired with the segment's original text.
                    if (seg.AppliedText.Type != AppliedTextType.Original)
                        btSegs.AddBtSeg(new SegmentBase(0, seg.OriginalText, seg.AppliedText.Data));
                    foreach (var rMatch in seg.Matches)
                        btSegs.AddBtSeg(new SegmentBase(0, rMatch.MatchedSentence.Text, rMatch.MatchedTranslation.Text));
                }
            }
            var tmx = TmxBitextWriter.Create(path, src, tgt, new Dictionary<string, string>(), new List<string>(), new DocumentPropertyCollection());
            foreach (var btSegKey in btSegs.Keys)
                tmx.WriteSegment(btSegs[btSegKey]);
            tmx.Close();
        }
        private static bool AddBtSeg(this Dictionary<int, SegmentBase> btSegs, SegmentBase btSeg)
        {
            // Two pairs whose concatenated source and target markup hash alike count as
            // duplicates; only the first one added is kept.
            int key = (btSeg.SrcMarkup() + btSeg.TgtMarkup()).GetHashCode();
            if (!btSegs.ContainsKey(key))
            {
                btSegs.Add(key, btSeg);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only for MsWord sources is the extension dropped: "report.docx" gives "report", while
        /// "page.html" stays "page.html".
        /// </summary>
        public static string DocName(this ILogiTransData ltData) =>
            (ltData.SourceFormat() == SourceFormatKind.MsWord)
                ? Path.GetFileNameWithoutExtension(ltData.SourceFilePath)
                : Path.GetFileName(ltData.SourceFilePath);
        public static string UserDocExtension(this ILogiTransData ltData)
        {
            var ext = Path.GetExtension(ltData.SourceFilePath).ToUpper();
            // ToUpper makes the test case-insensitive; ".doc" and ".dot" give ".LT.doc", and every
            // other extension, ".docx" or none, gives ".LT.docx".
            return ((ext == ".DOC") || (ext == ".DOT")) ? ".LT.doc" : ".LT.docx";
        }
        /// <summary>
        /// Spreadsheet and slide extensions map to NoFormat and web, XML and localization
        /// extensions to Markup; anything unlisted, including a path with no extension, falls
        /// through to MsWord.
        /// </summary>
        public static SourceFormat SourceFormat(this ISourceData ltData)
        {
            switch (Path.GetExtension(ltData.SourceFilePath).ToUpper())
            {
                case ".XLS":
                case ".XLSM":
                case ".XLSX":
                case ".PPT":
                case ".PPTM":
                case ".PPTX":
                    return SourceFormatKind.NoFormat;
                case ".HTM":
                case ".HTML":
                case ".MHT":
                case ".MHTML":
                case ".IDML":
                case ".XLF":
                case ".XLIFF":
                case ".SDLXLIFF":
                case ".PO":
                case ".YAML":
                case ".XML":
                    return SourceFormatKind.Markup;
            }
            return SourceFormatKind.MsWord;
        }
    }
}
