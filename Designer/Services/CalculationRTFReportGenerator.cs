/*
 * Builds a calculation report for one configuration as an RTF file and then opens that file with
 * the system's default handler for its extension. Generate first stores the configuration and its
 * panel, battery and PSU in fields. It then opens the output file and calls a fixed sequence of
 * section writers: the summary with per-loop details, peripherals, auxiliaries, per-loop device
 * lists and the battery calculation. Every section appends through the small Write helpers to the
 * same RTFObject, and the file is closed before it is launched.
 */
using System;
using System.Globalization;
using System.Linq;

using Zaldedor.Tools.LBC.Common;

namespace Designer.Services
{
    /// <summary>
    /// The fields are per-report state shared by all section writers; each Generate call replaces
    /// all five before any section reads them.
    /// </summary>
    class CalculationRTFReportGenerator : Interfaces.ICalculationReportGenerator
    {
        /// <summary>
        /// A fresh RTFObject is created on every Generate call, and every Write helper appends to
        /// it.
        /// </summary>
        private Common.RTFObject _rtfDoc;
        private Model.Interfaces.IConfiguration _config;
        private Model.PanelItem _panel;
        private Model.BatteryItem _battery;
        private Model.PSUItem _psu;

        /// <summary>
        /// Returns an empty string on success. When the output file cannot be opened it returns the
        /// file-locked message, and nothing is written or launched.
        /// </summary>
        public string Generate(string filepath, string title, Model.Interfaces.IConfiguration config, bool isZaldedor)
        {
            _config = config;
            // Must run before the section writers, because they read _panel, _battery and _psu
            // rather than going through the configuration each time.
            SetUpMemberVariables(_config);
            // ".docx" and ".doc" both become ".rtf"; a path without ".doc" keeps its own
            // extension, and that path is the one written and then opened.
            filepath = filepath.Replace(".docx", ".rtf").Replace(".doc", ".rtf");

            _rtfDoc = new Common.RTFObject();
            
            // OpenFile reports any exception as false, so every kind of open failure is shown to
            // the caller as the file-locked message.
            if(!OpenFile(filepath))
            {
                return Properties.DisplayText.ErrorMessage_FileLocked;
            }
            // The first line of the report is bold and has the form "CalculationReport : title",
            // followed by a break.
            _rtfDoc.RTF_bold(string.Format("{0} : {1}", Properties.DisplayText.CalculationReport, title));
            _rtfDoc.RTF_br();

            // The report's sections appear in the order of these calls. An exception in any of
            // them, such as an unknown cable type, propagates to the caller after the finally
            // block runs, so the file is closed but not launched.
            try
            {
                InsertReportSummary();
                WriteHeading(Properties.DisplayText.ConfiguredItems);
                InsertPeripheralList();
                InsertAuxiliaryList();
                InsertListAllLoopDevices();
                InsertBatteryCalculation();
            }
            finally
            {
                // The file must be closed before Process.Start, so that the viewer reads the
                // complete document; a section that throws still leaves it closed.
                _rtfDoc.CloseFile();
            }
            // Opens the written file with whatever application the system associates with its
            // extension.
            System.Diagnostics.Process.Start(filepath);
            return string.Empty;
        }
     
        /// <summary>
        /// Catches every exception, writes its message to the console and returns false, so the
        /// caller sees a single failure case whatever the cause.
        /// </summary>
        private bool OpenFile(string filepath)
        {
            try
            {
                _rtfDoc.OpenFile(filepath);
                return true;
            }
            catch(Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads from the _config field rather than the parameter, which is why Generate assigns
        /// _config first; at that call both refer to the same object.
        /// </summary>
        private void SetUpMemberVariables(Model.Interfaces.IConfiguration config)
        {
            _panel = _config.SelectedPanel;
            _battery = _config.Battery;
            _psu = _config.SelectedPsu;
        }

        /* The summary contains details of the panel, number of loops etc, battery selected. */
        private void InsertReportSummary()
        {
            WriteHeading(Properties.DisplayText.Summary);
            WriteText(string.Format("{0}: {1}", Properties.DisplayText.SelectedPanel, _panel.Model));
            WriteText(string.Format("{0}: {1}", Properties.DisplayText.SelectedBattery,  _battery.SelectedBattery.ItemCode));
            WriteText(string.Format("{0}: {1}", Properties.DisplayText.SelectedPSU, _psu.ItemCode));
            WriteText(string.Format("{0}: {1}", Properties.DisplayText.NumberOfLoops, _panel.NumberOfLoops));
            WriteText(string.Format("{0}: {1}", Properties.DisplayText.NumberOfLoopLEDs, _panel.NumberOfLoopLEDs));
            WriteText(string.Format("{0}: {1}", Properties.DisplayText.SounderTone, _config.Tone));
            WriteText(string.Format("{0}: {1}", Properties.DisplayText.Auxiliaries, _panel.Auxiliaries.Count));
            WriteText(string.Format("{0}: {1}", Properties.DisplayText.Peripherals, _panel.Peripherals.Count));
            // Sounder current is scaled to mA and rounded to whole numbers by ToString_mA.
            WriteText(string.Format("{0}: {1}", Properties.DisplayText.OnBoardSoundersmA, ToString_mA(_config.SelectedPanel.TotalSounderCurrent, 0))); 
           
            // Any blink colour other than Red or Yellow is reported as Off.
            string blink = string.Empty;
            if (_panel.BlinkColour == LEDBlinkColour.Red)
            {
                blink = LEDBlinkColour.Red.ToString();
            }
            else if (_config.SelectedPanel.BlinkColour == LEDBlinkColour.Yellow)
            {
                blink = LEDBlinkColour.Yellow.ToString();
            }
            else
            {
                blink = LEDBlinkColour.Off.ToString();
            }
            WriteText(string.Format("{0}: {1}", Properties.DisplayText.Blink, blink));
           
            // The too-small and too-large checks are independent flags, so both warnings appear if
            // both are set. Each warning names the selected battery code and the recommendation
            // text.
            if( _battery.BatterySelectedTooSmall)
            {
                WriteWarning(String.Format("{0} ({1}) {2}", Properties.DisplayText.SelectedBatteryTooSmall,
                                                 _battery.SelectedBattery.ItemCode,
                                                 _battery.ReccomendedBatteryText));    
            }

            if (_battery.BatterySelectedTooLarge)
            {
                WriteWarning(String.Format("{0} ({1}) {2}", Properties.DisplayText.SelectedBatteryTooLarge,
                                                 _battery.SelectedBattery.ItemCode,
                                                _battery.ReccomendedBatteryText));    
            }        
            
            // Warnings are written in italic through WriteWarning, while the summary values above
            // are plain text.
            if (_panel.SounderCurrentLimitExceeded)
            {
                WriteWarning(Properties.DisplayText.SounderCurrentExceedsLimit);
            }

            if (_config.SelectedPsu.CurrentExceedsPSULimit)
            {
                WriteWarning(Properties.DisplayText.CurrentExceedsPSULimit);
            }

            // Protocol is upper-cased before the comparison, so "opal" or "Opal" also select the
            // Opal layout. Every other protocol gets the CLIP layout. In both cases the per-loop
            // details close the summary, before the peripheral list.
            if(_config.SelectedPanel.Protocol.ToUpper() == "OPAL")
            {
                InsertOpalLoops();
            }
            else
            {
                InsertCLIPLoops();
            }
        }

        /// <summary>
        /// Loops are fetched by zero-based index up to NumberOfLoops. Unlike the CLIP layout, this
        /// one adds the poll-as-CLIP flag and writes the length-limit messages as plain text
        /// instead of italic warnings. It has no isolator, booster or compatibility checks.
        /// </summary>
        private void InsertOpalLoops()
        {
            for (int loopIndex = 0; loopIndex < _config.SelectedPanel.NumberOfLoops; ++loopIndex)
            {
                Model.LoopItem loop = _config.SelectedPanel.GetLoop(loopIndex);
                WriteHeading(loop.Name);
                WriteText(string.Format("{0}: {1}", Properties.DisplayText.PollLoopAsCLIP, loop.PolledAsCLIP));
                WriteText(string.Format("{0}: {1}", Properties.DisplayText.NumberRemoteLEDs, loop.NumberRemoteLEDs));
                WriteText(string.Format("{0}: {1}", Properties.DisplayText.Temperature, loop.Temperature));
                WriteText(string.Format("{0}: {1}", Properties.DisplayText.Cable, ConvertCableTypeToCSA(loop.Cable.CableType)));
                // The alarm load percentage and the length are rounded to whole numbers, so 73.6
                // prints as 74. Math.Round's default sends exact halves to the even neighbour, so
                // 72.5 gives 72.
                WriteText(string.Format("{0}: {1} %", Properties.DisplayText.LoadInAlarm, Math.Round(loop.AlarmCurrentPercentage, 0)));
                WriteText(string.Format("{0}: {1}", Properties.DisplayText.LengthM, Math.Round(loop.LengthNSFT, 0)));
            
                // The SFT message inserts the ErrorMessage_AndLengthExceeds text before the
                // length, which the CLIP version leaves out. The lengths in both limit messages
                // are printed unrounded.
                if (loop.ExceedsSFTLimit)
                {
                    WriteText(String.Format("{0} {1} {2} m.", Properties.DisplayText.OneOrMoreSoundsMayNotFunctionLoopBreak,
                                                            Properties.DisplayText.ErrorMessage_AndLengthExceeds,
                                                            loop.LengthSFT));
                }

                if (loop.ExceedsDDLimit)
                {
                    WriteText(String.Format("{0} {1} m.", Properties.DisplayText.DualDeviceDetectionNotGuaranteedIfLengthExceeds, loop.LengthDD));
                }       
            }
        }

        /// <summary>
        /// Uses the same loop walk and value lines as the Opal layout, minus the poll-as-CLIP line,
        /// and adds warnings for backwards-compatible mode, isolators and loop current.
        /// </summary>
        private void InsertCLIPLoops()
        {
            for (int loopIndex = 0; loopIndex < _config.SelectedPanel.NumberOfLoops; ++loopIndex)
            {
                Model.LoopItem loop = _config.SelectedPanel.GetLoop(loopIndex);
                WriteHeading(loop.Name);
                WriteText(string.Format("{0}: {1}", Properties.DisplayText.NumberRemoteLEDs, loop.NumberRemoteLEDs));
                WriteText(string.Format("{0}: {1}", Properties.DisplayText.Temperature, loop.Temperature));
                WriteText(string.Format("{0}: {1}", Properties.DisplayText.Cable, ConvertCableTypeToCSA(loop.Cable.CableType)));
                WriteText(string.Format("{0}: {1} %", Properties.DisplayText.LoadInAlarm, Math.Round(loop.AlarmCurrentPercentage, 0)));
                WriteText(string.Format("{0}: {1}", Properties.DisplayText.LengthM, Math.Round(loop.LengthNSFT, 0)));

                if (loop.ExceedsSFTLimit)
                {
                    WriteWarning(String.Format("{0} {1} m.", Properties.DisplayText.OneOrMoreSoundsMayNotFunctionLoopBreak,
                                                            loop.LengthSFT));
                }

                if (loop.ExceedsDDLimit)
                {
                    WriteWarning(String.Format("{0} {1} m.", Properties.DisplayText.DualDeviceDetectionNotGuaranteedIfLengthExceeds,
                                                             loop.LengthDD));
                }

                // These warnings carry a trailing newline character inside the text itself.
                if (loop.BackWardsCompatibleMode)
                {
                    WriteWarning(String.Format("{0}\n", Properties.DisplayText.BackwardCompatibleModeDeliversLessPowerToLoop));
                }

                if (loop.NotEnoughIsolators)
                {
                    WriteWarning(String.Format("{0}\n", Properties.DisplayText.NotEnoughIsolators));
                }

                //Single Loop with Boosters
                if (loop.LoopCurrentTooHigh && loop.Boosters.Count == 2)
                {
                    WriteWarning(String.Format("{0}\n", Properties.DisplayText.AlarmCurrentTooHighForSingleLoop));
                }
                else if (loop.LoopCurrentTooHigh)
                {
                    WriteWarning(String.Format("{0}\n", Properties.DisplayText.AlarmCurrentRequiresABooster));
                }
            }
        }

        /// <summary>
        /// Returns without a heading when SelectedPanel is null. Otherwise it writes either the
        /// none-fitted line or one "ItemCode ( Description ) Quantity" line per entry, in the order
        /// Values enumerates them.
        /// </summary>
        private void InsertPeripheralList()
        {
            if (_config.SelectedPanel == null) { 
                return; 
            }
            WriteHeading(Properties.DisplayText.Peripherals);

            if (!_panel.Peripherals.Values.Any())
            {
                WriteText(Properties.DisplayText.NoneFitted);
            }
            else
            {
                foreach (Common.PeriphUIData info in _config.SelectedPanel.Peripherals.Values)
                {
                    WriteText(string.Format("{0} ( {1} ) {2}", info.ItemCode, info.Description, info.Quantity));
                }
            }
        }

        /// <summary>
        /// Same layout and null handling as the peripheral list, applied to the auxiliary entries.
        /// </summary>
        private void InsertAuxiliaryList()
        {
            if (_config.SelectedPanel == null) { 
                return; 
            }

            WriteHeading(Properties.DisplayText.Auxiliaries);

            if (!_panel.Auxiliaries.Values.Any())
            {
                WriteText(Properties.DisplayText.NoneFitted);
            }
            else
            {
                foreach (Common.AuxUIData info in _config.SelectedPanel.Auxiliaries.Values)
                {
                    WriteText(string.Format("{0} ( {1} ) {2}", info.ItemCode, info.Description, info.Quantity));
                }
            }
        }
        
        /// <summary>
        /// Device lists are written for at most eight loops, one for each LoopID value. Loop count
        /// 1 always gets the LoopOne list, and any count above eight still stops at LoopEight.
        /// </summary>
        private void InsertListAllLoopDevices()
        {
            InsertListLoopDevices(LoopID.LoopOne);

            if (_panel.NumberOfLoops > 1)
            {
                InsertListLoopDevices(LoopID.LoopTwo);
            }
            if (_panel.NumberOfLoops > 2)
            {
                InsertListLoopDevices(LoopID.LoopThree);
            }
            if (_panel.NumberOfLoops > 3)
            {
                InsertListLoopDevices(LoopID.LoopFour);
            }
            if (_panel.NumberOfLoops > 4)
            {
                InsertListLoopDevices(LoopID.LoopFive);
            }
            if (_panel.NumberOfLoops > 5)
            {
                InsertListLoopDevices(LoopID.LoopSix);
            }
            if (_panel.NumberOfLoops > 6)
            {
                InsertListLoopDevices(LoopID.LoopSeven);
            }
            if (_panel.NumberOfLoops > 7)
            {
                InsertListLoopDevices(LoopID.LoopEight);
            }
        }

        /// <summary>
        /// Skips the loop entirely, heading included, when the panel or the loop for this ID is
        /// null. The heading combines the LoopID enum name with the loop's own name.
        /// </summary>
        private void InsertListLoopDevices(LoopID loopId)
        {
            if (_panel == null){
                return;}
            if (_panel.GetLoop(loopId) == null){ 
                return;}

            WriteHeading(string.Format("{0}: {1}", loopId, _panel.GetLoop(loopId).Name));

            if (_panel.GetLoop(loopId).Devices.Count == 0)
            {
                WriteText(Properties.DisplayText.NoneFitted);
            }
            else
            {
                foreach (Common.DeviceUIData info in _panel.GetLoop(loopId).Devices)
                {
                    // Each device line has the form "PartNumber_Protocol ( vol-Volume,
                    // isol-IsIsolated, remote-IsRemoteLed ) Quantity", with each value shown in
                    // its default string form.
                    WriteText(string.Format("{0}_{1} ( vol-{2}, isol-{3}, remote-{4} ) {5}", info.PartNumber, info.Protocol, info.Volume, info.IsIsolated, info.IsRemoteLed, info.Quantity));
                }
            }
        }

        /// <summary>
        /// Writes the current table, the backup times, the symbolic formula, the same formula with
        /// the battery's numbers, and finally MinBatterySize. All values are read from the panel,
        /// loop and battery models; this method only rounds them for display.
        /// </summary>
        private void InsertBatteryCalculation()
        {
            WriteHeading(string.Format("{0} {1}", Properties.DisplayText.Battery, Properties.DisplayText.Calculation));
            WriteBreak();

            WriteWarning(Properties.DisplayText.BatteryCalcMessage);
            WriteBreak();

            // Rows are aligned with tabs, and the number of tabs varies with each label's length.
            // Ia is the alarm current and Iq the quiescent current, both shown in whole mA.
            WriteText(string.Format("{0}\t\t\t Ia: {1}\t\t Iq: {2}", Properties.DisplayText.Panel, ToString_mA(_panel.AlarmPanelCurrent, 0), ToString_mA(_panel.QuiesPanelCurrent, 0)));
            WriteText(string.Format("{0}\t\t Ia: {1}\t\t\t Iq: {2}", Properties.DisplayText.Peripherals, ToString_mA(_panel.AlarmPeripheralCurrent, 0), ToString_mA(_panel.QuiesPeripheralCurrent, 0)));
            WriteText(string.Format("{0}\t\t Ia: {1}\t\t Iq: {2}", Properties.DisplayText.Auxiliaries, ToString_mA(_panel.AlarmAuxiliaryCurrent, 0), ToString_mA(_panel.QuiesAuxiliaryCurrent, 0)));
            // On-board sounders are listed with alarm current only, so the quiescent column is the
            // literal 0.
            WriteText(string.Format("{0}\t\t Ia: {1}\t\t Iq: 0", Properties.DisplayText.OnBoardSounders, ToString_mA(_panel.TotalSounderCurrent, 0)));
            // Loop rows are numbered from 1 by adding 1 to the zero-based index, so index 0 prints
            // as Loop 1.
            for (int loopIndex = 0; loopIndex < _config.SelectedPanel.NumberOfLoops; loopIndex++)
            {
                Model.LoopItem loop = _config.SelectedPanel.GetLoop(loopIndex);

                WriteText(string.Format("{0} {1}\t\t\t Ia: {2}\t\t\t Iq: {3}", Properties.DisplayText.Loop,
                                                                             loopIndex + 1,
                                                                             ToString_mA(loop.AlarmTotalAverageLoopCurrent, 0),
                                                                             ToString_mA(loop.QuiesTotalAverageLoopCurrent, 0)));
            }

            WriteText(string.Format("{0}\t\t\t Ia: {1}\t\t Iq: {2}", Properties.DisplayText.Total, ToString_mA(_panel.AlarmTotalAverageCurrent, 0), ToString_mA(_panel.QuiesTotalAverageCurrent, 0)));

            WriteBreak();

            WriteWarning(Properties.DisplayText.PowerSuppyMessage);
            WriteBreak();

            // These battery draw totals are read from _battery, separately from the panel totals
            // in the Total row above.
            WriteText(string.Format("{0}\t\t\t Ia: {1}\t\t Iq:{2}", Properties.DisplayText.Total,
                                                                        ToString_mA(_battery.TotalAlarmCurrentBatteryDraw, 0),
                                                                        ToString_mA(_battery.TotalQuiescentCurrentBatteryDraw, 0)));

            WriteText(Properties.DisplayText.BackUpTimrsRequiredAre);
            WriteBreak();

            WriteText(string.Format("{0}: {1}, {2}: {3}", Properties.DisplayText.Quiescent,
                                                          _battery.BatteryBackUpQuies,
                                                          Properties.DisplayText.Alarm,
                                                          _battery.BatteryBackUpAlarm));

            WriteText(Properties.DisplayText.MinimumRequiredBatterySize);
            WriteBreak();

            // The symbolic formula is built only from display text, with a newline after the
            // de-rating coefficient.
            WriteText(string.Format(" = {0} *\n(({1} {2} * {3} {4}) + (2 * {5} {6} * {7} {8}))", Properties.DisplayText.DeRatingCoefficient,
                                                                                              Properties.DisplayText.Total,
                                                                                              Properties.DisplayText.QuiescentCurrent,
                                                                                              Properties.DisplayText.Quiescent,
                                                                                              Properties.DisplayText.BackUpHours,
                                                                                              Properties.DisplayText.Total,
                                                                                              Properties.DisplayText.AlarmCurrent,
                                                                                              Properties.DisplayText.Alarm,
                                                                                              Properties.DisplayText.BackUpHours));

            WriteBreak();

            // Fills in the formula with numbers. The currents are rounded to three decimals in the
            // model's own unit rather than mA, so a quiescent draw of 0.12345 appears as 0.123.
            // _config.Battery is the same object stored in _battery.
            WriteBoldText(string.Format("{0} = {1} *(({2} * {3}) + (2 * {4} * {5}))", Properties.DisplayText.MinimumRequiredBatterySize,
                                                                                   _config.Battery.BatteryDeRate,
                                                                                   Math.Round(_config.Battery.TotalQuiescentCurrentBatteryDraw, 3),
                                                                                   _config.Battery.BatteryBackUpQuies,
                                                                                   Math.Round(_config.Battery.TotalAlarmCurrentBatteryDraw, 3),
                                                                                   _config.Battery.BatteryBackUpAlarm));

            WriteBreak();

            // MinBatterySize is read from the model and rounded to two places, so 7.156 prints as
            // 7.16 Ah; it is not recomputed from the rounded numbers shown above.
            WriteBoldText(string.Format("{0} = {1} Ah", Properties.DisplayText.MinimumRequiredBatterySize, Math.Round(_config.Battery.MinBatterySize, 2)));
        }

        /// <summary>
        /// Multiplies by 1000, rounds to the given number of decimal places and formats with the
        /// invariant culture, so the result does not depend on the user's locale. For example,
        /// 0.0456 with precision 0 gives "46".
        /// </summary>
        private string ToString_mA(double value, int precision)
        {
            return (Math.Round(value * 1000, precision)).ToString(CultureInfo.InvariantCulture);
        }

        #region PRIVATE WRITE METHODS

        /* Italic Text*/
        private void WriteWarning(string text)
        {
            _rtfDoc.RTF_i(text);
        }

        private void WriteText(string text)
        {
            _rtfDoc.RTF_write(text);
        }

        /* Bold Text*/
        private void WriteBoldText(string text)
        {
            _rtfDoc.RTF_bold(text);
        }

        /* Line Break before and after string*/
        private void WriteHeading(string text)
        {
            // The breaks on both sides separate each bold heading from the lines around it.
            _rtfDoc.RTF_br();
            _rtfDoc.RTF_bold(text);
            _rtfDoc.RTF_br();
        }

        private void WriteBreak()
        {
            _rtfDoc.RTF_br();
        }

        #endregion


        /// <summary>
        /// Maps each known cable type to its cross-section label. Any other value throws
        /// ArgumentException, which ends Generate after the file is closed and before it is
        /// launched.
        /// </summary>
        private String ConvertCableTypeToCSA(Zaldedor.Tools.LBC.Common.CableType cable)
        {
            switch(cable)
            {
                case Zaldedor.Tools.LBC.Common.CableType.Area05mm2:
                    return "0.5 mm2";
                case Zaldedor.Tools.LBC.Common.CableType.Area10mm2:
                    return "1.0 mm2";
                case Zaldedor.Tools.LBC.Common.CableType.Area15mm2:
                    return "1.5 mm2";
                case Zaldedor.Tools.LBC.Common.CableType.Area20mm2:
                    return "2.0 mm2";
                case Zaldedor.Tools.LBC.Common.CableType.Area25mm2:
                    return "2.5 mm2";
                default:
                    throw new ArgumentException("Invalid cabletype: " + cable.ToString());
            }
        }
    }
}
