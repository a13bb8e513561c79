// Stands in for the DocX library's Novacode.Paragraph: a Word paragraph whose text is appended as runs
// (line breaks and tabs become Word breaks and tabs); Color and Bold format every run of it.
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    public class Paragraph
    {
        internal readonly W.Paragraph Xml;

        internal Paragraph(W.Paragraph xml)
        {
            Xml = xml;
        }

        internal static Paragraph Insert(OpenXmlElement container, string text, Formatting formatting)
        {
            var paragraph = new Paragraph(new W.Paragraph());
            if (formatting != null)
            {
                // The paragraph mark carries the formatting too, so an empty paragraph has the font's height.
                var mark = new W.ParagraphMarkRunProperties(formatting.ToRunProperties().ChildElements.Select(e => e.CloneNode(true)));
                paragraph.Xml.Append(new W.ParagraphProperties(mark));
            }
            paragraph.Xml.Append(Run(text, formatting));
            container.Append(paragraph.Xml);
            return paragraph;
        }

        public Paragraph Append(string text)
        {
            Xml.Append(Run(text, null));
            return this;
        }

        public Paragraph Color(System.Drawing.Color c)
        {
            // Every run of the paragraph gets the colour, including text from earlier calls; DocX
            // colours only the text most recently inserted or appended.
            foreach (var run in Xml.Elements<W.Run>())
            {
                Properties(run).Color = new W.Color { Val = string.Format("{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B) };
            }
            return this;
        }

        public Paragraph Bold()
        {
            // As with Color, bold goes to all runs here, where DocX applies it only to the most
            // recently added text.
            foreach (var run in Xml.Elements<W.Run>())
            {
                Properties(run).Bold = new W.Bold();
            }
            return this;
        }

        private static W.RunProperties Properties(W.Run run)
        {
            return run.RunProperties ?? (run.RunProperties = new W.RunProperties());
        }

        private static W.Run Run(string text, Formatting formatting)
        {
            var run = new W.Run();
            if (formatting != null)
            {
                run.RunProperties = formatting.ToRunProperties();
            }
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            for (int line = 0; line < lines.Length; line++)
            {
                if (line > 0)
                {
                    run.Append(new W.Break());
                }
                string[] pieces = lines[line].Split('\t');
                for (int piece = 0; piece < pieces.Length; piece++)
                {
                    if (piece > 0)
                    {
                        run.Append(new W.TabChar());
                    }
                    if (pieces[piece].Length > 0)
                    {
                        run.Append(new W.Text(pieces[piece]) { Space = SpaceProcessingModeValues.Preserve });
                    }
                }
            }
            return run;
        }
    }
}
