/*
 * Describes a booster's electrical figures as an immutable value, with field-by-field equality and
 * a Clone that rebuilds it through the constructor.
 */
namespace Zaldedor.Tools.LBC.Common.DTOs
{
    public class BoosterDevice
    {
        public string ItemCode { get; private set; }
        public double BoostCurrent { get; private set; } // Ib
        public double SupplyVoltage { get; private set; } // Vs
        public double QuiescentCurrent { get; private set; } // Iq
        public double Ri_Ohms { get; private set; } // Ri
        public double DutyFactor { get; private set; }
        public double LoopCardResistance { get; private set; }
        public double LoopCardVoltageDrop { get; private set; }

        /// <summary>
        /// The parameter order puts riOhms before quiesCurrent, unlike the property order, so
        /// positional callers must follow the signature rather than the property list.
        /// </summary>
        public BoosterDevice(string itemCode, double boostCurrent, double voltage, double riOhms, double quiesCurrent, double dutyFactor, double loopCardResistance, double loopCardVoltageDrop)
        {
            ItemCode = itemCode;
            BoostCurrent = boostCurrent;
            SupplyVoltage = voltage;
            QuiescentCurrent = quiesCurrent;
            Ri_Ohms = riOhms;
            DutyFactor = dutyFactor;
            LoopCardResistance = loopCardResistance;
            LoopCardVoltageDrop = loopCardVoltageDrop;
        }

        /// <summary>
        /// Equal only when obj is a BoosterDevice, or a subclass of it, with the same ItemCode and
        /// exactly equal doubles; a NaN in any field makes even identical copies unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var info = obj as BoosterDevice;
            if (info == null) return false;
            if (ItemCode != info.ItemCode) return false;
            if (BoostCurrent != info.BoostCurrent) return false;
            if (SupplyVoltage != info.SupplyVoltage) return false;
            if (QuiescentCurrent != info.QuiescentCurrent) return false;
            if (Ri_Ohms != info.Ri_Ohms) return false;
            if (DutyFactor != info.DutyFactor) return false;
            if (LoopCardResistance != info.LoopCardResistance) return false;
            if (LoopCardVoltageDrop != info.LoopCardVoltageDrop) return false;

            return true;
        }

        public BoosterDevice Clone()
        {
            // Arguments follow the constructor signature, SupplyVoltage then Ri_Ohms then
            // QuiescentCurrent, so the copy equals its source under Equals, barring NaN values.
            return new BoosterDevice(ItemCode, BoostCurrent, SupplyVoltage, Ri_Ohms, QuiescentCurrent, DutyFactor, LoopCardResistance, LoopCardVoltageDrop);
        }
    }
}
