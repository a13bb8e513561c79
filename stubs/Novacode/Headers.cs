// Stands in for the DocX library's Novacode.Headers, Footers, Header and Footer: the first-page, odd
// (default) and even header and footer, each taking paragraphs.
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    public class Headers
    {
        public Header first = new Header();
        public Header odd = new Header();
        public Header even = new Header();
    }

    public class Footers
    {
        public Footer first = new Footer();
        public Footer odd = new Footer();
        public Footer even = new Footer();
    }

    public class Header
    {
        internal readonly W.Header Xml = new W.Header();

        public Paragraph InsertParagraph(string text, bool trackChanges, Formatting formatting)
        {
            return Paragraph.Insert(Xml, text, formatting);
        }
    }

    public class Footer
    {
        internal readonly W.Footer Xml = new W.Footer();

        public Paragraph InsertParagraph(string text, bool trackChanges, Formatting formatting)
        {
            return Paragraph.Insert(Xml, text, formatting);
        }
    }
}
