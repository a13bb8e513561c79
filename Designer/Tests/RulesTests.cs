/*
 * Checks stored-format conversions and persisted settings by pinning exact outputs for chosen
 * inputs, including the inputs that fall back to a default or throw. The settings tests write
 * through one SettingsReader and read back through a new one, so they check what was saved, not
 * only what is held in memory.
 */
using System;
using System.Linq;
using Designer.Model;
using Designer.Services;
using NUnit.Framework;
using Zaldedor.Tools.LBC.Common;

namespace Designer.Tests
{
    /// <summary>The conversions and settings the program stores and reads back.</summary>
    [TestFixture]
    public class RulesTests
    {
        [Test]
        public void DeviceId_HundredsHoldTheLoop()
        {
            // A stored device id is (loop number − 1) × 100 + address: loop two, address 5 gives
            // 105, and loop eight, address 99 gives 799.
            Assert.That(DBConversion.ConvertDeviceIDToDBFormat(LoopID.LoopOne, 7), Is.EqualTo(7));
            Assert.That(DBConversion.ConvertDeviceIDToDBFormat(LoopID.LoopTwo, 5), Is.EqualTo(105));
            Assert.That(DBConversion.ConvertDeviceIDToDBFormat(LoopID.LoopEight, 99), Is.EqualTo(799));
            // A loop value outside one to eight throws, and the message starts with that value.
            var e = Assert.Throws<ArgumentException>(() => DBConversion.ConvertDeviceIDToDBFormat((LoopID)9, 1));
            Assert.That(e.Message, Does.StartWith("Invalid loop ID: 9"));
        }

        [Test]
        public void LoopId_StoredAsItsNumber_LegacyOneLess()
        {
            // The new layout stores the loop number as text. The old layout stores it one less, so
            // loop three is "2".
            Assert.That(DBConversion.ConvertLoopIDToDBFormat(LoopID.LoopThree), Is.EqualTo("3"));
            Assert.That(DBConversion.ConvertLegacyLoopIDToDBFormat(LoopID.LoopThree), Is.EqualTo("2"));
        }

        [Test]
        public void LegacyCableAndBlink_UnknownValuesFallBack()
        {
            Assert.That(DBConversion.ConvertLegacyCSAToCable(2.5e-6).CableType, Is.EqualTo(CableType.Area25mm2));
            // An area that matches no cable type falls back to Area15mm2. Blink colour falls back
            // to Off for an unknown code such as 7, and also whenever blinking is off.
            Assert.That(DBConversion.ConvertLegacyCSAToCable(3e-6).CableType, Is.EqualTo(CableType.Area15mm2));
            Assert.That(DBConversion.ConvertLegacyBlinkColour(true, 0), Is.EqualTo(LEDBlinkColour.Red));
            Assert.That(DBConversion.ConvertLegacyBlinkColour(true, 1), Is.EqualTo(LEDBlinkColour.Yellow));
            Assert.That(DBConversion.ConvertLegacyBlinkColour(true, 7), Is.EqualTo(LEDBlinkColour.Off));
            Assert.That(DBConversion.ConvertLegacyBlinkColour(false, 1), Is.EqualTo(LEDBlinkColour.Off));
        }

        [Test]
        public void Cable_AreaAndIndexRoundTrip_OthersThrow()
        {
            // Every CableType survives three round trips: through its area, through its integer
            // value, and through the Cable constructor that takes that integer.
            foreach (CableType type in Enum.GetValues(typeof(CableType)))
            {
                Assert.That(Cable.ConvertToCable(Cable.ConvertToCSA(type)).CableType, Is.EqualTo(type));
                Assert.That(Cable.ConvertToCableType((int)type), Is.EqualTo(type));
                Assert.That(new Cable((int)type).CSA, Is.EqualTo(Cable.ConvertToCSA(type)));
            }
            Assert.That(new Cable(CableType.Area20mm2).ToString(), Is.EqualTo("2.0 mm2"));
            // An integer that is not a CableType value throws, with the value in the message, and
            // so does an area that matches no type.
            Assert.That(Assert.Throws<ArgumentException>(() => Cable.ConvertToCableType(5)).Message, Is.EqualTo("Invalid cable size: 5"));
            Assert.Throws<ArgumentException>(() => Cable.ConvertToCable(1.2e-6));
        }

        [Test]
        public void DeviceOrder_StoredWithCommas_EmptyGivesDefault()
        {
            // Preferences writes through the reader it is given, and a new SettingsReader reads
            // back the stored string, with a comma after each group. An empty list reads back as
            // the five default groups in their default order.
            var preferences = new Preferences(new SettingsReader());
            preferences.DeviceOrder = new[] { "AV", "Modules" }.ToList();
            Assert.That(new SettingsReader().DeviceOrder, Is.EqualTo("AV,Modules,"));
            Assert.That(preferences.DeviceOrder, Is.EqualTo(new[] { "AV", "Modules" }));
            preferences.DeviceOrder = new string[0].ToList();
            Assert.That(preferences.DeviceOrder, Is.EqualTo(new[] { "Detectors", "Call Points", "AV", "Modules", "Isolators" }));
        }

        /// <summary>
        /// Catalogue category names differ from the group names shown, so each case pairs one with
        /// a group; a group that is not known matches nothing.
        /// </summary>
        [TestCase("SounderStrobes", "AV", true)]
        [TestCase("FET", "Isolators", true)]
        [TestCase("CallPoints", "Call Points", true)]
        [TestCase("Detectors", "Modules", false)]
        [TestCase("Detectors", "Unknown", false)]
        public void Category_MatchesItsGroup(string category, string group, bool match)
        {
            Assert.That(Preferences.IsMatch(category, group), Is.EqualTo(match));
        }

        [Test]
        public void RecentProjects_NewestFirst_KeptOnce_Limited_Saved()
        {
            var reader = new SettingsReader { NumberOfProjectsToRemember = 2 };
            reader.AddProjectToListOfProjects("A", "/p/a.mdb");
            reader.AddProjectToListOfProjects("B", "/p/b.mdb");
            reader.AddProjectToListOfProjects("C", "/p/c.mdb");
            reader.AddProjectToListOfProjects("A", "/p/a.mdb");
            // Order counts from 0 for the newest project. Adding A again moves it to the front
            // instead of adding a second entry, and C and B shift down one.
            Assert.That(reader.LastUsedProjects.Select(p => p.ProjectName + p.Order), Is.EqualTo(new[] { "A0", "C1", "B2" }));

            // Removing C renumbers the remaining projects without a gap, and a fresh reader sees
            // this, so the removal is saved.
            reader.RemoveProjectFromListOfProjects("C", "/p/c.mdb");
            var reread = new SettingsReader().LastUsedProjects;
            Assert.That(reread.Select(p => p.ProjectName + p.Order), Is.EqualTo(new[] { "A0", "B1" }));
            Assert.That(reread[1].DatabaseLocation, Is.EqualTo("/p/b.mdb"));
        }
    }
}
