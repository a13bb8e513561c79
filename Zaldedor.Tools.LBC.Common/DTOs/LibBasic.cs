/*
 * Holds one LibBasic entry's codes, texts, loop limits and voltage and resistance figures, set
 * once in the constructor, with a ToString that prints the numeric figures on one line.
 */
namespace Zaldedor.Tools.LBC.Common.DTOs
{
    public class LibBasic
    {
        public string ItemCode { get; private set; }
        public string PartNumber { get; private set; }
        public string Description { get; private set; }
        public string Details { get; private set; }
        public double MaxLoopCurrent { get; private set; }
        public double Vlc_volts { get; private set; }
        public double Rlc_ohms { get; private set; }
        public double Veol_volts { get; private set; }
        public double MaxRc_ForComms { get; private set; }
        public double MaxRc_ForDDD { get; private set; }
        public bool IsExpansionBoard { get; private set; }

        /// <summary>
        /// Parameters map one to one onto the properties in declaration order, and the values are
        /// stored unchecked.
        /// </summary>
        public LibBasic(string itemCode, string partNumber, string description, string details, double maxLoopCurrent, double vlcVolts, double rlcOhms, double veolVolts, double maxRcComms, double maxRcDdd, bool isExpansionBoard)
        {
            ItemCode = itemCode;
            PartNumber = partNumber;
            Description = description;
            Details = details;
            MaxLoopCurrent = maxLoopCurrent;
            Vlc_volts = vlcVolts;
            Rlc_ohms = rlcOhms;
            Veol_volts = veolVolts;
            MaxRc_ForComms = maxRcComms;
            MaxRc_ForDDD = maxRcDdd;
            IsExpansionBoard = isExpansionBoard;
        }

        public override string ToString()
        {
            // ItemCode and the six numbers are joined with ": " labels, while Description,
            // Details, PartNumber and IsExpansionBoard are left out; ItemCode "A" with
            // MaxLoopCurrent 1 starts "A: Imax: 1: Vlc: ...".
            return string.Format("{0}: Imax: {1}: Vlc: {2}: Rlc: {3}: Veol: {4}: RCommsMax: {5}: RDDMax: {6}", ItemCode, MaxLoopCurrent,
                Vlc_volts, Rlc_ohms, Veol_volts, MaxRc_ForComms, MaxRc_ForDDD);
        }
    }
}
