/*
 * Covers external attenuation tables on a session: plain frequency/loss tables, S-parameter tables
 * built in memory or read from a Touchstone .s2p file, interpolation modes, table selection and
 * deletion, input validation, and calibration plane registration. Each test reads results through
 * GetExternalAttenuationTableActualValue or the matching getter after setting up tables in the
 * order the assertions depend on. The file-based test writes a temporary .s2p file and deletes it
 * in a finally block.
 */
using System;
using System.IO;
using System.Text.Json;
using Xunit;
using static NationalInstruments.RFmx.InstrMX.Tests.TestSessions;

namespace NationalInstruments.RFmx.InstrMX.Tests
{
    public class ExternalAttenuationTests
    {
        [Fact]
        public void TablesAreListedSelectedInterpolatedAndDeleted()
        {
            using (var session = Open())
            {
                var impl = session.Impl;
                string[] names = null;
                string active;
                double nearest, linear, spline;
                impl.CfgExternalAttenuationTable("", "cable", new[] { 1e9, 1.5e9, 4e9 }, new[] { 1.0, 2.0, 5.0 });
                // A table with no points is accepted and listed. Creating tables does not make any
                // of them active, so the active name stays empty.
                impl.CfgExternalAttenuationTable("", "empty", new double[0], new double[0]);
                impl.GetExternalAttenuationTableNames("", ref names);
                impl.GetActiveTableName("", out active);
                Assert.Equal(new[] { "cable", "empty" }, names);
                Assert.Equal("", active);

                impl.SelectActiveExternalAttenuationTable("", "cable");
                impl.GetActiveTableName("", out active);
                impl.GetExternalAttenuationTableType("", "cable", out int type);
                // Each interpolation mode is set before its value is read, so the three results
                // come from the same table in three different modes.
                impl.ConfigureExternalAttenuationInterpolationLinear("", "cable", (RFmxInstrMXLinearInterpolationFormat)0);
                impl.GetExternalAttenuationTableActualValue("", out linear);
                impl.ConfigureExternalAttenuationInterpolationNearest("", "cable");
                impl.GetExternalAttenuationTableActualValue("", out nearest);
                impl.ConfigureExternalAttenuationInterpolationSpline("", "cable");
                impl.GetExternalAttenuationTableActualValue("", out spline);
                Assert.Equal("cable", active);
                Assert.Equal(0, type);
                // Both expectations fit a lookup at 2.5e9 in the table (1e9→1, 1.5e9→2, 4e9→5).
                // The nearest point is 1.5e9, giving 2.0. Linearly, 2 + 3 × (2.5e9 − 1.5e9) /
                // 2.5e9 = 3.2.
                Assert.Equal(2.0, nearest);
                Assert.Equal(3.2, linear, 9);
                Assert.Equal(3.2, spline, 9);

                // Deleting the active table also clears the active selection. Reading its value or
                // setting its interpolation afterwards throws.
                impl.DeleteExternalAttenuationTable("", "cable");
                impl.GetExternalAttenuationTableNames("", ref names);
                impl.GetActiveTableName("", out active);
                Assert.Equal(new[] { "empty" }, names);
                Assert.Equal("", active);
                Assert.Throws<ArgumentException>(() => impl.GetExternalAttenuationTableActualValue("", out nearest));
                Assert.Throws<ArgumentException>(() => impl.ConfigureExternalAttenuationInterpolationNearest("", "cable"));

                impl.DeleteAllExternalAttenuationTables("");
                impl.GetExternalAttenuationTableNames("", ref names);
                Assert.Empty(names);
            }
        }

        [Fact]
        public void SParameterTablesGiveTheLossOfTheirTransmissionTerm()
        {
            string s2p = Path.GetTempFileName();
            // A two-port Touchstone file in MHz with dB/angle pairs in the column order S11, S21,
            // S12, S22. Its S21 is −3 dB at 100 MHz and −5 dB at 300 MHz, and lines and line tails
            // starting with "!" are comments.
            File.WriteAllText(s2p, "! a cable\n# MHz S DB R 50\n100 0 0 -3 0 -40 0 0 0\n300 0 0 -5 0 -40 0 0 0 ! last\n");
            try
            {
                using (var session = Open())
                {
                    var impl = session.Impl;
                    // The array is indexed [frequency, row, column], so [f, 1, 0] holds S21 =
                    // 0.3+0.4i (magnitude 0.5) and [f, 0, 1] holds S12 = 0.1 at both frequencies.
                    var sParameters = new ComplexDouble[2, 2, 2];
                    for (int f = 0; f < 2; f++)
                    {
                        sParameters[f, 1, 0] = new ComplexDouble(0.3, 0.4);
                        sParameters[f, 0, 1] = new ComplexDouble(0.1, 0);
                    }
                    double s21, s12, fromFile;
                    string json;
                    impl.ConfigureSParameterExternalAttenuationTable("", "forward", new[] { 1e9, 2e9 }, sParameters, (RFmxInstrMXSParameterOrientation)0);
                    // The same data loaded with the other orientation makes the table use the
                    // reverse term.
                    impl.ConfigureSParameterExternalAttenuationTable("", "reverse", new[] { 1e9, 2e9 }, sParameters, (RFmxInstrMXSParameterOrientation)1);
                    impl.LoadSParameterExternalAttenuationTableFromS2pFile("", "file", s2p, (RFmxInstrMXSParameterOrientation)0);
                    impl.SelectActiveExternalAttenuationTable("", "forward");
                    impl.GetExternalAttenuationTableActualValue("", out s21);
                    impl.SelectActiveExternalAttenuationTable("", "reverse");
                    impl.GetExternalAttenuationTableActualValue("", out s12);
                    impl.ConfigureExternalAttenuationInterpolationLinear("", "file", (RFmxInstrMXLinearInterpolationFormat)0);
                    impl.SelectActiveExternalAttenuationTable("", "file");
                    impl.GetExternalAttenuationTableActualValue("", out fromFile);
                    impl.GetExternalAttenuationTableType("", "file", out int type);
                    impl.ConfigureSParameterExternalAttenuationType("", 2);
                    impl.GetSParameterExternalAttenuationType("", out int sParameterType);
                    impl.ConfigureSParameterExternalAttenuationPowerCompensationEnabled("", 1);
                    impl.SaveConfigurationsToJson("", out json);

                    // Forward loss is −20·log10(0.5) ≈ 6.02 dB from |S21| = 0.5. Reverse loss is
                    // −20·log10(0.1) = 20 dB. The file table gives 4, halfway between its 3 dB and
                    // 5 dB losses.
                    Assert.Equal(-20 * Math.Log10(0.5), s21, 9);
                    Assert.Equal(20, s12, 9);
                    Assert.Equal(4, fromFile, 9);
                    // An S-parameter table reports type 1, where the plain table in the previous
                    // test reported 0.
                    Assert.Equal(1, type);
                    Assert.Equal(2, sParameterType);
                    Assert.Contains(JsonDocument.Parse(json).RootElement.GetProperty("settings").EnumerateArray(),
                        s => s.GetProperty("name").GetString() == "powerCompensationEnabled" && s.GetProperty("value").GetString() == "1");
                    // A path that does not exist is refused with ArgumentException.
                    Assert.Throws<ArgumentException>(() => impl.LoadSParameterExternalAttenuationTableFromS2pFile("", "bad", s2p + ".missing", 0));
                }
            }
            finally
            {
                File.Delete(s2p);
            }
        }

        [Fact]
        public void MismatchedArraysAreRefusedBeforeTheDriverIsCalled()
        {
            using (var session = Open())
            {
                var impl = session.Impl;
                string[] names = null;
                // Unequal lengths, including a null second array, are refused with a message
                // naming both parameters.
                var unequal = Assert.Throws<ArgumentException>(() => impl.CfgExternalAttenuationTable("", "t", new double[2], new double[3]));
                var unequalToNull = Assert.Throws<ArgumentException>(() => impl.CfgExternalAttenuationTable("", "t", new double[1], null));
                // An S-parameter block must be square in its last two dimensions: 2×3 is refused
                // and the exception names sParameters.
                var notSquare = Assert.Throws<ArgumentException>(() =>
                    impl.ConfigureSParameterExternalAttenuationTable("", "t", new double[1], new ComplexDouble[1, 2, 3], 0));
                impl.GetExternalAttenuationTableNames("", ref names);
                // No table was created and no driver error was recorded, showing that these checks
                // happen before the driver is reached.
                impl.GetError(out int lastError, out _);

                Assert.Contains("frequency, externalAttenuation", unequal.Message);
                Assert.Contains("frequency, externalAttenuation", unequalToNull.Message);
                Assert.Equal("sParameters", notSquare.ParamName);
                Assert.Empty(names);
                Assert.Equal(0, lastError);
                // The frequency count must also match the first dimension of the S-parameter
                // array: two frequencies against one matrix is refused.
                Assert.Throws<ArgumentException>(() =>
                    impl.ConfigureSParameterExternalAttenuationTable("", "t", new double[2], new ComplexDouble[1, 2, 2], 0));
            }
        }

        [Fact]
        public void CalibrationPlanesBecomeKnownWhenEnabledOrDisabled()
        {
            using (var session = Open())
            {
                var impl = session.Impl;
                string[] names = null;
                // Both enabling and disabling register a plane name. A name that was never passed
                // to either call is unknown and throws.
                impl.EnableCalibrationPlane("plane::a");
                impl.DisableCalibrationPlane("plane::b");
                impl.GetCalibrationPlaneNames("", ref names);
                impl.GetCalibrationPlaneEnabled("plane::a", out int a);
                impl.GetCalibrationPlaneEnabled("plane::b", out int b);

                Assert.Equal(new[] { "plane::a", "plane::b" }, names);
                Assert.Equal(1, a);
                Assert.Equal(0, b);
                Assert.Throws<ArgumentException>(() => impl.GetCalibrationPlaneEnabled("plane::c", out a));
            }
        }
    }
}
