/*
 * Extends the shared catalogue columns with a power supply's electrical figures: battery size
 * limit, charge, alarm and quiescent currents, and three numbered pairs I1–I3 with Kpce1–Kpce3.
 */
namespace Zaldedor.Tools.Services.DAO.DTOs
{
    public class PsuData : DTO
    {
        /// <summary>
        /// ItsDao.GetList fills these by matching column names, so a property whose column a query
        /// lacks stays 0.
        /// </summary>
        public double Klce { get; set; }
        public double I1 { get; set; }
        public double Kpce1 { get; set; }
        public double I2 { get; set; }
        public double Kpce2 { get; set; }
        public double I3 { get; set; }
        public double Kpce3 { get; set; }
        public double MaxBatterySize { get; set; }
        public double ChargeCurrent { get; set; }
        public double MaxAlarmCurrent { get; set; }
        public double MaxQuiescentCurrent { get; set; }
    }
}
