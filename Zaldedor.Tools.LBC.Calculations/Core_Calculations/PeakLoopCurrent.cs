/*
 * Turns an average loop current into a peak current by dividing by the duty factor, and traces the
 * division under the label given at construction.
 */
using System.Diagnostics;

namespace Zaldedor.Tools.LBC.Calculations.Core_Calculations
{
    internal class PeakLoopCurrent : AbstractCalculation
    {
        public PeakLoopCurrent()
        {

        }

        public PeakLoopCurrent(string nameForResult)
        {
            _nameForResult = nameForResult + " = ";
        }

        public double Calculate(double averageCurrent, double dutyFactor)
        {
            // Example: 0.25 average at duty factor 0.5 gives 0.5. A duty factor of 0 gives double
            // infinity rather than an exception.
            double peakLoopCurrent = averageCurrent / dutyFactor;
            Trace(_nameForResult,"PeakLoopCurrent[ " + averageCurrent.ToString() + " / " + dutyFactor.ToString() + " ] = " + peakLoopCurrent.ToString());
            return peakLoopCurrent;
        }
    }
}
