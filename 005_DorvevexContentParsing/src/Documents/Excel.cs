/*
 * Walks the visible worksheets of a workbook in one fixed order: sheet name, then qualifying text
 * cells, then shape texts, then chart titles. That one walk serves three jobs: building a numbered
 * two-column Word table as the user document, dumping the texts to a plain text file, and writing
 * translations back. Writing back depends on that order, because translated strings are taken
 * through a single counter as the walk reaches each item, so the list must come from the same
 * source workbook. The static constructor grants the Cells license before any workbook is opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Aspose.Cells;
using Aspose.Cells.Charts;
using Aspose.Cells.Drawing;
using Aspose.Words;
using Aspose.Words.Lists;
using Aspose.Words.Tables;
using Dorvevex.ContentParsing.Reinsertion;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing.Documents
{
    static class Excel
    {
        #region Constructor

        /// <summary>
        /// Runs once, before the first use of any Excel member, so every Workbook below is created
        /// with the license already applied.
        /// </summary>
        static Excel()
        {
            TxBase.GrantAsposeLicense(new Aspose.Cells.License().SetLicense);
        }

        #endregion

        #region UserDoc

        public static Document CreateUserDoc(string srcFilePath, Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks)
        {
            // Each item the walk visits becomes one table row, and sheet names are flagged so
            // their row is styled as a heading.
            UserDocWriterExcel writer = new UserDocWriterExcel(lang, segmentMethod, sentences, blocks);

            using (var file = File.OpenRead(srcFilePath))
            {
                using (var workbook = new Workbook(file))
                {
                    workbook.Parse(
                        sheet => writer.WriteLine(sheet.Name, true), 
                        cell => writer.WriteLine(cell.StringValue, false),
                        shape => writer.WriteLine(shape.Text, false),
                        chart => writer.WriteLine(chart.Title.Text, false));
                }
            }

            return writer.CloseDocument();
        }

        #endregion

        #region Extract Text

        /// <summary>
        /// Each visited item gets one WriteLine, so a cell value holding line breaks spans several
        /// lines of the output file.
        /// </summary>
        public static void ExtractText(string inDocPath, string outTxtPath)
        {
            using (var writer = new StreamWriter(outTxtPath))
            {
                ParseText(inDocPath,
                    t => writer.WriteLine(t));
            }
        }

        /// <summary>
        /// A null handler is allowed: the workbook is still opened and walked, but nothing is
        /// reported.
        /// </summary>
        public static void ParseText(string inDocPath, Action<string> handleText)
        {
            using (var file = File.OpenRead(inDocPath))
            {
                using (var workbook = new Workbook(file))
                {
                    workbook.Parse(
                        sheet => handleText?.Invoke(sheet.Name), 
                        cell => handleText?.Invoke(cell.StringValue),
                        shape => handleText?.Invoke(shape.Text),
                        chart => handleText?.Invoke(chart.Title.Text));
                }
            }
        }

        #endregion

        #region Write translated document

        /// <summary>
        /// Gets the translated strings from the LogiTrans data and writes them back with the same
        /// walk that reinsertion from a user document uses.
        /// </summary>
        public static void ApplyTranslatedContent(Stream srcFileStream, string tgtFilePath, LogiTransData ltData)
            => ReinsertContent(ReinsertionEngine.GetTranslatedExcelContent(ltData), srcFileStream, tgtFilePath);

        #endregion

        #region Reinsertion

        public static void ReinsertTranslation(string ltDocPath, string srcFilePath, string outFilePath)
        {
            // The source workbook is reopened so the walk sees the original values and selects the
            // same items the user document was built from.
            using (var srcFileStream = File.OpenRead(srcFilePath))
                ReinsertContent(Word.ReadTranslatedExcelContent(ltDocPath), srcFileStream, outFilePath);
        }

        private static void ReinsertContent(IReadOnlyList<string> content, Stream srcFileStream, string outFilePath)
        {
            // All four callbacks share this counter: each one reads content[i] and then advances
            // it, so entry n goes to the n-th visited item. Entries beyond the last item are
            // ignored, and too few entries make the indexing fail.
            int i = 0;

            using (var workbook = new Workbook(srcFileStream))
            {
                workbook.Parse(
                    sheet => sheet.Name = content[i++],
                    cell =>
                    {
                        // This applies only to long translations. For example, a 300-character
                        // translation going into a cell whose number format is 49 has that format
                        // changed to 0 before the value is written, while shorter texts leave the
                        // style untouched.
                        if (content[i].Length > 255)
                        {
                            var style = cell.GetStyle();
                            if (style.Number == 49)
                            {
                                style.Number = 0;
                                cell.SetStyle(style);
                            }
                        }
                        // The length check above and this write use the same entry, because i is
                        // only incremented here.
                        cell.PutValue(content[i++]);
                    },
                    shape => shape.Text = content[i++],
                    chart => chart.Title.Text = content[i++]);

                Aspose.Cells.SaveFormat saveFormat;
                // The save format follows the output extension, compared in upper case: out.xls
                // gives Xls and Out.XLSM gives Xlsm, while .xlsx, .csv or no extension at all give
                // Xlsx.
                switch (Path.GetExtension(outFilePath).ToUpper())
                {
                    case ".XLS":
                        saveFormat = Aspose.Cells.SaveFormat.Xls;
                        break;
                    case ".XLSM":
                        saveFormat = Aspose.Cells.SaveFormat.Xlsm;
                        break;
                    default:
                        saveFormat = Aspose.Cells.SaveFormat.Xlsx;
                        break;
                }

                workbook.Save(outFilePath, saveFormat);
            }
        }

        #endregion

        #region Extensions

        /// <summary>
        /// Hidden worksheets are skipped with all their content. Visible ones are unprotected
        /// first, which also changes the workbook that reinsertion saves.
        /// </summary>
        private static void Parse(this Workbook oWBook, Action<Worksheet> onWorksheet, Action<Aspose.Cells.Cell> onCell, Action<Shape> onShape, Action<Chart> onChart)
        {
            foreach (Worksheet sheet in oWBook.Worksheets)
            {
                if (sheet.IsVisible)
                {
                    sheet.Unprotect();

                    onWorksheet?.Invoke(sheet);

                    foreach (Aspose.Cells.Cell cell in sheet.Cells)
                    {
                        // Only literal string cells are taken, so formulas and number, date or
                        // boolean cells are never offered for translation.
                        if (cell.Type == CellValueType.IsString && !cell.IsFormula)
                        {
                            //Enkel uitleesbare rijen
                            if (sheet.Cells.GetRowHeight(cell.Row) != 0 && sheet.Cells.GetColumnWidth(cell.Column) != 0)
                            {
                                //Enkel teksten niet-alleen cijfers
                                if (cell.StringValue.Length >= 2 && Regex.IsMatch(cell.StringValue, @"\p{L}"))
                                {
                                    // Reached only for cells in a row and column of non-zero size
                                    // whose value has at least two characters including a letter:
                                    // A1 qualifies, while 42, x and 3.5 do not.
                                    onCell?.Invoke(cell);
                                }
                            }
                        }
                    }
                    // Shapes need only non-null text of two or more characters. Unlike cells there
                    // is no letter test, so a shape reading 42 is visited.
                    for (int i = 0; i <= sheet.Shapes.Count - 1; ++i)
                    {
                        if (sheet.Shapes[i].Text != null)
                        {
                            if (sheet.Shapes[i].Text.Length > 1)
                            {
                                onShape?.Invoke(sheet.Shapes[i]);
                            }
                        }
                    }
                    // Chart titles follow the same length rule as shapes and likewise get no
                    // letter test.
                    foreach (var chart in sheet.Charts)
                    {
                        if (chart.Title.Text != null)
                        {
                            if (chart.Title.Text.Length > 1)
                            {
                                onChart?.Invoke(chart);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region subclasses

        /// <summary>
        /// Adds one table row per WriteLine through the builder inherited from UserDocTableWriter:
        /// a narrow grey cell with a five-digit row number, then a wide cell holding the bookmarked
        /// text.
        /// </summary>
        internal class UserDocWriterExcel : UserDocTableWriter
        {
            /// <summary>
            /// Row counter, incremented before use, so the first row shows 00001 and its block gets
            /// Id 1.
            /// </summary>
            private int _iNumero;
            public UserDocWriterExcel(Language lang, Func<string, Language, string[]> segmentMethod, List<Sentence> sentences, IList<Block> blocks)
                : base(lang, segmentMethod, sentences, blocks)
            {
            }

            public void WriteLine(string text, bool isSheetName)
            {
                //Get a number as first cell
                Aspose.Words.Tables.Cell cell;
                cell = _docBuilder.InsertCell();
                cell.CellFormat.Width = 50;
                cell.CellFormat.Shading.BackgroundPatternColor = System.Drawing.Color.LightGray;
                cell.CellFormat.WrapText = false;
                cell.CellFormat.Borders.LineStyle = Aspose.Words.LineStyle.Single;
                cell.CellFormat.Borders.LineWidth = 1;
                cell.CellFormat.Borders.Color = System.Drawing.Color.DarkGray;

                // Builder font and paragraph settings carry over to later text, which is why the
                // font is set back to 12 pt Times New Roman before the second cell.
                _docBuilder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                _docBuilder.Font.Size = 8;
                _docBuilder.Font.Name = "Courier New";
                _docBuilder.Font.Bold = false;
                _iNumero++;
                // Zero-padded to five digits, so the 7th row prints 00007; past 99999 more digits
                // are printed.
                _docBuilder.Write($"{_iNumero:00000}");

                _docBuilder.Font.Size = 12;
                _docBuilder.Font.Name = "Times New Roman";

                //Get text as second cell
                cell = _docBuilder.InsertCell();
                cell.CellFormat.Width = 520;
                cell.CellFormat.WrapText = true;

                // Both branches set shading, alignment and bold explicitly, because the cell
                // format and builder settings would otherwise carry over from the previous row.
                if (isSheetName)
                {
                    cell.CellFormat.Shading.BackgroundPatternColor = System.Drawing.Color.LightYellow;
                    _docBuilder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                    _docBuilder.Font.Bold = true;
                }
                else
                {
                    cell.CellFormat.Shading.ClearFormatting();
                    _docBuilder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                    _docBuilder.Font.Bold = false;
                }

                UserDocWriter.WriteBookmarkedText(_docBuilder, text,
                    _lang, _segmentMethod, _sentences, out var pIDs, out var data);
                // The block Id is the unpadded row number, so block 7 matches the cell printed as
                // 00007.
                _blocks.Add(new Block { Id = _iNumero.ToString(), PIDs = pIDs, Data = data });

                // Closing the row makes the next InsertCell start a new row.
                _docBuilder.EndRow();
            }
        }
        #endregion
    }
}
