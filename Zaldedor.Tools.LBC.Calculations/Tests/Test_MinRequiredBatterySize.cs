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
            double quiesHours = .09;
            double alarmHours = 24;
            double quiesDraw = 0.129;
            double alarmDraw = 0.5;

            MinRequiredBatterySize calc = new MinRequiredBatterySize();

            Assert.AreEqual(2.86, calc.Calculate(derate, quiesHours, alarmHours, quiesDraw, alarmDraw), .01);
        }


        [Test]
        public void Test_LargeLoad()
        {
            double derate = 1.25;
            double quiesHours = .29;
            double alarmHours = 24;
            double quiesDraw = 0.529;
            double alarmDraw = 0.5;

            MinRequiredBatterySize calc = new MinRequiredBatterySize();

            Assert.AreEqual(9.36, calc.Calculate(derate, quiesHours, alarmHours, quiesDraw, alarmDraw), .01);
        }


        [Test]
        public void Test_LargeLoad2()
        {
            double derate = 2.5;
            double quiesHours = .29;
            double alarmHours = 24;
            double quiesDraw = 0.529;
            double alarmDraw = 0.5;

            MinRequiredBatterySize calc = new MinRequiredBatterySize();

            Assert.AreEqual(18.72, calc.Calculate(derate, quiesHours, alarmHours, quiesDraw, alarmDraw), .01);
        }
    }

   
}
