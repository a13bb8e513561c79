/*
 * Each test builds a list of DutyFactor entries, a flag that forces CLIP polling and a count of
 * CLIP devices, then passes them to DetermineLoopProtocolCalc.Calculate and checks which Protocol
 * it returns. Every test makes its own list and calculator, so no state carries over between tests
 * and they can run in any order. The cases cover a list with only a CLIP entry, Opal entries whose
 * thresholds sit above or below the device count, and the forcing flag.
 */
using NUnit.Framework;
using Zaldedor.Tools.LBC.Calculations.Core_Calculations;
using System.Collections.Generic;

namespace Zaldedor.Tools.LBC.Calculations.Tests
{
    [TestFixture]
    class Test_DetermineLoopProtocol
    {
        [Test]
        public void CLIP_Panel_LoopDriveIsCLIP()
        {

            // Entries list a protocol, a duty factor and a device-count threshold. Opal cases put
            // the Opal entries before the CLIP entry.
            List<DutyFactor> buildingDFs = new List<DutyFactor>();
            // With no Opal entry in the list, CLIP is expected even though the device count is
            // zero.
            buildingDFs.Add(new DutyFactor(Protocol.CLIP, 0.50, 99));

            // The flag is off and the count is zero, so the list is the only input that can decide
            // the result.
            bool pollLoopAsCLIP = false;
            int CLIPDeviceCount = 0;

            DetermineLoopProtocolCalc calc = new DetermineLoopProtocolCalc();

            Protocol protocol = calc.Calculate(buildingDFs, pollLoopAsCLIP, CLIPDeviceCount);

            Assert.AreEqual(Protocol.CLIP, protocol);
        }

        [Test]
        public void Opal_Panel_LoopDriveIsOpal()
        {
            List<DutyFactor> buildingDFs = new List<DutyFactor>();
            // A count of zero is well within the Opal threshold of 40, so the Opal entry is
            // expected to win over the CLIP entry after it.
            buildingDFs.Add(new DutyFactor(Protocol.Opal, 0.71, 40));
            buildingDFs.Add(new DutyFactor(Protocol.CLIP, 0.50, 99));

            bool pollLoopAsCLIP = false;
            int CLIPDeviceCount = 0;

            DetermineLoopProtocolCalc calc = new DetermineLoopProtocolCalc();

            Protocol protocol = calc.Calculate(buildingDFs, pollLoopAsCLIP, CLIPDeviceCount);

            Assert.AreEqual(Protocol.Opal, protocol);
        }

        [Test]
        public void Opal_Panel_WithThreeDFs_LoopDriveIsOpal()
        {
            List<DutyFactor> buildingDFs = new List<DutyFactor>();
            // The two Opal entries have thresholds rising from 20 to 30, and the CLIP entry
            // follows them.
            buildingDFs.Add(new DutyFactor(Protocol.Opal, 0.71, 20));
            buildingDFs.Add(new DutyFactor(Protocol.Opal, 0.6, 30));
            buildingDFs.Add(new DutyFactor(Protocol.CLIP, 0.50, 40));

            bool pollLoopAsCLIP = false;
            // Expected Opal with 21 CLIP devices, which is above the first Opal threshold of 20
            // but within the second of 30.
            int CLIPDeviceCount = 21;

            DetermineLoopProtocolCalc calc = new DetermineLoopProtocolCalc();

            Protocol protocol = calc.Calculate(buildingDFs, pollLoopAsCLIP, CLIPDeviceCount);

            Assert.AreEqual(Protocol.Opal, protocol);
        }

        [Test]
        public void Opal_Panel_CLIPCountExceedsThreshold_LoopDriveIsCLIP()
        {
            List<DutyFactor> buildingDFs = new List<DutyFactor>();
            // This list is the same as in the 38-device test below, so the two tests bracket the
            // threshold of 40 from each side.
            buildingDFs.Add(new DutyFactor(Protocol.Opal, 0.71, 40));
            buildingDFs.Add(new DutyFactor(Protocol.CLIP, 0.50, 99));

            bool pollLoopAsCLIP = false;
            // 41 is one above the Opal threshold of 40, so the loop falls back to CLIP.
            int CLIPDeviceCount = 41;

            DetermineLoopProtocolCalc calc = new DetermineLoopProtocolCalc();

            Protocol protocol = calc.Calculate(buildingDFs, pollLoopAsCLIP, CLIPDeviceCount);

            Assert.AreEqual(Protocol.CLIP, protocol);
        }


        [Test]
        public void Opal_Panel_CLIPCountBelowThreshold_LoopDriveIsOpal()
        {
            List<DutyFactor> buildingDFs = new List<DutyFactor>();
            // Only the device count differs from the 41-device test above.
            buildingDFs.Add(new DutyFactor(Protocol.Opal, 0.71, 40));
            buildingDFs.Add(new DutyFactor(Protocol.CLIP, 0.50, 99));

            bool pollLoopAsCLIP = false;
            // 38 is within the Opal threshold of 40, so Opal is kept.
            int CLIPDeviceCount = 38;

            DetermineLoopProtocolCalc calc = new DetermineLoopProtocolCalc();

            Protocol protocol = calc.Calculate(buildingDFs, pollLoopAsCLIP, CLIPDeviceCount);

            Assert.AreEqual(Protocol.Opal, protocol);
        }


        [Test]
        public void Opal_Panel_CLIPCountExceedsAThreshold_LoopDriveIsCLIP()
        {
            List<DutyFactor> buildingDFs = new List<DutyFactor>();
            // With a single Opal entry at threshold 20, 21 CLIP devices push the result to CLIP.
            buildingDFs.Add(new DutyFactor(Protocol.Opal, 0.80, 20));
            // The CLIP entry's threshold of 99 is not reached by 21 devices, so the fall-back is
            // decided by the Opal threshold alone.
            buildingDFs.Add(new DutyFactor(Protocol.CLIP, 0.50, 99));

            bool pollLoopAsCLIP = false;
            int CLIPDeviceCount = 21;

            DetermineLoopProtocolCalc calc = new DetermineLoopProtocolCalc();

            Protocol protocol = calc.Calculate(buildingDFs, pollLoopAsCLIP, CLIPDeviceCount);

            Assert.AreEqual(Protocol.CLIP, protocol);
        }

        [Test]
        public void Opal_Panel_PollLoopAsCLIP_LoopDriveIsCLIP()
        {
            List<DutyFactor> buildingDFs = new List<DutyFactor>();
            // This list matches the one in Opal_Panel_LoopDriveIsOpal, and the count of 1 is
            // within the Opal threshold. That leaves the flag as the only input that turns the
            // expected result into CLIP.
            buildingDFs.Add(new DutyFactor(Protocol.Opal, 0.71, 40));
            buildingDFs.Add(new DutyFactor(Protocol.CLIP, 0.50, 99));

            // Forcing CLIP polling gives CLIP even with only one CLIP device.
            bool pollLoopAsCLIP = true;
            int CLIPDeviceCount = 1;

            DetermineLoopProtocolCalc calc = new DetermineLoopProtocolCalc();

            Protocol protocol = calc.Calculate(buildingDFs, pollLoopAsCLIP, CLIPDeviceCount);

            // Without the flag, these same inputs would fall under the earlier cases that expect
            // Opal.
            Assert.AreEqual(Protocol.CLIP, protocol);
        }
    }
}
