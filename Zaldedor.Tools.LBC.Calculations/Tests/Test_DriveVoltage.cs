/*
 * Checks DriveVoltage.Calculate for one set of five inputs, expecting 9.3506 within 0.01.
 */
using NUnit.Framework;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    internal class Test_DriveVoltage
    {
        [Test]
        public void Test_Calc()
        {
            var sut = new DriveVoltage();
            double driveVoltage = sut.Calculate(26, 1.6, 3.8, 0.0130, 15);
            Assert.AreEqual(9.3506, driveVoltage, 0.01);
        }
    }
}
