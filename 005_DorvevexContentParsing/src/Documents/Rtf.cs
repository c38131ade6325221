/*
 * Opens an RTF file, turns off revision tracking and merges runs that share formatting, then
 * either loads it as a user document through WordDocParser or streams its text line by line. The
 * whole file produces one Block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aspose.Words;
using Dorvevex.ContentParsing.Documents;
using Dorvevex.Globalization;
using Dorvevex.IO;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing.Documents
{
    static class Rtf
    {
        /// <summary>
        /// Convert RTF file to a Word 2007+ using the LT tagging othe non exportable corpuses.
        /// </summary>
        #region convert Rtf to Word 2007+

        public static Document CreateUserDoc(string srcFilePath, Language lang, Func<string, Language, string[]> segmentMethod, IList<Sentence> sentences, IList<LogiTrans2.Block> blocks)
        {
            var doc = Dorvevex.IO.Word.OpenRtf(srcFilePath);
            // These two steps run before parsing in both CreateUserDoc and ParseText, so both see
            // the same run structure.
            doc.TrackRevisions = false;
            doc.JoinRunsWithSameFormatting();

            // LoadUserDoc fills sentences, so the PIDs below are built from the count after
            // loading.
            WordDocParser.LoadUserDoc(doc, lang, segmentMethod, sentences, false, false, false);

            int pId = 0;
            // One Block for the whole file, keyed by its path. Its PIDs run from 0 upward, one per
            // sentence, so 3 sentences give [0, 1, 2]; the List constructor evaluates pId++ right
            // away.
            blocks.Add(new LogiTrans2.Block
            {
                Id = srcFilePath,
                PIDs = new List<int>(from s in sentences select pId++),
            });

            return doc;
        }
        #endregion

        #region convert Rtf
        /// <summary>
        /// Extract the RTF text to a TXT format, one paragraph by line.
        /// </summary>
        public static void ExtractText(string srcFilePath, string txtPath)
        {
            using (var writer = new System.IO.StreamWriter(txtPath))
                ParseText(srcFilePath, writer.WriteLine);
        }
        #endregion // convert Rtf

        #region parse Rtf
        public static void ParseText(string srcFilePath, Action<string> handleText)
        {
            var doc = Dorvevex.IO.Word.OpenRtf(srcFilePath);
            doc.TrackRevisions = false;
            doc.JoinRunsWithSameFormatting();

            WordDocParser.ParseText(doc, WordDocParser.WordDocParsing.LtText(false, false, false), handleText);
        }
        #endregion // parse Rtf
    }
}
