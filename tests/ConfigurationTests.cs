/*
 * Exercises instrument-wide settings, acquisition triggering, configuration save, load and reset,
 * and self-calibration on sessions from TestSessions.Open. Most results are read back through the
 * session's JSON export by the Setting helper, so those assertions compare exported strings rather
 * than typed values. Each test opens its own session in a using block, which disposes it even when
 * an assertion fails. The save/load test works on temporary files and deletes them in a finally
 * block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;
using static NationalInstruments.RFmx.InstrMX.Tests.TestSessions;

namespace NationalInstruments.RFmx.InstrMX.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// Returns one setting's value as text by exporting the whole configuration as JSON and
        /// searching its settings array by name. Single throws if no entry or more than one entry
        /// has that name, so a missing or duplicated setting fails the calling test.
        /// </summary>
        private static string Setting(RFmxInstrMX session, string name)
        {
            string json;
            session.Impl.SaveConfigurationsToJson("", out json);
            // Values come back as strings, so numbers are compared in their exported text form:
            // 10e6 is expected as "10000000" and 10.5 as "10.5".
            return JsonDocument.Parse(json).RootElement.GetProperty("settings").EnumerateArray()
                .Single(s => s.GetProperty("name").GetString() == name).GetProperty("value").GetString();
        }

        [Fact]
        public void InstrumentSettingsAreKeptAndSaved()
        {
            using (var session = Open())
            {
                var impl = session.Impl;
                impl.ConfigureFrequencyReference("", "PXI_Clk", 10e6);
                impl.ConfigureMechanicalAttenuation("", 0, 20);
                impl.ConfigureRFAttenuation("", 1, 10.5);
                impl.ExportSignal(3, "PFI0");
                impl.ConfigureAutomaticSGSASharedLO("", 1);
                impl.SetIOTraceStatus(true);

                Assert.Equal("PXI_Clk", Setting(session, "frequencyReferenceSource"));
                Assert.Equal("10000000", Setting(session, "frequencyReferenceFrequency"));
                Assert.Equal("20", Setting(session, "mechanicalAttenuationValue"));
                Assert.Equal("10.5", Setting(session, "attenuationValue"));
                Assert.Equal("PFI0", Setting(session, "exportSignalOutputTerminal"));
                Assert.Equal("1", Setting(session, "automaticSGSASharedLO"));
                Assert.Equal("1", Setting(session, "IOTraceStatus"));
                // The call above succeeded with terminal "PFI0", so this shows that an empty
                // terminal name is refused with an ArgumentException.
                Assert.Throws<ArgumentException>(() => impl.ExportSignal(3, ""));
            }
        }

        [Fact]
        public void AStartTriggerCompletesTheAcquisition()
        {
            using (var session = Open())
            {
                var impl = session.Impl;
                bool before, after;
                // Status is read before any trigger so that the later true result can be credited
                // to the two software triggers below.
                impl.CheckAcquisitionStatus(out before);
                // Before a start trigger, an advance trigger is refused, and a 0.01 second wait
                // times out with an RFmxException whose message ends in -380000.
                Assert.Throws<ArgumentException>(() => impl.SendSoftwareEdgeAdvanceTrigger());
                var timeout = Assert.Throws<RFmxException>(() => impl.WaitForAcquisitionComplete(0.01));

                impl.SendSoftwareEdgeStartTrigger();
                // Start must come before advance: the same advance call threw a few lines above,
                // before the start trigger was sent.
                impl.SendSoftwareEdgeAdvanceTrigger();
                impl.CheckAcquisitionStatus(out after);

                Assert.False(before);
                Assert.EndsWith("-380000", timeout.Message);
                Assert.True(after);
                // Once the acquisition is complete, waiting returns 0 instead of timing out.
                Assert.Equal(0, impl.WaitForAcquisitionComplete(10));
            }
        }

        [Fact]
        public void SavedConfigurationsLoadBackAndResetsClearThem()
        {
            // Two temporary files: one for SaveAllConfigurations and one for the revert pair
            // SaveAllForRevert/LoadAllForRevert.
            string file = Path.GetTempFileName(), revert = Path.GetTempFileName();
            try
            {
                using (var session = Open())
                {
                    var impl = session.Impl;
                    int value;
                    bool exists;
                    string json;
                    impl.SetAttributeI32("", 7, 3);
                    // The comma, quotes and newline check that string attributes survive the save
                    // and load round trip unchanged.
                    impl.SetAttributeString("", 8, "a,\"b\"\n");
                    impl.CreateDefaultSignalConfiguration("sig", 1);
                    impl.ConfigureRFAttenuation("", 1, 10);
                    impl.SaveAllConfigurations(file);

                    // After the whole session is reset, the signal is gone, so finding it again
                    // proves it came from the file.
                    impl.ResetEntireSession();
                    impl.CheckIfSignalExists("sig", out exists, out _);
                    Assert.False(exists);

                    // A load with false restores the signal but leaves attribute 7 at 0. The load
                    // with true below also restores attribute values: attribute 8, the attenuation
                    // and (as the JSON round trip further down shows) attribute 7 = 3.
                    impl.LoadAllConfigurations(file, false);
                    impl.CheckIfSignalExists("sig", out exists, out _);
                    impl.GetAttributeI32("", 7, out value);
                    Assert.True(exists);
                    Assert.Equal(0, value);

                    impl.LoadAllConfigurations(file, true);
                    impl.GetAttributeString("", 8, out string text);
                    Assert.Equal("a,\"b\"\n", text);
                    Assert.Equal("10", Setting(session, "attenuationValue"));

                    // The JSON snapshot taken here still holds attribute 7 = 3, which is why
                    // loading it after ResetToDefault brings 3 back.
                    impl.SaveConfigurationsToJson("", out json);
                    impl.ResetToDefault();
                    impl.GetAttributeI32("", 7, out value);
                    Assert.Equal(0, value);
                    impl.LoadConfigurationsFromJson(json);
                    impl.GetAttributeI32("", 7, out value);
                    Assert.Equal(3, value);

                    impl.SaveAllForRevert(revert);
                    impl.SetAttributeI32("", 7, 9);
                    // Loading the revert file undoes the later write of 9, giving back the 3 that
                    // was current when SaveAllForRevert ran.
                    impl.LoadAllForRevert(revert);
                    impl.GetAttributeI32("", 7, out value);
                    Assert.Equal(3, value);

                    impl.ResetDriver();
                    impl.GetAttributeI32("", 7, out value);
                    Assert.Equal(0, value);
                    // A truncated JSON document and a file path that does not exist are both
                    // refused with ArgumentException.
                    Assert.Throws<ArgumentException>(() => impl.LoadConfigurationsFromJson("{\"signals\":["));
                    Assert.Throws<ArgumentException>(() => impl.LoadAllConfigurations(file + ".missing", true));
                }
            }
            finally
            {
                File.Delete(file);
                File.Delete(revert);
            }
        }

        [Fact]
        public void SelfCalibrationMarksTheStepsItRan()
        {
            using (var session = Open())
            {
                var impl = session.Impl;
                bool valid;
                int steps;
                impl.IsSelfCalibrateValid("", out valid, out steps);
                Assert.False(valid);
                Assert.Equal(0, steps);

                // After this call the steps mask is 0x3D, which is 0x3F with the 0x2 bit cleared.
                // The step passed in is therefore left out of the recorded steps, and asking for
                // that step's temperature throws.
                impl.SelfCalibrate("", 0x2);
                impl.IsSelfCalibrateValid("", out valid, out steps);
                Assert.False(valid);
                Assert.Equal(0x3D, steps);
                Assert.Throws<ArgumentException>(() => impl.GetSelfCalibrateLastTemperature("", 0x2, out _));

                // After a full range calibration, all six bits of 0x3F are set and validity
                // becomes true. The date, time and temperature of step 0x2 are now recorded.
                impl.SelfCalibrateRange("", 0, 1e9, 2e9, -10, 0);
                impl.IsSelfCalibrateValid("", out valid, out steps);
                impl.GetSelfCalibrateLastDateAndTime("", 0x2, out DateTime when);
                impl.GetSelfCalibrateLastTemperature("", 0x2, out double temperature);

                Assert.True(valid);
                Assert.Equal(0x3F, steps);
                // The timestamp must fall within two minutes before now, so it reflects this run
                // and not a stored value.
                Assert.InRange(DateTime.Now - when, TimeSpan.Zero, TimeSpan.FromMinutes(2));
                Assert.Equal(25.0, temperature);
            }
        }
    }
}
