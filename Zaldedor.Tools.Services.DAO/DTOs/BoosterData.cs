/*
 * Catalogue row adding supply, output, duty factor, loop card and isolator figures to the DTO
 * columns; GetList fills each property from the column of the same name.
 */
namespace Zaldedor.Tools.Services.DAO.DTOs
{
    public class BoosterData : DTO
    {
        public double SupplyVoltage { get; set; }
        public double MaxOutputCurrent { get; set; }
        public double DutyFactor { get; set; }
        public double LoopCardVoltageDrop { get; set; }
        public double LoopCardResistance { get; set; }
        public double QuiescentCurrentTypical { get; set; }
        public double QuiescentCurrentWorst { get; set; }
        public double IsolatorImpedanceTypical { get; set; }
        public double IsolatorImpedanceWorst { get; set; }
    }
}
