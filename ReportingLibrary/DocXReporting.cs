using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Novacode;
using ReportingLibrary.Enums;
using ReportingLibrary.HelperClasses;
using ReportingLibrary.Style;

namespace ReportingLibrary
{
    /// <summary>
    /// Wraps one DocX document; disposing saves it and, when AutoSaveDocument is true, starts Word
    /// on the saved file, so callers should use it in a using block.
    /// </summary>
    public class DocXReporting : IDisposable
    {
        private readonly DocX _document;
        private readonly string _documentFileName;
        /// <summary>
        /// Declared but never read anywhere in this class.
        /// </summary>
        private const bool TrackDocumentChanges = false;
        private readonly Dictionary<TextColor, System.Drawing.Color> _textColors;
        private readonly Dictionary<TextStyles, Formatting> _textFormatStyles;
        private readonly Dictionary<TableDesignType, TableDesign> _tableDesigns;
        private readonly Dictionary<TableTextColor, System.Drawing.Color> _tableTextColors;

        /// <summary>
        /// Gets or sets a value indicating whether [automatic save document].
        /// </summary>
        /// <value>
        /// <c>true</c> if [automatic save document]; otherwise, <c>false</c>.
        /// </value>
        public bool AutoSaveDocument { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [document header state].
        /// </summary>
        /// <value>
        /// <c>true</c> if [document header state]; otherwise, <c>false</c>.
        /// </value>
        public bool DocumentHeaderState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [document footer state].
        /// </summary>
        /// <value>
        /// <c>true</c> if [document footer state]; otherwise, <c>false</c>.
        /// </value>
        public bool DocumentFooterState { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DocXReporting" /> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <exception cref="System.ArgumentNullException">fileName</exception>
        public DocXReporting(string fileName)
        {
            // An empty name is rejected with the same ArgumentNullException as null.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // Any existing file at this path is deleted before the document is even created, so a
            // failure after this point still loses the old report.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            try
            {
                _documentFileName = fileName;

                //Get a handle on the doc file
                _document = DocX.Create(_documentFileName);
            }
            catch (Exception exError)
            {
                // The message is written to the console and then rethrown, so the caller still
                // sees the original exception.
                Console.WriteLine(exError.Message);
                throw;
            }

            // Must run before any header or footer call, because those flags decide whether
            // AddHeaders or AddFooters is called the first time.
            SetDocumentDefaults();

            //Sets the styles
            ReportStyles rs = new ReportStyles();
            // Every lookup below indexes these dictionaries directly, so an enum value with no
            // entry throws KeyNotFoundException at the point of use.
            _textFormatStyles = rs.TextFormatStyles;
            _textColors = rs.TextColors;
            _tableDesigns = rs.TableDesigns;
            _tableTextColors = rs.TableTextColors;
        }

        /// <summary>
        /// Adds the header.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="headingType">Type of the heading.</param>
        public void AddHeader(string text, DocumentHeadingType headingType)
        {
            //check to see if this is the first header call
            if (!DocumentHeaderState)
            {
                // Runs once per document; the flags are reset here and then switched on only by
                // the First, Odd or Even cases below.
                _document.AddHeaders();
                DocumentHeaderState = true;
                // These flags are shared with footers, so they are reset only while no footer has
                // set them.
                if (!DocumentFooterState)
                {
                    _document.DifferentFirstPage = false;
                    _document.DifferentOddAndEvenPages = false;
                }
            }

            switch (headingType)
            {
                case DocumentHeadingType.First:
                    _document.DifferentFirstPage = true;
                    _document.Headers.first.InsertParagraph(text, false, _textFormatStyles[TextStyles.HeaderDocumentText]);
                    break;

                case DocumentHeadingType.Odd:
                    _document.DifferentOddAndEvenPages = true;
                    _document.Headers.odd.InsertParagraph(text, false, _textFormatStyles[TextStyles.HeaderDocumentText]);
                    break;

                case DocumentHeadingType.Even:
                    _document.DifferentOddAndEvenPages = true;
                    _document.Headers.even.InsertParagraph(text, false, _textFormatStyles[TextStyles.HeaderDocumentText]);
                    break;
                // All writes to the odd header, which applies to every page while
                // DifferentOddAndEvenPages stays false; once Odd or Even has been used, All text
                // shows only on odd pages.
                case DocumentHeadingType.All:
                    _document.Headers.odd.InsertParagraph(text, false, _textFormatStyles[TextStyles.HeaderDocumentText]);
                    break;
            }
        }

        /// <summary>
        /// Adds the footer.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="headingType">Type of the heading.</param>
        public void AddFooter(string text, DocumentHeadingType headingType)
        {
            //check to see if this is the first footer call
            if (!DocumentFooterState)
            {
                // Runs once per document, the same pattern as AddHeader.
                _document.AddFooters();
                DocumentFooterState = true;
                if (!DocumentHeaderState)
                {
                    _document.DifferentFirstPage = false;
                    _document.DifferentOddAndEvenPages = false;
                }
            }
            switch (headingType)
            {
                case DocumentHeadingType.First:
                    _document.DifferentFirstPage = true;
                    _document.Footers.first.InsertParagraph(text, false, _textFormatStyles[TextStyles.FooterDocumentText]);
                    break;

                case DocumentHeadingType.Odd:
                    _document.DifferentOddAndEvenPages = true;
                    _document.Footers.odd.InsertParagraph(text, false, _textFormatStyles[TextStyles.FooterDocumentText]);
                    break;

                case DocumentHeadingType.Even:
                    _document.DifferentOddAndEvenPages = true;
                    _document.Footers.even.InsertParagraph(text, false, _textFormatStyles[TextStyles.FooterDocumentText]);
                    break;

                // As with headers, All text lands in the odd footer and covers every page only
                // while odd/even pages are not split.
                case DocumentHeadingType.All:
                    _document.Footers.odd.InsertParagraph(text, false, _textFormatStyles[TextStyles.FooterDocumentText]);
                    break;
            }
        }

        /// <summary>
        /// Adds the table.
        /// </summary>
        /// <param name="tableValues">The table values.</param>
        /// <exception cref="System.ArgumentNullException">tableValues</exception>
        public void AddTable(IEnumerable<List<TableCell>> tableValues)
        {
            if (tableValues == null)
            {
                throw new ArgumentNullException("tableValues");
            }

            // An empty sequence adds nothing to the document rather than creating a zero-sized
            // table.
            if (tableValues.Count() == 0)
            {
                return;
            }

            int numberOfRows = tableValues.Count();
            // The column count comes from the first row only; a later row with more cells throws
            // when its extra cells are indexed, and shorter rows leave trailing cells empty.
            int numberOfColumns = tableValues.First().Count;
            int currentRow = 0;
            Table table = _document.AddTable(numberOfRows, numberOfColumns);
            table.Alignment = Alignment.left;
            // The design is always LightGrid; the other TableDesignType entries are not used by
            // this method.
            table.Design = _tableDesigns[TableDesignType.LightGrid];

            //loop through and add each of the cells
            foreach (var tableRow in tableValues)
            {
                int currentColumn = 0;

                foreach (var tableCell in tableRow)
                {
                    // Each cell starts with one empty paragraph, so text is appended to it rather
                    // than a new paragraph being added.
                    var paragraph = table.Rows[currentRow].Cells[currentColumn].Paragraphs.FirstOrDefault();

                    //adds the cell contents (text)
                    if (paragraph != null)
                    {
                        paragraph.Append(tableCell.CellContents);
                        // Colour and bold apply to the whole cell paragraph, not just the appended
                        // run.
                        paragraph.Color(_tableTextColors[tableCell.CellForeground]);

                        //checks to see if bold was selected then adds bold if needed
                        if (tableCell.CellFormatting == TableTextCellFormatting.Bold)
                            paragraph.Bold();
                    }
                    currentColumn++;
                }
                currentRow++;
            }

            //Insert the table into a document.
            _document.InsertTable(table);
        }

        /// <summary>
        /// Adds the paragraph.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="styleType">Type of the style.</param>
        public void AddParagraph(string text, TextStyles styleType)
        {
            // Defaults to black text.
            AddParagraph(text, styleType, TextColor.NormalColor);
        }

        /// <summary>
        /// Adds the paragraph.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="styleType">Type of the style.</param>
        /// <param name="color">The color.</param>
        public void AddParagraph(string text, TextStyles styleType, TextColor color)
        {
            var paragraph = _document.InsertParagraph(text, false, _textFormatStyles[styleType]);
            paragraph.Color(_textColors[color]);
        }

        /// <summary>
        /// Adds the blank lines.
        /// </summary>
        public void AddBlankLines()
        {
            AddBlankLines(1);
        }

        /// <summary>
        /// Adds the blank lines.
        /// </summary>
        /// <param name="numberOfLines">The number of lines.</param>
        public void AddBlankLines(int numberOfLines)
        {
            // Zero or a negative count adds no lines.
            for (int i = 0; i < numberOfLines; i++)
            {
                // Each blank line is an empty paragraph in the standard style, so its height
                // follows that 10-point font.
                _document.InsertParagraph(string.Empty, false, _textFormatStyles[TextStyles.StandardParagraph]);
            }
        }
        
        /// <summary>
        /// Sets the document defaults.
        /// </summary>
        private void SetDocumentDefaults()
        {
            AutoSaveDocument = true;
            DocumentHeaderState = false;
            DocumentFooterState = false;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Setting AutoSaveDocument to false skips both the save and opening Word, so nothing
            // is written to disk.
            if (_document != null && AutoSaveDocument)
            {
                //save the document
                _document.Save();

                //open the doc in WinWord
                try
                {
                    // The path is quoted so that a file name containing spaces reaches Word as one
                    // argument.
                    Process.Start("WINWORD.EXE", String.Format("\"{0}\"", _documentFileName));
                }
                catch (Win32Exception w32Ex)
                {
                    // Word is not there: the message is logged and the saved document stays.
                    Console.WriteLine(w32Ex.Message);
                }
            }
        }
    }
}
