/*
 * Builds a Word document holding one table in which each section takes two rows. The first row is
 * hidden and holds the five-digit index and the key, Base64-encoded from UTF-8. The second row
 * holds the tagged source, with tags coloured, and a working cell with one bookmark per sentence.
 * The constructor starts the table, AddSection is called once per section, and EndDocument closes
 * the table. The static readers reopen a saved document and read the rows in pairs, using the
 * column constants.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Aspose.Words;
using Aspose.Words.Tables;
using Dorvevex.ContentParsing.Documents;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing.Documents
{
    class TaggedTextDocWriter
    {
        /// <summary>
        /// In the key row, column 1 is the merged cell holding the Base64 key.
        /// </summary>
        const int _keyTextColNdx = 1; // sentence file and XLIFF (column w/ id+target) including pre-translated documents
        /// <summary>
        /// In the content row, column 1 holds the tagged source text.
        /// </summary>
        const int _taggedTextColNdx = 1; // other documents (docx,html,pptx)
        /// <summary>
        /// In the content row, column 2 is the working cell whose text is read back as the
        /// translation.
        /// </summary>
        const int _workingTextColNdx = 2;

        Document _document;
        DocumentBuilder _docBuilder;
        string _defaultFontName;
        double _defaultFontSize;
        System.Drawing.Color _defaultFontColor;

        /// <summary>
        /// Half an inch, which is 36 points, applied to the left and right page margins.
        /// </summary>
        double _docMargin = Aspose.Words.ConvertUtil.InchToPoint(0.5);

        // col1: index (xxxxx) & key (base64)
        double _leftColWidth = Aspose.Words.ConvertUtil.InchToPoint(0.5);

        /// <summary>
        /// 3.5 inches, or 252 points, used for the source and working cells.
        /// </summary>
        double _cellWidth = Aspose.Words.ConvertUtil.InchToPoint(3.5);

        Language _lang;
        Func<string, Language, string[]> _segmentMethod;

        public TaggedTextDocWriter(Language lang, Func<string, Language, string[]> segmentMethod)
        {
            _lang = lang;
            _segmentMethod = segmentMethod;

            _document = new Document();
            _docBuilder = new DocumentBuilder(_document);
            // The builder's starting font is saved so WriteTag and AddSection can restore it after
            // their special formatting.
            _defaultFontName = _docBuilder.Font.Name;
            _defaultFontSize = _docBuilder.Font.Size;
            _defaultFontColor = _docBuilder.Font.Color;

            _docBuilder.PageSetup.LeftMargin = _docMargin;
            _docBuilder.PageSetup.RightMargin = _docMargin;

            // The table stays open until EndDocument, so every AddSection row goes into this one
            // table.
            _docBuilder.StartTable();
        }

        /// <summary>
        /// Insert the tagged section in table
        /// </summary>
        /// <example>
        /// | 0001    | &lt;b>This are my books&lt;/b> &lt;i>{0}&lt;/i> by &lt;i>&lt;!--1-->&lt;/i>. |
        /// |         | This are my books{0} by &lt;!--1-->.                        | 
        /// | ------- | ------------------------------------------------------------|
        /// | old key |     {0}                                                     |
        /// |         |
        /// | 0001    | &lt;b>Good Night&lt;/b> {0} &lt;i>&lt;!--0--> &lt;!--1-->&lt;/i>.   |
        /// </example>
        public void AddSection(int index, string key, string taggedText, List<Sentence> allSentences, TaggedTextParsingTool parsingKit, out LogiTrans2.Block block)
        {
            // Source and target are the same object, so inside AddSection hideTgt is false and
            // preAppliedText, passed here as null, is never used.
            var tt = TaggedText.Parse(taggedText, parsingKit);
            AddSection(string.Format("{0:00000}", index), key, tt, tt, allSentences, null, null, out block);
        }

        public void AddSection(int index, string key, TaggedText taggedText, TaggedText tgtText, List<Sentence> allSentences, Dictionary<int, Sentence> preAppliedText, Language tgtLang, out LogiTrans2.Block block)
        {
            AddSection(string.Format("{0:00000}", index),  key, taggedText, tgtText, allSentences, preAppliedText, tgtLang, out block);
        }

        /// <summary>
        /// Writes the key row and then the content row. sentences.Count is read before the new
        /// sentences are added, so it gives the first global id for this section.
        /// </summary>
        void AddSection(string index, string key, TaggedText srcText, TaggedText tgtText, List<Sentence> sentences, Dictionary<int, Sentence> preAppliedText, Language tgtLang, out LogiTrans2.Block block) 
        {
            // Hidden stays set until the target cell, so the key row, the left content cell and
            // the source cell are all written as hidden text.
            _docBuilder.Font.Hidden = true;
            _docBuilder.Font.Name = "Lucida Console";
            _docBuilder.Font.Size = 8;
            var leftCol = _docBuilder.InsertCell();
            leftCol.CellFormat.Width = _leftColWidth;
            leftCol.CellFormat.PreferredWidth = PreferredWidth.FromPoints(_leftColWidth);
            leftCol.CellFormat.WrapText = false;
            leftCol.CellFormat.FitText = true;
            leftCol.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
            // The index cell starts a vertical merge that the left cell of the next row continues.
            leftCol.CellFormat.VerticalMerge = CellMerge.First;
            leftCol.CellFormat.Shading.BackgroundPatternColor = System.Drawing.Color.LightGray;
            _docBuilder.Write(index);

            _docBuilder.Font.Size = 2;
            _docBuilder.Font.Color = System.Drawing.Color.LightGray;
            var rightCol = _docBuilder.InsertCell();
            rightCol.CellFormat.Width = _cellWidth;
            rightCol.CellFormat.PreferredWidth = PreferredWidth.Auto;
            rightCol.CellFormat.VerticalMerge = CellMerge.None;
            rightCol.CellFormat.HorizontalMerge = CellMerge.First;
            // The key goes in as Base64 of its UTF-8 bytes; GetXliffReinserts reverses this.
            var keyB64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
            _docBuilder.Write(keyB64);
            var mergedCol = _docBuilder.InsertCell();
            mergedCol.CellFormat.VerticalMerge = CellMerge.None;
            // This cell merges with the previous one, so the key fills the whole width to the
            // right of the index.
            mergedCol.CellFormat.HorizontalMerge = CellMerge.Previous;
            _docBuilder.EndRow();

            _docBuilder.Font.Color = _defaultFontColor;

            var col_1 = _docBuilder.InsertCell();
            col_1.CellFormat.Width = _leftColWidth;
            col_1.CellFormat.PreferredWidth = PreferredWidth.FromPoints(_leftColWidth);
            // Continues the vertical merge with the index cell above, so the index spans both
            // rows.
            col_1.CellFormat.VerticalMerge = CellMerge.Previous;
            col_1.CellFormat.HorizontalMerge = CellMerge.None;

            _docBuilder.Font.Name = _defaultFontName;
            _docBuilder.Font.Size = _defaultFontSize;
            var rightCell = _docBuilder.InsertCell();
            rightCell.CellFormat.Width = _cellWidth;
            rightCell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(_cellWidth);
            rightCell.CellFormat.WrapText = true;
            rightCell.CellFormat.FitText = false;
            rightCell.CellFormat.VerticalAlignment = CellVerticalAlignment.Top;
            rightCell.CellFormat.VerticalMerge = CellMerge.None;
            rightCell.CellFormat.Shading.ClearFormatting();

            StringBuilder blockData = new StringBuilder();
            List<int> blockPIds = new List<int>();
            // The block data keeps the tags and spaces between sentences; a sentence's own tags
            // come back with its translation.
            var inSentence = false;
            // Writes the source with coloured tags and records block data. Tags and text outside a
            // sentence are copied to blockData, and each sentence is replaced by a marker. With 10
            // sentences already stored, this section's second sentence (i = 1) becomes pId 11 and
            // is written as "[&11]".
            var blockSentences = TaggedTextParser.ParseSegmentedMarkup(srcText, _lang, true, _segmentMethod,
                t => { if (!inSentence) blockData.Append(t); WriteTag(t); }, 
                t => { if (!inSentence) blockData.Append(t); _docBuilder.Write(t); },
                i => 
                {
                    int pId = sentences.Count + i;
                    blockData.Append("[&" + pId + "]");
                    blockPIds.Add(pId);
                    inSentence = true;
                },
                i => inSentence = false);

            // Compares only sentence counts: it segments the target without writing anything and
            // checks that the count matches the source.
            bool IsSourceIdenticalToTokensWithoutTags()
            {
                return blockSentences.Count == TaggedTextParser.ParseSegmentedMarkup(tgtText, tgtLang, false, _segmentMethod, tag => { }, txt => { }, null, null).Count;
            }

            // A separate target object means a pre-translated text; its cell is hidden like the
            // source.
            var hideTgt = !ReferenceEquals(srcText, tgtText);
            _docBuilder.Font.Hidden = hideTgt;

            var tgtCell = _docBuilder.InsertCell();
            tgtCell.CellFormat.Width = _cellWidth;
            tgtCell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(_cellWidth);
            // When the counts match, the target text is written, bookmarked with the same ids, and
            // each target sentence is stored under its source id. Dictionary.Add throws if an id
            // is already present.
            if (hideTgt && IsSourceIdenticalToTokensWithoutTags())
            {
                var tgtSentences = TaggedTextParser.ParseSegmentedMarkup(tgtText, tgtLang, true, _segmentMethod, WriteTag, 
                    _docBuilder.Write, i => _docBuilder.StartBookmark(Helper.FormatBookmarkName(sentences.Count + i)), i => _docBuilder.EndBookmark(Helper.FormatBookmarkName(sentences.Count + i)));
                for (int i = 0; i < blockSentences.Count; i++)
                {
                    preAppliedText.Add(sentences.Count + i, tgtSentences[i]);
                }
            }
            else
            {
                // Otherwise the source text is written into the working cell again, with bookmarks
                // named from the same global ids as the block markers.
                TaggedTextParser.ParseSegmentedMarkup(srcText, _lang, false, _segmentMethod,
                    WriteTag,
                    _docBuilder.Write,
                    i => _docBuilder.StartBookmark(Helper.FormatBookmarkName(sentences.Count + i)),
                    i => _docBuilder.EndBookmark(Helper.FormatBookmarkName(sentences.Count + i)));
            }

            // An empty key falls back to the padded index, such as "00042".
            block = new LogiTrans2.Block
            {
                Id = (key.Length == 0) ? index : key,
                Data = blockData.ToString(),
                PIDs = blockPIds,
            };
            // Added only after every callback has used sentences.Count, so the ids stay offset by
            // the count from before this section.
            sentences.AddRange(blockSentences);

            _docBuilder.EndRow();
        }

        /// <summary>
        /// Tags starting with "&lt;!--" are treated as comments.
        /// </summary>
        void WriteTag(string tag)
        { WriteTag(tag, tag.StartsWith("<!--")); }

        /// <summary>
        /// Tags are written in 9 pt Courier New, green for comments and red otherwise, and the
        /// default font is restored afterwards. Hidden is not changed, so a tag follows the hidden
        /// state of its cell.
        /// </summary>
        void WriteTag(string tag, bool isComment)
        {
            _docBuilder.Font.Name = "Courier New";
            _docBuilder.Font.Size = 9;
            if(isComment)
                _docBuilder.Font.Color = System.Drawing.Color.Green;
            else
                _docBuilder.Font.Color = System.Drawing.Color.Red;

            _docBuilder.Write(tag);

            _docBuilder.Font.Name = _defaultFontName;
            _docBuilder.Font.Size = _defaultFontSize;
            _docBuilder.Font.Color = _defaultFontColor;
        }

        public Document EndDocument(bool hasContent)
        {
            // Turning off autofit only when there are rows keeps the fixed cell widths set in
            // AddSection.
            var workingTable = _docBuilder.EndTable();

            // Adjust cell widths for profesional look (autofit after edition).
            if (hasContent)
                workingTable.AllowAutoFit = false;

            return _document;
        }

        #region get document content
        /// <summary>
        /// For each row pair, reads the working cell of the content row and pairs its HTML-decoded
        /// text with the text as stored.
        /// </summary>
        public static List<TaggedTextFragment> GetHtmlReinsterts(string ltWorkDoc)
        {
            // ltWorkDoc->sections(0)->body->tables(0)
            var tagWorkTbl = new Document(ltWorkDoc).Sections[0].Body.Tables[0];

            var tagFrags = new List<TaggedTextFragment>();
            for (int lig = 0; lig <= tagWorkTbl.Rows.Count - 1; lig += 2)
            {
                // lig steps by 2 over the key rows, so lig + 1 is always the content row of the
                // same section.
                var txt = GetCellText(tagWorkTbl.Rows[lig + 1].Cells[_workingTextColNdx]);
                tagFrags.Add(new TaggedTextFragment(System.Net.WebUtility.HtmlDecode(txt), txt));
            }
            return tagFrags;
        }

        public static string[] GetReinserts(string ltWorkDoc)
        {
            // ltWorkDoc->sections(0)->body->tables(0)
            var tagWorkTbl = new Document(ltWorkDoc).Sections[0].Body.Tables[0];

            // Each section's working text goes to index lig / 2, so the key row at lig 4 fills
            // index 2.
            string[] aListe = new string[tagWorkTbl.Rows.Count / 2 + 1];
            for (int lig = 0; lig <= tagWorkTbl.Rows.Count - 1; lig += 2)
                aListe[lig / 2] = GetCellText(tagWorkTbl.Rows[lig + 1].Cells[_workingTextColNdx]);

            return aListe;
        }

        /// <summary>
        /// Read the translated document.
        /// </summary>
        public static Dictionary<string, XliffTransUnit> GetXliffReinserts(string ltWorkDoc)
        {
            // ltWorkDoc->sections(0)->body->tables(0)
            var tagWorkTbl = new Document(ltWorkDoc).Sections[0].Body.Tables[0];

            // Keyed by the decoded key; Dictionary.Add throws if two sections share a key.
            var trs = new Dictionary<string, XliffTransUnit>();
            for (int lig = 0; lig <= tagWorkTbl.Rows.Count - 1; lig += 2)
            {
                var keyString = GetCellText(tagWorkTbl.Rows[lig].Cells[_keyTextColNdx]);
                // Reverses the Base64 and UTF-8 encoding applied in AddSection.
                var key = Encoding.UTF8.GetString(Convert.FromBase64String(keyString));
                var src = GetCellText(tagWorkTbl.Rows[lig + 1].Cells[_taggedTextColNdx]);
                var tgt = GetCellText(tagWorkTbl.Rows[lig + 1].Cells[_workingTextColNdx]);
                var tu = new XliffTransUnit(key, src, tgt, false);
                trs.Add(key, tu);
            }
            return trs;
        }

        public static List<TaggedTextDocSection> GetSections(string docFilePath)
        {
            // ltWorkDoc->sections(0)->body->tables(0)
            var tagWorkTbl = new Document(docFilePath).Sections[0].Body.Tables[0];

            var trs = new List<TaggedTextDocSection>(tagWorkTbl.Rows.Count / 2);
            for (int lig = 0; lig <= tagWorkTbl.Rows.Count - 1; lig += 2)
            {
                var keyString = GetCellText(tagWorkTbl.Rows[lig].Cells[_keyTextColNdx]);
                var src = GetCellText(tagWorkTbl.Rows[lig + 1].Cells[_taggedTextColNdx]);
                var tgt = GetCellText(tagWorkTbl.Rows[lig + 1].Cells[_workingTextColNdx]);
                // Passes lig + 1, the row index of the content row, and keeps the key still
                // Base64-encoded.
                trs.Add(new TaggedTextDocSection(lig + 1, keyString, src, tgt));
            }
            return trs;
        }

        static string GetCellText(Cell cell)
        {
            return cell.GetText().TrimEnd('\u0007').Trim().Replace("\r", "\r\n");
        }
        #endregion
    }

    /// <summary>
    /// Immutable pair of the HTML-decoded text and the text as stored in the working cell.
    /// </summary>
    public struct TaggedTextFragment
    {
        public readonly string RawText;
        public readonly string TaggedText;
        #region constructor

        public TaggedTextFragment(string rawText, string taggedText)
        {
            this.RawText = rawText;
            this.TaggedText = taggedText;
        }
        #endregion constructor

        #region Helper functions
        /// <summary>
        /// Returns the decoded text, not the stored tagged text.
        /// </summary>
        public override string ToString()
        {
            return RawText;
        }
        #endregion Helper functions
    }
}
