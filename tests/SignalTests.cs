/*
 * Covers how signal and list configurations are named, filtered by personality and stamped, and
 * how a software start trigger records a snapshot of each signal. The snapshot includes the error
 * the session last reported. The first test builds its state from the Configuration JSON plus one
 * created signal. The second creates two signals, causes one error and triggers, then reads,
 * deletes and clears the snapshots. Static helpers for comma splitting and snapshot interest are
 * checked at the end.
 */
using System;
using NationalInstruments.RFmx.InstrMX.Internal;
using Xunit;
using static NationalInstruments.RFmx.InstrMX.Tests.TestSessions;

namespace NationalInstruments.RFmx.InstrMX.Tests
{
    public class SignalTests
    {
        /// <summary>
        /// Defines signal sigA with personality 1 and active result "res", and list list1 with
        /// personality 4.
        /// </summary>
        private const string Configuration =
            "{ \"signals\": [ { \"name\": \"sigA\", \"personality\": 1, \"result\": \"res\" } ], \"lists\": [ { \"name\": \"list1\", \"personality\": 4 } ] }";

        [Fact]
        public void SignalsAndListsAreFoundByNameAndPersonality()
        {
            using (var session = Open())
            {
                var impl = session.Impl;
                string[] signals = null, bySecond = null, lists = null;
                int[] signalPersonalities = null, secondPersonalities = null, listPersonalities = null, loaded = null;
                impl.LoadConfigurationsFromJson(Configuration);
                impl.CreateDefaultSignalConfiguration("sigB", 2);
                impl.CheckIfSignalExists("sigA", out bool signalExists, out int signalPersonality);
                impl.CheckIfSignalExists("nope", out bool unknownExists, out _);
                impl.CheckIfListExists("list1", out bool listExists, out int listPersonality);
                // A filter of 3 returns both sigA (personality 1) and sigB (2), while 2 returns
                // only sigB, which matches a bitwise test of each personality against the filter.
                impl.GetSignalConfigurationNames("", 3, ref signals, ref signalPersonalities);
                impl.GetSignalConfigurationNames("", 2, ref bySecond, ref secondPersonalities);
                impl.GetListNames("", 4, ref lists, ref listPersonalities);
                impl.GetAllLoadedPersonalities("", ref loaded);
                impl.GetSignalConfigurationState("sigB", 2, out int state, out ulong stamp);
                // The overloads with ulong and uint stamps report the same stamp for the same
                // signal.
                impl.GetSignalConfigurationState("sigB", 2, out _, out uint stamp32);
                // Asking for sigB under a personality it does not have gives state 0 instead of an
                // exception.
                impl.GetSignalConfigurationState("sigB", 1, out int otherPersonalityState, out ulong _);
                impl.GetActiveResultName("sigA", 1, out string resultA, out _);
                impl.GetActiveResultName("sigB", 2, out string resultB, out _);
                // Creating sigB again gives it a newer, larger stamp.
                impl.CreateDefaultSignalConfiguration("sigB", 2);
                impl.GetSignalConfigurationState("sigB", 2, out _, out ulong laterStamp);

                Assert.True(signalExists);
                Assert.Equal(1, signalPersonality);
                Assert.False(unknownExists);
                Assert.True(listExists);
                Assert.Equal(4, listPersonality);
                Assert.Equal(new[] { "sigA", "sigB" }, signals);
                Assert.Equal(new[] { 1, 2 }, signalPersonalities);
                Assert.Equal(new[] { "sigB" }, bySecond);
                Assert.Equal(new[] { 2 }, secondPersonalities);
                Assert.Equal(new[] { "list1" }, lists);
                Assert.Equal(new[] { 4 }, listPersonalities);
                Assert.Equal(new[] { 1, 2, 4 }, loaded);
                Assert.Equal(1, state);
                Assert.Equal(stamp, (ulong)stamp32);
                Assert.Equal(0, otherPersonalityState);
                Assert.Equal("res", resultA);
                Assert.Equal("", resultB);
                Assert.True(laterStamp > stamp);
                Assert.Throws<ArgumentException>(() => impl.GetActiveResultName("nope", 1, out resultA, out _));
                Assert.Throws<ArgumentException>(() => impl.CreateDefaultSignalConfiguration("", 1));
                // Empty entries are dropped but surrounding spaces are kept: "a,, b" becomes "a"
                // and " b".
                Assert.Equal(new[] { "a", " b" }, RFmxInstrMXImpl.SplitStringByComma("a,, b"));
            }
        }

        [Fact]
        public void ATriggerTakesASnapshotOfEachSignal()
        {
            string name = NewResourceName();
            using (var session = new RFmxInstrMX(name, ""))
            {
                var impl = session.Impl;
                int[] personalities = null;
                ulong[] stamps = null;
                impl.CreateDefaultSignalConfiguration("snapA", 1);
                impl.CreateDefaultSignalConfiguration("snapB", 2);
                // Before any trigger there are no snapshots, so every array and string comes back
                // empty.
                impl.GetInitiaitedSnapshotStrings(ref personalities, out string noNames, out _, out _, ref stamps);
                Assert.Empty(personalities);
                Assert.Empty(stamps);
                // This deliberate failure is the last error before the trigger, and the snapshot
                // of snapA later reports it (-380210, description naming "none").
                Assert.Throws<ArgumentException>(() => impl.SelectActiveExternalAttenuationTable("", "none"));
                impl.SendSoftwareEdgeStartTrigger();

                // The results are comma-joined strings in the same order as the personalities and
                // stamps arrays. Two signals with no active result therefore give a single ",".
                impl.GetInitiaitedSnapshotStrings(ref personalities, out string signals, out string results, out string identifiers, ref stamps);
                impl.GetSignalConfigurationState("snapB", 2, out _, out ulong stampB);
                impl.GetLatestConfigurationSnapshot(out int latestPersonality, out string latestSignal, out string latestIdentifier, out int latestState, out ulong latestStamp);
                // A snapshot is looked up by personality and signal name together: sigB under
                // personality 1 reports 0.
                impl.GetSnapshotState(2, "snapB", out int state);
                impl.GetSnapshotState(1, "snapB", out int otherPersonalityState);
                impl.GetErrorInfoFromSnapshot(1, "snapA", out int errorCode, out string errorDescription);
                // After deletion the snapshot's state reads 0, and deleting it a second time
                // throws.
                impl.DeleteSnapshot(1, "snapA");
                impl.GetSnapshotState(1, "snapA", out int deletedState);
                impl.SetForceAllTracesEnabled("", true);
                impl.GetForceAllTracesEnabled("", out bool forceAllTraces);
                impl.GetTracesInfoForMonitorSnapshot("", out bool allTraces);
                impl.GetDebugForNamedResultsEnabled(out bool debug);
                // Clearing all snapshots leaves the latest-snapshot signal name empty.
                impl.StopMonitoringAndClearAllSnapshots();
                impl.GetLatestConfigurationSnapshot(out _, out string afterClear, out _, out _, out _);

                Assert.Equal("", noNames);
                Assert.Equal(new[] { 1, 2 }, personalities);
                Assert.Equal("snapA,snapB", signals);
                Assert.Equal(",", results);
                Assert.Equal(2, identifiers.Split(',').Length);
                Assert.Equal(stampB, stamps[1]);
                Assert.Equal(2, latestPersonality);
                Assert.Equal("snapB", latestSignal);
                Assert.Equal(identifiers.Split(',')[1], latestIdentifier);
                Assert.Equal(1, latestState);
                Assert.Equal(stampB, latestStamp);
                Assert.Equal(1, state);
                Assert.Equal(0, otherPersonalityState);
                Assert.Equal(-380210, errorCode);
                Assert.Contains("none", errorDescription);
                Assert.Equal(0, deletedState);
                Assert.True(forceAllTraces && allTraces);
                Assert.False(debug);
                Assert.Equal("", afterClear);
                Assert.Throws<ArgumentException>(() => impl.DeleteSnapshot(1, "snapA"));
                // Registering interest for the resource returns 0 and the first unregister returns
                // 0. A second unregister, with no interest left, returns a negative code instead
                // of throwing.
                Assert.Equal(0, RFmxInstrMXImpl.RegisterSpecialClientSnapshotInterest(name));
                Assert.Equal(0, RFmxInstrMXImpl.UnregisterSpecialClientSnapshotInterest(name));
                Assert.True(RFmxInstrMXImpl.UnregisterSpecialClientSnapshotInterest(name) < 0);
            }
        }
    }
}
