/*
 * Handles IDML files whose text is held as a map from integer keys to strings, taken in the order
 * of Content.Keys. ParseText hands each string on as it is. CreateUserDoc writes one table row per
 * key, with a shaded cell showing a five-digit number and a wide cell holding the bookmarked text,
 * and records a Block for each row. Both reinsertion paths load translated content and let it
 * write the IDML output against the source stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Aspose.Words.Tables;
using Dorvevex.ContentParsing.Reinsertion;
using Dorvevex.ContentParsing.Custom.InDesign;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing.Documents
{
    internal static class InDesign
    {
        private static Regex _nonWhitespaceRegex = new Regex("\\S");

        public static Aspose.Words.Document CreateUserDoc(string srcFilePath, Language lang,
            Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks)
        {
            return CreateUserDoc(IdmlContent.LoadFromIdmlFile(srcFilePath), lang, segmentMethod, sentences, blocks);
        }

        public static void ExtractText(string inDocPath, string outTxtPath)
        {
            using (var writer = new StreamWriter(outTxtPath))
                ParseText(inDocPath, t => writer.WriteLine(t));
        }

        public static void ParseText(string inDocPath, Action<string> handleText)
        {
            var idmlContent = IdmlContent.LoadFromIdmlFile(inDocPath);
            foreach (var key in idmlContent.Content.Keys)
                handleText?.Invoke(idmlContent.Content[key]);
        }

        public static void ApplyTranslatedContent(Stream srcFileStream, string tgtFilePath, LogiTransData ltData)
        {
            var reinserted = ReinsertionEngine.GetTranslatedInDesignContent(ltData);
            reinserted.OutputToIdml(srcFileStream, tgtFilePath);
        }

        public static void ReinsertTranslation(string ltDocPath, string srcFilePath, string outFilePath)
        {
            using (var fs = File.OpenRead(srcFilePath))
            {
                var reinserted = Word.ReadTranslatedInDesignContent(ltDocPath);
                reinserted.OutputToIdml(fs, outFilePath);
            }
        }

        private static Aspose.Words.Document CreateUserDoc(
                IdmlContent content, Language lang, Func<string, Language, string[]> segmentMethod,
                List<Sentence> sentences, IList<Block> blocks)
        {
            // A new writer is used for each document. CloseDocument must come after the last
            // WriteContent, since later calls throw.
            var writer = new UserDocWiterInDesing(lang, segmentMethod, sentences, blocks);
            foreach (var key in content.Content.Keys)
                writer.WriteContent(key, content.Content[key]);

            return writer.CloseDocument();
        }

        private class UserDocWiterInDesing : UserDocTableWriter
        {
            public UserDocWiterInDesing(Language lang, Func<string, Language, string[]> segmentMethod, 
                                            List<Sentence> sentences, IList<Block> blocks) 
                : base(lang, segmentMethod, sentences, blocks)
            {
            }

            /// <summary>
            /// Writes one table row per call: a narrow gray label cell, then the text cell, closed
            /// by EndRow.
            /// </summary>
            public void WriteContent(int key, string text)
            {
                if (_isClosed)
                    throw new ObjectDisposedException(nameof(UserDocWiterInDesing));

                var locCell = _docBuilder.InsertCell();
                locCell.CellFormat.Width = 50.0;
                locCell.CellFormat.Shading.BackgroundPatternColor = System.Drawing.Color.LightGray;
                locCell.CellFormat.WrapText = false;
                locCell.CellFormat.Borders.LineStyle = Aspose.Words.LineStyle.Single;
                locCell.CellFormat.Borders.LineWidth = 1.0;
                locCell.CellFormat.Borders.Color = System.Drawing.Color.DarkGray;
                // The builder's paragraph and font settings carry into later cells, so the label
                // style is set here and reset to left-aligned 12pt Calibri right after the number.
                _docBuilder.ParagraphFormat.Alignment = Aspose.Words.ParagraphAlignment.Center;
                _docBuilder.Font.Size = 8.0;
                _docBuilder.Font.Name = "Courier New";
                _docBuilder.Font.Bold = false;
                // The label is the key plus one, padded to five digits: key 0 shows "00001" and
                // key 41 shows "00042". Keys of 99999 and above print more digits.
                _docBuilder.Write($"{key + 1:00000}");
                _docBuilder.ParagraphFormat.Alignment = Aspose.Words.ParagraphAlignment.Left;
                _docBuilder.Font.Size = 12.0;
                _docBuilder.Font.Name = "Calibri";
                _docBuilder.Font.Bold = false;

                // write cell to gather the text
                var cell = _docBuilder.InsertCell();
                cell.CellFormat.Width = 520.0;
                cell.CellFormat.Shading.ClearFormatting();
                cell.CellFormat.WrapText = true;

                UserDocWriter.WriteBookmarkedText(_docBuilder, text, _lang, _segmentMethod, _sentences, 
                                                out var pId, out var data);
                // The block Id uses the key itself, not the one-based label.
                _blocks.Add(new Block() { Id = key.ToString(), PIDs = pId, Data = data });

                _docBuilder.EndRow();
            }
        }
    }
}
