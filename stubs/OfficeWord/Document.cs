// Stands in for Microsoft.Office.Interop.Word.Document: the paragraphs and tables in their order,
// one section with a primary header and footer, and SaveAs writing all of its text to the file.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public class Document
    {
        private readonly Documents _owner;
        private readonly Font _font = new Font();

        /// <summary>
        /// Paragraph and Table objects in document order.
        /// </summary>
        internal readonly List<object> Blocks = new List<object>();

        internal Document(Documents owner)
        {
            _owner = owner;
            Sections = new Sections();
            Paragraphs = new Paragraphs(this);
            Tables = new Tables(this);
        }

        public Sections Sections { get; private set; }

        public Paragraphs Paragraphs { get; private set; }

        public Tables Tables { get; private set; }

        /// <summary>
        /// The whole body. Setting its text replaces every paragraph and table with one paragraph.
        /// </summary>
        public Range Range()
        {
            return new Range(GetText, SetText, _font, Tables, null, null);
        }

        /// <summary>
        /// Writes the header, the body and the footer as plain text; only the file name is used.
        /// </summary>
        public void SaveAs(ref object fileName, ref object fileFormat, ref object lockComments, ref object password,
            ref object addToRecentFiles, ref object writePassword, ref object readOnlyRecommended,
            ref object embedTrueTypeFonts, ref object saveNativePictureFormat, ref object saveFormsData,
            ref object saveAsAOCELetter, ref object encoding, ref object insertLineBreaks,
            ref object allowSubstitutions, ref object lineEnding, ref object addBiDiMarks)
        {
            var text = new StringBuilder();
            var section = Sections[1];
            text.AppendLine(section.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Text);
            text.AppendLine(GetText());
            text.AppendLine(section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Text);
            File.WriteAllText((string)fileName, text.ToString());
        }

        public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
            // The document is dropped without saving, whatever saveChanges holds; Word would save
            // it when asked to with wdSaveChanges.
            _owner.Remove(this);
        }

        internal void InsertAfter(object block, object after)
        {
            var index = Blocks.IndexOf(after);
            if (index < 0)
            {
                Blocks.Add(block);
            }
            else
            {
                Blocks.Insert(index + 1, block);
            }
        }

        private string GetText()
        {
            var text = new StringBuilder();
            foreach (var block in Blocks)
            {
                var paragraph = block as Paragraph;
                // Blocks are joined with Environment.NewLine, whereas Word's Range.Text ends each
                // paragraph with a carriage return.
                text.AppendLine(paragraph != null ? paragraph.Range.Text : ((Table)block).Range.Text);
            }
            return text.ToString();
        }

        private void SetText(string value)
        {
            Blocks.Clear();
            object missing = System.Reflection.Missing.Value;
            // All of the text goes into one paragraph, even if it contains line breaks; Word would
            // split such text into several paragraphs.
            Paragraphs.Add(ref missing).Range.Text = value;
        }
    }

    public class Sections
    {
        private readonly Section _section = new Section();

        /// <summary>
        /// A new document has the one section; Word numbers sections from 1.
        /// </summary>
        public Section this[int index]
        {
            get
            {
                if (index != 1)
                {
                    throw new System.ArgumentOutOfRangeException("index");
                }
                return _section;
            }
        }
    }

    public class Section
    {
        public Section()
        {
            Headers = new HeadersFooters();
            Footers = new HeadersFooters();
        }

        public HeadersFooters Headers { get; private set; }

        public HeadersFooters Footers { get; private set; }
    }

    public class HeadersFooters
    {
        private readonly Dictionary<WdHeaderFooterIndex, HeaderFooter> _items = new Dictionary<WdHeaderFooterIndex, HeaderFooter>();

        public HeaderFooter this[WdHeaderFooterIndex index]
        {
            get
            {
                HeaderFooter item;
                if (!_items.TryGetValue(index, out item))
                {
                    item = new HeaderFooter();
                    _items.Add(index, item);
                }
                return item;
            }
        }
    }

    public class HeaderFooter
    {
        private string _text = string.Empty;
        private readonly Font _font = new Font();

        public Range Range
        {
            get { return new Range(() => _text, value => _text = value, _font, null, null, null); }
        }
    }
}
