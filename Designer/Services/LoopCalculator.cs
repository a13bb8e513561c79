/*
 * Estimates the maximum cable length of one loop on the selected panel by building argument sets
 * for the calculator service and merging what it returns. CalculateLengths compares the loop's
 * quiescent and alarm peak currents and takes one of two paths. Each path looks up the loop card
 * for the loop id in the current configuration, which AssignNewConfig can swap at any time. The
 * quiescent path calls the service once. The alarm path calls it three times (DD, SFT, then
 * non-SFT) and combines the lengths and limit flags into one LoopLengths. The settings reader
 * supplies the risk value to every call.
 */
using System.Collections.Generic;
using System.Linq;
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Services.Interfaces;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Calculations.Estimator_Calculations;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.LBC.Common.DTOs;

namespace Designer.Services
{
    /// <summary>
    /// Plain result holder filled by LoopCalculator. Any field a path does not set keeps its
    /// default of zero or false, and an all-default instance is what a loop without a loop card
    /// gets.
    /// </summary>
    public class LoopLengths
    {
        /// <summary>
        /// True only when the DD run reports its resistance limit and the panel protocol or the
        /// loop's polling is CLIP.
        /// </summary>
        public bool ExceedsDDLimit;
        /// <summary>
        /// Set on the alarm path when the non-SFT length is longer than the SFT length.
        /// </summary>
        public bool ExceedsSFTLimit;
        /// <summary>
        /// Each length field holds the integer length returned by the service, widened to double.
        /// </summary>
        public double Length_DD;
        public double Length_NSFT;
        public double Length_SFT;
        /// <summary>
        /// Taken from the first output of the non-SFT run on the alarm path, or of the single run
        /// on the quiescent path.
        /// </summary>
        public bool LimitedForComms;
    }
    public class LoopCalculator : ILoopCalculator
    {
        #region Private Class Variables
        private readonly ILBCalculatorService _calcService;
        /// <summary>
        /// Both distance caps go unchanged into every argument set, with the Opal value placed
        /// before the Clip value.
        /// </summary>
        private const int MaxCommunicationDistanceClip = 2000;

        private const int MaxCommunicationDistanceOpal = 3500;
        private readonly ISettingsReader _settingsReader;
        /// <summary>
        /// Not readonly so AssignNewConfig can replace it. Every calculation reads SelectedPanel
        /// from whichever configuration is current when it runs.
        /// </summary>
        private IConfiguration _config;
        private IUnityReplacement _unityContainer;
        #endregion

        /// <summary>
        /// Dependencies are stored as given. No calculation happens until CalculateLengths is
        /// called.
        /// </summary>
        public LoopCalculator(IUnityReplacement container, ISettingsReader settingsReader, IConfiguration config, ILBCalculatorService calcService)
        {
            _config = config;
            _calcService = calcService;
            _unityContainer = container;
            _settingsReader = settingsReader;
        }

        public LoopLengths CalculateLengths(LoopItem loop)
        {
            return CalculateLoopLengths(loop);
        }
        /// <summary>
        /// Later calculations use the new configuration's loop cards, duty factors, supply voltage
        /// and protocol. Results already returned are not recomputed.
        /// </summary>
        public void AssignNewConfig(IConfiguration config)
        {
            _config = config;
        }

        /// <summary>
        /// Example: a quiescent peak of 150 against an alarm peak of 90 takes the quiescent path,
        /// so only Length_NSFT and LimitedForComms are filled in.
        /// </summary>
        private LoopLengths CalculateLoopLengths(LoopItem loop)
        {
            // Whichever state draws more peak current sets the limit: quiescent only when its peak
            // is strictly higher, so equal currents take the alarm path.
            return loop.QuiesTotalPeakLoopCurrent > loop.AlarmTotalPeakLoopCurrent
                       ? CalculateQuiescentLoopLength(loop)
                       : CalculateAlarmLoopLengths(loop);
        }
        /// <summary>
        /// Loops are paired onto loop cards: L1/L2 use the first, L3/L4 the second, and so on. Any
        /// other id falls back to the first card.
        /// </summary>
        private LibBasic GetLib(LoopID id)
        {
            // Both callers treat a null card as "no card" and return an all-default result.
            switch (id)
            {
                case LoopID.LoopOne:
                case LoopID.LoopTwo:
                    return _config.SelectedPanel.LibOne;
                case LoopID.LoopThree:
                case LoopID.LoopFour:
                    return _config.SelectedPanel.LibTwo;
                case LoopID.LoopFive:
                case LoopID.LoopSix:
                    return _config.SelectedPanel.LibThree;
                case LoopID.LoopSeven:
                case LoopID.LoopEight:
                    return _config.SelectedPanel.LibFour;
                default:
                    return _config.SelectedPanel.LibOne;
            }
        }
        /// <summary>
        /// Quiescent case yields only the non-SFT length and the comms flag; the DD and SFT fields
        /// stay at their defaults of zero and false.
        /// </summary>
        private LoopLengths CalculateQuiescentLoopLength(LoopItem loopSettings)
        {
            var lib = GetLib(loopSettings.Id);
            // As on the alarm path, a loop without a loop card gets an all-zero result.
            if (lib == null)
            {
                return new LoopLengths();
            }

            // Only the first booster's figures are used; with no boosters those four values are
            // zero, and the booster count is passed separately.
            var args = new LoopLengthEstimationArgs(_config.SelectedPanel.DutyFactors,
                                                    loopSettings.NumberCLIPAddresses, loopSettings.Temperature,
                                                    Cable.ConvertToCSA(loopSettings.Cable.CableType),
                                                    _config.SelectedPanel.SupplyVoltage_Volts,
                                                    lib.Vlc_volts, lib.Rlc_ohms,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].DutyFactor
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].SupplyVoltage
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].LoopCardVoltageDrop
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].LoopCardResistance
                                                        : 0,
                                                    loopSettings.QuiesTotalPeakLoopCurrent,
                                                    loopSettings.TotalDeviceImpedance,
                                                    lib.MaxRc_ForDDD/2,
                                                    lib.MaxRc_ForComms/2,
                                                    MaxCommunicationDistanceOpal,
                                                    MaxCommunicationDistanceClip, lib.Veol_volts, false, false,
                                                    loopSettings.PolledAsCLIP,
                                                    loopSettings.Boosters.Count, _settingsReader.Risk);
            bool limForComms;
            bool dfLimited, ddLimited;
            // The last two flags are not used for the quiescent result.
            var len = _calcService.CalculateMaxLoopLength(args, out limForComms, out dfLimited, out ddLimited);
            // Length_NSFT carries the service's length, and LimitedForComms carries its first
            // output.
            return new LoopLengths {Length_NSFT = len, LimitedForComms = limForComms};
        }
        private LoopLengths CalculateAlarmLoopLengths(LoopItem loopSettings)
        {
            var lib = GetLib(loopSettings.Id);
            // Without a loop card for this loop, an all-zero, unlimited result is returned rather
            // than passing a null lib on.
            if (lib == null)
            {
                return new LoopLengths();
            }
            // The duty factor list is read once, and the same list is shared by all three argument
            // sets.
            var dutyFactors = _config.SelectedPanel.DutyFactors;
            bool lengthLimited, limited;
            // The runs go in the order DD, SFT, non-SFT. Only the DD run's third output is kept as
            // its flag.
            var ddLen = CalculateDdLength(CreateDdArgs(loopSettings, dutyFactors, lib), out limited);
            // The DD resistance limit is reported only when the panel protocol is CLIP
            // (case-insensitive) or the loop is polled as CLIP; otherwise it is ignored.
            var limitedStatusDD = limited && (_config.SelectedPanel.Protocol.ToUpper() == "CLIP" || loopSettings.PolledAsCLIP);
            // The comms flag from this SFT run is discarded when the next call writes to the same
            // variable.
            var sftLen = CalculateSftLength(CreateSftArgs(loopSettings, dutyFactors,lib), out lengthLimited);
            // This call overwrites the flag set by the SFT call, so the comms limit reported is
            // the one from the non-SFT run.
            var nsftLen = CalculateNsftLength(CreateNsftArgs(loopSettings, dutyFactors, lib), out lengthLimited);
            // Example: a non-SFT length of 800 and an SFT length of 650 set ExceedsSFTLimit. Equal
            // lengths leave it false.
            return new LoopLengths
                       {
                           LimitedForComms = lengthLimited,
                           Length_DD = ddLen,
                           Length_SFT = sftLen,
                           Length_NSFT = nsftLen,
                           ExceedsDDLimit =  limitedStatusDD,
                           ExceedsSFTLimit = nsftLen > sftLen
                       };
        }
        /// <summary>
        /// The three argument builders differ only in the two flags after Veol: false/false for
        /// non-SFT, false/true for SFT, true/false for DD. All use the alarm average current.
        /// </summary>
        private LoopLengthEstimationArgs CreateNsftArgs(LoopItem loopSettings, List<DutyFactor> dutyFactors, LibBasic lib)
        {
            // Both maxima from the loop card are halved before being passed, as in every other
            // argument set. For example, a MaxRc_ForComms of 40 is passed as 20.
            return new LoopLengthEstimationArgs(dutyFactors,
                                                    loopSettings.NumberCLIPAddresses, loopSettings.Temperature,
                                                    Cable.ConvertToCSA(loopSettings.Cable.CableType),
                                                    _config.SelectedPanel.SupplyVoltage_Volts,
                                                    lib.Vlc_volts, lib.Rlc_ohms,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].DutyFactor
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].SupplyVoltage
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].LoopCardVoltageDrop
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].LoopCardResistance
                                                        : 0,
                                                    loopSettings.AlarmTotalAverageLoopCurrent,
                                                    loopSettings.TotalDeviceImpedance,
                                                    lib.MaxRc_ForDDD/2,
                                                    lib.MaxRc_ForComms/2,
                                                    MaxCommunicationDistanceOpal,
                                                    MaxCommunicationDistanceClip, lib.Veol_volts, false, false,
                                                    loopSettings.PolledAsCLIP,
                                                    loopSettings.Boosters.Count, _settingsReader.Risk);
        }
        /// <summary>
        /// Each builder converts the cable type again with Cable.ConvertToCSA, so one alarm
        /// calculation converts it three times.
        /// </summary>
        private LoopLengthEstimationArgs CreateSftArgs(LoopItem loopSettings, List<DutyFactor> dutyFactors, LibBasic lib)
        {
            return new LoopLengthEstimationArgs(dutyFactors,
                                                    loopSettings.NumberCLIPAddresses, loopSettings.Temperature,
                                                    Cable.ConvertToCSA(loopSettings.Cable.CableType),
                                                    _config.SelectedPanel.SupplyVoltage_Volts,
                                                    lib.Vlc_volts, lib.Rlc_ohms,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].DutyFactor
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].SupplyVoltage
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].LoopCardVoltageDrop
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].LoopCardResistance
                                                        : 0,
                                                    loopSettings.AlarmTotalAverageLoopCurrent,
                                                    loopSettings.TotalDeviceImpedance,
                                                    lib.MaxRc_ForDDD / 2,
                                                    lib.MaxRc_ForComms / 2,
                                                    MaxCommunicationDistanceOpal,
                                                    MaxCommunicationDistanceClip, lib.Veol_volts, false, true,
                                                    loopSettings.PolledAsCLIP,
                                                    loopSettings.Boosters.Count, _settingsReader.Risk);
        }
        /// <summary>
        /// The true first flag marks the DD run. The caller keeps only the third output of this
        /// run.
        /// </summary>
        private LoopLengthEstimationArgs CreateDdArgs(LoopItem loopSettings, List<DutyFactor> dutyFactors, LibBasic lib)
        {
            return new LoopLengthEstimationArgs(dutyFactors,
                                                    loopSettings.NumberCLIPAddresses, loopSettings.Temperature,
                                                    Cable.ConvertToCSA(loopSettings.Cable.CableType),
                                                    _config.SelectedPanel.SupplyVoltage_Volts,
                                                    lib.Vlc_volts, lib.Rlc_ohms,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].DutyFactor
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].SupplyVoltage
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].LoopCardVoltageDrop
                                                        : 0,
                                                    loopSettings.Boosters.Count > 0
                                                        ? loopSettings.Boosters[0].LoopCardResistance
                                                        : 0,
                                                    loopSettings.AlarmTotalAverageLoopCurrent,
                                                    loopSettings.TotalDeviceImpedance,
                                                    lib.MaxRc_ForDDD / 2,
                                                    lib.MaxRc_ForComms / 2,
                                                    MaxCommunicationDistanceOpal,
                                                    MaxCommunicationDistanceClip, lib.Veol_volts, true, false,
                                                    loopSettings.PolledAsCLIP,
                                                    loopSettings.Boosters.Count, _settingsReader.Risk);
        }
        /// <summary>
        /// Keeps the first output as the limit flag. The caller reports it as LimitedForComms.
        /// </summary>
        private int CalculateNsftLength(LoopLengthEstimationArgs args, out bool lengthLimited)
        {
            bool temp;
            // The same variable takes both unused outputs.
            return _calcService.CalculateMaxLoopLength(args, out lengthLimited, out temp, out temp);
        }
        /// <summary>
        /// The body matches CalculateNsftLength. Only the argument set passed in differs, and the
        /// caller overwrites the flag this returns.
        /// </summary>
        private int CalculateSftLength(LoopLengthEstimationArgs args, out bool lengthLimited)
        {
            bool temp;
            return _calcService.CalculateMaxLoopLength(args, out lengthLimited, out temp, out temp);
        }
        /// <summary>
        /// Unlike the other two wrappers, this returns the third output rather than the first as
        /// its limit flag.
        /// </summary>
        private int CalculateDdLength(LoopLengthEstimationArgs args, out bool resistanceLimitedForDd)
        {
            bool temp;
            // For DD only the third output, the resistance limit, is kept.
            return _calcService.CalculateMaxLoopLength(args, out temp, out temp, out resistanceLimitedForDd);
        }

    }
}
