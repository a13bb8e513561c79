// Stands in for Microsoft.Office.Interop.Word.Tables, Table and Cell: a grid of cell texts placed
// in the document after the paragraph it was added at.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    public class Tables : IEnumerable<Table>
    {
        private readonly Document _doc;

        internal Tables(Document doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// Word numbers tables from 1 in document order.
        /// </summary>
        public Table this[int index]
        {
            get { return this.ElementAt(index - 1); }
        }

        public int Count
        {
            get { return this.Count(); }
        }

        /// <summary>
        /// The table goes after the paragraph the range belongs to, or at the end of the document;
        /// the behaviour arguments are not used.
        /// </summary>
        public Table Add(Range range, int numRows, int numColumns, ref object defaultTableBehavior, ref object autoFitBehavior)
        {
            var table = new Table(numRows, numColumns);
            _doc.InsertAfter(table, range.Paragraph);
            return table;
        }

        public IEnumerator<Table> GetEnumerator()
        {
            return _doc.Blocks.OfType<Table>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Table
    {
        private readonly Cell[,] _cells;
        private readonly Font _font = new Font();

        internal Table(int rows, int columns)
        {
            _cells = new Cell[rows, columns];
            for (var r = 0; r < rows; r++)
            {
                for (var c = 0; c < columns; c++)
                {
                    _cells[r, c] = new Cell();
                }
            }
        }

        public bool AllowAutoFit { get; set; }

        public bool ApplyStyleHeadingRows { get; set; }

        /// <summary>
        /// Rows and columns are numbered from 1, as in Word.
        /// </summary>
        public Cell Cell(int row, int column)
        {
            return _cells[row - 1, column - 1];
        }

        /// <summary>
        /// The whole table as text: one line per row, cells separated by tabs.
        /// </summary>
        public Range Range
        {
            get { return new Range(GetText, null, _font, null, null, null); }
        }

        private string GetText()
        {
            var lines = new List<string>();
            for (var r = 0; r < _cells.GetLength(0); r++)
            {
                var cells = new List<string>();
                for (var c = 0; c < _cells.GetLength(1); c++)
                {
                    cells.Add(_cells[r, c].Range.Text);
                }
                lines.Add(string.Join("\t", cells));
            }
            return string.Join(System.Environment.NewLine, lines);
        }
    }

    public class Cell
    {
        private readonly Font _font = new Font();
        private string _text = string.Empty;

        public object Style { get; private set; }

        public Range Range
        {
            get { return new Range(() => _text, value => _text = value, _font, null, style => Style = style, null); }
        }
    }
}
