/*
 * Base for user-document writers that lay their content out as one Word table. The constructor
 * opens a fresh document with the table already started, and subclasses add rows through the
 * shared builder. CloseDocument then ends the table and hands back the document.
 */
using System;
using System.Collections.Generic;

using Aspose.Words;
using Aspose.Words.Tables;
using Dorvevex.ContentParsing.Documents;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.Text.Segmentation;

namespace Dorvevex.ContentParsing.Documents
{
    internal abstract class UserDocTableWriter : UserDocWriter
    {
        protected UserDocTableWriter(Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks)
            : base(lang, segmentMethod, sentences, blocks)
        {
            this._doc = new Document();
            this._docBuilder = new DocumentBuilder(_doc);
            // Margins are given in points, the unit Aspose page setup uses.
            this._docBuilder.PageSetup.LeftMargin = 40;
            this._docBuilder.PageSetup.RightMargin = 40;
            this._docBuilder.StartTable();
            this._docBuilder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
        }

        /// <summary>
        /// Call this once, after the last row; rows added after the table is ended would fall
        /// outside it. The closure is recorded in _isClosed.
        /// </summary>
        public Document CloseDocument()
        {
            this._docBuilder.EndTable();
            this._isClosed = true;
            return this._doc;
        }

        protected Document _doc;
        protected DocumentBuilder _docBuilder;
        protected bool _isClosed;
    }
}
