/*
 * Holds a fixed set of loop length inputs: alarm current, impedance, cable size and temperature,
 * duty factor, voltages and resistances, resistance and length limits, distribution, flags and
 * booster count. All are set once through the constructor and read back through get-only public
 * properties. ToString flattens them into one labelled line.
 */
namespace Zaldedor.Tools.LBC.Calculations.Estimator_Calculations
{
    /// <summary>
    /// Every property has a private setter, so an instance cannot change after construction; build
    /// a new one to vary any input.
    /// </summary>
    public class LoopLengthArgs
    {
        /// <summary>
        /// Average alarm current; ToString labels it with (A), matching the _A suffix on the name.
        /// </summary>
        public double AlarmCurrentAverage_A {get; private set;}
        public double LoopImpedance { get; private set; }
        public double CableCSAmm2 { get; private set; }
        public double CableTemp { get; private set; }
        public double DutyFactor { get; private set; }
        public double VS { get; private set; }
        public double Vlc { get; private set; }
        public double Rlc { get; private set; }
        public double Veol { get; private set; }
        public double MaxRForDD {get; private set;}
        public double MaxRForComms { get; private set; }
        /// <summary>
        /// An int, unlike the double MaxRForComms beside it, so this limit holds no fractional
        /// part.
        /// </summary>
        public int MaxLForComms { get; private set; }
        /// <summary>
        /// Stored as an int here, whereas DistributionCalc in the estimator produces a double from
        /// a risk factor.
        /// </summary>
        public int Distribution { get; private set; }
        public bool SFT { get; private set; }
        public bool DD { get; private set; }
        public int NumBoosters { get; private set; }

        /// <summary>
        /// Each argument goes to the property of the same position and name; nothing is checked, so
        /// zero or negative inputs are stored as given.
        /// </summary>
        public LoopLengthArgs(double alarmCurrentAverage,
                              double loopImpedance,
                              double cableCSAmm2,
                              double cableTemp,
                              double dutyFactor,
                              double vs,
                              double vlc,
                              double rlc,
                              double veol,
                              double maxRForDD,
                              double maxRForComms,
                              int maxLForComms,
                              int distribution,
                              bool sft,
                              bool dd,
                              int numBoosters)
        {
            this.AlarmCurrentAverage_A = alarmCurrentAverage;
            this.LoopImpedance = loopImpedance;
            this.CableCSAmm2 = cableCSAmm2;
            this.CableTemp = cableTemp;
            this.DutyFactor = dutyFactor;
            this.VS = vs;
            this.Vlc = vlc;
            this.Rlc = rlc;
            this.Veol = veol;
            this.MaxRForDD = maxRForDD;
            this.MaxRForComms = maxRForComms;
            this.MaxLForComms = maxLForComms;
            this.Distribution = distribution;
            this.SFT = sft;
            this.DD = dd;
            this.NumBoosters = numBoosters;
        }

        /// <summary>
        /// Labels are short forms of the property names, for example Ri for LoopImpedance and Dist
        /// for Distribution. Numbers are formatted by double.ToString(), which follows the current
        /// culture.
        /// </summary>
        public override string ToString()
        {
            return "Ia: " + this.AlarmCurrentAverage_A.ToString() +
                    " (A) Ri: " + this.LoopImpedance.ToString() +
                    " CSA: " + this.CableCSAmm2.ToString() +
                    " T: " + this.CableTemp.ToString() +
                    " DF: " + this.DutyFactor.ToString() +
                    " Vs: " + this.VS +
                    " Vlc: " + this.Vlc.ToString() +
                    " Rlc: " + this.Rlc.ToString() +
                    " Veol: " + this.Veol.ToString() +
                    " MaxRDD: " + this.MaxRForDD.ToString() +
                    " MaxRC: " + this.MaxRForComms.ToString() +
                    " MaxLC: " + this.MaxLForComms.ToString() +
                    " Dist: " + this.Distribution.ToString() +
                    " SFT: " + this.SFT.ToString() +
                    " DD: " + this.DD.ToString() +
                    "Boosters: " + this.NumBoosters.ToString();

        }
    }
}
