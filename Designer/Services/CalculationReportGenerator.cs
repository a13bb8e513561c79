/*
 * Builds a calculation report for one fire-panel configuration as a Word document through
 * WordInterface, saves it, and opens the saved file. Generate stores the configuration in a field,
 * then calls the Insert methods in a fixed order: header, summary with its notes and errors,
 * peripherals, auxiliaries, each loop's devices, battery calculation, and footer. Each Insert
 * method appends to the end of the same document, so changing the call order changes the report
 * layout. FormatDocument runs after all content exists, so every table gets the same fonts.
 * Currents held in amps are shown in milliamps through ToString_mA, and level flags choose the
 * warning or error colour.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Properties;
using Designer.Services.Interfaces;
using Microsoft.Office.Interop.Word;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Calculations;
using Designer.Common;
using Zaldedor.Tools.WPF.Controls;

namespace Designer.Services
{
    public class CalculationReportGenerator : ICalculationReportGenerator
    {
        #region Fields

        /// <summary>
        /// Passed by ref to WordInterface.CreateBlankDocument, which assigns it; Generate later
        /// hands the same instance to CloseWord.
        /// </summary>
        private Application _wordApp;
        /// <summary>
        /// Set at the start of each Generate call and read by every Insert method, so no Insert
        /// method may run before Generate assigns it.
        /// </summary>
        private IConfiguration _config;
        #endregion

        #region Constants

        /// <summary>
        /// Passed to the coloured cell and paragraph calls for values that are near a limit.
        /// </summary>
        private const int WarningColour = 0x008CFF;
        /// <summary>
        /// Passed to the coloured cell and paragraph calls for values that are over a limit.
        /// </summary>
        private const int ErrorColour = 0x0000FF;
        #endregion

        #region Methods

        /// <summary>
        /// Returns the message from the save: a non-empty message means the save failed. On success
        /// the document and Word are closed first, and then the saved file is opened with its
        /// default handler. On failure only Word is closed and no file is opened. An unknown cable
        /// type throws while the summary is being built, and that exception leaves Generate before
        /// any save.
        /// </summary>
        public string Generate(string filepath, string title, IConfiguration config, bool isZaldedor)
        {
            // This must come first because every Insert call below reads _config rather than
            // taking it as an argument.
            _config = config;
            Document newDoc = CreateBlankDocument(ref _wordApp);

            InsertHeader(newDoc, title);
            InsertReportSummary(newDoc);

            InsertConfigurationSection(newDoc);
            InsertPeripheralList(newDoc);
            InsertAuxiliaryList(newDoc);
            InsertListAllLoopDevices(newDoc);

            InsertBatteryCalculation(newDoc);

            InsertFooter(newDoc, isZaldedor);

            // This runs last among the building steps so that it also sizes the tables added by
            // every earlier step.
            FormatDocument(newDoc);

            string save_message;
            if (SaveDocument(newDoc, filepath, out save_message))
            {
                WordInterface.CloseDocument(newDoc);
                WordInterface.CloseWord(_wordApp);

                // This comes after CloseDocument and CloseWord so that the file is no longer held
                // by the automation instance when it is opened again.
                System.Diagnostics.Process.Start(filepath);
            }
            else
            {
                WordInterface.CloseWord(_wordApp);
            }

            return save_message;
        }

        private Document CreateBlankDocument(ref Application app)
        {
            return WordInterface.CreateBlankDocument(ref app);
        }

        private void InsertHeader(Document doc, string title)
        {
            // The colon is passed as its own argument, so spaces appear on both sides of it, as in
            // "<report text> : <title>".
            WordInterface.AddHeaderSection(doc, string.Format("{0} {1} {2}", DisplayText.CalculationReport, ": ", title));
        }

        private void InsertReportSummary(Document doc)
        {
            WordInterface.AddHeading(doc, WordInterface.HeadingType.HeadingOne, DisplayText.Summary);

            // The table has ten rows and two columns. Each row holds a bold label in column 1 and
            // its value in column 2, starting at row 1 with the panel model.
            int tableId = WordInterface.AddTableWithTopHeaderRow(doc, 10, 2);

            WordInterface.AddTableCellBold(doc, tableId, 1, 1, DisplayText.SelectedPanel);
            WordInterface.AddTableCell(doc, tableId, 1, 2, _config.SelectedPanel.Model.ToString());

            // Add battery
            WordInterface.AddTableCellBold(doc, tableId, 2, 1, DisplayText.SelectedBattery);
            // The too-small flag is tested first, so if both battery flags were set the cell would
            // get the warning colour, not the error colour.
            if (_config.Battery.BatterySelectedTooSmall)
            {
                WordInterface.AddTableCellColoured(doc, tableId, 2, 2, WarningColour, string.Format("{0} ( {1} Ah)", _config.Battery.SelectedBattery.ItemCode, _config.Battery.SelectedBattery.SizeAH));
            }
            else if (_config.Battery.BatterySelectedTooLarge)
            {
                WordInterface.AddTableCellColoured(doc, tableId, 2, 2, ErrorColour, string.Format("{0} ( {1} Ah)", _config.Battery.SelectedBattery.ItemCode, _config.Battery.SelectedBattery.SizeAH));
            }
            else
            {
                WordInterface.AddTableCell(doc, tableId, 2, 2, string.Format("{0} ( {1} Ah)", _config.Battery.SelectedBattery.ItemCode, _config.Battery.SelectedBattery.SizeAH));
            }

            WordInterface.AddTableCellBold(doc, tableId, 3, 1, DisplayText.SelectedPSU);
            WordInterface.AddTableCell(doc, tableId, 3, 2, _config.SelectedPsu.ItemCode);

            WordInterface.AddTableCellBold(doc, tableId, 4, 1, DisplayText.NumberOfLoops);
            WordInterface.AddTableCell(doc, tableId, 4, 2, _config.SelectedPanel.NumberOfLoops.ToString(CultureInfo.InvariantCulture));

            WordInterface.AddTableCellBold(doc, tableId, 5, 1, DisplayText.NumberOfLoopLEDs);
            WordInterface.AddTableCell(doc, tableId, 5, 2, _config.SelectedPanel.NumberOfLoopLEDs.ToString(CultureInfo.InvariantCulture));

            WordInterface.AddTableCellBold(doc, tableId, 6, 1, DisplayText.SounderTone);
            WordInterface.AddTableCell(doc, tableId, 6, 2, _config.Tone.ToString(CultureInfo.InvariantCulture));

            WordInterface.AddTableCellBold(doc, tableId, 7, 1, DisplayText.Auxiliaries);
            WordInterface.AddTableCell(doc, tableId, 7, 2, _config.SelectedPanel.Auxiliaries.Count.ToString(CultureInfo.InvariantCulture));

            WordInterface.AddTableCellBold(doc, tableId, 8, 1, DisplayText.Peripherals);
            WordInterface.AddTableCell(doc, tableId, 8, 2, _config.SelectedPanel.Peripherals.Count.ToString(CultureInfo.InvariantCulture));

            WordInterface.AddTableCellBold(doc, tableId, 9, 1, DisplayText.OnBoardSoundersmA);

            // The on-board sounder currents are held in mA; their total in amps is shown in mA. For
            // example, 100 + 100 + 50 + 0 mA is shown as 250.
            if (_config.SelectedPanel.SounderCurrentLimitExceeded)
            {
                // ToString_mA multiplies by 1000 before rounding to a whole number. A
                // TotalSounderCurrent of 0.25 is therefore written as "250".
                WordInterface.AddTableCellColoured(doc, tableId, 9, 2, ErrorColour, ToString_mA(_config.SelectedPanel.TotalSounderCurrent, 0));
            }
            else
            {
                WordInterface.AddTableCell(doc, tableId, 9, 2, ToString_mA(_config.SelectedPanel.TotalSounderCurrent, 0));
            }

            WordInterface.AddTableCellBold(doc, tableId, 10, 1, DisplayText.Blink);
            // Any blink colour other than Green or Yellow is reported as Off.
            if (_config.SelectedPanel.BlinkColour == LEDBlinkColour.Green)
            {
                WordInterface.AddTableCell(doc, tableId, 10, 2, LEDBlinkColour.Green.ToString());
            }
            else if (_config.SelectedPanel.BlinkColour == LEDBlinkColour.Yellow)
            {
                WordInterface.AddTableCell(doc, tableId, 10, 2, LEDBlinkColour.Yellow.ToString());
            }
            else
            {
                WordInterface.AddTableCell(doc, tableId, 10, 2, LEDBlinkColour.Off.ToString());
            }

            // ToUpper makes the protocol test case-insensitive. Only this branch adds the extra
            // PolledAsCLIP column, so OPAL panels get seven columns and all others get six.
            if (_config.SelectedPanel.Protocol.ToUpper() == "OPAL")
            {
                // The table has one header row plus one row per loop; the loop at zero-based index
                // i is written to row 2 + i.
                tableId = WordInterface.AddTableWithTopHeaderRow(doc, _config.SelectedPanel.NumberOfLoops + 1, 7);
                WordInterface.AddTableCell(doc, tableId, 1, 1, "");

                WordInterface.AddTableCellBold(doc, tableId, 1, 2, DisplayText.PollLoopAsCLIP);
                WordInterface.AddTableCellBold(doc, tableId, 1, 3, DisplayText.NumberRemoteLEDs);
                WordInterface.AddTableCellBold(doc, tableId, 1, 4, DisplayText.Temperature);
                WordInterface.AddTableCellBold(doc, tableId, 1, 5, DisplayText.Cable);
                WordInterface.AddTableCellBold(doc, tableId, 1, 6, DisplayText.LoadInAlarm);
                WordInterface.AddTableCellBold(doc, tableId, 1, 7, DisplayText.LengthM);


                for (int i = 0; i < _config.SelectedPanel.NumberOfLoops; i++)
                {
                    LoopItem loop = _config.SelectedPanel.GetLoop(i);
                    WordInterface.AddTableCellBold(doc, tableId, 2 + i, 1, loop.Name);
                    WordInterface.AddTableCell(doc, tableId, 2 + i, 2, loop.PolledAsCLIP.ToString());
                    WordInterface.AddTableCell(doc, tableId, 2 + i, 3, loop.NumberRemoteLEDs.ToString(CultureInfo.InvariantCulture));
                    WordInterface.AddTableCell(doc, tableId, 2 + i, 4, loop.Temperature.ToString(CultureInfo.InvariantCulture));
                    WordInterface.AddTableCell(doc, tableId, 2 + i, 5, ConvertCableTypeToCSA(loop.Cable.CableType));

                    // Exactly 83 is left uncoloured. The test uses the unrounded value while the
                    // cell shows the rounded one, so 83.6 is coloured as a warning and shown as
                    // "84 %". Likewise, 100.4 gets the error colour but still reads "100 %".
                    if (loop.AlarmCurrentPercentage > 83 && loop.AlarmCurrentPercentage <= 100)
                    {
                        // Math.Round with no mode rounds halves to even, so 82.5 is shown as "82
                        // %".
                        WordInterface.AddTableCellColoured(doc, tableId, 2 + i, 6, WarningColour, string.Format("{0} %", Math.Round(loop.AlarmCurrentPercentage, 0)));
                    }
                    else if (loop.AlarmCurrentPercentage > 100)
                    {
                        WordInterface.AddTableCellColoured(doc, tableId, 2 + i, 6, ErrorColour, string.Format("{0} %", Math.Round(loop.AlarmCurrentPercentage, 0)));
                    }
                    else
                    {
                        WordInterface.AddTableCell(doc, tableId, 2 + i, 6, string.Format("{0} %", Math.Round(loop.AlarmCurrentPercentage, 0)));
                    }

                    // The column is headed LengthM, and it holds LengthNSFT rounded to a whole
                    // number.
                    WordInterface.AddTableCell(doc, tableId, 2 + i, 7, Math.Round(loop.LengthNSFT, 0).ToString(CultureInfo.InvariantCulture));

                }
            }
            else
            {
                // This table has the same layout as the OPAL table without the PolledAsCLIP
                // column, so every later column index is one lower.
                tableId = WordInterface.AddTableWithTopHeaderRow(doc, _config.SelectedPanel.NumberOfLoops + 1, 6);
                WordInterface.AddTableCellBold(doc, tableId, 1, 1, "");

                WordInterface.AddTableCellBold(doc, tableId, 1, 2, DisplayText.NumberRemoteLEDs);
                WordInterface.AddTableCellBold(doc, tableId, 1, 3, DisplayText.Temperature);
                WordInterface.AddTableCellBold(doc, tableId, 1, 4, DisplayText.Cable);
                WordInterface.AddTableCellBold(doc, tableId, 1, 5, DisplayText.LoadInAlarm);
                WordInterface.AddTableCellBold(doc, tableId, 1, 6, DisplayText.LengthM);


                for (int i = 0; i < _config.SelectedPanel.NumberOfLoops; i++)
                {
                    LoopItem loop = _config.SelectedPanel.GetLoop(i);
                    WordInterface.AddTableCellBold(doc, tableId, 2 + i, 1, loop.Name);

                    WordInterface.AddTableCell(doc, tableId, 2 + i, 2, loop.NumberRemoteLEDs.ToString(CultureInfo.InvariantCulture));
                    WordInterface.AddTableCell(doc, tableId, 2 + i, 3, loop.Temperature.ToString(CultureInfo.InvariantCulture));
                    WordInterface.AddTableCell(doc, tableId, 2 + i, 4, ConvertCableTypeToCSA(loop.Cable.CableType));

                    if (loop.AlarmCurrentPercentage > 83 && loop.AlarmCurrentPercentage <= 100)
                    {
                        WordInterface.AddTableCellColoured(doc, tableId, 2 + i, 5, WarningColour, string.Format("{0} %", Math.Round(loop.AlarmCurrentPercentage, 0)));
                    }
                    else if (loop.AlarmCurrentPercentage > 100)
                    {
                        WordInterface.AddTableCellColoured(doc, tableId, 2 + i, 5, ErrorColour, string.Format("{0} %", Math.Round(loop.AlarmCurrentPercentage, 0)));
                    }
                    else
                    {
                        WordInterface.AddTableCell(doc, tableId, 2 + i, 5, string.Format("{0} %", Math.Round(loop.AlarmCurrentPercentage, 0)));
                    }

                    WordInterface.AddTableCell(doc, tableId, 2 + i, 6, Math.Round(loop.LengthNSFT, 0).ToString(CultureInfo.InvariantCulture));

                }
            }

            // These two calls come last so that the notes and errors follow the loop table inside
            // the summary, before the page break that starts the configured-items section.
            InsertWarningList(doc);
            InsertErrorList(doc);
        }

        private void InsertConfigurationSection(Document doc)
        {
            // The page break keeps the configured items off the summary page; the peripheral,
            // auxiliary and loop lists that follow all fall under this heading.
            WordInterface.InsertPageBreak(doc);
            WordInterface.AddHeading(doc, WordInterface.HeadingType.HeadingOne, DisplayText.ConfiguredItems);
        }
        /// <summary>
        /// Collects one newline-terminated line per loop condition, checking loops in index order.
        /// A loop can give two lines: one for backwards-compatible mode and one for exceeding the
        /// SFT limit, which ends with its LengthSFT.
        /// </summary>
        private void InsertWarningList(Document doc)
        {
            var warnings = new StringBuilder();
            for (int i = 0; i < _config.SelectedPanel.NumberOfLoops; i++)
            {
                LoopItem loop = _config.SelectedPanel.GetLoop(i);
                if (loop.BackWardsCompatibleMode)
                {
                    warnings.AppendFormat("{0}: {1}\n", loop.Name, DisplayText.BackwardCompatibleModeDeliversLessPowerToLoop);
                }
                if (loop.ExceedsSFTLimit)
                {
                    warnings.AppendFormat("{0}: {1} {2} {3}\n", loop.Name, DisplayText.OneOrMoreSoundsMayNotFunctionLoopBreak, DisplayText.CalculationReportGenerator_WarningMessageLength, loop.LengthSFT);
                }
            }

            // The Notes heading and paragraph are written only when at least one loop added a
            // line, so a report with no warnings has no empty section.
            if (warnings.ToString() != string.Empty)
            {
                WordInterface.AddHeading(doc, WordInterface.HeadingType.HeadingOne, DisplayText.Notes);
                WordInterface.AddColouredParagraph(doc, WarningColour, warnings.ToString());
            }
        }
        /// <summary>
        /// Panel-wide errors come first: battery too small, battery too large, PSU current, and
        /// sounder current. After them come the per-loop errors in loop order. The two battery
        /// tests are independent, so both lines can appear.
        /// </summary>
        private void InsertErrorList(Document doc)
        {
            var errors = new StringBuilder();

            if (_config.Battery.BatterySelectedTooSmall)
            {
                errors.AppendFormat("{0} ({1}) {2}\n", DisplayText.SelectedBatteryTooSmall, _config.Battery.SelectedBattery.ItemCode, _config.Battery.ReccomendedBatteryText);
            }
            if (_config.Battery.BatterySelectedTooLarge)
            {
                errors.AppendFormat("{0} ({1}) {2}\n", DisplayText.SelectedBatteryTooLarge, _config.Battery.SelectedBattery.ItemCode, _config.Battery.ReccomendedBatteryText);
            }
            if (_config.SelectedPsu.CurrentExceedsPSULimit)
            {
                errors.AppendFormat("{0}\n", DisplayText.CurrentExceedsPSULimit);
            }
            if (_config.SelectedPanel.SounderCurrentLimitExceeded)
            {
                errors.AppendFormat("{0}\n", DisplayText.SounderCurrentExceedsLimit);
            }
            for (int i = 0; i < _config.SelectedPanel.NumberOfLoops; i++)
            {
                LoopItem loop = _config.SelectedPanel.GetLoop(i);

                if (loop.NotEnoughIsolators)
                {
                    errors.AppendFormat("{0}: {1}\n", loop.Name, DisplayText.NotEnoughIsolators);
                }
                // When the loop current is too high, the message depends on the booster count.
                // Exactly two boosters gives the too-high-for-a-single-loop text. Any other count,
                // including zero, one or more than two, gives the requires-a-booster text.
                if (loop.LoopCurrentTooHigh && loop.Boosters.Count == 2)
                {
                    errors.AppendFormat("{0}: {1}\n", loop.Name, DisplayText.AlarmCurrentTooHighForSingleLoop);
                }
                else if (loop.LoopCurrentTooHigh)
                {
                    errors.AppendFormat("{0}: {1}\n", loop.Name, DisplayText.AlarmCurrentRequiresABooster);
                }
            }

            // Nothing is written when no error was found, so the Errors heading appears only with
            // content under it.
            if (errors.Length <= 0) return;

            WordInterface.AddHeading(doc, WordInterface.HeadingType.HeadingOne, DisplayText.Errors);
            WordInterface.AddColouredParagraph(doc, ErrorColour, errors.ToString());
        }
        private void InsertPeripheralList(Document doc)
        {
            if (_config.SelectedPanel == null)
                return;

            WordInterface.AddHeading(doc, WordInterface.HeadingType.HeadingOne, DisplayText.Peripherals);

            // An empty peripheral collection writes the none-fitted paragraph in place of a table,
            // but the heading is still added.
            if (!_config.SelectedPanel.Peripherals.Values.Any())
            {
                WordInterface.AddParagraph(doc, DisplayText.NoneFitted);
            }
            else
            {
                // Rows are one header row plus one per entry. Entries fill rows from 2 upward in
                // the order the collection enumerates its Values.
                int tableId = WordInterface.AddTableWithTopHeaderRow(doc, _config.SelectedPanel.Peripherals.Values.Count() + 1, 3);
                WordInterface.AddTableCellBold(doc, tableId, 1, 1, DisplayText.Quantity);
                WordInterface.AddTableCellBold(doc, tableId, 1, 2, DisplayText.PartNumber);
                WordInterface.AddTableCellBold(doc, tableId, 1, 3, DisplayText.Description);
                int current_row = 2;
                foreach (PeriphUIData device in _config.SelectedPanel.Peripherals.Values)
                {
                    WordInterface.AddTableCell(doc, tableId, current_row, 1, device.Quantity.ToString(CultureInfo.InvariantCulture));
                    WordInterface.AddTableCell(doc, tableId, current_row, 2, device.ItemCode);
                    WordInterface.AddTableCell(doc, tableId, current_row, 3, device.Description);

                    current_row++;
                }
            }
        }
        private void InsertAuxiliaryList(Document doc)
        {
            if (_config.SelectedPanel == null)
                return;

            WordInterface.AddHeading(doc, WordInterface.HeadingType.HeadingOne, DisplayText.Auxiliaries);

            // This mirrors the peripheral list. An empty collection gives the none-fitted
            // paragraph, and otherwise a three-column table of quantity, part number and
            // description.
            if (!_config.SelectedPanel.Auxiliaries.Values.Any())
            {
                WordInterface.AddParagraph(doc, DisplayText.NoneFitted);
            }
            else
            {
                int tableId = WordInterface.AddTableWithTopHeaderRow(doc, _config.SelectedPanel.Auxiliaries.Values.Count() + 1, 3);
                WordInterface.AddTableCellBold(doc, tableId, 1, 1, DisplayText.Quantity);
                WordInterface.AddTableCellBold(doc, tableId, 1, 2, DisplayText.PartNumber);
                WordInterface.AddTableCellBold(doc, tableId, 1, 3, DisplayText.Description);
                int current_row = 2;
                foreach (AuxUIData device in _config.SelectedPanel.Auxiliaries.Values)
                {
                    WordInterface.AddTableCell(doc, tableId, current_row, 1, device.Quantity.ToString(CultureInfo.InvariantCulture));
                    WordInterface.AddTableCell(doc, tableId, current_row, 2, device.ItemCode);
                    WordInterface.AddTableCell(doc, tableId, current_row, 3, device.Description);

                    current_row++;
                }
            }
        }
        /// <summary>
        /// Loop one is always attempted, and each further loop only while NumberOfLoops is larger
        /// than the count already listed, up to eight loops. For example, NumberOfLoops = 3 lists
        /// loops one, two and three.
        /// </summary>
        private void InsertListAllLoopDevices(Document doc)
        {
            InsertListLoopDevices(doc, LoopID.LoopOne);
            if (_config.SelectedPanel.NumberOfLoops > 1) InsertListLoopDevices(doc, LoopID.LoopTwo);
            if (_config.SelectedPanel.NumberOfLoops > 2) InsertListLoopDevices(doc, LoopID.LoopThree);
            if (_config.SelectedPanel.NumberOfLoops > 3) InsertListLoopDevices(doc, LoopID.LoopFour);
            if (_config.SelectedPanel.NumberOfLoops > 4) InsertListLoopDevices(doc, LoopID.LoopFive);
            if (_config.SelectedPanel.NumberOfLoops > 5) InsertListLoopDevices(doc, LoopID.LoopSix);
            if (_config.SelectedPanel.NumberOfLoops > 6) InsertListLoopDevices(doc, LoopID.LoopSeven);
            if (_config.SelectedPanel.NumberOfLoops > 7) InsertListLoopDevices(doc, LoopID.LoopEight);
        }
        /// <summary>
        /// Each listed loop starts on a new page. Its heading joins the LoopID enum name with the
        /// loop's Name. A loop that GetLoop cannot find adds nothing, not even the page break.
        /// </summary>
        private void InsertListLoopDevices(Document doc, LoopID loopId)
        {
            if (_config.SelectedPanel == null)
                return;
            if (_config.SelectedPanel.GetLoop(loopId) == null)
                return;
            WordInterface.InsertPageBreak(doc);
            WordInterface.AddHeading(doc, WordInterface.HeadingType.HeadingOne, string.Format("{0}: {1}", loopId, _config.SelectedPanel.GetLoop(loopId).Name));
            // A loop with no devices still gets its page and heading, followed by the none-fitted
            // paragraph in place of a table.
            if (_config.SelectedPanel.GetLoop(loopId).Devices.Count == 0)
            {
                WordInterface.AddParagraph(doc, DisplayText.NoneFitted);
                return;
            }
            var devices = _config.SelectedPanel.GetLoop(loopId).Devices;
            int tableId = WordInterface.AddTableWithTopHeaderRow(doc, devices.Count() + 1, 7);
            WordInterface.AddTableCellBold(doc, tableId, 1, 1, DisplayText.Quantity);
            WordInterface.AddTableCellBold(doc, tableId, 1, 2, DisplayText.PartNumber);
            WordInterface.AddTableCellBold(doc, tableId, 1, 3, DisplayText.Protocol);
            WordInterface.AddTableCellBold(doc, tableId, 1, 4, DisplayText.Description);
            WordInterface.AddTableCellBold(doc, tableId, 1, 5, DisplayText.Volume);
            WordInterface.AddTableCellBold(doc, tableId, 1, 6, DisplayText.Isolator);
            WordInterface.AddTableCellBold(doc, tableId, 1, 7, DisplayText.RemoteLEDs);

            int current_row = 2;
            foreach (DeviceUIData device in devices)
            {
                WordInterface.AddTableCell(doc, tableId, current_row, 1, device.Quantity.ToString(CultureInfo.InvariantCulture));
                WordInterface.AddTableCell(doc, tableId, current_row, 2, device.PartNumber);
                WordInterface.AddTableCell(doc, tableId, current_row, 3, device.Protocol);
                WordInterface.AddTableCell(doc, tableId, current_row, 4, device.Description);
                // Volume and the two flags are written with plain ToString, so the boolean columns
                // read "True" or "False".
                WordInterface.AddTableCell(doc, tableId, current_row, 5, device.Volume.ToString());
                WordInterface.AddTableCell(doc, tableId, current_row, 6, device.IsIsolated.ToString());
                WordInterface.AddTableCell(doc, tableId, current_row, 7, device.IsRemoteLed.ToString());
                current_row++;
            }
        }
        /// <summary>
        /// Shows the current breakdown that feeds the battery size, then the battery draw, backup
        /// hours and the size formula. Every figure here is read from the panel and battery
        /// objects; this method only formats and rounds them.
        /// </summary>
        private void InsertBatteryCalculation(Document doc)
        {
            PanelItem panel = _config.SelectedPanel;

            WordInterface.InsertPageBreak(doc);


            WordInterface.AddHeading(doc, WordInterface.HeadingType.HeadingOne, string.Format("{0} {1}", DisplayText.Battery, DisplayText.Calculation));

            WordInterface.AddParagraph(doc, DisplayText.BatteryCalcMessage);

            // The rows are the header, panel, peripherals, auxiliaries and on-board sounders (rows
            // 1 to 5), then one row per loop, then the total. Two loops give loop rows 6 and 7 and
            // a total in row 8.
            int tableId = WordInterface.AddTableWithTopHeaderRow(doc, 5 + _config.SelectedPanel.NumberOfLoops + 1, 3);

            WordInterface.AddTableCellBold(doc, tableId, 1, 1,  DisplayText.Item);
            WordInterface.AddTableCellBold(doc, tableId, 1, 2,  string.Format("{0} ( {1} )", DisplayText.Ia, DisplayText.mA));
            WordInterface.AddTableCellBold(doc, tableId, 1, 3,  string.Format("{0} ( {1} )", DisplayText.Iq, DisplayText.mA));

            WordInterface.AddTableCell(doc, tableId, 2, 1, DisplayText.Panel);
            WordInterface.AddTableCell(doc, tableId, 2, 2, ToString_mA(panel.AlarmPanelCurrent ,0));
            WordInterface.AddTableCell(doc, tableId, 2, 3, ToString_mA(panel.QuiesPanelCurrent ,0));

            WordInterface.AddTableCell(doc, tableId, 3, 1, DisplayText.Peripherals);
            WordInterface.AddTableCell(doc, tableId, 3, 2, ToString_mA(panel.AlarmPeripheralCurrent ,0));
            WordInterface.AddTableCell(doc, tableId, 3, 3, ToString_mA(panel.QuiesPeripheralCurrent ,0));

            WordInterface.AddTableCell(doc, tableId, 4, 1, DisplayText.Auxiliaries);
            WordInterface.AddTableCell(doc, tableId, 4, 2, ToString_mA(panel.AlarmAuxiliaryCurrent ,0));
            WordInterface.AddTableCell(doc, tableId, 4, 3, ToString_mA(panel.QuiesAuxiliaryCurrent ,0));

            WordInterface.AddTableCell(doc, tableId, 5, 1, DisplayText.OnBoardSounders);
            WordInterface.AddTableCell(doc, tableId, 5, 2, ToString_mA(panel.TotalSounderCurrent, 0));
            // On-board sounders are given no quiescent current here, so the Iq cell always shows
            // "0".
            WordInterface.AddTableCell(doc, tableId, 5, 3, ToString_mA(0.0, 0));

            int current_row = 0;
            for (int i = 0; i < _config.SelectedPanel.NumberOfLoops; i++)
            {
                LoopItem loop = _config.SelectedPanel.GetLoop(i);
                WordInterface.AddTableCell(doc, tableId, 6+ i, 1, string.Format("{0} {1}", DisplayText.Loop, (i + 1)));
                WordInterface.AddTableCell(doc, tableId, 6+ i, 2, ToString_mA(loop.AlarmTotalAverageLoopCurrent, 0));
                WordInterface.AddTableCell(doc, tableId, 6 + i, 3, ToString_mA(loop.QuiesTotalAverageLoopCurrent, 0));
                // After the last loop, with i = NumberOfLoops - 1, this equals NumberOfLoops + 6,
                // which is the last table row where the totals go.
                current_row = 5 + i + 2;
            }

            WordInterface.AddTableCellBold(doc, tableId, current_row, 1, DisplayText.Total);
            WordInterface.AddTableCellBold(doc, tableId, current_row, 2, ToString_mA(_config.SelectedPanel.AlarmTotalAverageCurrent, 0));
            WordInterface.AddTableCellBold(doc, tableId, current_row, 3, ToString_mA(_config.SelectedPanel.QuiesTotalAverageCurrent, 0));

            WordInterface.AddParagraph(doc, DisplayText.PowerSuppyMessage);

            tableId = WordInterface.AddTableWithTopHeaderRow(doc, 2, 2);

            WordInterface.AddTableCellBold(doc, tableId, 1, 1, string.Format("{0} ( {1} )", DisplayText.Ia, DisplayText.mA));
            WordInterface.AddTableCellBold(doc, tableId, 1, 2, string.Format("{0} ( {1} )", DisplayText.Iq, DisplayText.mA));

            // These are the battery-side draws from _config.Battery, kept apart from the panel
            // totals in the table above.
            WordInterface.AddTableCell(doc, tableId, 2, 1, ToString_mA(_config.Battery.TotalAlarmCurrentBatteryDraw ,0));
            WordInterface.AddTableCell(doc, tableId, 2, 2, ToString_mA(_config.Battery.TotalQuiescentCurrentBatteryDraw, 0));

            WordInterface.AddParagraph(doc, DisplayText.BackUpTimrsRequiredAre);

            tableId = WordInterface.AddTableWithTopHeaderRow(doc, 2, 2);

            WordInterface.AddTableCellBold(doc, tableId, 1, 1, string.Format("{0} {1}", DisplayText.Quiescent, DisplayText.BackUpHours));
            WordInterface.AddTableCellBold(doc, tableId, 1, 2, string.Format("{0} {1}", DisplayText.Alarm, DisplayText.BackUpHours));

            WordInterface.AddTableCell(doc, tableId, 2, 1, _config.Battery.BatteryBackUpQuies.ToString(CultureInfo.InvariantCulture));
            WordInterface.AddTableCell(doc, tableId, 2, 2, _config.Battery.BatteryBackUpAlarm.ToString(CultureInfo.InvariantCulture));

            // This line prints the formula in words: the de-rating coefficient times the quiescent
            // current times the quiescent hours, plus twice the alarm current times the alarm
            // hours.
            WordInterface.AddParagraph(doc, string.Format("{0} = {1} *\n({2} {3} * {4} {5}  + (2 * {6} {7} * {8} {9})", DisplayText.MinimumRequiredBatterySize, DisplayText.DeRatingCoefficient, DisplayText.Total, DisplayText.QuiescentCurrent, DisplayText.Quiescent, DisplayText.BackUpHours, DisplayText.Total, DisplayText.AlarmCurrent, DisplayText.Alarm, DisplayText.BackUpHours));
            // This line repeats the formula with the real numbers filled in. The currents stay in
            // amps, rounded to three decimals, so 0.1234567 prints as 0.123. These values use
            // string.Format's current culture, unlike the invariant-culture table cells.
            WordInterface.AddParagraph(doc, string.Format("{0} = {1} * ({2} * {3}) + (2 *{4} * {5})", DisplayText.MinimumRequiredBatterySize, _config.Battery.BatteryDeRate, Math.Round(_config.Battery.TotalQuiescentCurrentBatteryDraw, 3), _config.Battery.BatteryBackUpQuies, Math.Round(_config.Battery.TotalAlarmCurrentBatteryDraw, 3), _config.Battery.BatteryBackUpAlarm));

            // The result is _config.Battery.MinBatterySize rounded to two decimals and followed by
            // "Ah". It is not recomputed from the rounded figures printed above it.
            WordInterface.AddParagraphBold(doc, string.Format("{0} = {1} Ah", DisplayText.MinimumRequiredBatterySize, Math.Round(_config.Battery.MinBatterySize, 2)));
        }
        /// <summary>
        /// When the flag is set, the footer is that display text as it stands. Otherwise the footer
        /// is only the first space-separated word of the other application-name text.
        /// </summary>
        private void InsertFooter(Document doc, bool isZaldedor)
        {
            if (isZaldedor)
            {
                WordInterface.AddFooterSection(doc, DisplayText.Zaldedor);
            }
            else
            {
                string[] displayAppName = DisplayText.HoneywellDesigner.Split(' ');
                if (displayAppName.Length > 0)
                {
                    WordInterface.AddFooterSection(doc, displayAppName[0]);
                }
            }
        }

        /// <summary>
        /// The whole body is set to 10 point first, and then each table is set to 9 point.
        /// Reversing these two steps would leave the tables at 10 point.
        /// </summary>
        private void FormatDocument(Document doc)
        {
            Range myRange = doc.Range();
            myRange.Font.Size = 10;

            foreach (Table table in myRange.Tables)
            {
                table.AllowAutoFit = true;
                table.Range.Font.Size = 9;
                // This lets table heading rows take the heading-row formatting of the table's
                // style.
                table.ApplyStyleHeadingRows = true;
            }
        }

        /// <summary>
        /// Success depends only on WordInterface.SaveDocument returning an empty message. That
        /// message is passed out unchanged in either case.
        /// </summary>
        private bool SaveDocument(Document doc, string filepath, out string message)
        {
            message = WordInterface.SaveDocument(doc, filepath);
            if (message != string.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts amps to milliamps and rounds to the given number of decimals, using the
        /// invariant culture. Midpoints round to even, so 0.0125 A at precision 0 gives 12.5 and
        /// then "12".
        /// </summary>
        private string ToString_mA(double value, int precision)
        {
            return (Math.Round(value * 1000.0, precision).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Maps each of the five known cross-section values to its display text. Any other
        /// CableType value falls through the switch and throws an ArgumentException with the value
        /// in the message.
        /// </summary>
        private string ConvertCableTypeToCSA(CableType cable)
        {
            switch (cable)
            {
                case CableType.Area05mm2:
                    return "0.5 mm2";
                case CableType.Area10mm2:
                    return "1.0 mm2";
                case CableType.Area15mm2:
                    return "1.5 mm2";
                case CableType.Area20mm2:
                    return "2.0 mm2";
                case CableType.Area25mm2:
                    return "2.5 mm2";
            }
            throw new ArgumentException("Invalid cabletype: " + cable);
        }
        #endregion
    }
}
