/*
 * Base for user-document writers that build tagged-text output. Each instance owns one
 * TaggedTextDocWriter, created with the same language and segmenter, which subclasses fill section
 * by section.
 */
using System;
using System.Collections.Generic;

using Aspose.Words;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.Text.Segmentation;

namespace Dorvevex.ContentParsing.Documents
{
    internal abstract class UserDocTaggedTextWriter : UserDocWriter
    {
        protected UserDocTaggedTextWriter(Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks)
            : base(lang, segmentMethod, sentences, blocks)
        {
            this._ttDoc = new TaggedTextDocWriter(lang, segmentMethod);
        }

        /// <summary>
        /// hasContent is passed straight to EndDocument; the XLIFF writer passes whether any unit
        /// was written.
        /// </summary>
        public Document CloseDocument(bool hasContent)
        {
            return this._ttDoc.EndDocument(hasContent);
        }
        protected TaggedTextDocWriter _ttDoc;
    }
}
