/*
 * Catalogue row adding a battery's voltage and size to the DTO columns.
 */
namespace Zaldedor.Tools.Services.DAO.DTOs
{
    public class BatteryData : DTO
    {
        public double Voltage { get; set; }
        public double SizeAH { get; set; }
    }
}
