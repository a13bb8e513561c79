/*
 * Gives the minimum battery capacity as derate × (quiescent current × hours + 2 × alarm current ×
 * hours). For example, 1.25, 0.1 A for 24 h and 0.5 A for 0.5 h give 3.625.
 */
namespace Zaldedor.Tools.LBC.Calculations
{
    class MinRequiredBatterySize : AbstractCalculation
    {
        #region Constructors

        public MinRequiredBatterySize() { }

        public MinRequiredBatterySize(string name)
        {
            _nameForResult = name + " = ";
        }
        #endregion

        public double Calculate(double derateCoefficient, double totalQuiescentCurrent, double quiescentBackupHours, double totalAlarmCurrent, double alarmBackUpHours)
        {
            return (derateCoefficient * ((totalQuiescentCurrent * quiescentBackupHours) + (2.0 * totalAlarmCurrent * alarmBackUpHours)));
        }
    }
}
