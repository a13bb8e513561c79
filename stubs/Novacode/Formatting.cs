// Stands in for the DocX library's Novacode.Formatting and Novacode.UnderlineStyle: the run formatting
// given to InsertParagraph, written as Word run properties.
using System.Globalization;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    public enum UnderlineStyle
    {
        none,
        singleLine
    }

    public class Formatting
    {
        public System.Drawing.FontFamily FontFamily { get; set; }

        /// <summary>Font size in points.</summary>
        public double? Size { get; set; }

        /// <summary>Raises the text by this many points.</summary>
        public int Position { get; set; }

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public UnderlineStyle UnderlineStyle { get; set; }

        internal W.RunProperties ToRunProperties()
        {
            var properties = new W.RunProperties();
            if (FontFamily != null)
            {
                properties.RunFonts = new W.RunFonts { Ascii = FontFamily.Name, HighAnsi = FontFamily.Name, ComplexScript = FontFamily.Name };
            }
            if (Bold)
            {
                properties.Bold = new W.Bold();
            }
            if (Italic)
            {
                properties.Italic = new W.Italic();
            }
            // Word counts position and size in half-points.
            if (Position != 0)
            {
                properties.Position = new W.Position { Val = (Position * 2).ToString(CultureInfo.InvariantCulture) };
            }
            if (Size.HasValue)
            {
                properties.FontSize = new W.FontSize { Val = ((int)(Size.Value * 2)).ToString(CultureInfo.InvariantCulture) };
            }
            if (UnderlineStyle == UnderlineStyle.singleLine)
            {
                properties.Underline = new W.Underline { Val = W.UnderlineValues.Single };
            }
            return properties;
        }
    }
}
