// Stands in for Microsoft.Office.Interop.Word.Application: instead of starting Word it holds the
// documents made through Documents.Add in memory.
namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public Application()
        {
            Documents = new Documents();
            NormalTemplate = new Template();
        }

        public Documents Documents { get; private set; }

        public Template NormalTemplate { get; private set; }

        /// <summary>
        /// Closes every document still open; nothing else runs that must be stopped.
        /// </summary>
        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
            Documents.Clear();
        }
    }

    public class Template
    {
        public bool Saved { get; set; }
    }

    public class Documents
    {
        private readonly System.Collections.Generic.List<Document> _documents = new System.Collections.Generic.List<Document>();

        /// <summary>
        /// Always a new blank document; the template, type and visibility arguments are not used.
        /// </summary>
        public Document Add(ref object template, ref object newTemplate, ref object documentType, ref object visible)
        {
            var doc = new Document(this);
            _documents.Add(doc);
            return doc;
        }

        public int Count
        {
            get { return _documents.Count; }
        }

        internal void Remove(Document doc)
        {
            _documents.Remove(doc);
        }

        internal void Clear()
        {
            _documents.Clear();
        }
    }
}
