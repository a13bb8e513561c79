/*
 * Describes one fire panel model with its catalogue texts, capacity limits, supply voltage,
 * intrinsic currents and a list of DutyFactor entries. Every property is set once by the
 * constructor; Equals compares them and ToString gives a short label. The DutyFactors list and the
 * Image are stored by reference, so changes made to them after construction show through this
 * object.
 */
using System.Collections.Generic;
using System.Drawing;
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.LBC.Common.Enums;

namespace Zaldedor.Tools.LBC.Common.DTOs
{
    public class FirePanel
    {
        /// <summary>
        /// Positional callers must follow the signature order, which differs from the assignment
        /// order: maxNumLoopAddresses, maxNumClipAddresses, maxNumLoopLeds, maxNumBoosters, then
        /// the currents. Nothing is validated, so a null dutyFactors list is accepted.
        /// </summary>
        public FirePanel(string itemCode, string partNumber, PanelModel model, string description, string details, string protocol, Image image, int maxNumLoops, int maxNumLoopAddresses, int maxNumClipAddresses, int maxNumLoopLeds, int maxNumBoosters, double maxAuxOutCurrent, double maxSounderOutput, int maxOnboardSounders, string defaultPsu, string libItemCode, List<DutyFactor> dutyFactors, double vsVolts, double intrinsicPanelCurrentQuiescent, double intrinsicPanelCurrentAlarm)
        {
            ItemCode = itemCode;
            PartNumber = partNumber;
            Model = model;
            Description = description;
            Details = details;
            Protocol = protocol;
            Image = image;
            MaxNumberOfLoops = maxNumLoops;
            MaxLoopAddresses = maxNumLoopAddresses;
            MaxCLIPAddresses = maxNumClipAddresses;
            MaxNumberLoopLEDs = maxNumLoopLeds;
            MaxAuxOutCurrent = maxAuxOutCurrent;
            MaxSounderOutput = maxSounderOutput;
            MaxBoosters = maxNumBoosters;
            MaxOnBoardSounders = maxOnboardSounders;
            DefaultPSU = defaultPsu;
            LibItemCode = libItemCode;
            DutyFactors = dutyFactors;
            SupplyVoltage_Volts = vsVolts;
            IntrinisicPanelCurrentQuiescent_mA = intrinsicPanelCurrentQuiescent;
            IntrinisicPanelCurrentAlarm_mA = intrinsicPanelCurrentAlarm;
        }

        public string ItemCode { get; private set; }
        public string PartNumber { get; private set; }
        public PanelModel Model { get; private set; }
        public string Description { get; private set; }
        public string Details { get; private set; }
        public string Protocol { get; private set; }
        public Image Image { get; private set; }
        public int MaxNumberOfLoops { get; private set; }
        public int MaxNumberLoopLEDs { get; private set; }
        public int MaxLoopAddresses { get; private set; }
        public int MaxCLIPAddresses { get; private set; }
        public int MaxBoosters { get; private set; }
        public double MaxAuxOutCurrent { get; private set; }
        public double MaxSounderOutput { get; private set; }
        public int MaxOnBoardSounders { get; private set; }
        public string DefaultPSU { get; private set; }
        public string LibItemCode { get; private set; }
        public List<DutyFactor> DutyFactors { get; private set; }
        public double SupplyVoltage_Volts { get; private set; }
        public double IntrinisicPanelCurrentQuiescent_mA { get; private set; }
        public double IntrinisicPanelCurrentAlarm_mA { get; private set; }


        /// <summary>
        /// Compares every scalar property exactly, doubles included, so a NaN makes two panels
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var info = obj as FirePanel;
            // A null obj or one of another type is unequal; a subclass of FirePanel is still
            // compared field by field.
            if (info == null) return false;
            if (ItemCode != info.ItemCode) return false;
            if (PartNumber != info.PartNumber) return false;
            if (Model != info.Model) return false;
            if (Description != info.Description) return false;
            if (Details != info.Details) return false;
            if (Protocol != info.Protocol) return false;
            // Image is compared by reference, so two separately loaded copies of the same picture
            // make the panels unequal.
            if (Image != info.Image) return false;
            if (MaxNumberOfLoops != info.MaxNumberOfLoops) return false;
            if (MaxNumberLoopLEDs != info.MaxNumberLoopLEDs) return false;
            if (MaxLoopAddresses != info.MaxLoopAddresses) return false;
            if (MaxCLIPAddresses != info.MaxCLIPAddresses) return false;
            if (MaxAuxOutCurrent != info.MaxAuxOutCurrent) return false;
            if (MaxSounderOutput != info.MaxSounderOutput) return false;
            if (MaxBoosters != info.MaxBoosters) return false;
            if (MaxOnBoardSounders != info.MaxOnBoardSounders) return false;
            if (DefaultPSU != info.DefaultPSU) return false;
            if (LibItemCode != info.LibItemCode) return false;
            if (SupplyVoltage_Volts != info.SupplyVoltage_Volts) return false;
            if (IntrinisicPanelCurrentQuiescent_mA != info.IntrinisicPanelCurrentQuiescent_mA) return false;
            if (IntrinisicPanelCurrentAlarm_mA != info.IntrinisicPanelCurrentAlarm_mA) return false;

            // The lists are compared only when both are non-null; if either is null this block is
            // skipped and the panels can still be equal.
            if (DutyFactors != null && info.DutyFactors != null)
            {
                if (DutyFactors.Count != info.DutyFactors.Count) return false;
                // Entries are matched by position on Factor and MaxCLIP only, so the same entries
                // in another order differ: [{1,10},{2,20}] against [{2,20},{1,10}] fails at i = 0.
                for (int i = 0; i < DutyFactors.Count; i++)
                {
                    if (DutyFactors[i].Factor != info.DutyFactors[i].Factor) return false;
                    if (DutyFactors[i].MaxCLIP != info.DutyFactors[i].MaxCLIP) return false;
                }
            }

            return true;
        }

        public override string ToString()
        {
            // Joins ItemCode, the Model enum name and Description with ", " between them; no other
            // property appears.
            return string.Format("{0}, {1}, {2}", ItemCode, Model, Description);
        }
    }
}
