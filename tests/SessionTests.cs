/*
 * Covers session lifetime and lookup. Opening a resource name that is already open reuses the
 * instrument handle, and RFmxInstrMX._sessionMap maps each name to the most recent wrapper.
 * Handles can be adopted with or without ownership, and closing or forced closing decides when a
 * name leaves the map. The last test checks server, privilege, port, path, identifier and
 * power-unit queries. Resource names come from NewResourceName so that tests do not share
 * sessions; several tests deliberately open two wrappers on one name.
 */
using System;
using System.Text.Json;
using NationalInstruments.RFmx.InstrMX.Internal;
using Xunit;
using static NationalInstruments.RFmx.InstrMX.Tests.TestSessions;

namespace NationalInstruments.RFmx.InstrMX.Tests
{
    public class SessionTests
    {
        [Fact]
        public void OpeningAResourceAgainFindsTheOpenSession()
        {
            string name = NewResourceName();
            // The second wrapper opens a name that is already open. It shares the first wrapper's
            // instrument handle, reports that it is not a new session, and replaces the first
            // wrapper in the session map.
            using (var first = new RFmxInstrMX(name, "Simulate=1"))
            using (var second = new RFmxInstrMX(name, ""))
            {
                RFmxInstrMXHandle handle;
                bool isNewSession;
                first.Impl.Initialize(name, "", out handle, out isNewSession);
                // The handle from Initialize is disposed at once. The test only needs the flag
                // showing that the session already existed.
                handle.Dispose();

                Assert.True(first.IsNewSession);
                Assert.False(second.IsNewSession);
                Assert.False(isNewSession);
                Assert.Equal(first.Impl.InstrumentHandle.DangerousGetHandle(), second.Impl.InstrumentHandle.DangerousGetHandle());
                Assert.Same(second, RFmxInstrMX._sessionMap[name]);
            }
        }

        [Fact]
        public void AnalyzerHandlesLeadBackToTheirInstruments()
        {
            string a = NewResourceName(), b = NewResourceName();
            // A comma-separated resource name opens one session over two instruments.
            // GetNIRfsaSessionArray returns one analyzer handle for each instrument, in the order
            // the names were given.
            using (var session = new RFmxInstrMX(a + "," + b, ""))
            {
                IntPtr first;
                IntPtr[] all = null;
                string descriptor;
                string[] descriptors = null;
                session.Impl.GetNIRFSASession(out first);
                session.Impl.GetNIRfsaSessionArray(ref all);
                RFmxInstrMXImpl.GetNIRfsaResourceDescriptor(all[1], out descriptor);
                RFmxInstrMXImpl.GetNIRfsaResourceDescriptors(all, ref descriptors);

                Assert.Equal(2, all.Length);
                Assert.Equal(first, all[0]);
                Assert.Equal(b, descriptor);
                Assert.Equal(new[] { a, b }, descriptors);

                // A wrapper built from the first analyzer handle alone sees only that handle and
                // takes over the map entry for resource a. A wrapper built from the whole array
                // reaches the same instrument handle as the original session.
                using (var fromOne = new RFmxInstrMX(first))
                using (var fromAll = new RFmxInstrMX(all))
                {
                    IntPtr[] handlesOfOne = null;
                    fromOne.Impl.GetNIRfsaSessionArray(ref handlesOfOne);
                    Assert.Equal(new[] { first }, handlesOfOne);
                    Assert.Same(fromOne, RFmxInstrMX._sessionMap[a]);
                    Assert.Equal(session.Impl.InstrumentHandle.DangerousGetHandle(), fromAll.Impl.InstrumentHandle.DangerousGetHandle());
                }
            }
        }

        [Fact]
        public void AnAdoptedHandleIsClosedOnlyWhenOwned()
        {
            using (var session = Open())
            {
                IntPtr raw = session.Impl.InstrumentHandle.DangerousGetHandle();
                session.Impl.SetAttributeI32("", 5, 42);
                int value;
                bool alive;
                // A wrapper made with ownership false shares the session's state (it reads the 42
                // written above), and disposing it leaves the session alive.
                using (var borrowed = new RFmxInstrMX(raw, false))
                {
                    borrowed.Impl.GetAttributeI32("", 5, out value);
                }
                session.Impl.PingServer(out alive);
                Assert.Equal(42, value);
                Assert.True(alive);

                // With ownership true, disposing the wrapper closes the underlying session, so the
                // original session's next call fails.
                new RFmxInstrMX(raw, true).Dispose();
                Assert.Throws<ArgumentException>(() => session.Impl.PingServer(out alive));
            }
        }

        [Fact]
        public void AHandleThatIsNoSessionIsRefusedWithTheStaticPrefix()
        {
            // A pointer that is not a session is refused with the static prefix. The driver code
            // -380598 appears only on the inner exception.
            var e = Assert.Throws<ArgumentException>(() => new RFmxInstrMX(new IntPtr(0x7777), false));

            Assert.StartsWith(RFmxInstrMX._staticExceptionMessagePrefix, e.Message);
            Assert.EndsWith("-380598", e.InnerException.Message);
        }

        [Fact]
        public void ClosingASessionEndsItAndDropsItFromTheMap()
        {
            string name = NewResourceName();
            var session = new RFmxInstrMX(name, "");
            var closed = new RFmxInstrMX(name, "");
            // Closing one of two wrappers on the same name with false leaves the session usable
            // from the other wrapper, as the ping afterwards shows.
            closed.Impl.Close(closed.Impl.InstrumentHandle.DangerousGetHandle(), false);
            closed.Dispose();
            session.Impl.PingServer(out bool alive);
            session.Dispose();
            // A second Dispose is accepted. After disposal the name is gone from the map, and
            // calls throw ObjectDisposedException instead of a driver error.
            session.Dispose();

            Assert.True(alive);
            Assert.True(session.IsDisposed);
            Assert.False(RFmxInstrMX._sessionMap.ContainsKey(name));
            Assert.Throws<ObjectDisposedException>(() => session.Impl.PingServer(out _));

            using (var only = new RFmxInstrMX(name, ""))
            {
                // When the only wrapper closes with false, the session really ends. The next call
                // fails with -380598, which also removes the name from the map.
                only.Impl.Close(only.Impl.InstrumentHandle.DangerousGetHandle(), false);
                var e = Assert.Throws<ArgumentException>(() => only.Impl.PingServer(out _));

                Assert.EndsWith("-380598", e.Message);
                Assert.False(RFmxInstrMX._sessionMap.ContainsKey(name));
            }
        }

        [Fact]
        public void OnlyTheInvalidHandleCodesDropTheSessionFromTheMap()
        {
            string name = NewResourceName();
            using (var first = new RFmxInstrMX(name, ""))
            using (var second = new RFmxInstrMX(name, ""))
            {
                IntPtr raw = first.Impl.InstrumentHandle.DangerousGetHandle();
                bool alive;
                first.Impl.Close(raw, false);
                second.Impl.PingServer(out alive);
                // An ordinary driver error does not remove the name from the map, even though one
                // of the two openers has already closed.
                Assert.Throws<ArgumentException>(() => second.Impl.SelectActiveExternalAttenuationTable("", "none"));
                Assert.True(RFmxInstrMX._sessionMap.ContainsKey(name));

                // Closing with true ends the session even though the second wrapper still has it
                // open. The second wrapper's next call then fails with -380598 and drops the map
                // entry.
                first.Impl.Close(raw, true);
                var e = Assert.Throws<ArgumentException>(() => second.Impl.PingServer(out alive));

                Assert.True(alive);
                Assert.EndsWith("-380598", e.Message);
                Assert.False(RFmxInstrMX._sessionMap.ContainsKey(name));
                // -379849 and -379699 count as invalid-handle codes, but -380599, a code the other
                // tests map to ArgumentException, does not.
                Assert.True(RFmxInstrMXImpl.IsErrorCodeForInvalidHandle(-379849));
                Assert.True(RFmxInstrMXImpl.IsErrorCodeForInvalidHandle(-379699));
                Assert.False(RFmxInstrMXImpl.IsErrorCodeForInvalidHandle(-380599));
            }
        }

        [Fact]
        public void ServerAndSessionInformationDescribeTheSession()
        {
            string a = NewResourceName(), b = NewResourceName();
            // The resource list is given as b then a, with a space after the comma. Ports and
            // paths come back in that given order, while the unique identifier sorts the names
            // ordinally and joins them without spaces.
            using (var session = new RFmxInstrMX(b + ", " + a, "Simulate=1"))
            {
                var impl = session.Impl;
                bool alive;
                int privilege, vnaSession;
                string version, identifier, info;
                string[] ports = null, paths = null;
                double watts, perHertz;
                impl.PingServer(out alive);
                impl.RequestPrivilege(2);
                impl.GetPrivilegeLevel(out alive, out privilege);
                impl.GetRFmxVersion(out version);
                impl.GetAvailablePorts("", ref ports);
                impl.GetAvailablePaths("", ref paths);
                impl.GetNIVnasdiSession(out vnaSession);
                RFmxInstrMXImpl.GetSessionUniqueIdentifier(b + ", " + a, "", out identifier);
                // The open-sessions information is queried with one of the two names and still
                // returns the whole entry. That entry keeps the original resource and option
                // strings and an open count of 1.
                RFmxInstrMXImpl.GetOpenSessionsInformation(a, out info);
                impl.ConvertForPowerUnitsUtility(0, 0, 1, 0, 0, out watts);
                impl.ConvertForPowerUnitsUtility(-60, 0, 2, 0, 1e6, out perHertz);
                impl.RegisterExternalRFSubsystemCallbacks(IntPtr.Zero, new[] { new IntPtr(1), new IntPtr(2) }, 1);
                impl.UnRegisterExternalRFSubsystemCallbacks();

                Assert.True(alive);
                Assert.Equal(2, privilege);
                Assert.NotEmpty(version);
                Assert.Equal(new[] { b + "/port0", a + "/port0" }, ports);
                Assert.Equal(new[] { b + "/path0", a + "/path0" }, paths);
                Assert.Equal(0, vnaSession);
                Assert.Equal(string.Join(",", string.CompareOrdinal(a, b) < 0 ? new[] { a, b } : new[] { b, a }), identifier);
                JsonElement opened = Assert.Single(JsonDocument.Parse(info).RootElement.EnumerateArray());
                Assert.Equal(b + ", " + a, opened.GetProperty("resourceName").GetString());
                Assert.Equal("Simulate=1", opened.GetProperty("optionString").GetString());
                Assert.Equal(1, opened.GetProperty("openCount").GetInt32());
                // 0.001 equals 10^((0 − 30) / 10), and −120 equals −60 − 10·log10(1e6). A last
                // argument of 0 in the second conversion is refused with
                // ArgumentOutOfRangeException.
                Assert.Equal(0.001, watts, 12);
                Assert.Equal(-120, perHertz, 9);
                Assert.Throws<ArgumentOutOfRangeException>(() => impl.ConvertForPowerUnitsUtility(-60, 0, 2, 0, 0, out perHertz));
                // After the callbacks were unregistered once, unregistering again throws.
                Assert.Throws<ArgumentException>(() => impl.UnRegisterExternalRFSubsystemCallbacks());
            }
        }
    }
}
