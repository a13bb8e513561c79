/*
 * Pins MinRequiredBatterySize.Calculate to three fixed loads within 0.01. Arguments go in this
 * order: derate, quiescent draw and hours, then alarm draw and hours.
 */
using Zaldedor.Tools.LBC.Calculations;
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_MinRequiredBatterySize
    {
        [Test]
        public void Test_SmallLoad()
        {
            double derate = 1.25;
            double quiesDraw = .09;
            double quiesHours = 24;
            double alarmDraw = 0.129;
            double alarmHours = 0.5;

            MinRequiredBatterySize calc = new MinRequiredBatterySize();

            Assert.AreEqual(2.86, calc.Calculate(derate, quiesDraw, quiesHours, alarmDraw, alarmHours), .01);
        }


        [Test]
        public void Test_LargeLoad()
        {
            // Compared with the small load, only the two draws change; the hours and derate stay
            // the same.
            double derate = 1.25;
            double quiesDraw = .29;
            double quiesHours = 24;
            double alarmDraw = 0.529;
            double alarmHours = 0.5;

            MinRequiredBatterySize calc = new MinRequiredBatterySize();

            Assert.AreEqual(9.36, calc.Calculate(derate, quiesDraw, quiesHours, alarmDraw, alarmHours), .01);
        }


        [Test]
        public void Test_LargeLoad2()
        {
            // Same load as Test_LargeLoad but with the derate doubled from 1.25 to 2.5, so the
            // expected size doubles as well: 9.36 × 2 = 18.72.
            double derate = 2.5;
            double quiesDraw = .29;
            double quiesHours = 24;
            double alarmDraw = 0.529;
            double alarmHours = 0.5;

            MinRequiredBatterySize calc = new MinRequiredBatterySize();

            Assert.AreEqual(18.72, calc.Calculate(derate, quiesDraw, quiesHours, alarmDraw, alarmHours), .01);
        }
    }

   
}
