// Stand-in for Aspose.Words (a paid library that is not served), written from the project's calls, on DocumentFormat.OpenXml.
// Tables, rows, cells and cell formatting.
using System;
using System.Collections.Generic;
using System.Globalization;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Tables
{
    public class Table : CompositeNode
    {
        internal W.TableProperties _tblPr;
        internal W.TableGrid _grid;

        public Table(DocumentBase doc) : base(doc) { }

        public override NodeType NodeType => NodeType.Table;
        public RowCollection Rows => new RowCollection(this);

        public bool AllowAutoFit
        {
            get => _tblPr?.TableLayout?.Type?.Value != W.TableLayoutValues.Fixed;
            set => (_tblPr ??= new W.TableProperties()).TableLayout = value ? null : new W.TableLayout { Type = W.TableLayoutValues.Fixed };
        }

        internal override void CloneCore(Node source, bool deep)
        {
            base.CloneCore(source, deep);
            _tblPr = (W.TableProperties)_tblPr?.CloneNode(true);
            _grid = (W.TableGrid)_grid?.CloneNode(true);
        }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitTableStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitTableEnd(this);
    }

    public class Row : CompositeNode
    {
        internal List<OpenXmlElement> _props = new List<OpenXmlElement>();

        public Row(DocumentBase doc) : base(doc) { }

        public override NodeType NodeType => NodeType.Row;
        public CellCollection Cells => new CellCollection(this);
        public override string GetText() => base.GetText() + "\a";
        internal override void CloneCore(Node source, bool deep)
        {
            base.CloneCore(source, deep);
            _props = _props.ConvertAll(p => p.CloneNode(true));
        }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitRowStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitRowEnd(this);
    }

    public class Cell : CompositeNode
    {
        internal W.TableCellProperties _tcPr;

        public Cell(DocumentBase doc) : base(doc) { }

        public override NodeType NodeType => NodeType.Cell;
        public CellFormat CellFormat => new CellFormat(() => _tcPr ??= new W.TableCellProperties());

        /// <summary>The paragraphs' text, each ending in '\r' but the last, which ends in the cell mark '\a'.</summary>
        public override string GetText()
        {
            string text = base.GetText();
            return (text.EndsWith("\r") ? text.Substring(0, text.Length - 1) : text) + "\a";
        }

        internal override void CloneCore(Node source, bool deep) { base.CloneCore(source, deep); _tcPr = (W.TableCellProperties)_tcPr?.CloneNode(true); }
        internal override VisitorAction VisitStart(DocumentVisitor v) => v.VisitCellStart(this);
        internal override VisitorAction VisitEnd(DocumentVisitor v) => v.VisitCellEnd(this);
    }

    public class TableCollection : NodeCollection
    {
        internal TableCollection(CompositeNode root) : base(root, NodeType.Table, false) { }
        public new Table this[int index] => (Table)base[index];
    }

    public class RowCollection : NodeCollection
    {
        internal RowCollection(CompositeNode root) : base(root, NodeType.Row, false) { }
        public new Row this[int index] => (Row)base[index];
    }

    public class CellCollection : NodeCollection
    {
        internal CellCollection(CompositeNode root) : base(root, NodeType.Cell, false) { }
        public new Cell this[int index] => (Cell)base[index];
    }

    public enum CellMerge { None, First, Previous }
    public enum CellVerticalAlignment { Top, Center, Bottom }

    public sealed class PreferredWidth
    {
        internal readonly bool _auto;
        internal readonly double _points;
        PreferredWidth(bool auto, double points) { _auto = auto; _points = points; }
        public static readonly PreferredWidth Auto = new PreferredWidth(true, 0);
        /// <summary>
        /// There is no FromPercent here and no public Type or Value to read back, both of which
        /// Aspose.Words' PreferredWidth provides.
        /// </summary>
        public static PreferredWidth FromPoints(double points) => new PreferredWidth(false, points);
    }

    /// <summary>Formatting of one cell, written into its cell properties.</summary>
    public class CellFormat
    {
        readonly Func<W.TableCellProperties> _tcPr;
        internal CellFormat(Func<W.TableCellProperties> tcPr) { _tcPr = tcPr; }

        static string Twips(double points) => ((int)System.Math.Round(points * 20)).ToString(CultureInfo.InvariantCulture);

        public double Width
        {
            get => double.TryParse(_tcPr().TableCellWidth?.Width?.Value, out var tw) && _tcPr().TableCellWidth.Type?.Value == W.TableWidthUnitValues.Dxa ? tw / 20 : 0;
            set => _tcPr().TableCellWidth = new W.TableCellWidth { Width = Twips(value), Type = W.TableWidthUnitValues.Dxa };
        }

        /// <summary>
        /// Can only be set here. Aspose.Words also lets the preferred width be read back.
        /// </summary>
        public PreferredWidth PreferredWidth
        {
            set => _tcPr().TableCellWidth = value._auto ? new W.TableCellWidth { Width = "0", Type = W.TableWidthUnitValues.Auto }
                : new W.TableCellWidth { Width = Twips(value._points), Type = W.TableWidthUnitValues.Dxa };
        }

        public bool WrapText
        {
            get => _tcPr().NoWrap == null;
            set => _tcPr().NoWrap = value ? null : new W.NoWrap();
        }

        public bool FitText
        {
            get => _tcPr().TableCellFitText != null;
            set => _tcPr().TableCellFitText = value ? new W.TableCellFitText() : null;
        }

        public CellVerticalAlignment VerticalAlignment
        {
            get
            {
                var v = _tcPr().TableCellVerticalAlignment?.Val?.Value;
                return v == W.TableVerticalAlignmentValues.Center ? CellVerticalAlignment.Center
                    : v == W.TableVerticalAlignmentValues.Bottom ? CellVerticalAlignment.Bottom : CellVerticalAlignment.Top;
            }
            set => _tcPr().TableCellVerticalAlignment = new W.TableCellVerticalAlignment
            {
                Val = value == CellVerticalAlignment.Center ? W.TableVerticalAlignmentValues.Center
                    : value == CellVerticalAlignment.Bottom ? W.TableVerticalAlignmentValues.Bottom : W.TableVerticalAlignmentValues.Top
            };
        }

        public CellMerge VerticalMerge
        {
            get { var m = _tcPr().VerticalMerge; return m == null ? CellMerge.None : m.Val?.Value == W.MergedCellValues.Restart ? CellMerge.First : CellMerge.Previous; }
            set => _tcPr().VerticalMerge = value == CellMerge.None ? null
                : new W.VerticalMerge { Val = value == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue };
        }

        public CellMerge HorizontalMerge
        {
            get { var m = _tcPr().HorizontalMerge; return m == null ? CellMerge.None : m.Val?.Value == W.MergedCellValues.Restart ? CellMerge.First : CellMerge.Previous; }
            set => _tcPr().HorizontalMerge = value == CellMerge.None ? null
                : new W.HorizontalMerge { Val = value == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue };
        }

        public Shading Shading => new Shading(_tcPr);
        public BorderCollection Borders => new BorderCollection(_tcPr);
    }
}
