/*
 * Static helpers for plain-text sources. One turns a text file into a segmented user document and
 * records a single block for it. The other copies a file's extracted text out as UTF-8 lines.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using Aspose.Words;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing.Documents
{
    internal static class Text
    {
        public static Document CreateUserDoc(string srcFilePath, Language lang, Func<string, Language, string[]> segmentMethod, IList<Sentence> sentences, IList<LogiTrans2.Block> blocks)
        {
            Document userDoc = IO.Word.OpenTextFile(srcFilePath);
            userDoc.TrackRevisions = false;
            userDoc.JoinRunsWithSameFormatting();
            WordDocParser.LoadUserDoc(userDoc, lang, segmentMethod, sentences, false, false, false);
            // The block lists one id per entry of the whole sentences list, counting from 0. Ids 0
            // to Count-1 are therefore recorded, including any sentences that were already in the
            // list before this call.
            int pId = 0;
            blocks.Add(new LogiTrans2.Block
            {
                Id = srcFilePath,
                PIDs = new List<int>(sentences.Select(s => pId++))
            });
            return userDoc;
        }

        public static void ExtractText(string inTxtPath, string outTxtPath)
        {
            // When the input and output paths are equal, nothing is written, so the file being
            // parsed is never truncated by the writer.
            if (inTxtPath != outTxtPath)
            {
                using (StreamWriter writer = new StreamWriter(outTxtPath, false, System.Text.Encoding.UTF8))
                {
                    Legacy.ParseAnyText(inTxtPath, t => writer.WriteLine(t));
                }
            }
        }
    }
}
