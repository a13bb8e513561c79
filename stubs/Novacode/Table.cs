// Stands in for the DocX library's Novacode.Table, Row, Cell, Alignment and TableDesign: a Word table
// of rows and cells, each cell starting with one empty paragraph; a design is a table style.
using System.Collections.Generic;
using System.Linq;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    public enum Alignment
    {
        left
    }

    public enum TableDesign
    {
        LightGrid,
        ColorfulListAccent1,
        ColorfulShading,
        LightShadingAccent1
    }

    public class Table
    {
        // The width between the page margins that DocX.Save sets, in twentieths of a point.
        internal const int TextWidth = 9026;
        internal readonly W.Table Xml = new W.Table();
        private readonly W.TableProperties _properties = new W.TableProperties();
        private Alignment _alignment;
        private TableDesign _design;

        internal Table(int rowCount, int columnCount)
        {
            Rows = new List<Row>();
            var grid = new W.TableGrid();
            for (int column = 0; column < columnCount; column++)
            {
                // The width is split by integer division, so three columns get 3008 each.
                grid.Append(new W.GridColumn { Width = (TextWidth / columnCount).ToString() });
            }
            Xml.Append(_properties, grid);
            for (int row = 0; row < rowCount; row++)
            {
                Rows.Add(new Row(columnCount));
                Xml.Append(Rows[row].Xml);
            }
        }

        public List<Row> Rows { get; private set; }

        public Alignment Alignment
        {
            get { return _alignment; }
            set
            {
                _alignment = value;
                _properties.TableJustification = new W.TableJustification { Val = W.TableRowAlignmentValues.Left };
            }
        }

        public TableDesign Design
        {
            get { return _design; }
            set
            {
                _design = value;
                _properties.TableStyle = new W.TableStyle { Val = value.ToString() };
            }
        }

        /// <summary>The table style of a design: a single-line grid, black or in the accent colour.</summary>
        internal static W.Style StyleOf(TableDesign design)
        {
            // All designs but LightGrid get identical blue single borders with no shading, unlike
            // the built-in Word table styles of those names.
            string colour = design == TableDesign.LightGrid ? "000000" : "4F81BD";
            var borders = new W.TableBorders(
                new W.TopBorder { Val = W.BorderValues.Single, Size = 4U, Color = colour },
                new W.LeftBorder { Val = W.BorderValues.Single, Size = 4U, Color = colour },
                new W.BottomBorder { Val = W.BorderValues.Single, Size = 4U, Color = colour },
                new W.RightBorder { Val = W.BorderValues.Single, Size = 4U, Color = colour },
                new W.InsideHorizontalBorder { Val = W.BorderValues.Single, Size = 4U, Color = colour },
                new W.InsideVerticalBorder { Val = W.BorderValues.Single, Size = 4U, Color = colour });
            return new W.Style(new W.StyleName { Val = design.ToString() }, new W.StyleTableProperties(borders))
            {
                Type = W.StyleValues.Table,
                StyleId = design.ToString()
            };
        }
    }

    public class Row
    {
        internal readonly W.TableRow Xml = new W.TableRow();

        internal Row(int columnCount)
        {
            Cells = new List<Cell>();
            for (int column = 0; column < columnCount; column++)
            {
                Cells.Add(new Cell(Table.TextWidth / columnCount));
                Xml.Append(Cells[column].Xml);
            }
        }

        public List<Cell> Cells { get; private set; }
    }

    public class Cell
    {
        internal readonly W.TableCell Xml;

        internal Cell(int width)
        {
            Xml = new W.TableCell(
                new W.TableCellProperties(new W.TableCellWidth { Width = width.ToString(), Type = W.TableWidthUnitValues.Dxa }),
                new W.Paragraph());
        }

        public List<Paragraph> Paragraphs
        {
            get { return Xml.Elements<W.Paragraph>().Select(p => new Paragraph(p)).ToList(); }
        }
    }
}
