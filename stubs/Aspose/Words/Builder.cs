// Stand-in for Aspose.Words (a paid library that is not served), written from the project's calls, on DocumentFormat.OpenXml.
// DocumentBuilder: writes text, paragraphs, bookmarks and tables at a cursor that stays at the end of the current paragraph.
using System.Text.RegularExpressions;
using Aspose.Words.Tables;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class DocumentBuilder
    {
        internal readonly Document _doc;
        internal W.RunProperties _rPr = new W.RunProperties();
        readonly W.TableCellProperties _cellTemplate = new W.TableCellProperties();
        Paragraph _paragraph;
        Table _table;
        Paragraph _afterTable;
        Row _row;
        Cell _cell;
        W.TableCellProperties _lastCellFormat;

        public DocumentBuilder(Document doc)
        {
            _doc = doc;
            var body = doc.FirstSection.Body;
            _paragraph = body.LastChild as Paragraph ?? (Paragraph)body.AppendChild(new Paragraph(doc));
        }

        public Document Document => _doc;
        public Font Font => new Font(this);
        public ParagraphFormat ParagraphFormat => new ParagraphFormat(() => _paragraph);
        public CellFormat CellFormat => new CellFormat(() => _cell?._tcPr ?? _cellTemplate);

        public PageSetup PageSetup
        {
            get
            {
                Node n = _paragraph;
                while (!(n is Section)) n = n.ParentNode;
                return new PageSetup((Section)n);
            }
        }

        /// <summary>Writes text at the cursor: "\r\n", "\r" and "\n" start a new paragraph, '\v' is a line break.</summary>
        public void Write(string text)
        {
            var parts = Regex.Split(text ?? "", "\r\n|\r|\n");
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 0) NewParagraph();
                if (parts[i].Length > 0)
                    _paragraph.AppendChild(new Run(_doc, parts[i]) { _rPr = (W.RunProperties)_rPr.CloneNode(true) });
            }
        }

        public void Writeln(string text) { Write(text); NewParagraph(); }
        public void Writeln() => NewParagraph();

        void NewParagraph()
        {
            var p = new Paragraph(_doc) { _pPr = (W.ParagraphProperties)_paragraph._pPr?.CloneNode(true) };
            _paragraph = (Paragraph)_paragraph.ParentNode.InsertAfter(p, _paragraph);
        }

        public BookmarkStart StartBookmark(string bookmarkName) => (BookmarkStart)_paragraph.AppendChild(new BookmarkStart(_doc, bookmarkName));
        public BookmarkEnd EndBookmark(string bookmarkName) => (BookmarkEnd)_paragraph.AppendChild(new BookmarkEnd(_doc, bookmarkName));

        /// <summary>Starts a table before the current paragraph, which the cursor goes back to at EndTable.</summary>
        public Table StartTable()
        {
            _table = new Table(_doc)
            {
                _tblPr = new W.TableProperties(new W.TableWidth { Width = "0", Type = W.TableWidthUnitValues.Auto },
                    new W.TableBorders(new W.TopBorder { Val = W.BorderValues.Single, Size = 4U }, new W.LeftBorder { Val = W.BorderValues.Single, Size = 4U },
                        new W.BottomBorder { Val = W.BorderValues.Single, Size = 4U }, new W.RightBorder { Val = W.BorderValues.Single, Size = 4U },
                        new W.InsideHorizontalBorder { Val = W.BorderValues.Single, Size = 4U }, new W.InsideVerticalBorder { Val = W.BorderValues.Single, Size = 4U }))
            };
            _afterTable = _paragraph;
            _paragraph.ParentNode.InsertBefore(_table, _paragraph);
            _row = null;
            return _table;
        }

        /// <summary>Adds a cell to the current row (a new row after EndRow); it takes the formatting of the cell before it.</summary>
        public Cell InsertCell()
        {
            if (_row == null) _row = (Row)_table.AppendChild(new Row(_doc));
            _cell = (Cell)_row.AppendChild(new Cell(_doc) { _tcPr = (W.TableCellProperties)(_lastCellFormat ?? _cellTemplate).CloneNode(true) });
            _lastCellFormat = _cell._tcPr;
            _paragraph = (Paragraph)_cell.AppendChild(new Paragraph(_doc) { _pPr = (W.ParagraphProperties)_paragraph._pPr?.CloneNode(true) });
            return _cell;
        }

        public Row EndRow()
        {
            var row = _row;
            _row = null;
            return row;
        }

        public Table EndTable()
        {
            var table = _table;
            _paragraph = _afterTable;
            _table = null;
            _row = null;
            _cell = null;
            return table;
        }
    }
}
