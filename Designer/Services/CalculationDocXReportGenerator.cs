/*
 * Turns an IConfiguration describing a panel, its loops, peripherals, auxiliaries, power supply
 * and battery into a formatted report written through DocXReporting at a given file path. Generate
 * stores the configuration in a field, then calls private builders that read it and return either
 * newline-separated message text or a table held as rows of TableCell lists. Only after every part
 * is built does it open the document and append headings, tables, coloured notes and errors,
 * per-loop device lists, the battery calculation and a footer in a fixed order. The builders share
 * no state except the fields set at the start of Generate, so they depend on Generate having run
 * first. Values passed to ToString_mA are multiplied by 1000 for milliamp text, and
 * ConvertCableTypeToCSA maps cable types to cross-section labels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Designer.Common;
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Properties;
using Zaldedor.Tools.LBC.Common;
using Designer.Services.Interfaces;
using ReportingLibrary;
using ReportingLibrary.Enums;
using ReportingLibrary.HelperClasses;
using TableCell = ReportingLibrary.HelperClasses.TableCell;

namespace Designer.Services
{
    public class CalculationDocXReportGenerator : ICalculationReportGenerator
    {
        private bool _isZaldedor;
        /// <summary>
        /// Configuration being reported, replaced at the start of each Generate call and read by
        /// every builder; because it lives in a field, one instance can only build one report at a
        /// time.
        /// </summary>
        private IConfiguration _configuration;

        /// <summary>
        /// Builds every table and message string first, then writes them to filepath in a fixed
        /// section order; the return value is always an empty string, so callers get nothing from
        /// it beyond completion.
        /// </summary>
        public string Generate(string filepath, string title, IConfiguration config, bool isZaldedor)
        {
            _isZaldedor = isZaldedor;
            // Must be set before any builder below runs, since each one reads the selected panel,
            // PSU or battery from this field.
            _configuration = config;

            List<List<TableCell>> calculationSummaryTable = BuildReportSummary();
            // Panels whose Protocol upper-cases to "OPAL" get a table with an extra poll-as-CLIP
            // column; every other protocol value falls through to the CLIP layout.
            List<List<TableCell>> panelProtocolTable = _configuration.SelectedPanel.Protocol.ToUpper() == "OPAL" ? BuildPanelProtocolTable_OPAL() : BuildPanelProtocolTable_CLIP();

            // An empty string here means no notes section is written; see the Length checks
            // further down.
            string warningMessages = BuildWarningMessagesList();
            string errorMessages = BuildErrorsList();

            List<List<TableCell>> auxiliaryTable = BuildAuxiliaryTable();
            List<List<TableCell>> peripheralTable = BuildPeripheralTable();

            // Loop one is always built; loops two to eight are only built when NumberOfLoops is
            // large enough, and otherwise get an empty placeholder list that is never written,
            // because the same NumberOfLoops test guards each one when the document is filled.
            List<List<TableCell>> loopTable1 = BuildListLoopDevices(LoopID.LoopOne);
            List<List<TableCell>> loopTable2 = _configuration.SelectedPanel.NumberOfLoops > 1 ? BuildListLoopDevices(LoopID.LoopTwo) : new List<List<TableCell>>();
            List<List<TableCell>> loopTable3 = _configuration.SelectedPanel.NumberOfLoops > 2 ? BuildListLoopDevices(LoopID.LoopThree) : new List<List<TableCell>>();
            List<List<TableCell>> loopTable4 = _configuration.SelectedPanel.NumberOfLoops > 3 ? BuildListLoopDevices(LoopID.LoopFour) : new List<List<TableCell>>();
            List<List<TableCell>> loopTable5 = _configuration.SelectedPanel.NumberOfLoops > 4 ? BuildListLoopDevices(LoopID.LoopFive) : new List<List<TableCell>>();
            List<List<TableCell>> loopTable6 = _configuration.SelectedPanel.NumberOfLoops > 5 ? BuildListLoopDevices(LoopID.LoopSix) : new List<List<TableCell>>();
            List<List<TableCell>> loopTable7 = _configuration.SelectedPanel.NumberOfLoops > 6 ? BuildListLoopDevices(LoopID.LoopSeven) : new List<List<TableCell>>();
            List<List<TableCell>> loopTable8 = _configuration.SelectedPanel.NumberOfLoops > 7 ? BuildListLoopDevices(LoopID.LoopEight) : new List<List<TableCell>>();
            
            // Building everything before the document is opened means an exception from any
            // builder, such as an unknown cable type, stops Generate before any DocXReporting is
            // created.
            List<List<TableCell>> batteryCalculationReport = BuildBatteryCalculationReport();
            List<List<TableCell>> psuTable = BuildPowerSupplyTable();
            List<List<TableCell>> backupTimesTable = BuildBackuptimesTable();           

            // The using block disposes the report object once the footer has been added.
            using (var doc = new DocXReporting(filepath))
            {
                // Add title
                doc.AddHeader(String.Format("{0} {1} {2}", DisplayText.CalculationReport, ": ", title), DocumentHeadingType.All);

                doc.AddBlankLines();

                doc.AddParagraph(DisplayText.Summary, TextStyles.Bold);

                // Add table to document
                doc.AddTable(calculationSummaryTable);

                doc.AddBlankLines();

                doc.AddTable(panelProtocolTable);

                doc.AddBlankLines(2);

                doc.AddParagraph(DisplayText.ConfiguredItems, TextStyles.Bold);

                // Warnings are only written when at least one was found, and are set in blue
                // highlight to tell them apart from the red error block that follows.
                if (warningMessages.Length > 0)
                {
                    doc.AddParagraph(DisplayText.Notes, TextStyles.ItalicBold, TextColor.BlueHighLight);
                    doc.AddParagraph(warningMessages, TextStyles.Italic, TextColor.BlueHighLight);
                }

                // Error text comes from battery sizing, PSU limit, sounder limit and per-loop
                // checks; the heading is skipped when none of them fired.
                if (errorMessages.Length > 0)
                {
                    doc.AddParagraph(DisplayText.Errors, TextStyles.ItalicBold, TextColor.RedHighLight);
                    doc.AddParagraph(errorMessages, TextStyles.Italic, TextColor.RedHighLight);
                }

                doc.AddParagraph(DisplayText.Peripherals, TextStyles.ItalicBold);
                // The peripheral table was built regardless; it is only placed in the document
                // when the panel has at least one peripheral, otherwise a None fitted line stands
                // in.
                if (!_configuration.SelectedPanel.Peripherals.Values.Any())
                {
                    doc.AddParagraph(DisplayText.NoneFitted, TextStyles.Italic);
                }
                else
                {
                    doc.AddTable(peripheralTable);
                }

                doc.AddBlankLines(2);

                doc.AddParagraph(DisplayText.Auxiliaries, TextStyles.ItalicBold);
                // Same rule as peripherals: the auxiliary table is added only when the dictionary
                // has values.
                if (_configuration.SelectedPanel.Auxiliaries.Values.Any())
                {
                    doc.AddTable(auxiliaryTable);
                }
                else
                {
                    doc.AddParagraph(DisplayText.NoneFitted, TextStyles.Italic);
                }

                doc.AddBlankLines(2);

                // The heading combines the LoopID value with the loop's own name; a loop with no
                // devices gets None fitted instead of a table with only its header row.
                doc.AddParagraph(LoopID.LoopOne + ": " + _configuration.SelectedPanel.GetLoop(LoopID.LoopOne).Name, TextStyles.ItalicBold);
                if (_configuration.SelectedPanel.GetLoop(LoopID.LoopOne).Devices.Count == 0)
                    doc.AddParagraph(DisplayText.NoneFitted, TextStyles.Italic);
                else
                    doc.AddTable(loopTable1);

                // Each further loop section repeats the loop-one pattern behind the NumberOfLoops
                // test that also decided whether its table was built, so for a four-loop panel
                // sections one to four appear and loopTable5 to loopTable8 stay unused empty
                // lists.
                if (_configuration.SelectedPanel.NumberOfLoops > 1)
                {
                    doc.AddBlankLines();
                    doc.AddParagraph(LoopID.LoopTwo + ": " + _configuration.SelectedPanel.GetLoop(LoopID.LoopTwo).Name, TextStyles.ItalicBold);
                    if (_configuration.SelectedPanel.GetLoop(LoopID.LoopTwo).Devices.Count == 0)
                        doc.AddParagraph(DisplayText.NoneFitted, TextStyles.Italic);
                    else
                        doc.AddTable(loopTable2);
                }

                if (_configuration.SelectedPanel.NumberOfLoops > 2)
                {
                    doc.AddBlankLines();
                    doc.AddParagraph(LoopID.LoopThree + ": " + _configuration.SelectedPanel.GetLoop(LoopID.LoopThree).Name, TextStyles.ItalicBold);
                    if (_configuration.SelectedPanel.GetLoop(LoopID.LoopThree).Devices.Count == 0)
                        doc.AddParagraph(DisplayText.NoneFitted, TextStyles.Italic);
                    else
                        doc.AddTable(loopTable3);
                }

                if (_configuration.SelectedPanel.NumberOfLoops > 3)
                {
                    doc.AddBlankLines();
                    doc.AddParagraph(LoopID.LoopFour + ": " + _configuration.SelectedPanel.GetLoop(LoopID.LoopFour).Name, TextStyles.ItalicBold);
                    if (_configuration.SelectedPanel.GetLoop(LoopID.LoopFour).Devices.Count == 0)
                        doc.AddParagraph(DisplayText.NoneFitted, TextStyles.Italic);
                    else
                        doc.AddTable(loopTable4);
                }

                if (_configuration.SelectedPanel.NumberOfLoops > 4)
                {
                    doc.AddBlankLines();
                    doc.AddParagraph(LoopID.LoopFive + ": " + _configuration.SelectedPanel.GetLoop(LoopID.LoopFive).Name, TextStyles.ItalicBold);
                    if (_configuration.SelectedPanel.GetLoop(LoopID.LoopFive).Devices.Count == 0)
                        doc.AddParagraph(DisplayText.NoneFitted, TextStyles.Italic);
                    else
                        doc.AddTable(loopTable5);
                }

                if (_configuration.SelectedPanel.NumberOfLoops > 5)
                {
                    doc.AddBlankLines();
                    doc.AddParagraph(LoopID.LoopSix + ": " + _configuration.SelectedPanel.GetLoop(LoopID.LoopSix).Name, TextStyles.ItalicBold);
                    if (_configuration.SelectedPanel.GetLoop(LoopID.LoopSix).Devices.Count == 0)
                        doc.AddParagraph(DisplayText.NoneFitted, TextStyles.Italic);
                    else
                        doc.AddTable(loopTable6);
                }

                if (_configuration.SelectedPanel.NumberOfLoops > 6)
                {
                    doc.AddBlankLines();
                    doc.AddParagraph(LoopID.LoopSeven + ": " + _configuration.SelectedPanel.GetLoop(LoopID.LoopSeven).Name, TextStyles.ItalicBold);
                    if (_configuration.SelectedPanel.GetLoop(LoopID.LoopSeven).Devices.Count == 0)
                        doc.AddParagraph(DisplayText.NoneFitted, TextStyles.Italic);
                    else
                        doc.AddTable(loopTable7);
                }

                if (_configuration.SelectedPanel.NumberOfLoops > 7)
                {
                    doc.AddBlankLines();
                    doc.AddParagraph(LoopID.LoopEight + ": " + _configuration.SelectedPanel.GetLoop(LoopID.LoopEight).Name, TextStyles.ItalicBold);
                    if (_configuration.SelectedPanel.GetLoop(LoopID.LoopEight).Devices.Count == 0)
                        doc.AddParagraph(DisplayText.NoneFitted, TextStyles.Italic);
                    else
                        doc.AddTable(loopTable8);
                }

                doc.AddBlankLines(2);

                // Battery section: the per-item current table, then the power supply draw, then
                // the backup hours, then the formula written out twice, first in words and then
                // with numbers.
                doc.AddParagraph(String.Format("{0} {1}", DisplayText.Battery, DisplayText.Calculation), TextStyles.ItalicBold);
                doc.AddParagraph(DisplayText.BatteryCalcMessage, TextStyles.Italic);
                doc.AddTable(batteryCalculationReport);

                doc.AddBlankLines(2);

                doc.AddParagraph(DisplayText.PowerSuppyMessage, TextStyles.Italic);
                doc.AddTable(psuTable);

                doc.AddBlankLines(2);

                doc.AddParagraph(DisplayText.BackUpTimrsRequiredAre, TextStyles.Italic);
                doc.AddTable(backupTimesTable);

                doc.AddBlankLines(2);

                // Prints the sizing formula in words: de-rating coefficient times quiescent
                // current multiplied by quiescent hours, plus twice the alarm current multiplied
                // by alarm hours.
                doc.AddParagraph(
                    string.Format("{0} = {1} *\n({2} {3} * {4} {5}  + (2 * {6} {7} * {8} {9}))",
                        DisplayText.MinimumRequiredBatterySize,
                        DisplayText.DeRatingCoefficient,
                        DisplayText.Total,
                        DisplayText.QuiescentCurrent,
                        DisplayText.Quiescent,
                        DisplayText.BackUpHours,
                        DisplayText.Total,
                        DisplayText.AlarmCurrent,
                        DisplayText.Alarm,
                        DisplayText.BackUpHours),
                    TextStyles.Italic);

                // Same formula with the battery's numbers, currents rounded to three places; these
                // values go through string.Format without a culture, unlike the invariant-culture
                // table cells. Worked through the printed formula, a de-rate of 1.25, 0.1
                // quiescent for 24 hours and 0.5 alarm for 0.5 hours gives 1.25 * (2.4 + 0.5) =
                // 3.625.
                doc.AddParagraph(
                    string.Format("{0} = {1} * (({2} * {3}) + (2 *{4} * {5}))",
                        DisplayText.MinimumRequiredBatterySize,
                        _configuration.Battery.BatteryDeRate,
                        Math.Round(_configuration.Battery.TotalQuiescentCurrentBatteryDraw, 3),
                        _configuration.Battery.BatteryBackUpQuies,
                        Math.Round(_configuration.Battery.TotalAlarmCurrentBatteryDraw, 3),
                        _configuration.Battery.BatteryBackUpAlarm),
                    TextStyles.Italic);

                // The result line shows MinBatterySize from the battery object rounded to two
                // places; it is read, not recomputed from the values printed above.
                doc.AddParagraph(
                    string.Format("{0} = {1} Ah" ,
                        DisplayText.MinimumRequiredBatterySize,
                        Math.Round(_configuration.Battery.MinBatterySize, 2)),   
                    TextStyles.BoldUnderline);

                // The footer text is one of two DisplayText entries chosen by the isZaldedor
                // argument passed to Generate.
                doc.AddFooter(isZaldedor ?  DisplayText.Zaldedor : 
                                            DisplayText.Honeywell, DocumentHeadingType.All);
            }

            return String.Empty;
        }

        /// <summary>
        /// Collects each failed check as one line ending in a newline; loop-level messages are
        /// prefixed with the loop name so readers can tell loops apart.
        /// </summary>
        private string BuildErrorsList()
        {
            var errors = new StringBuilder();

            // Both battery checks share one format and name the selected item code followed by the
            // recommended battery text; if both flags were set, both lines would appear.
            if (_configuration.Battery.BatterySelectedTooSmall)
                errors.AppendFormat("{0} ({1}) {2}\n", DisplayText.SelectedBatteryTooSmall, _configuration.Battery.SelectedBattery.ItemCode,
                                            _configuration.Battery.ReccomendedBatteryText);
            
            if (_configuration.Battery.BatterySelectedTooLarge)
                errors.AppendFormat("{0} ({1}) {2}\n", DisplayText.SelectedBatteryTooLarge, _configuration.Battery.SelectedBattery.ItemCode,
                                            _configuration.Battery.ReccomendedBatteryText);

            if (_configuration.SelectedPsu.CurrentExceedsPSULimit)
                errors.AppendFormat("{0}\n", DisplayText.CurrentExceedsPSULimit);

            if (_configuration.SelectedPanel.SounderCurrentLimitExceeded)
                errors.AppendFormat("{0}\n", DisplayText.SounderCurrentExceedsLimit);

            // Walks loops by zero-based index up to NumberOfLoops, so only the loops the panel
            // actually has are checked.
            for (int loop = 0; loop < _configuration.SelectedPanel.NumberOfLoops; loop++)
            {
                LoopItem currentLoop = _configuration.SelectedPanel.GetLoop(loop);

                if (currentLoop.NotEnoughIsolators)
                {
                    errors.AppendFormat("{0}: {1}\n", currentLoop.Name, DisplayText.NotEnoughIsolators);
                }
                // A loop whose current is too high already with two boosters is reported as too
                // high for one loop; any other booster count, including zero or one, gets the
                // message that a booster is required instead.
                if (currentLoop.LoopCurrentTooHigh && currentLoop.Boosters.Count == 2)
                {
                    errors.AppendFormat("{0}: {1}\n", currentLoop.Name, DisplayText.AlarmCurrentTooHighForSingleLoop);
                }
                else if (currentLoop.LoopCurrentTooHigh)
                {
                    errors.AppendFormat("{0}: {1}\n", currentLoop.Name, DisplayText.AlarmCurrentRequiresABooster);
                }
                // Checked independently of the current checks, so one loop can add several lines.
                if (currentLoop.TooManyClipDevices)
                {
                    errors.AppendFormat("{0}: {1}\n", currentLoop.Name, DisplayText.TooManyClipDevices);
                }
            }
            
            return errors.ToString();
        }

        /// <summary>
        /// Produces the blue notes block: one line per loop in backwards-compatible mode, and one
        /// per loop over its SFT limit with that loop's LengthSFT appended.
        /// </summary>
        private string BuildWarningMessagesList()
        {
            var warnings = new StringBuilder();

            for (int loop = 0; loop < _configuration.SelectedPanel.NumberOfLoops; loop++)
            {
                LoopItem currentLoop = _configuration.SelectedPanel.GetLoop(loop);

                if (currentLoop.BackWardsCompatibleMode)
                {
                    warnings.AppendFormat("{0}: {1}\n", currentLoop.Name, DisplayText.BackwardCompatibleModeDeliversLessPowerToLoop);
                }

                if (currentLoop.ExceedsSFTLimit)
                {
                    warnings.AppendFormat("{0}: {1} {2} {3}\n", currentLoop.Name, DisplayText.OneOrMoreSoundsMayNotFunctionLoopBreak, DisplayText.CalculationReportGenerator_WarningMessageLength,currentLoop.LengthSFT);
                }
            }

            return warnings.ToString();
        }
        
        /// <summary>
        /// Builds the ten-row, two-column summary table of label and value, with colour flags on
        /// the battery and on-board sounder rows.
        /// </summary>
        private List<List<TableCell>> BuildReportSummary()
        {
            TableTextColor batteryTextColour = TableTextColor.NormalColor;

            // A battery that is too small is shown in the warning colour and one that is too large
            // in the error colour; if both flags were set, too small wins because it is tested
            // first.
            if (_configuration.Battery.BatterySelectedTooSmall)
                batteryTextColour = TableTextColor.WarningColor;
            else if (_configuration.Battery.BatterySelectedTooLarge)
                batteryTextColour = TableTextColor.ErrorColor;

            // The on-board sounder currents are held in mA; their total in amps is shown in whole
            // milliamps.
            string sounderCurrent = ToString_mA(_configuration.SelectedPanel.TotalSounderCurrent, 0);

            // The sounder value turns to the error colour only when the panel reports its limit
            // exceeded.
            TableTextColor sounderCurrentTextColour = _configuration.SelectedPanel.SounderCurrentLimitExceeded ? TableTextColor.ErrorColor : TableTextColor.NormalColor;
            // Any blink colour other than Yellow, Red or Green is reported as Off.
            string blinkColour = LEDBlinkColour.Off.ToString();

            if (_configuration.SelectedPanel.BlinkColour == LEDBlinkColour.Yellow)
                blinkColour = LEDBlinkColour.Yellow.ToString();
            else if (_configuration.SelectedPanel.BlinkColour == LEDBlinkColour.Red)
                blinkColour = LEDBlinkColour.Red.ToString();
            else if (_configuration.SelectedPanel.BlinkColour == LEDBlinkColour.Green)
                blinkColour = LEDBlinkColour.Green.ToString();

            // Each row is a bold label cell followed by a value cell; counts use the invariant
            // culture so digits never take local formatting.
            return new List<List<TableCell>>()
            {
                new List<TableCell>{new TableCell(DisplayText.SelectedPanel, true), new TableCell(_configuration.SelectedPanel.Model.ToString())},
                new List<TableCell>{new TableCell(DisplayText.SelectedBattery, true), new TableCell(string.Format("{0} ( {1} Ah)", _configuration.Battery.SelectedBattery.ItemCode, 
                _configuration.Battery.SelectedBattery.SizeAH), false, batteryTextColour)},
                new List<TableCell>{new TableCell(DisplayText.SelectedPSU, true), new TableCell(_configuration.SelectedPsu.ItemCode)},
                new List<TableCell>{new TableCell(DisplayText.NumberOfLoops, true), new TableCell(_configuration.SelectedPanel.NumberOfLoops.ToString(CultureInfo.InvariantCulture))},
                new List<TableCell>{new TableCell(DisplayText.NumberOfLoopLEDs, true), new TableCell(_configuration.SelectedPanel.NumberOfLoopLEDs.ToString(CultureInfo.InvariantCulture))},
                new List<TableCell>{new TableCell(DisplayText.SounderTone, true), new TableCell(_configuration.Tone.ToString(CultureInfo.InvariantCulture))},
                new List<TableCell>{new TableCell(DisplayText.Auxiliaries, true), new TableCell(_configuration.SelectedPanel.Auxiliaries.Count.ToString(CultureInfo.InvariantCulture))},
                new List<TableCell>{new TableCell(DisplayText.Peripherals, true), new TableCell(_configuration.SelectedPanel.Peripherals.Count.ToString(CultureInfo.InvariantCulture))},
                new List<TableCell> {new TableCell(DisplayText.OnBoardSoundersmA, true), new TableCell(sounderCurrent, false, sounderCurrentTextColour)},
                new List<TableCell>{new TableCell(DisplayText.Blink, true), new TableCell(blinkColour)},
            };
        }

        /// <summary>
        /// Builds a header row plus one row per loop with seven columns; the blank first header
        /// cell sits above the loop name column.
        /// </summary>
        private List<List<TableCell>> BuildPanelProtocolTable_OPAL()
        {
            var tableRows = new List<List<TableCell>>()
            {
                new List<TableCell> {new TableCell(""),
                                    new TableCell(DisplayText.PollLoopAsCLIP, true), new TableCell(DisplayText.NumberRemoteLEDs, true),
                                    new TableCell(DisplayText.Temperature, true), new TableCell(DisplayText.Cable, true), new TableCell(DisplayText.LoadInAlarm, true), new TableCell(DisplayText.LengthM, true)}
            };

            for (int loop = 0; loop < _configuration.SelectedPanel.NumberOfLoops; loop++)
            {
                LoopItem currentLoop = _configuration.SelectedPanel.GetLoop(loop);

                TableTextColor alarmCurrentColour = TableTextColor.NormalColor;

                // Load colouring: above 83 up to and including 100 per cent is a warning, above
                // 100 an error. For example 90 shows in warning colour, while 100.4 is displayed
                // as 100 % after rounding yet still in error colour because the test uses the
                // unrounded value.
                if (currentLoop.AlarmCurrentPercentage > 83d && currentLoop.AlarmCurrentPercentage <= 100d)
                    alarmCurrentColour = TableTextColor.WarningColor;
                else if (currentLoop.AlarmCurrentPercentage > 100d)
                    alarmCurrentColour = TableTextColor.ErrorColor;

                // Cells must stay in the same order as the header row above; ConvertCableTypeToCSA
                // throws on an unmapped cable type, which aborts the whole report.
                var row = new List<TableCell>
                {
                    new TableCell(currentLoop.Name, true),
                    new TableCell(currentLoop.PolledAsCLIP.ToString()),
                    new TableCell(currentLoop.NumberRemoteLEDs.ToString(CultureInfo.InvariantCulture)),
                    new TableCell(currentLoop.Temperature.ToString(CultureInfo.InvariantCulture)),
                    new TableCell(ConvertCableTypeToCSA(currentLoop.Cable.CableType)),
                    new TableCell(String.Format("{0} %", Math.Round(currentLoop.AlarmCurrentPercentage, 0)), false, alarmCurrentColour),
                    new TableCell(Math.Round(currentLoop.LengthNSFT, 0).ToString(CultureInfo.InvariantCulture))
                };

                tableRows.Add(row);
            }


            return tableRows;
        }

        /// <summary>
        /// Same layout and colour rules as the OPAL table minus the poll-as-CLIP column, giving six
        /// cells per row; header and row cell orders must be kept in step.
        /// </summary>
        private List<List<TableCell>> BuildPanelProtocolTable_CLIP()
        {
            var tableRows = new List<List<TableCell>>()
            {
                new List<TableCell> {new TableCell(""), 
                                            new TableCell(DisplayText.NumberRemoteLEDs, true),
                                            new TableCell(DisplayText.Temperature, true), new TableCell(DisplayText.Cable, true), new TableCell(DisplayText.LoadInAlarm, true), new TableCell(DisplayText.LengthM, true)}
            };

            for (int loop = 0; loop < _configuration.SelectedPanel.NumberOfLoops; loop++)
            {
                LoopItem currentLoop = _configuration.SelectedPanel.GetLoop(loop);

                TableTextColor alarmCurrentColour = TableTextColor.NormalColor;

                // Thresholds match the OPAL table: above 83 up to 100 per cent is a warning, over
                // 100 is an error.
                if (currentLoop.AlarmCurrentPercentage > 83d && currentLoop.AlarmCurrentPercentage <= 100d)
                    alarmCurrentColour = TableTextColor.WarningColor;
                else if (currentLoop.AlarmCurrentPercentage > 100d)
                    alarmCurrentColour = TableTextColor.ErrorColor;

                var row = new List<TableCell>
                          {
                               new TableCell(currentLoop.Name, true),
                               new TableCell(currentLoop.NumberRemoteLEDs.ToString(CultureInfo.InvariantCulture)),
                               new TableCell(currentLoop.Temperature.ToString(CultureInfo.InvariantCulture)),
                               new TableCell(ConvertCableTypeToCSA(currentLoop.Cable.CableType)),
                               new TableCell(String.Format("{0} %", Math.Round(currentLoop.AlarmCurrentPercentage, 0)), false, alarmCurrentColour),
                               new TableCell(Math.Round(currentLoop.LengthNSFT, 0).ToString(CultureInfo.InvariantCulture))
                          };

                tableRows.Add(row);
            }


            return tableRows;
        }

        /// <summary>
        /// Header row plus one row per auxiliary in dictionary value order, each showing quantity,
        /// item code and description.
        /// </summary>
        private List<List<TableCell>> BuildAuxiliaryTable()
        {
            var tableRows = new List<List<TableCell>>()
            {
                new List<TableCell> {new TableCell(DisplayText.Quantity, true),
                                            new TableCell(DisplayText.PartNumber, true),
                                            new TableCell(DisplayText.Description, true)}
            };

            foreach (var aux in _configuration.SelectedPanel.Auxiliaries.Values)
            {
                var row = new List<TableCell>
                          {
                               new TableCell(aux.Quantity.ToString(CultureInfo.InvariantCulture)),
                               new TableCell(aux.ItemCode),
                               new TableCell(aux.Description)
                          };

                tableRows.Add(row);
            }


            return tableRows;
        }

        /// <summary>
        /// Builds the device table for one loop: a seven-column header, then one row per entry of
        /// the loop's Devices list in list order.
        /// </summary>
        private List<List<TableCell>> BuildListLoopDevices(LoopID loop)
        {
            var tableRows = new List<List<TableCell>>()
            {
                new List<TableCell> {new TableCell(DisplayText.Quantity, true), new TableCell(DisplayText.PartNumber, true),           new TableCell(DisplayText.Protocol, true),
                                            new TableCell(DisplayText.Description, true), new TableCell(DisplayText.Volume, true), new TableCell(DisplayText.Isolator, true), new TableCell(DisplayText.RemoteLEDs, true)}
            };
            
            List<DeviceUIData> devices = _configuration.SelectedPanel.GetLoop(loop).Devices;
            // Isolation and remote LED flags are written with their plain ToString text rather
            // than localized wording.
            tableRows.AddRange(devices.Select(device => new List<TableCell>
                          {
                               new TableCell(device.Quantity.ToString(CultureInfo.InvariantCulture)),    
                               new TableCell(device.PartNumber),                               
                               new TableCell(device.Protocol),
                               new TableCell(device.Description),
                               new TableCell(device.Volume.ToString()),
                               new TableCell(device.IsIsolated.ToString()),
                               new TableCell(device.IsRemoteLed.ToString())
                          }));

            return tableRows;
        }

        /// <summary>
        /// Same three-column layout as the auxiliary table, filled from the panel's peripheral
        /// dictionary.
        /// </summary>
        private List<List<TableCell>> BuildPeripheralTable()
        {
            var tableRows = new List<List<TableCell>>()
            {
                new List<TableCell> {new TableCell(DisplayText.Quantity, true), new TableCell(DisplayText.PartNumber, true),
                                            new TableCell(DisplayText.Description, true)}
            };

            foreach (var device in _configuration.SelectedPanel.Peripherals.Values)
            {
                var row = new List<TableCell>
                          {
                               new TableCell(device.Quantity.ToString(CultureInfo.InvariantCulture)),
                               new TableCell(device.ItemCode),
                               new TableCell(device.Description)
                          };

                tableRows.Add(row);
            }


            return tableRows;
        }
        
        /// <summary>
        /// Lists alarm and quiescent current in milliamps for the panel, peripherals, auxiliaries,
        /// on-board sounders, each loop and a total row, all rounded to whole milliamps.
        /// </summary>
        private List<List<TableCell>> BuildBatteryCalculationReport()
        {
            var panel = _configuration.SelectedPanel;

            List<List<TableCell>> contents = new List<List<TableCell>>()
            {
                new List<TableCell>()
                {
                    new TableCell(DisplayText.Item, true),
                    new TableCell(String.Format("{0} ( {1} )", DisplayText.Ia, DisplayText.mA), true),
                    new TableCell(String.Format("{0} ( {1} )", DisplayText.Iq, DisplayText.mA), true)
                },
                new List<TableCell>()
                {
                    new TableCell(DisplayText.Panel),
                    new TableCell(ToString_mA(panel.AlarmPanelCurrent, 0)), 
                    new TableCell(ToString_mA(panel.QuiesPanelCurrent, 0))
                },
                new List<TableCell>()
                {
                    new TableCell(DisplayText.Peripherals),
                    new TableCell(ToString_mA(panel.AlarmPeripheralCurrent, 0)), 
                    new TableCell(ToString_mA(panel.QuiesPeripheralCurrent, 0))
                },
                 new List<TableCell>()
                {
                    new TableCell(DisplayText.Auxiliaries),
                    new TableCell(ToString_mA(panel.AlarmAuxiliaryCurrent, 0)),
                    new TableCell(ToString_mA(panel.QuiesAuxiliaryCurrent, 0))
                },
                 new List<TableCell>()
                {
                    new TableCell(DisplayText.OnBoardSounders),
                    new TableCell(ToString_mA(panel.TotalSounderCurrent, 0)),
                    new TableCell(ToString_mA(0d, 0))
                }
            };

            // Loop rows are labelled from 1 by adding one to the zero-based index, so index 0
            // prints as Loop 1.
            for (int i = 0; i < _configuration.SelectedPanel.NumberOfLoops; i++)
            {
                var loop = _configuration.SelectedPanel.GetLoop(i);

                var row = new List<TableCell>()
                {
                    new TableCell(String.Format("{0} {1}", DisplayText.Loop, i + 1)), 
                    new TableCell(ToString_mA(loop.AlarmTotalAverageLoopCurrent, 0)),
                    new TableCell(ToString_mA(loop.QuiesTotalAverageLoopCurrent, 0))
                };

                contents.Add(row);
            }

            // The totals are read from the panel's own properties rather than summed from the rows
            // above.
            var total = new List<TableCell>()
            {
                new TableCell(DisplayText.Total, true), 
                new TableCell(ToString_mA(_configuration.SelectedPanel.AlarmTotalAverageCurrent, 0), true),
                new TableCell(ToString_mA(_configuration.SelectedPanel.QuiesTotalAverageCurrent,0))
            };

            contents.Add(total);

            return contents;
        }

        /// <summary>
        /// Two rows of total alarm and quiescent battery draw, converted to whole milliamps by
        /// ToString_mA.
        /// </summary>
        private List<List<TableCell>> BuildPowerSupplyTable()
        {
            return new List<List<TableCell>>()
            {
                new List<TableCell>() { new TableCell(String.Format("{0} ( {1} )", DisplayText.Ia, DisplayText.mA), true), new TableCell(ToString_mA(_configuration.Battery.TotalAlarmCurrentBatteryDraw, 0))},
                new List<TableCell>() { new TableCell(String.Format("{0} ( {1} )", DisplayText.Iq, DisplayText.mA), true), new TableCell(ToString_mA(_configuration.Battery.TotalQuiescentCurrentBatteryDraw,0))}
            };
        }

        /// <summary>
        /// Shows the quiescent and alarm backup hours exactly as stored, formatted with the
        /// invariant culture.
        /// </summary>
        private List<List<TableCell>> BuildBackuptimesTable()
        {
            return new List<List<TableCell>>()
            {
                new List<TableCell>() { new TableCell(string.Format("{0} {1}", DisplayText.Quiescent, DisplayText.BackUpHours), true), new TableCell(_configuration.Battery.BatteryBackUpQuies.ToString(CultureInfo.InvariantCulture))},
                new List<TableCell>() { new TableCell(string.Format("{0} {1}", DisplayText.Alarm, DisplayText.BackUpHours), true), new TableCell(_configuration.Battery.BatteryBackUpAlarm.ToString(CultureInfo.InvariantCulture))}
            };
        }

        /// <summary>
        /// Multiplies by 1000 before rounding, so the input is taken as amps: 0.0456 becomes 45.6
        /// and, with precision 0, the text "46". Math.Round uses banker's rounding on exact
        /// midpoints, and the invariant culture keeps the decimal point as a dot.
        /// </summary>
        private string ToString_mA(double value, int precision)
        {
            return Math.Round((value * 1000d), precision).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Maps each of the five CableType values to its cross-sectional area label; anything else
        /// throws ArgumentException naming the value, which escapes through the protocol table
        /// builders and out of Generate.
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
                default:
                    throw new ArgumentException("Invalid cabletype: " + cable.ToString());
            }
        }
    }
}
