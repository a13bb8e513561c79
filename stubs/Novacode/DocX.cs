// Stands in for the DocX library's Novacode.DocX: a document made by Create, holding its body, headers
// and footers in memory and written as a .docx through DocumentFormat.OpenXml on Save.
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    public class DocX
    {
        private readonly string _fileName;
        private readonly W.Body _body = new W.Body();
        private readonly HashSet<TableDesign> _designs = new HashSet<TableDesign>();

        private DocX(string fileName)
        {
            _fileName = fileName;
        }

        public Headers Headers { get; private set; }

        public Footers Footers { get; private set; }

        /// <summary>Shows the first header and footer on the first page.</summary>
        public bool DifferentFirstPage { get; set; }

        /// <summary>Shows the even header and footer on even pages and the odd ones on odd pages.</summary>
        public bool DifferentOddAndEvenPages { get; set; }

        /// <summary>Makes a new document that Save writes to fileName.</summary>
        public static DocX Create(string fileName)
        {
            return new DocX(fileName);
        }

        public void AddHeaders()
        {
            Headers = new Headers();
        }

        public void AddFooters()
        {
            Footers = new Footers();
        }

        /// <summary>Appends a paragraph to the body; trackChanges is not carried (the callers pass false).</summary>
        public Paragraph InsertParagraph(string text, bool trackChanges, Formatting formatting)
        {
            return Paragraph.Insert(_body, text, formatting);
        }

        /// <summary>Makes a table that InsertTable then places in the body.</summary>
        public Table AddTable(int rowCount, int columnCount)
        {
            return new Table(rowCount, columnCount);
        }

        public Table InsertTable(Table t)
        {
            _body.Append(t.Xml);
            _designs.Add(t.Design);
            return t;
        }

        public void Save()
        {
            using (var package = WordprocessingDocument.Create(_fileName, WordprocessingDocumentType.Document))
            {
                var main = package.AddMainDocumentPart();
                var section = new W.SectionProperties();
                if (Headers != null)
                {
                    Reference(main, section, Headers.odd.Xml, W.HeaderFooterValues.Default);
                    Reference(main, section, Headers.even.Xml, W.HeaderFooterValues.Even);
                    Reference(main, section, Headers.first.Xml, W.HeaderFooterValues.First);
                }
                if (Footers != null)
                {
                    Reference(main, section, Footers.odd.Xml, W.HeaderFooterValues.Default);
                    Reference(main, section, Footers.even.Xml, W.HeaderFooterValues.Even);
                    Reference(main, section, Footers.first.Xml, W.HeaderFooterValues.First);
                }
                section.Append(
                    new W.PageSize { Width = 11906U, Height = 16838U },
                    new W.PageMargin { Top = 1440, Right = 1440U, Bottom = 1440, Left = 1440U, Header = 708U, Footer = 708U, Gutter = 0U });
                if (DifferentFirstPage)
                {
                    section.Append(new W.TitlePage());
                }
                var body = (W.Body)_body.CloneNode(true);
                body.Append(section);
                main.Document = new W.Document(body);

                if (DifferentOddAndEvenPages)
                {
                    main.AddNewPart<DocumentSettingsPart>().Settings = new W.Settings(new W.EvenAndOddHeaders());
                }
                if (_designs.Count > 0)
                {
                    var styles = new W.Styles();
                    foreach (var design in _designs)
                    {
                        styles.Append(Table.StyleOf(design));
                    }
                    main.AddNewPart<StyleDefinitionsPart>().Styles = styles;
                }
            }
        }

        private static void Reference(MainDocumentPart main, W.SectionProperties section, OpenXmlCompositeElement content, W.HeaderFooterValues type)
        {
            var xml = (OpenXmlCompositeElement)content.CloneNode(true);
            // A header or footer holds at least one paragraph.
            if (xml.FirstChild == null)
            {
                xml.Append(new W.Paragraph());
            }
            if (xml is W.Header)
            {
                var part = main.AddNewPart<HeaderPart>();
                part.Header = (W.Header)xml;
                section.Append(new W.HeaderReference { Type = type, Id = main.GetIdOfPart(part) });
            }
            else
            {
                var part = main.AddNewPart<FooterPart>();
                part.Footer = (W.Footer)xml;
                section.Append(new W.FooterReference { Type = type, Id = main.GetIdOfPart(part) });
            }
        }
    }
}
