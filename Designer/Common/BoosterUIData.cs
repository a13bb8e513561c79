using Zaldedor.Tools.LBC.Common.DTOs;

namespace Designer.Common
{
    /// <summary>
    /// This class extends the booster device for the UI
    /// </summary>
    public class BoosterUIData : BoosterDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoosterUIData" /> class.
        /// </summary>
        /// <param name="itemCode">The item code.</param>
        /// <param name="boostCurrent">The boost current.</param>
        /// <param name="voltage">The voltage.</param>
        /// <param name="riOhms">The RI ohms.</param>
        /// <param name="quiesCurrent">The ques current.</param>
        /// <param name="dutyFactor">The duty factor.</param>
        /// <param name="loopCardResistance">The loop card resistance.</param>
        /// <param name="loopCardVoltageDrop">The loop card voltage drop.</param>
        /// <param name="internalZoneNum">The internal zone number.</param>
        public BoosterUIData(string itemCode, double boostCurrent, double voltage, double riOhms, double quiesCurrent, double dutyFactor, double loopCardResistance,double loopCardVoltageDrop, int internalZoneNum)
            : base(itemCode, boostCurrent, voltage, riOhms, quiesCurrent, dutyFactor, loopCardResistance,loopCardVoltageDrop)
        {
            // InternalZoneNum is kept only on this UI type and is not passed to BoosterDevice.
            InternalZoneNum = internalZoneNum;
        }

        public int InternalZoneNum { get; set; }


        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="T:System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A base BoosterDevice, or any other type, never equals a BoosterUIData.
            var comp = obj as BoosterUIData;
            if (comp == null)
                return false;
         
            // Only the electrical values and ItemCode are compared. Two boosters that differ only
            // in InternalZoneNum compare equal.
            if (ItemCode != comp.ItemCode)
                return false;
            if (BoostCurrent != comp.BoostCurrent)
                return false;
            if (SupplyVoltage != comp.SupplyVoltage)
                return false;
            if (QuiescentCurrent != comp.QuiescentCurrent)
                return false;
            if (Ri_Ohms != comp.Ri_Ohms)
                return false;
            if (DutyFactor != comp.DutyFactor)
                return false;
            if (LoopCardResistance != comp.LoopCardResistance)
                return false;
            if (LoopCardVoltageDrop != comp.LoopCardVoltageDrop)
                return false;

            // All values are compared with exact double equality, so the same figure produced by
            // different arithmetic may not compare equal.
            return true;
        }


        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A cloned copy of booster UI Data</returns>
        public BoosterUIData Clone()
        {
            // Every field is copied, including InternalZoneNum, so the clone equals the source
            // under Equals.
            return new BoosterUIData(ItemCode, BoostCurrent, SupplyVoltage, Ri_Ohms, QuiescentCurrent, DutyFactor,
                LoopCardResistance, LoopCardVoltageDrop, InternalZoneNum);
        }
    }
}
