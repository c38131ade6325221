// Stand-in for Aspose.Cells (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/Excel.cs) on NPOI: only the members the project uses.
// .xls is read and written by NPOI's HSSF, .xlsx and .xlsm by its XSSF.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells
{
    /// <summary>There is no licence for the stand-in: every licence is refused, and the workbooks
    /// are read and written as without one.</summary>
    public class License
    {
        public void SetLicense(string licenseName) => throw new InvalidOperationException("no licence");
    }

    public enum SaveFormat { Xls, Xlsx, Xlsm }

    public enum CellValueType { IsNull, IsString, IsNumeric, IsBool, IsError }

    public class Workbook : IDisposable
    {
        readonly IWorkbook _book;

        public Workbook(Stream stream) { _book = WorkbookFactory.Create(stream); }

        public WorksheetCollection Worksheets => new WorksheetCollection(_book);

        /// <summary>Writes the workbook in its own kind: .xls stays .xls, and .xlsx and .xlsm change
        /// between each other; a change between .xls and .xlsx/.xlsm is not supported.</summary>
        public void Save(string fileName, SaveFormat saveFormat)
        {
            if ((saveFormat == SaveFormat.Xls) != (_book is HSSFWorkbook))
                throw new NotSupportedException($"The Aspose.Cells stand-in cannot save a {(_book is HSSFWorkbook ? "Xls" : "Xlsx/Xlsm")} workbook as {saveFormat}.");
            if (_book is XSSFWorkbook xssf)
                xssf.WorkbookType = saveFormat == SaveFormat.Xlsm ? XSSFWorkbookType.XLSM : XSSFWorkbookType.XLSX;
            using (var file = File.Create(fileName))
                _book.Write(file, true);
        }

        public void Dispose() => _book.Close();
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        readonly IWorkbook _book;

        internal WorksheetCollection(IWorkbook book) { _book = book; }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            for (int i = 0; i < _book.NumberOfSheets; i++)
                yield return new Worksheet(_book, i);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Worksheet
    {
        readonly IWorkbook _book;
        readonly int _index;
        readonly ISheet _sheet;

        internal Worksheet(IWorkbook book, int index)
        {
            _book = book;
            _index = index;
            _sheet = book.GetSheetAt(index);
        }

        public string Name
        {
            get => _sheet.SheetName;
            set => _book.SetSheetName(_index, value);
        }

        /// <summary>False for hidden and very hidden sheets.</summary>
        public bool IsVisible => !_book.IsSheetHidden(_index) && !_book.IsSheetVeryHidden(_index);

        public void Unprotect() => _sheet.ProtectSheet(null);

        public Cells Cells => new Cells(_sheet);

        public Drawing.ShapeCollection Shapes => new Drawing.ShapeCollection(_sheet.DrawingPatriarch);

        public Charts.ChartCollection Charts => new Charts.ChartCollection(_sheet);
    }

    /// <summary>The cells that hold something, row by row and left to right.</summary>
    public class Cells : IEnumerable<Cell>
    {
        readonly ISheet _sheet;

        internal Cells(ISheet sheet) { _sheet = sheet; }

        /// <summary>Height in points; 0 for a hidden row (marked hidden, or given a height of 0). A row
        /// without a height of its own has the sheet's default, else Excel's standard 15 points: a
        /// .xlsx sheet may leave out its default (sheetFormatPr), and NPOI then gives such rows 0.</summary>
        public double GetRowHeight(int row)
        {
            var r = _sheet.GetRow(row);
            if (r == null || r is XSSFRow xssfRow && !xssfRow.ZeroHeight && !xssfRow.GetCTRow().IsSetHt())
                return _sheet is XSSFSheet xssfSheet && !xssfSheet.GetCTWorksheet().IsSetSheetFormatPr() ? 15 : _sheet.DefaultRowHeightInPoints;
            return r.ZeroHeight ? 0 : r.HeightInPoints;
        }

        /// <summary>Width in characters; 0 for a hidden column.</summary>
        public double GetColumnWidth(int column) => _sheet.IsColumnHidden(column) ? 0 : _sheet.GetColumnWidth(column) / 256.0;

        public IEnumerator<Cell> GetEnumerator()
        {
            foreach (IRow row in _sheet)
                foreach (var cell in row.Cells)
                    yield return new Cell(cell);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Cell
    {
        readonly ICell _cell;

        internal Cell(ICell cell) { _cell = cell; }

        CellType ValueType => _cell.CellType == CellType.Formula ? _cell.CachedFormulaResultType : _cell.CellType;

        /// <summary>The type of the value, for a formula that of its last result.</summary>
        public CellValueType Type
        {
            get
            {
                switch (ValueType)
                {
                    case CellType.String: return CellValueType.IsString;
                    case CellType.Numeric: return CellValueType.IsNumeric;
                    case CellType.Boolean: return CellValueType.IsBool;
                    case CellType.Error: return CellValueType.IsError;
                    default: return CellValueType.IsNull;
                }
            }
        }

        public bool IsFormula => _cell.CellType == CellType.Formula;

        public string StringValue => ValueType == CellType.String ? _cell.StringCellValue : new DataFormatter().FormatCellValue(_cell);

        public int Row => _cell.RowIndex;

        public int Column => _cell.ColumnIndex;

        public Style GetStyle() => new Style { Number = _cell.CellStyle.DataFormat };

        /// <summary>Applies the style's number format, sharing a workbook style that matches.</summary>
        public void SetStyle(Style style) => CellUtil.SetCellStyleProperty(_cell, CellUtil.DATA_FORMAT, (short)style.Number);

        public void PutValue(string stringValue) => _cell.SetCellValue(stringValue);
    }

    public class Style
    {
        /// <summary>The number format index (49 is text, 0 is General).</summary>
        public int Number { get; set; }
    }
}

namespace Aspose.Cells.Drawing
{
    /// <summary>The sheet's shapes that can hold text (text boxes and other simple shapes;
    /// comments are left out).</summary>
    public class ShapeCollection
    {
        readonly List<Shape> _shapes;

        internal ShapeCollection(IDrawing drawing)
        {
            if (drawing is XSSFDrawing xssf)
                _shapes = xssf.GetShapes().OfType<XSSFSimpleShape>().Select(s => new Shape(s)).ToList();
            else if (drawing is HSSFPatriarch hssf)
                _shapes = hssf.Children.OfType<HSSFSimpleShape>().Where(s => !(s is HSSFComment)).Select(s => new Shape(s)).ToList();
            else
                _shapes = new List<Shape>();
        }

        public int Count => _shapes.Count;

        public Shape this[int index] => _shapes[index];
    }

    public class Shape
    {
        readonly object _shape;

        internal Shape(object shape) { _shape = shape; }

        /// <summary>The shape's text; null when it has none. Set, the new text takes the format
        /// of the first run and paragraph.</summary>
        public string Text
        {
            get => _shape is XSSFSimpleShape xssf ? xssf.Text : HssfText((HSSFSimpleShape)_shape);
            set
            {
                if (_shape is XSSFSimpleShape xssf)
                {
                    var body = xssf.GetCTShape().txBody;
                    var pPr = body?.p.FirstOrDefault()?.pPr;
                    var rPr = body?.p.SelectMany(p => p.r).FirstOrDefault()?.rPr;
                    xssf.SetText(value);
                    foreach (var p in xssf.GetCTShape().txBody.p)
                    {
                        p.pPr = pPr ?? p.pPr;
                        foreach (var r in p.r)
                            r.rPr = rPr ?? r.rPr;
                    }
                }
                else
                {
                    var hssf = (HSSFSimpleShape)_shape;
                    var text = new HSSFRichTextString(value);
                    if (hssf.String is HSSFRichTextString old && old.NumFormattingRuns > 0 && text.Length > 0)
                        text.ApplyFont(old.GetFontAtIndex(0));
                    hssf.String = text;
                }
            }
        }

        /// <summary>A .xls shape read without a text record (a picture, a shape never given text)
        /// has no text, and NPOI's String throws for it.</summary>
        static string HssfText(HSSFSimpleShape shape)
        {
            try { return shape.String?.String; }
            catch (NullReferenceException) { return null; }
        }
    }
}

namespace Aspose.Cells.Charts
{
    public class ChartCollection : IEnumerable<Chart>
    {
        readonly List<Chart> _charts;

        internal ChartCollection(ISheet sheet)
        {
            if (sheet is HSSFSheet hssf)
                _charts = HSSFChart.GetSheetCharts(hssf).Select(c => new Chart(new Title(() => c.ChartTitle, t => c.ChartTitle = t))).ToList();
            else
                _charts = ((sheet.DrawingPatriarch as XSSFDrawing)?.GetCharts() ?? new List<XSSFChart>())
                    .Select(c => new Chart(new Title(() => c.Title?.String, c.SetTitle))).ToList();
        }

        public IEnumerator<Chart> GetEnumerator() => _charts.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Chart
    {
        internal Chart(Title title) { Title = title; }

        public Title Title { get; }
    }

    public class Title
    {
        readonly Func<string> _get;
        readonly Action<string> _set;

        internal Title(Func<string> get, Action<string> set)
        {
            _get = get;
            _set = set;
        }

        /// <summary>The title's text; null when the chart has no title.</summary>
        public string Text
        {
            get => _get();
            set => _set(value);
        }
    }
}
