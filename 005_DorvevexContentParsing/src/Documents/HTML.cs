/*
 * Handles HTML files through HtmlDocWorker. Extraction reports each fragment's RawText, and the
 * user document gets one numbered section per fragment. Reinsertion feeds the translated fragments
 * to a fresh worker on the source file, which replaces them in the order they were extracted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Words;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing.Documents
{
    public static class HTML
    {
        #region Extract Text

        public static void ExtractText(string inDocPath, string outTxtPath)
        {
            using (var writer = new StreamWriter(outTxtPath))
            {
                ParseText(inDocPath,
                    t => writer.WriteLine(t));
            }
        }

        /// <summary>
        /// A null handler is allowed: the file is still loaded and split into fragments.
        /// </summary>
        public static void ParseText(string inDocPath, Action<string> handleText)
        {
            var htmlWorker = new HtmlDocWorker(inDocPath);

            foreach (var fragment in htmlWorker.GetDocFragments())
            {
                handleText?.Invoke(fragment.RawText);
            }
        }

        #endregion

        #region UserDoc

        public static Document CreateUserDoc(string srcFilePath, Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks)
        {
            var htmlWorker = new HtmlDocWorker(srcFilePath);
            var fragments = htmlWorker.GetDocFragments();
            return CreateUserDoc(fragments, lang, segmentMethod, sentences, blocks);
        }

        private static Document CreateUserDoc(List<TaggedTextFragment> content, Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks)
        {
            var writer = new TaggedTextDocWriter(lang, segmentMethod);
            for (int i = 0; i <= content.Count - 1; i++)
            {
                // Section numbers start at 1, and each section's block is appended in fragment
                // order.
                writer.AddSection(i + 1, content[i].RawText, content[i].TaggedText, sentences, TaggedTextParsingTool.Html, out var blockInfo);
                blocks.Add(blockInfo);
            }
            // Passes whether at least one section was written.
            return writer.EndDocument(content.Count > 0);
        }
        #endregion

        #region Reinsertion

        public static void ReinsertTranslation(string ltDocPath, string srcFilePath, string outFilePath)
        {
            var content = Word.ReadTranslatedHtmlContent(ltDocPath);
            var htmlWorker = new HtmlDocWorker(srcFilePath);
            // Arguments are evaluated left to right, so GetReplacedHtml sets encoding before it is
            // passed on, and the output keeps the encoding detected for the source file.
            File.WriteAllText(outFilePath, htmlWorker.GetReplacedHtml(content, out var encoding), encoding);
        }

        #endregion
    }
}
