/*
 * Builds the fixed lookup tables that DocXReporting reads by key: paragraph formatting, text
 * colors, table text colors and table designs. The constructor fills all four once, and the
 * getter-only properties hand out those same dictionary instances, so a caller that edits one
 * changes what later lookups return. Every member of TextStyles, TextColor, TableTextColor and
 * TableDesignType has an entry, which lets DocXReporting index the dictionaries directly without a
 * KeyNotFoundException. The four Set methods do not read each other's fields, so their order in
 * the constructor does not matter.
 */
using System.Collections.Generic;
using System.Drawing;
using Novacode;
using ReportingLibrary.Enums;

namespace ReportingLibrary.Style
{
    public class ReportStyles
    {
        /// <summary>
        /// These fields stay null until the constructor's Set calls assign them.
        /// </summary>
        private Dictionary<TextStyles, Formatting> _textFormatStyles;
        private Dictionary<TextColor, System.Drawing.Color> _textColors;
        private Dictionary<TableTextColor, System.Drawing.Color> _tableTextColors;
        private Dictionary<TableDesignType, TableDesign> _tableDesigns;


        /// <summary>
        /// AddParagraph, AddHeader, AddFooter and AddBlankLines look up their Formatting here by
        /// TextStyles key.
        /// </summary>
        public Dictionary<TextStyles, Formatting> TextFormatStyles
        {
            get { return _textFormatStyles; }
        }

        /// <summary>
        /// AddParagraph colors body text from this table; its shorter overload passes NormalColor,
        /// which maps to black.
        /// </summary>
        public Dictionary<TextColor, System.Drawing.Color> TextColors
        {
            get { return _textColors; }
        }

        /// <summary>
        /// Kept apart from TextColors because table cells use their own three-member enum; AddTable
        /// colors each cell's paragraph from it.
        /// </summary>
        public Dictionary<TableTextColor, Color> TableTextColors
        {
            get { return _tableTextColors; }
        }

        /// <summary>
        /// AddTable reads the LightGrid entry from this table for every table it builds.
        /// </summary>
        public Dictionary<TableDesignType, TableDesign> TableDesigns
        {
            get { return _tableDesigns; }
        }
        
        /// <summary>
        /// Each Set call replaces its field with a new dictionary, so the table contents come only
        /// from these methods.
        /// </summary>
        public ReportStyles()
        {
            SetTextColors();
            SetTextFormatStyles();
            SetTableDesignTypes();
            SetTableTextColors();
        }

        /// <summary>
        /// Each style is its own Formatting instance, so the header and footer entries hold equal
        /// values but are separate objects; changing one leaves the other as it is.
        /// </summary>
        private void SetTextFormatStyles()
        {
            //Set the heading font
            var headingOneFormatting = new Formatting
            {
                FontFamily = new System.Drawing.FontFamily("Calibri Light"),
                Size = 28,
                Position = 12,
                Bold = true
            };

            // Headings two and three share Tahoma and bold, differing only in size, 14 against 12.
            var headingTwoFormatting = new Formatting
            {
                FontFamily = new System.Drawing.FontFamily("Tahoma"),
                Size = 14,
                Position = 12,
                Bold = true
            };

            var headingThreeFormatting = new Formatting
            {
                FontFamily = new System.Drawing.FontFamily("Tahoma"),
                Size = 12,
                Position = 12,
                Bold = true
            };

            // Only the three heading styles set Position to 12; the body paragraphs use 0 and the
            // remaining styles leave Position unset.
            var standardParagraphFormatting = new Formatting
            {
                FontFamily = new System.Drawing.FontFamily("Calibri"),
                Size = 10,
                Position = 0,
                Bold = false
            };

            // The leading paragraph is the standard paragraph half a point larger, 10.5 against
            // 10, so Size accepts fractional values.
            var leadingParagraphFormatting = new Formatting
            {
                FontFamily = new System.Drawing.FontFamily("Calibri"),
                Size = 10.5,
                Position = 0,
                Bold = false
            };

            // AddHeader and AddFooter use these italic Calibri 10 styles for every heading type.
            var headerDocumentTextFormatting = new Formatting
            {
                FontFamily = new System.Drawing.FontFamily("Calibri"),
                Size = 10,
                Italic = true
            };

            var footerDocumentTextFormatting = new Formatting
            {
                FontFamily = new System.Drawing.FontFamily("Calibri"),
                Size = 10,
                Italic = true
            };

            // Body text in the standard paragraph's font and size, made bold, italic, both, or bold
            // and underlined.
            var boldFormatting = new Formatting
            {
                FontFamily = new System.Drawing.FontFamily("Calibri"),
                Size = 10,
                Bold = true
            };

            var italicFormatting = new Formatting
            {
                FontFamily = new System.Drawing.FontFamily("Calibri"),
                Size = 10,
                Italic = true
            };

            var italicBoldFormatting = new Formatting
            {
                FontFamily = new System.Drawing.FontFamily("Calibri"),
                Size = 10,
                Bold = true,
                Italic = true
            };

            // UnderlineStyle.singleLine adds the underline here; the other emphasis styles set
            // only Bold and Italic.
            var boldUnderlineFormatting = new Formatting
            {
                FontFamily = new System.Drawing.FontFamily("Calibri"),
                Size = 10,
                Bold = true,
                UnderlineStyle = UnderlineStyle.singleLine
            };

            //Add the styles to a dictionary so they can be accessed from the main class
            _textFormatStyles = new Dictionary<TextStyles, Formatting>
                                {
                                    {TextStyles.HeadingOne, headingOneFormatting},
                                    {TextStyles.HeadingTwo, headingTwoFormatting},
                                    {TextStyles.HeadingThree, headingThreeFormatting},
                                    {TextStyles.StandardParagraph, standardParagraphFormatting},
                                    {TextStyles.LeadingParagraph, leadingParagraphFormatting},
                                    {TextStyles.HeaderDocumentText, headerDocumentTextFormatting},
                                    {TextStyles.FooterDocumentText, footerDocumentTextFormatting},
                                    {TextStyles.Bold, boldFormatting},
                                    {TextStyles.Italic, italicFormatting},
                                    {TextStyles.ItalicBold, italicBoldFormatting},
                                    {TextStyles.BoldUnderline, boldUnderlineFormatting}
                                };
        }

        private void SetTableTextColors()
        {
            // One entry per TableTextColor member, so AddTable's lookup by CellForeground always
            // finds a color; warning is coral and error red, as for body text.
            _tableTextColors = new Dictionary<TableTextColor, Color>
                               {
                                   {TableTextColor.NormalColor, System.Drawing.Color.Black},
                                   {TableTextColor.WarningColor, System.Drawing.Color.Coral},
                                   {TableTextColor.ErrorColor, System.Drawing.Color.Red},
                               };
        }

        private void SetTextColors()
        {
            // ErrorColor and RedHighLight both map to Red and so give the same output, while
            // HeaderColor and SubHeaderColor are two shades of blue.
            _textColors = new Dictionary<TextColor, Color>
                          {
                              {TextColor.NormalColor, System.Drawing.Color.Black},
                              {TextColor.WarningColor, System.Drawing.Color.Coral},
                              {TextColor.ErrorColor, System.Drawing.Color.Red},
                              {TextColor.HeaderColor, System.Drawing.Color.DodgerBlue},
                              {TextColor.SubHeaderColor, System.Drawing.Color.LightSkyBlue},
                              {TextColor.BlueHighLight, System.Drawing.Color.Blue},
                              {TextColor.RedHighLight, System.Drawing.Color.Red}
                          };
        }

        private void SetTableDesignTypes()
        {
            // Maps each TableDesignType to the DocX TableDesign of the same name, so callers work
            // with the library's own enum.
            _tableDesigns = new Dictionary<TableDesignType, TableDesign>
                            {
                                {TableDesignType.LightGrid, TableDesign.LightGrid},
                                {TableDesignType.ColorfulListAccent1, TableDesign.ColorfulListAccent1},
                                {TableDesignType.ColorfulShading, TableDesign.ColorfulShading},
                                {TableDesignType.LightShadingAccent1, TableDesign.LightShadingAccent1},
                            };
        }
    }
}
