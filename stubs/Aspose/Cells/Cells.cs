// Stand-in for Aspose.Cells (a paid library that is not served), written from the project's calls
// (005_DorvevexContentParsing/src/Documents/Excel.cs) on NPOI: only the members the project uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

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
        public Workbook(Stream stream) => throw new NotSupportedException("Aspose.Cells.Workbook(Stream)");
        public WorksheetCollection Worksheets => throw new NotSupportedException("Aspose.Cells.Workbook.Worksheets");
        public void Save(string fileName, SaveFormat saveFormat) => throw new NotSupportedException("Aspose.Cells.Workbook.Save");
        public void Dispose() { }
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        public IEnumerator<Worksheet> GetEnumerator() => throw new NotSupportedException("Aspose.Cells.WorksheetCollection.GetEnumerator");
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Worksheet
    {
        public string Name
        {
            get => throw new NotSupportedException("Aspose.Cells.Worksheet.Name");
            set => throw new NotSupportedException("Aspose.Cells.Worksheet.Name");
        }
        public bool IsVisible => throw new NotSupportedException("Aspose.Cells.Worksheet.IsVisible");
        public void Unprotect() => throw new NotSupportedException("Aspose.Cells.Worksheet.Unprotect");
        public Cells Cells => throw new NotSupportedException("Aspose.Cells.Worksheet.Cells");
        public Drawing.ShapeCollection Shapes => throw new NotSupportedException("Aspose.Cells.Worksheet.Shapes");
        public Charts.ChartCollection Charts => throw new NotSupportedException("Aspose.Cells.Worksheet.Charts");
    }

    public class Cells : IEnumerable<Cell>
    {
        public double GetRowHeight(int row) => throw new NotSupportedException("Aspose.Cells.Cells.GetRowHeight");
        public double GetColumnWidth(int column) => throw new NotSupportedException("Aspose.Cells.Cells.GetColumnWidth");
        public IEnumerator<Cell> GetEnumerator() => throw new NotSupportedException("Aspose.Cells.Cells.GetEnumerator");
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Cell
    {
        public CellValueType Type => throw new NotSupportedException("Aspose.Cells.Cell.Type");
        public bool IsFormula => throw new NotSupportedException("Aspose.Cells.Cell.IsFormula");
        public string StringValue => throw new NotSupportedException("Aspose.Cells.Cell.StringValue");
        public int Row => throw new NotSupportedException("Aspose.Cells.Cell.Row");
        public int Column => throw new NotSupportedException("Aspose.Cells.Cell.Column");
        public Style GetStyle() => throw new NotSupportedException("Aspose.Cells.Cell.GetStyle");
        public void SetStyle(Style style) => throw new NotSupportedException("Aspose.Cells.Cell.SetStyle");
        public void PutValue(string stringValue) => throw new NotSupportedException("Aspose.Cells.Cell.PutValue");
    }

    public class Style
    {
        public int Number { get; set; }
    }
}

namespace Aspose.Cells.Drawing
{
    public class ShapeCollection
    {
        public int Count => throw new NotSupportedException("Aspose.Cells.Drawing.ShapeCollection.Count");
        public Shape this[int index] => throw new NotSupportedException("Aspose.Cells.Drawing.ShapeCollection.this[int]");
    }

    public class Shape
    {
        public string Text
        {
            get => throw new NotSupportedException("Aspose.Cells.Drawing.Shape.Text");
            set => throw new NotSupportedException("Aspose.Cells.Drawing.Shape.Text");
        }
    }
}

namespace Aspose.Cells.Charts
{
    public class ChartCollection : IEnumerable<Chart>
    {
        public IEnumerator<Chart> GetEnumerator() => throw new NotSupportedException("Aspose.Cells.Charts.ChartCollection.GetEnumerator");
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Chart
    {
        public Title Title => throw new NotSupportedException("Aspose.Cells.Charts.Chart.Title");
    }

    public class Title
    {
        public string Text
        {
            get => throw new NotSupportedException("Aspose.Cells.Charts.Title.Text");
            set => throw new NotSupportedException("Aspose.Cells.Charts.Title.Text");
        }
    }
}
