/*
 * Mutable holder for one sounder's ID, ItemCode, Tone and its Typical and Worst values for LowVol,
 * MedVol and HighVol; every setter is public, unlike the other DTOs.
 */
namespace Zaldedor.Tools.LBC.Common.DTOs
{
    public class SounderBasic
    {
        public int ID { get; set; }
        public string ItemCode { get; set; }
        public int Tone { get; set; }
        public double LowVolTypical { get; set; }
        public double LowVolWorst { get; set; }
        public double MedVolTypical { get; set; }
        public double MedVolWorst { get; set; }
        public double HighVolTypical { get; set; }
        public double HighVolWorst { get; set; }
    }
}
