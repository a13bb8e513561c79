// Stands in for Microsoft.Office.Interop.Word.Paragraphs and Paragraph: each paragraph holds its
// own text, style and spacing.
namespace Microsoft.Office.Interop.Word
{
    public class Paragraphs
    {
        private readonly Document _doc;

        internal Paragraphs(Document doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// Appends a new empty paragraph at the end of the document; the range argument is not used.
        /// </summary>
        public Paragraph Add(ref object range)
        {
            var paragraph = new Paragraph(_doc);
            _doc.Blocks.Add(paragraph);
            return paragraph;
        }
    }

    public class Paragraph
    {
        private readonly Document _doc;
        private readonly Font _font = new Font();
        private string _text = string.Empty;

        internal Paragraph(Document doc)
        {
            _doc = doc;
        }

        public object Style { get; private set; }

        public float LineSpacing { get; private set; }

        public Range Range
        {
            get { return new Range(() => _text, value => _text = value, _font, null, style => Style = style, InsertParagraphAfter) { Paragraph = this }; }
        }

        /// <summary>
        /// Single line spacing.
        /// </summary>
        public void Space1()
        {
            LineSpacing = 12;
        }

        private void InsertParagraphAfter()
        {
            _doc.InsertAfter(new Paragraph(_doc), this);
        }
    }
}
