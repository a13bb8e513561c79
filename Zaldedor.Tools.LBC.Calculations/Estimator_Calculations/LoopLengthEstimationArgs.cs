/*
 * Bundles every input LoopLengthEstimationCalc needs to estimate a maximum loop length. The duty
 * factor list and CLIP settings fix the protocol and duty factor, panel and booster supply figures
 * feed the drive voltages, and load current plus resistance and length limits bound the cable.
 * Flags and counts choose the booster branch. Values are set once in the constructor and exposed
 * through get-only properties.
 */
using System.Collections.Generic;

namespace Zaldedor.Tools.LBC.Calculations.Estimator_Calculations
{
    public class LoopLengthEstimationArgs
    {
        /// <summary>
        /// Holds the caller's list reference rather than a copy, so later changes to that list show
        /// through here.
        /// </summary>
        public List<DutyFactor> DutyFactors { get; private set; }
        /// <summary>
        /// Compared with each Opal entry's MaxCLIP to choose both the protocol and the duty factor.
        /// </summary>
        public int NumClip { get; private set; }
        public double CableTemp { get; private set; }
        public double CableCSA { get; private set; }
       
        public double PanelSupplyVoltage { get; private set; }
        public double LiBCardVoltageDrop { get; private set; }   // takes into account voltage drop and temp of the panel
        public double LiBCardResitance { get; private set; }     // takes into account temp affect on resistance within LIB Card
        
        /// <summary>
        /// Booster fields are read only when NumberOfBoosters is 1 or 2; the no-booster branch
        /// ignores them.
        /// </summary>
        public double BoosterDutyFactor { get; private set; }
        public double BoosterSupplyVoltage  { get; private set; }
        public double BoosterCardVoltageDrop { get; private set; }   // takes into account voltage drop and temp of the booster
        public double BoosterCardResitance { get; private set; }     // takes into account temp affect on resistance within LIB Card


        /// <summary>
        /// The estimator splits this evenly across segments: the whole value with no booster,
        /// halves with one, and thirds with two.
        /// </summary>
        public double AverageLoopCurrent { get; private set; }
        public double IsolatorImpedance { get; private set; }
        
        public double MaxResistanceForDDD { get; private set; }

        public double MaxResistanceForComms { get; private set; }
        /// <summary>
        /// Only one of these two is used, chosen by the protocol that DetermineLoopProtocolCalc
        /// returns.
        /// </summary>
        public int MaxLengthForCommsOpal { get; private set; }
        public int MaxLengthForCommsCLIP { get; private set; }

        public double MinEOLV { get; private set; }

        public bool DDDRequired{ get; private set; }
        public bool SFTRequired { get; private set; }
        /// <summary>
        /// Only 0, 1 or 2 are accepted; any other value makes LoopLengthEstimationCalc.Calculate
        /// throw ArgumentException.
        /// </summary>
        public int NumberOfBoosters { get; private set; }
        /// <summary>
        /// DistributionCalc turns this into a distribution value before the drive factor is worked
        /// out.
        /// </summary>
        public int RiskFactor { get; private set; }

        /// <summary>
        /// When true, the protocol is CLIP whatever the duty factor list holds.
        /// </summary>
        public bool PollLoopAsCLIP { get; private set; }
        /// <summary>
        /// Assignments run in a different order from the parameter list, but each parameter goes to
        /// the property of the same name; no value is validated.
        /// </summary>
        public LoopLengthEstimationArgs(List<DutyFactor> DutyFactors, int NumClip, double CableTemp,double CableCSA, double PanelSupplyVoltage,
                 double LiBCardVoltageDrop, double LiBCardResitance, double BoosterDutyFactor, double BoosterSupplyVoltage, double BoosterCardVoltageDrop, double BoosterCardResitance, 
                 double AverageLoopCurrent, double IsolatorImpedance, double MaxResistanceForDDD, double MaxResistanceForComms, 
                 int MaxLengthForCommsOpal, int MaxLengthForCommsCLIP, double MinEOLV, bool DDDRequired, bool SFTRequired, bool pollLoopAsCLIP, int NumberOfBoosters, int RiskFactor)
        {
            this.DutyFactors = DutyFactors;
            this.NumClip = NumClip;
            this.CableTemp = CableTemp;
            this.CableCSA = CableCSA;
            this.PanelSupplyVoltage = PanelSupplyVoltage;
            this.LiBCardVoltageDrop = LiBCardVoltageDrop;
            this.LiBCardResitance = LiBCardResitance;
            this.BoosterSupplyVoltage = BoosterSupplyVoltage;
            this.BoosterDutyFactor = BoosterDutyFactor;
            this.BoosterCardVoltageDrop = BoosterCardVoltageDrop;
            this.BoosterCardResitance = BoosterCardResitance;
            this.AverageLoopCurrent = AverageLoopCurrent;
     
            this.IsolatorImpedance = IsolatorImpedance;
            this.MaxResistanceForDDD = MaxResistanceForDDD;
            this.MaxResistanceForComms = MaxResistanceForComms;
            this.MinEOLV = MinEOLV;
            this.MaxLengthForCommsOpal = MaxLengthForCommsOpal;
            this.MaxLengthForCommsCLIP = MaxLengthForCommsCLIP;
            this.DDDRequired = DDDRequired;
            this.SFTRequired = SFTRequired;
            PollLoopAsCLIP = pollLoopAsCLIP;
            this.NumberOfBoosters = NumberOfBoosters;
            this.RiskFactor = RiskFactor;
        }
    }
}
