/*
 * Drives Word through COM interop to build a report. It creates an application and a blank
 * document, appends headings, paragraphs, tables and page breaks at the end, fills table cells by
 * index, saves, then closes the document and quits Word. Most add helpers start by appending a new
 * paragraph and writing into its range. Tables are referred to by the 1-based index that
 * AddTableWithTopHeaderRow returns. Optional COM arguments are passed by reference as
 * Missing.Value.
 */
using Microsoft.Office.Interop.Word;

namespace Designer.Services
{
    public static class WordInterface
    {
        /// <summary>
        /// Each value selects one of the built-in heading styles, Heading 1 to Heading 4, in the
        /// private helpers.
        /// </summary>
        public enum HeadingType { HeadingOne, HeadingTwo, HeadingThree, HeadingFour }

        /// <summary>
        /// Starts a new Word instance and returns it through app; the caller owns it and must close
        /// it with CloseWord.
        /// </summary>
        public static Document CreateBlankDocument(ref Application app)
        {
            // Whatever app referred to before is overwritten without quitting it.
            app = new Application();
            object missing = System.Reflection.Missing.Value;
            // With all four arguments missing, Word adds a new document with its defaults.
            return app.Documents.Add(ref missing, ref missing, ref missing, ref missing);
        }
        public static void AddHeading(Document doc, HeadingType style, string text)
        {
            // A value outside the four cases adds nothing.
            switch (style)
            {
                case HeadingType.HeadingOne:
                    AddHeadingOne(doc, text);
                    break;
                case HeadingType.HeadingTwo:
                    AddHeadingTwo(doc, text);
                    break;
                case HeadingType.HeadingThree:
                    AddHeadingThree(doc, text);
                    break;
                case HeadingType.HeadingFour:
                    AddHeadingFour(doc, text);
                    break;
            }
        }
        public static void AddHeaderSection(Document doc, string text)
        {
            // Word collections are 1-based, so this is the first section's primary header.
            var headerRange = doc.Sections[1].Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
            // The font size is set before the text, and the text replaces the whole header range.
            headerRange.Font.Size = 20;
            headerRange.Text = text;
        }
        public static void AddFooterSection(Document doc, string text)
        {
            var footerRange = doc.Sections[1].Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
            footerRange.Font.Size = 20;
            footerRange.Text = text;
        }
        /// <summary>
        /// The paragraph inserted after the text makes the next addition start on a new paragraph.
        /// </summary>
        public static void AddParagraph(Document doc, string text)
        {
            object missing = System.Reflection.Missing.Value;
            var para = doc.Paragraphs.Add(ref missing);
            para.Range.Text = text;
            para.Range.InsertParagraphAfter();
        }
        public static void AddParagraphBold(Document doc, string text)
        {
            object missing = System.Reflection.Missing.Value;
            var para = doc.Paragraphs.Add(ref missing);
            para.Range.Text = text;
            // The built-in Strong style is applied to the whole paragraph range after its text is
            // set.
            object newStyle = WdBuiltinStyle.wdStyleStrong;
            para.Range.set_Style(ref newStyle);
            para.Range.InsertParagraphAfter();
        }
        public static void AddColouredParagraph(Document doc, int color, string text)
        {
            object missing = System.Reflection.Missing.Value;
            var para = doc.Paragraphs.Add(ref missing);
            // The int is cast straight to WdColor. Unlike AddParagraph, no paragraph is inserted
            // after the text; Space1 sets single line spacing instead.
            para.Range.Font.Color = (WdColor)color;
            para.Range.Text = text;
            para.Space1();
        }
        public static int AddTableWithTopHeaderRow(Document doc, int rows, int cols)
        {
            // Zero rows or columns are rejected here, before anything is added to the document.
            if(rows == 0)
            {
                throw new System.ArgumentException("rows value cannot be zero");
            }

            if(cols == 0)
            {
                throw new System.ArgumentException("columns value cannot be zero");
            }

            // The table goes into a new paragraph at the end of the document.
            object missing = System.Reflection.Missing.Value;
            // add a paragraphe to be able to add a table
            var para = doc.Paragraphs.Add(ref missing);
            var range = para.Range;
            object collapseEnd = WdCollapseDirection.wdCollapseEnd;
            // add table to range' end
            range.Collapse(ref collapseEnd);
            object behavior = WdDefaultTableBehavior.wdWord9TableBehavior;
            object autofit = WdAutoFitBehavior.wdAutoFitWindow;
            // add table
            doc.Tables.Add(para.Range, rows, cols, ref behavior, ref autofit);
            range = para.Range;
            range.Collapse(ref collapseEnd);

            // add an extra line after the table
            para.Range.InsertParagraphAfter();

            range = para.Range;
            range.Collapse(ref collapseEnd);
            // return the added table's id
            return doc.Tables.Count;
        }
        /// <summary>
        /// Rows and columns are 1-based, as Word numbers them.
        /// </summary>
        public static void AddTableCell(Document doc, int tableId, int row, int col, string text)
        {
            // Replaces any text already in the cell.
            doc.Tables[tableId].Cell(row, col).Range.Text = text;
        }
        public static void AddTableCellColoured(Document doc, int tableId, int row, int col, int color, string text)
        {
            var tableCell = doc.Tables[tableId].Cell(row, col);
            tableCell.Range.Text = text;
            // The colour is set after the text, so it applies to the text just written.
            tableCell.Range.Font.Color = (WdColor)color;
        }
        public static void AddTableCellBold(Document doc, int tableId, int row, int col, string text)
        {
            var tableCell = doc.Tables[tableId].Cell(row, col);
            tableCell.Range.Text = text;
            object label = WdBuiltinStyle.wdStyleStrong;
            tableCell.Range.set_Style(ref label);
        }
        public static void InsertPageBreak(Document doc)
        {
            object missing = System.Reflection.Missing.Value;
            object pageBreak = WdBreakType.wdPageBreak;
            // The break goes into a new paragraph at the end of the document.
            var insertRange = doc.Paragraphs.Add(ref missing).Range;
            insertRange.InsertBreak(ref pageBreak);
        }
        /// <summary>
        /// Returns an empty string on success. A file open elsewhere, found by its text, gives its
        /// own message; any other failure gives the exception's message.
        /// </summary>
        public static string SaveDocument(Document doc, string fileName)
        {
            object missing = System.Reflection.Missing.Value;
            object filename = fileName;
            try
            {
                doc.SaveAs(ref filename, ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing, ref missing,
                        ref missing);
            }
            catch (System.Exception e)
            {
                // The match depends on this exact message text. Any other wording returns the raw
                // exception message instead.
                if (e.Message.Contains("Word cannot save this file because it is already open elsewhere."))
                {
                    return "Cannot save report as already open. Close report then try again.";
                }
                return e.Message;
            }
            return string.Empty;
        }
        public static void CloseDocument(Document doc)
        {
            object missing = System.Reflection.Missing.Value;
            // Closes only the document. The Word application keeps running until CloseWord is
            // called.
            doc.Close(ref missing, ref missing, ref missing);
        }
        public static void CloseWord(Application app)
        {
            object missing = System.Reflection.Missing.Value;
            // Marking the normal template as saved stops Word asking to save it when quitting.
            app.NormalTemplate.Saved = true;
            // Quit ends the instance created by CreateBlankDocument. The app reference must not be
            // used after this.
            app.Quit(ref missing, ref missing, ref missing);
        }
        private static void AddHeadingOne(Document doc, string text)
        {
            object missing = System.Reflection.Missing.Value;
            // Styles are set by their built-in names, so the result depends on those names
            // existing in the Word language used.
            object style = "Heading 1";
            var para = doc.Paragraphs.Add(ref missing);
            para.Range.set_Style(ref style);
            para.Range.Text = text;
            para.Range.InsertParagraphAfter();
        }
        /// <summary>
        /// Same steps as AddHeadingOne: the style is set before the text, and a paragraph is
        /// inserted after it.
        /// </summary>
        private static void AddHeadingTwo(Document doc, string text)
        {
            object missing = System.Reflection.Missing.Value;
            object style = "Heading 2";
            var para = doc.Paragraphs.Add(ref missing);
            para.Range.set_Style(ref style);
            para.Range.Text = text;
            para.Range.InsertParagraphAfter();
        }
        private static void AddHeadingThree(Document doc, string text)
        {
            object missing = System.Reflection.Missing.Value;
            object style = "Heading 3";
            var para = doc.Paragraphs.Add(ref missing);
            para.Range.set_Style(ref style);
            para.Range.Text = text;
            para.Range.InsertParagraphAfter();
        }
        private static void AddHeadingFour(Document doc, string text)
        {
            object missing = System.Reflection.Missing.Value;
            object style = "Heading 4";
            var para = doc.Paragraphs.Add(ref missing);
            para.Range.set_Style(ref style);
            para.Range.Text = text;
            para.Range.InsertParagraphAfter();
        }
    }
}
