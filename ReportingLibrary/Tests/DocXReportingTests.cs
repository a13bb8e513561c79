/*
 * Tests that drive DocXReporting through a using block, as the program does, then reopen the saved
 * .docx read-only with the Open XML SDK and check what was written: header and footer references
 * and section flags, paragraph run properties, blank paragraphs, table cells, and constructor
 * argument checks. SetUp gives each test a fresh temporary path and TearDown deletes it.
 * AutoSaveDocument is never turned off, so every Write also tries to start Word on the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using NUnit.Framework;
using ReportingLibrary;
using ReportingLibrary.Enums;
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
            // The Guid keeps paths from colliding between tests. The space in the name means the
            // path handed to Word depends on the quotes Dispose adds.
            _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + " report.docx");
        }

        [TearDown]
        public void TearDown()
        {
            // File.Delete does not throw for a missing file, so tests whose constructor throws
            // before creating anything still tear down cleanly.
            File.Delete(_path);
        }

        // Writes a report through a using block, as the program does, and opens the saved file.
        private WordprocessingDocument Write(Action<DocXReporting> job)
        {
            using (var report = new DocXReporting(_path))
            {
                job(report);
            }
            // This runs after the using block, so Dispose has already saved the file. The caller
            // must dispose the returned document so the file is released before TearDown deletes
            // it.
            return WordprocessingDocument.Open(_path, false);
        }

        /// <summary>
        /// Odd and All both expect the Default reference, because both write to the odd header or
        /// footer. Only Odd and Even should switch on the document-wide even/odd setting.
        /// </summary>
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
                // TitlePage is present only when DifferentFirstPage was set, which only the First
                // case does.
                Assert.AreEqual(type == DocumentHeadingType.First, section.Elements<TitlePage>().Any());
                bool split = type == DocumentHeadingType.Odd || type == DocumentHeadingType.Even;
                // The settings part can be missing entirely; here that counts as no even/odd
                // split.
                Assert.AreEqual(split, main.DocumentSettingsPart != null && main.DocumentSettingsPart.Settings.Elements<EvenAndOddHeaders>().Any());
            }
        }

        /// <summary>
        /// The header call sets DocumentHeaderState first. The footer's one-time setup therefore
        /// skips resetting DifferentFirstPage, and TitlePage survives.
        /// </summary>
        [Test]
        public void FirstFooterKeepsTheFirstPageHeader()
        {
            using (var doc = Write(r => { r.AddHeader("head", DocumentHeadingType.First); r.AddFooter("foot", DocumentHeadingType.All); }))
            {
                var section = doc.MainDocumentPart.Document.Body.Elements<SectionProperties>().Single();
                Assert.IsTrue(section.Elements<TitlePage>().Any());
            }
        }

        [Test]
        public void ParagraphCarriesTheFontSizeWeightAndColourOfItsStyle()
        {
            using (var doc = Write(r =>
            {
                r.AddParagraph("Title", TextStyles.HeadingOne, TextColor.HeaderColor);
                r.AddParagraph("Note", TextStyles.BoldUnderline, TextColor.WarningColor);
                r.AddParagraph("plain", TextStyles.Italic);
            }))
            {
                // Single() fails if a paragraph was split into several runs. Each AddParagraph
                // here is expected to produce exactly one run.
                var runs = doc.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(p => p.Elements<Run>().Single().RunProperties).ToList();
                Assert.AreEqual(3, runs.Count);
                // Heading one: 28 pt (56 half-points), bold, dodger blue. The font names are left
                // out: where a font is missing, System.Drawing names the one it falls back on.
                Assert.AreEqual("56", runs[0].FontSize.Val.Value);
                Assert.IsNotNull(runs[0].Bold);
                Assert.IsNull(runs[0].Underline);
                Assert.AreEqual("1E90FF", runs[0].Color.Val.Value);
                // Bold and underlined body text: 10 pt, coral.
                Assert.AreEqual("20", runs[1].FontSize.Val.Value);
                Assert.IsNotNull(runs[1].Bold);
                Assert.IsNotNull(runs[1].Underline);
                Assert.AreEqual("FF7F50", runs[1].Color.Val.Value);
                // Italic body text with no colour given: not bold, black.
                Assert.IsNotNull(runs[2].Italic);
                Assert.IsNull(runs[2].Bold);
                Assert.AreEqual("000000", runs[2].Color.Val.Value);
            }
        }

        [Test]
        public void AddBlankLinesAddsThatManyParagraphs()
        {
            // The parameterless overload adds one line and the second call adds three, so the body
            // should hold 4 paragraphs.
            using (var doc = Write(r => { r.AddBlankLines(); r.AddBlankLines(3); }))
            {
                var paragraphs = doc.MainDocumentPart.Document.Body.Elements<Paragraph>().ToList();
                Assert.AreEqual(4, paragraphs.Count);
                // Every body paragraph comes from AddBlankLines, so every one must have empty
                // text.
                Assert.That(paragraphs.All(p => p.InnerText == string.Empty));
            }
        }

        [Test]
        public void AddTableWritesTheCellsWithTheirColourAndWeight()
        {
            // The assertions below show the boolean selects bold and that a cell given no colour
            // comes out black.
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
                // Black, coral and red.
                var colours = new[] { new[] { "000000", "000000" }, new[] { "FF7F50", "FF0000" } };
                for (int row = 0; row < 2; row++)
                {
                    Assert.AreEqual(2, cells[row].Count);
                    for (int column = 0; column < 2; column++)
                    {
                        // Text is appended to the cell's single existing paragraph, so each cell
                        // should hold exactly one run.
                        var properties = cells[row][column].Descendants<Run>().Single().RunProperties;
                        Assert.AreEqual(rows[row][column].CellContents, cells[row][column].InnerText);
                        Assert.AreEqual(colours[row][column], properties.Color.Val.Value);
                        // Only the first row was built with bold set.
                        Assert.AreEqual(row == 0, properties.Bold != null);
                    }
                }
            }
        }

        [Test]
        public void AddTableOfNoRowsAddsNothing()
        {
            // AddTable returns before creating a table when the sequence is empty, so the body has
            // no table.
            using (var doc = Write(r => r.AddTable(new List<List<TableCell>>())))
            {
                Assert.IsFalse(doc.MainDocumentPart.Document.Body.Elements<Table>().Any());
            }
        }

        [TestCase(null)]
        [TestCase("")]
        public void NoFileNameIsRefused(string fileName)
        {
            // An empty string is refused with ArgumentNullException as well, not
            // ArgumentException.
            Assert.Throws<ArgumentNullException>(() => new DocXReporting(fileName));
        }
    }
}
