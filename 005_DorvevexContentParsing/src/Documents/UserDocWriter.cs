/*
 * Base state for user-document writers, plus the static routine that writes segmented text into a
 * Word builder. Each non-blank segment becomes a Sentence appended to the shared sentences list
 * and a bookmark named from its index. A parallel block string records placeholders and line
 * breaks so the layout can be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Aspose.Words;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing.Documents
{
    internal abstract class UserDocWriter
    {
        protected UserDocWriter(Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks)
        {
            this._lang = lang;
            this._segmentMethod = segmentMethod;
            this._sentences = sentences;
            this._blocks = blocks;
        }

        /// <summary>
        /// Sentence ids are the positions the sentences take in the shared list. With three
        /// sentences already present and two non-blank segments, blockPIds is [3, 4] and blockData
        /// holds [&amp;3] and [&amp;4], with any whitespace between them.
        /// </summary>
        internal static void WriteBookmarkedText(DocumentBuilder docBuilder, string text, Language lang, Func<string, Language, string[]> segmentMethod, IList<Sentence> sentences,
            out IReadOnlyList<int> blockPIds, out string blockData)
        {
            List<int> localPIds = new List<int>();
            StringBuilder localBlockData = new StringBuilder();
            foreach (string seg in segmentMethod(text, lang))
            {
                // Whitespace-only segments produce no sentence or bookmark. They are written as
                // they are and kept in the block data, with line breaks turned into <br>.
                if (seg.IsWhitespace())
                {
                    localBlockData.Append(_linebreakRx.Replace(seg, "<br>"));
                    docBuilder.Write(seg);
                    continue;
                }
                Sentence s = new Sentence(seg, lang);
                // The id is read before the Add below, so it matches the index this sentence will
                // occupy; swapping the two lines would shift every id by one.
                WriteSentence(docBuilder, seg, s, sentences.Count, localBlockData);
                localPIds.Add(sentences.Count);
                sentences.Add(s);
            }
            blockPIds = localPIds;
            blockData = localBlockData.ToString();
        }

        internal static void WriteSentence(DocumentBuilder docBuilder, string seg, Sentence s, int pId, StringBuilder block)
        {
            // Leading and trailing whitespace are written outside the bookmark, so the bookmark
            // spans only the sentence text. Both whitespace counts are used as lengths into seg.
            if (s.InitialWhitespace > 0)
            {
                string spcs = seg.Substring(0, s.InitialWhitespace);
                docBuilder.Write(spcs);
                block.Append(_linebreakRx.Replace(spcs, "<br>"));
            }
            string bkmkName = LogiTrans2.Helper.FormatBookmarkName(pId);
            docBuilder.StartBookmark(bkmkName);
            docBuilder.Write(s.Text);
            docBuilder.EndBookmark(bkmkName);
            block.AppendFormat("[&{0}]", pId);
            if (s.TrailingWhitespace > 0)
            {
                string spcs = seg.Substring(seg.Length - s.TrailingWhitespace, s.TrailingWhitespace);
                docBuilder.Write(spcs);
                block.Append(_linebreakRx.Replace(spcs, "<br>"));
            }
        }

        /// <summary>
        /// CRLF is tried before LF, so a Windows line end yields one &lt;br&gt; rather than two.
        /// (char)11 also counts as a break, while a lone CR does not.
        /// </summary>
        static Regex _linebreakRx = new Regex("\r\n|\n|" + (char)11);
        protected Language _lang;
        protected Func<string, Language, string[]> _segmentMethod;
        protected List<Sentence> _sentences;
        protected IList<Block> _blocks;
    }
}
