/*
 * Tests Excel text extraction, the review document and reinsertion on workbooks built with NPOI.
 * Workbook builds the same sheet as .xls, .xlsx or .xlsm, mixing text that should be visited with
 * content that should be skipped: a number, a one-character text, a digits-only text, a formula, a
 * hidden row, column and sheet, and a shape without text. Visited lists, in order, what GetText
 * and CreateUserDoc should yield. The translation test goes the whole way round: CreateUserDoc
 * fills the sentence and block lists, Ltx wraps them with the French text and the source bytes,
 * and ReinsertionEngine.CreateTranslation writes book.LT plus the extension, which is read back
 * with NPOI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Aspose.Words.Tables;
using DocumentFormat.OpenXml.Packaging;
using Dorvevex.ContentParsing.Documents;
using Dorvevex.ContentParsing.Reinsertion;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using NPOI.HSSF.Record.Chart;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace Dorvevex.Tests.ContentParsing
{
    /// <summary>
    /// Excel workbooks (on the Aspose.Cells stand-in): text, the review document and the
    /// translated workbook, on workbooks made here with NPOI.
    /// </summary>
    public class ExcelTests
    {
        /// <summary>
        /// A visible sheet "Prices" with a text cell, a number, a one-character cell, a digits-only
        /// text, a formula giving text, text in a hidden row and in a hidden column, a text box, a
        /// shape without text (.xls: a picture) and a titled chart; then a hidden sheet "Secret".
        /// </summary>
        static byte[] Workbook(string extension)
        {
            // .xlsm needs the XLSM workbook type so the package keeps its macro-enabled type,
            // which the translation test checks again on the output.
            IWorkbook book = extension == ".xls" ? new HSSFWorkbook() : new XSSFWorkbook(extension == ".xlsm" ? XSSFWorkbookType.XLSM : XSSFWorkbookType.XLSX);
            var sheet = book.CreateSheet("Prices");
            var row = sheet.CreateRow(0);
            // Two sentences in one cell: Sentences splits them, and they must come back joined in
            // the same cell.
            row.CreateCell(0).SetCellValue("Unit price. Tax included.");
            row.CreateCell(1).SetCellValue(12.5);
            // The one-character text and the digits-only text are not in Visited and must be left
            // as they are in the translation.
            row.CreateCell(2).SetCellValue("x");
            row.CreateCell(3).SetCellValue("2024");
            row.CreateCell(4).SetCellValue("Hidden column");
            // Column E is hidden, so "Hidden column" is not visited.
            sheet.SetColumnHidden(4, true);
            // A formula that yields text is skipped. The translation test checks that the formula
            // itself is kept.
            sheet.CreateRow(1).CreateCell(0).SetCellFormula("\"Total\"&\" due\"");
            var hiddenRow = sheet.CreateRow(2);
            // A zero-height row counts as hidden.
            hiddenRow.ZeroHeight = true;
            hiddenRow.CreateCell(0).SetCellValue("Hidden row");
            var textCell = sheet.CreateRow(3).CreateCell(0);
            textCell.SetCellValue("Long note");
            textCell.CellStyle = book.CreateCellStyle();
            // Built-in format 49 is Excel's "@" text format. The translation test expects it to
            // become General (0) once the translation is longer than 255 characters.
            textCell.CellStyle.DataFormat = 49;
            if (book is HSSFWorkbook hssf)
            {
                var patriarch = (HSSFPatriarch)sheet.CreateDrawingPatriarch();
                patriarch.CreateTextbox(new HSSFClientAnchor(0, 0, 0, 0, 1, 4, 4, 7)).String = new HSSFRichTextString("Shape note");
                // A picture with one byte of image data is the .xls shape that has no text.
                patriarch.CreatePicture(new HSSFClientAnchor(0, 0, 0, 0, 1, 8, 2, 9), book.AddPicture(new byte[1], PictureType.PNG));
                // NPOI makes .xls charts without a title: the title record is put in after the legend.
                var chart = (HSSFChart)Activator.CreateInstance(typeof(HSSFChart), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { sheet, null }, null);
                chart.CreateBarChart(hssf, (HSSFSheet)sheet);
                var records = ((HSSFSheet)sheet).Sheet.Records;
                // Puts a SeriesTextRecord holding the title text right after the chart's
                // LegendRecord.
                records.Insert(records.FindIndex(r => r is LegendRecord) + 1, new SeriesTextRecord { Text = "Sales chart" });
            }
            else
            {
                var drawing = (XSSFDrawing)sheet.CreateDrawingPatriarch();
                drawing.CreateTextbox(new XSSFClientAnchor(0, 0, 0, 0, 1, 4, 4, 7)).SetText("Shape note");
                // Removing the text body leaves a shape with no text to visit.
                drawing.CreateSimpleShape(new XSSFClientAnchor(0, 0, 0, 0, 1, 8, 2, 9)).GetCTShape().txBody = null;
                drawing.CreateChart(new XSSFClientAnchor(0, 0, 0, 0, 5, 4, 10, 12)).SetTitle("Sales chart");
            }
            book.CreateSheet("Secret").CreateRow(0).CreateCell(0).SetCellValue("Hidden sheet");
            // Sheet index 1 ("Secret") is hidden, so its cell is not visited.
            book.SetSheetHidden(1, SheetState.Hidden);
            // Stores the computed formula results in the workbook before it is written.
            book.GetCreationHelper().CreateFormulaEvaluator().EvaluateAll();
            using (var stream = new MemoryStream())
            {
                // MemoryStream.ToArray still works after the stream is closed, so the bytes can be
                // returned here.
                book.Write(stream, false);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The order is the sheet name, then the visible text cell, the text-format cell, the text
        /// box and the chart title.
        /// </summary>
        static readonly string[] Visited = { "Prices", "Unit price. Tax included.", "Long note", "Shape note", "Sales chart" };

        [Theory]
        [InlineData(".xlsx")]
        [InlineData(".xls")]
        public void GetTextGivesSheetNamesTextCellsShapesAndChartTitles(string extension)
        {
            // GetText is expected to put each visited text on its own line ending in "\n".
            var text = GetTextTests.GetText(GetTextTests.Write("book" + extension, Workbook(extension)));

            Assert.Equal(string.Concat(Visited.Select(t => t + "\n")), text);
        }

        /// <summary>A sheet without a default row height (no sheetFormatPr, which NPOI always writes):
        /// its rows without a height of their own are shown, a hidden row is not.</summary>
        [Fact]
        public void GetTextGivesTheCellsOfRowsWithoutAnyHeight()
        {
            // Built with the Open XML SDK rather than NPOI so that the sheet has no sheetFormatPr.
            var path = Path.Combine(GetTextTests.Folder, "noheight.xlsx");
            using (var doc = SpreadsheetDocument.Create(path, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                var part = doc.AddWorkbookPart();
                var sheetPart = part.AddNewPart<WorksheetPart>();
                // Each row holds one inline-string cell. Row 3 is marked hidden and so must not
                // appear.
                X.Row Row(uint index, string text, bool hidden = false) => new X.Row(new X.Cell { DataType = X.CellValues.InlineString, InlineString = new X.InlineString(new X.Text(text)) }) { RowIndex = index, Hidden = hidden };
                sheetPart.Worksheet = new X.Worksheet(new X.SheetData(Row(1, "Lion roars"), Row(2, "Wolf howls"), Row(3, "Hidden row", true)));
                part.Workbook = new X.Workbook(new X.Sheets(new X.Sheet { Id = part.GetIdOfPart(sheetPart), SheetId = 1, Name = "Predators" }));
            }

            // The sheet name comes first, then the visible rows in order.
            Assert.Equal("Predators\nLion roars\nWolf howls\n", GetTextTests.GetText(path));
        }

        static Language English => Languages.Ref["en"];

        /// <summary>
        /// The split falls just after each ". ", so "Unit price. Tax included." gives "Unit price.
        /// " and "Tax included.". The language argument is not used.
        /// </summary>
        static string[] Sentences(string text, Language language) => Regex.Split(text, @"(?<=\. )");

        [Fact]
        public void CreateUserDocWritesOneNumberedRowPerVisitedTextWithABookmarkPerSentence()
        {
            var path = GetTextTests.Write("review.xlsx", Workbook(".xlsx"));
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();

            // The sentence and block lists are filled in by the call and read by the asserts
            // below.
            var doc = Excel.CreateUserDoc(path, English, Sentences, sentences, blocks);

            var rows = doc.Sections[0].Body.Tables[0].Rows;
            Assert.Equal(Visited.Length, rows.Count);
            for (int i = 0; i < rows.Count; i++)
            {
                // Column one holds the five-digit row number. Aspose cell text ends with the "\a"
                // cell mark.
                Assert.Equal($"{i + 1:00000}\a", rows[i].Cells[0].GetText());
                Assert.Equal(Visited[i] + "\a", rows[i].Cells[1].GetText());
            }
            Assert.Equal(new[] { "Prices", "Unit price.", "Tax included.", "Long note", "Shape note", "Sales chart" }, sentences.Select(s => s.Text));
            // Bookmarks are named from the zero-based sentence index: index 2 is "Tax included.",
            // after "Prices" (0) and "Unit price." (1).
            Assert.Equal("Tax included.", doc.Range.Bookmarks[2.FormatBookmarkName()].BookmarkStart.NextSibling.GetText());
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, blocks.Select(b => b.Id));
            // Block 2 is cell A1. Its data has one placeholder per sentence, and PIDs 1 and 2
            // refer to those sentences.
            Assert.Equal("[&1] [&2]", blocks[1].Data);
            Assert.Equal(new[] { 1, 2 }, blocks[1].PIDs);
        }

        /// <summary>
        /// The keys are the sentences as CreateUserDoc splits them. The 300-character translation
        /// of "Long note" is there to go past the 255-character text-format limit.
        /// </summary>
        static readonly Dictionary<string, string> French = new Dictionary<string, string>
        {
            ["Prices"] = "Prix",
            ["Unit price."] = "Prix unitaire.",
            ["Tax included."] = "Taxe comprise.",
            ["Long note"] = new string('n', 300),
            ["Shape note"] = "Note de forme",
            ["Sales chart"] = "Graphique des ventes",
        };

        /// <summary>The LTX file of a translated workbook: the source, its review blocks and the
        /// segments with their French text.</summary>
        static string Ltx(string fileName, byte[] source, IEnumerable<Sentence> sentences, IEnumerable<Block> blocks) =>
            $@"<LogiTransOutput filename=""{fileName}"" version=""1"">
  <References src=""en"" tgt=""fr"" bropt=""1""/>
  <Queries/>
  <BookmarkedQueries>{string.Concat(sentences.Select((s, pId) =>
                $@"<Query id=""{pId}"" pid=""{pId}""><OriginalText>{s.Text}</OriginalText><AppliedText type=""text"">{French[s.Text]}</AppliedText></Query>"))}</BookmarkedQueries>
  <Terminology/>
  <BookmarkedTerminology/>
  <SourceDocument>{Convert.ToBase64String(source)}</SourceDocument>
  <ReinsertionBlocks includes-notes=""false"">{string.Concat(blocks.Select(b =>
                $@"<Block id=""{b.Id}"" pids=""{string.Join(";", b.PIDs)}"">{b.Data.Replace("&", "&amp;")}</Block>"))}</ReinsertionBlocks>
</LogiTransOutput>";

        [Theory]
        [InlineData(".xlsx")]
        [InlineData(".xls")]
        [InlineData(".xlsm")]
        public void CreateTranslationPutsTheTranslationsBackInTheSourceFormat(string extension)
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var source = Workbook(extension);
            var sourcePath = Path.Combine(dir, "book" + extension);
            File.WriteAllBytes(sourcePath, source);
            var sentences = new List<Sentence>();
            var blocks = new List<Block>();
            Excel.CreateUserDoc(sourcePath, English, Sentences, sentences, blocks);
            // With the source file deleted, the translation can come only from the SourceDocument
            // bytes inside the LTX.
            File.Delete(sourcePath);

            string translated;
            // Query ids and pids are the positions of the sentences in the list, which match the
            // PIDs that CreateUserDoc put in the blocks.
            using (var ltx = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Ltx("book" + extension, source, sentences, blocks))))
                translated = ReinsertionEngine.CreateTranslation(ltx, dir);

            // The output goes into the given folder as the base name plus ".LT" and the original
            // extension.
            Assert.Equal(Path.Combine(dir, "book.LT" + extension), translated);
            using (var file = File.OpenRead(translated))
            {
                var book = WorkbookFactory.Create(file);
                Assert.Equal(extension == ".xls", book is HSSFWorkbook);
                // The output keeps the source format: HSSF for .xls, and an XLSM workbook type for
                // .xlsm.
                Assert.Equal(extension == ".xlsm" ? XSSFWorkbookType.XLSM : XSSFWorkbookType.XLSX, (book as XSSFWorkbook)?.WorkbookType ?? XSSFWorkbookType.XLSX);
                var sheet = book.GetSheetAt(0);
                // The sheet name is translated, and the hidden sheet keeps its name.
                Assert.Equal(new[] { "Prix", "Secret" }, new[] { sheet.SheetName, book.GetSheetName(1) });
                Assert.Equal("Prix unitaire. Taxe comprise.", sheet.GetRow(0).GetCell(0).StringCellValue);
                // Skipping the text and number cells leaves C, D and E, which must be unchanged.
                Assert.Equal(new[] { "x", "2024", "Hidden column" }, sheet.GetRow(0).Cells.Skip(2).Select(c => c.StringCellValue));
                Assert.Equal("\"Total\"&\" due\"", sheet.GetRow(1).GetCell(0).CellFormula);
                // A text-format cell whose translation passes 255 characters is made General.
                var longCell = sheet.GetRow(3).GetCell(0);
                Assert.Equal((French["Long note"], (short)0), (longCell.StringCellValue, longCell.CellStyle.DataFormat));
                if (book is HSSFWorkbook)
                {
                    var shape = ((HSSFPatriarch)sheet.DrawingPatriarch).Children.OfType<HSSFTextbox>().Single();
                    Assert.Equal("Note de forme", shape.String.String);
                    Assert.Equal("Graphique des ventes", HSSFChart.GetSheetCharts((HSSFSheet)sheet).Single().ChartTitle);
                }
                else
                {
                    var drawing = (XSSFDrawing)sheet.DrawingPatriarch;
                    // The text box is expected to be the first simple shape, ahead of the shape
                    // without text.
                    Assert.Equal("Note de forme", drawing.GetShapes().OfType<XSSFSimpleShape>().First().Text);
                    Assert.Equal("Graphique des ventes", drawing.GetCharts().Single().Title.String);
                }
            }
        }

        /// <summary>An LTX without blocks: the translation comes from the review document, translated
        /// in Word, and the source workbook, both beside the LTX.</summary>
        [Fact]
        public void CreateTranslationWithoutBlocksReadsTheTranslatedReviewDocument()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var sourcePath = Path.Combine(dir, "book.xlsx");
            File.WriteAllBytes(sourcePath, Workbook(".xlsx"));
            // The sentence and block lists are thrown away: this route works without blocks.
            var review = Excel.CreateUserDoc(sourcePath, English, Sentences, new List<Sentence>(), new List<Block>());
            // Only runs whose whole text is a key of French change, which stands in for a
            // translation made in Word.
            foreach (Aspose.Words.Run run in review.GetChildNodes(Aspose.Words.NodeType.Run, true))
                run.Text = French.GetValueOrDefault(run.Text, run.Text);
            // The translated review document is named after the workbook plus ".LT.docx" and
            // placed beside the LTX.
            review.Save(Path.Combine(dir, "book.xlsx.LT.docx"));
            var ltxPath = Path.Combine(dir, "book.ltx");
            // This LTX has only the file name and the languages, with no SourceDocument or
            // ReinsertionBlocks.
            File.WriteAllText(ltxPath, @"<LogiTransOutput filename=""book.xlsx""><References src=""en"" tgt=""fr""/><Queries/><BookmarkedQueries/><Terminology/><BookmarkedTerminology/></LogiTransOutput>");

            // With only a path, the source workbook and the review document are read from the
            // LTX's folder.
            var translated = ReinsertionEngine.CreateTranslation(ltxPath);

            using (var file = File.OpenRead(translated))
            {
                var sheet = WorkbookFactory.Create(file).GetSheetAt(0);
                Assert.Equal("Prix", sheet.SheetName);
                Assert.Equal("Prix unitaire. Taxe comprise.", sheet.GetRow(0).GetCell(0).StringCellValue);
                Assert.Equal("Graphique des ventes", ((XSSFDrawing)sheet.DrawingPatriarch).GetCharts().Single().Title.String);
            }
        }
    }
}
