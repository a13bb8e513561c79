// Stands in for Microsoft.Office.Interop.Word.Range: a view on the text of a paragraph, table
// cell, table, header, footer or the whole body. Each access hands out a new Range, as Word does.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public class Range
    {
        private readonly Func<string> _getText;
        private readonly Action<string> _setText;
        private readonly Action<object> _setStyle;
        private readonly Action _insertParagraphAfter;
        private readonly Tables _tables;
        private bool _collapsed;

        internal Range(Func<string> getText, Action<string> setText, Font font, Tables tables,
            Action<object> setStyle, Action insertParagraphAfter)
        {
            _getText = getText;
            _setText = setText;
            _tables = tables;
            _setStyle = setStyle;
            _insertParagraphAfter = insertParagraphAfter;
            Font = font;
        }

        public Font Font { get; private set; }

        /// <summary>
        /// The paragraph this range belongs to, where there is one.
        /// </summary>
        internal Paragraph Paragraph { get; set; }

        /// <summary>
        /// A collapsed range is an insertion point and holds no text.
        /// </summary>
        public string Text
        {
            get { return _collapsed ? string.Empty : _getText(); }
            set { _setText(value); }
        }

        /// <summary>
        /// The tables inside this range: those of the document for the body range, none otherwise.
        /// </summary>
        public IEnumerable<Table> Tables
        {
            get { return _tables ?? (IEnumerable<Table>)new List<Table>(); }
        }

        /// <summary>
        /// After a paragraph a new empty paragraph follows it; elsewhere the text gets a line
        /// break.
        /// </summary>
        public void InsertParagraphAfter()
        {
            if (_insertParagraphAfter != null)
            {
                _insertParagraphAfter();
            }
            else
            {
                _setText(_getText() + Environment.NewLine);
            }
        }

        /// <summary>
        /// Takes a style name or a WdBuiltinStyle; only paragraphs and table cells keep it.
        /// </summary>
        public void set_Style(ref object style)
        {
            if (_setStyle != null)
            {
                _setStyle(style);
            }
        }

        public void Collapse(ref object direction)
        {
            _collapsed = true;
        }

        /// <summary>
        /// A page break shows in the text as a form feed.
        /// </summary>
        public void InsertBreak(ref object type)
        {
            if ((WdBreakType)type == WdBreakType.wdPageBreak)
            {
                _setText(_getText() + "\f");
            }
        }
    }

    public class Font
    {
        public Font()
        {
            Color = WdColor.wdColorAutomatic;
        }

        public float Size { get; set; }

        public WdColor Color { get; set; }
    }
}
