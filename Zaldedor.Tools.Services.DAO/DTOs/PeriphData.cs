/*
 * Catalogue row adding typical and worst-case quiescent and alarm currents to the DTO columns.
 */
namespace Zaldedor.Tools.Services.DAO.DTOs
{
    public class PeriphData : DTO
    {
        public double QuiescentCurrentTypical { get; set; }
        public double QuiescentCurrentWorst { get; set; }
        public double AlarmCurrentTypical { get; set; }
        public double AlarmCurrentWorst { get; set; }
    }
}
