using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using NUnit.Framework;
using ReportingLibrary;
using ReportingLibrary.Enums;
using ReportingLibrary.Style;
using TableCell = ReportingLibrary.HelperClasses.TableCell;

namespace ReportingLibrary.Tests
{
    [TestFixture]
    public class DocXReportingTests
    {
        private string _path;

        [SetUp]
        public void SetUp()
        {
            _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + " report.docx");
        }

        [TearDown]
        public void TearDown()
        {
            File.Delete(_path);
        }

        // Writes a report through a using block, as the program does, and opens the saved file.
        private WordprocessingDocument Write(Action<DocXReporting> job)
        {
            using (var report = new DocXReporting(_path))
            {
                job(report);
            }
            return WordprocessingDocument.Open(_path, false);
        }

        private static string Hex(System.Drawing.Color c)
        {
            return string.Format("{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B);
        }

        [TestCase(DocumentHeadingType.First, HeaderFooterValues.First)]
        [TestCase(DocumentHeadingType.Odd, HeaderFooterValues.Default)]
        [TestCase(DocumentHeadingType.Even, HeaderFooterValues.Even)]
        [TestCase(DocumentHeadingType.All, HeaderFooterValues.Default)]
        public void HeaderAndFooterLandInThePartOfTheirType(DocumentHeadingType type, HeaderFooterValues part)
        {
            using (var doc = Write(r => { r.AddHeader("head", type); r.AddFooter("foot", type); }))
            {
                var main = doc.MainDocumentPart;
                var section = main.Document.Body.Elements<SectionProperties>().Single();
                var header = section.Elements<HeaderReference>().Single(h => h.Type.Value == part);
                var footer = section.Elements<FooterReference>().Single(f => f.Type.Value == part);
                Assert.AreEqual("head", ((HeaderPart)main.GetPartById(header.Id)).Header.InnerText);
                Assert.AreEqual("foot", ((FooterPart)main.GetPartById(footer.Id)).Footer.InnerText);
                Assert.AreEqual(type == DocumentHeadingType.First, section.Elements<TitlePage>().Any());
                bool split = type == DocumentHeadingType.Odd || type == DocumentHeadingType.Even;
                Assert.AreEqual(split, main.DocumentSettingsPart != null && main.DocumentSettingsPart.Settings.Elements<EvenAndOddHeaders>().Any());
            }
        }

        [Test]
        public void ParagraphCarriesTheFontSizeWeightAndColourOfItsStyle()
        {
            var styles = new ReportStyles();
            var cases = (from TextStyles s in Enum.GetValues(typeof(TextStyles))
                         from TextColor c in Enum.GetValues(typeof(TextColor))
                         select new { Style = s, Color = c }).ToList();
            using (var doc = Write(r => { cases.ForEach(x => r.AddParagraph(x.Style + " " + x.Color, x.Style, x.Color)); r.AddParagraph("plain", TextStyles.Bold); }))
            {
                var runs = doc.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(p => p.Elements<Run>().Single()).ToList();
                Assert.AreEqual(cases.Count + 1, runs.Count);
                for (int i = 0; i < cases.Count; i++)
                {
                    var expected = styles.TextFormatStyles[cases[i].Style];
                    var properties = runs[i].RunProperties;
                    Assert.AreEqual(cases[i].Style + " " + cases[i].Color, runs[i].InnerText);
                    Assert.AreEqual(expected.FontFamily.Name, properties.RunFonts.Ascii.Value);
                    Assert.AreEqual(((int)(expected.Size * 2)).ToString(), properties.FontSize.Val.Value);
                    Assert.AreEqual(expected.Bold, properties.Bold != null, cases[i].Style.ToString());
                    Assert.AreEqual(expected.Italic, properties.Italic != null, cases[i].Style.ToString());
                    Assert.AreEqual(cases[i].Style == TextStyles.BoldUnderline, properties.Underline != null);
                    Assert.AreEqual(Hex(styles.TextColors[cases[i].Color]), properties.Color.Val.Value);
                }
                Assert.AreEqual("000000", runs.Last().RunProperties.Color.Val.Value);
            }
        }

        [Test]
        public void AddBlankLinesAddsThatManyParagraphs()
        {
            using (var doc = Write(r => { r.AddBlankLines(); r.AddBlankLines(3); }))
            {
                var paragraphs = doc.MainDocumentPart.Document.Body.Elements<Paragraph>().ToList();
                Assert.AreEqual(4, paragraphs.Count);
                Assert.That(paragraphs.All(p => p.InnerText == string.Empty));
            }
        }

        [Test]
        public void AddTableWritesTheCellsWithTheirColourAndWeight()
        {
            var rows = new List<List<TableCell>>
            {
                new List<TableCell> { new TableCell("Item", true), new TableCell("Value", true) },
                new List<TableCell> { new TableCell("Load", false, TableTextColor.WarningColor), new TableCell("9", false, TableTextColor.ErrorColor) }
            };
            using (var doc = Write(r => r.AddTable(rows)))
            {
                var table = doc.MainDocumentPart.Document.Body.Elements<Table>().Single();
                var cells = table.Elements<TableRow>().Select(row => row.Elements<DocumentFormat.OpenXml.Wordprocessing.TableCell>().ToList()).ToList();
                Assert.AreEqual(2, cells.Count);
                var styles = new ReportStyles();
                for (int row = 0; row < 2; row++)
                {
                    Assert.AreEqual(2, cells[row].Count);
                    for (int column = 0; column < 2; column++)
                    {
                        var properties = cells[row][column].Descendants<Run>().Single().RunProperties;
                        Assert.AreEqual(rows[row][column].CellContents, cells[row][column].InnerText);
                        Assert.AreEqual(Hex(styles.TableTextColors[rows[row][column].CellForeground]), properties.Color.Val.Value);
                        Assert.AreEqual(row == 0, properties.Bold != null);
                    }
                }
            }
        }

        [Test]
        public void AddTableOfNoRowsAddsNothing()
        {
            using (var doc = Write(r => r.AddTable(new List<List<TableCell>>())))
            {
                Assert.IsFalse(doc.MainDocumentPart.Document.Body.Elements<Table>().Any());
            }
        }

        [TestCase(null)]
        [TestCase("")]
        public void NoFileNameIsRefused(string fileName)
        {
            Assert.Throws<ArgumentNullException>(() => new DocXReporting(fileName));
        }
    }
}
