/*
 * Checks how driver status codes become .NET exceptions: the message layout, the choice of
 * exception type for each code, where the description text comes from, and the separate prefix
 * used by static calls. Tests that need a session get one from TestSessions.Open. The
 * static-prefix test calls only static members, so it needs no session. The theory calls
 * CreateException directly with a fixed description and prefix, so it depends on no driver state.
 */
using System;
using NationalInstruments.RFmx.InstrMX.Internal;
using Xunit;
using static NationalInstruments.RFmx.InstrMX.Tests.TestSessions;

namespace NationalInstruments.RFmx.InstrMX.Tests
{
    public class ErrorTests
    {
        [Fact]
        public void ADriverErrorBecomesAnExceptionWithItsDescriptionAndCode()
        {
            using (var session = Open())
            {
                // Selecting a table that does not exist produces a known error. The rest of the
                // test compares the exception message with what GetError reports afterwards.
                var e = Assert.Throws<ArgumentException>(() => session.Impl.SelectActiveExternalAttenuationTable("", "missing"));
                string[] lines = e.Message.Split(Environment.NewLine);
                session.Impl.GetError(out int code, out string description);
                session.Impl.GetErrorString(-380213, out string outOfRange);

                // The message has exactly two lines: the session prefix followed by the
                // description, then "Error code: " with the numeric status.
                Assert.Equal(2, lines.Length);
                Assert.Equal(session._exceptionMessagePrefix + description, lines[0]);
                Assert.StartsWith("Invalid argument.", description);
                Assert.Contains("missing", description);
                Assert.Equal("Error code: -380210", lines[1]);
                Assert.Equal(-380210, code);
                Assert.Equal("Value out of range.", outOfRange);
                // For a code with no known text, the static message still includes the code
                // itself.
                Assert.Contains("-12345", RFmxInstrMXImpl.GetStaticErrorMessage(-12345));
            }
        }

        [Fact]
        public void EachKindOfDriverErrorHasItsExceptionType()
        {
            using (var session = Open())
            {
                var impl = session.Impl;
                // Attribute 1 is stored as a double, so reading it as an I32 is a type mismatch
                // and maps to InvalidOperationException.
                impl.SetAttributeF64("", 1, 1.5);

                Assert.Throws<InvalidOperationException>(() => impl.GetAttributeI32("", 1, out _));
                // A start frequency of 2e9 above a stop of 1e9 maps to
                // ArgumentOutOfRangeException. An empty calibration plane name maps to
                // ArgumentException.
                Assert.Throws<ArgumentOutOfRangeException>(() => impl.SelfCalibrateRange("", 0, 2e9, 1e9, 0, 10));
                Assert.Throws<ArgumentException>(() => impl.EnableCalibrationPlane(""));
            }
        }

        /// <summary>
        /// Each row pairs a status code with the exception type CreateException must produce. Codes
        /// in the same neighbourhood map to different types, and unlisted codes such as -380101,
        /// -379500 and -379300 fall back to RFmxException.
        /// </summary>
        [Theory]
        [InlineData(-380599, typeof(ArgumentException))]
        [InlineData(-380227, typeof(NotImplementedException))]
        [InlineData(-380207, typeof(NotSupportedException))]
        [InlineData(-380452, typeof(InvalidOperationException))]
        [InlineData(-380434, typeof(ArgumentOutOfRangeException))]
        [InlineData(-380594, typeof(InsufficientMemoryException))]
        [InlineData(-380203, typeof(OutOfMemoryException))]
        [InlineData(-380101, typeof(RFmxException))]
        [InlineData(-379611, typeof(ArgumentException))]
        [InlineData(-379614, typeof(ArgumentOutOfRangeException))]
        [InlineData(-379500, typeof(RFmxException))]
        [InlineData(-379309, typeof(ArgumentNullException))]
        [InlineData(-379401, typeof(ArgumentException))]
        [InlineData(-379411, typeof(ArgumentOutOfRangeException))]
        [InlineData(-379300, typeof(RFmxException))]
        public void TheExceptionTypeFollowsTheCodeBands(int status, Type expected)
        {
            Exception e = RFmxInstrMXImpl.CreateException(status, "description", "prefix: ");

            Assert.IsType(expected, e);
            // The prefix and description passed in begin the message, so any code line is appended
            // after them.
            Assert.StartsWith("prefix: description", e.Message);
        }

        [Fact]
        public void TheDescriptionComesFromTheSessionThenTheGlobalErrorThenTheStaticText()
        {
            using (var session = Open())
            {
                // A static call with a handle that belongs to no session sets the global error.
                // QueryError then reports that error's text, which names handle 5.
                Assert.Throws<ArgumentException>(() => RFmxInstrMXImpl.GetNIRfsaResourceDescriptor(new IntPtr(5), out _));
                string global = session.Impl.QueryError(-380210);
                // Queried before the session has produced a -380213 error, this code gives only
                // its fixed text.
                string fixedText = session.Impl.QueryError(-380213);
                Assert.Throws<ArgumentOutOfRangeException>(() => session.Impl.ConvertForPowerUnitsUtility(0, 9, 0, 0, 0, out _));
                // After the failed conversion above, the same code is described with the session's
                // own details ("Units 9 to 0"). This shows that session errors take precedence
                // over the fixed text, and it is why this query must run after the conversion.
                string own = session.Impl.QueryError(-380213);
                // Opening with an empty resource name fails inside the constructor, and its
                // message explains why.
                var opening = Assert.Throws<ArgumentException>(() => new RFmxInstrMX("", ""));

                Assert.Contains("analyzer handle 5", global);
                Assert.Equal("Value out of range.", fixedText);
                Assert.Contains("Units 9 to 0", own);
                Assert.Contains("resource name is empty", opening.Message);
            }
        }

        [Fact]
        public void ErrorsOfStaticCallsCarryTheStaticPrefix()
        {
            // All three calls are static and fail without a session, so each exception message
            // begins with the static prefix instead of a session prefix.
            var descriptor = Assert.Throws<ArgumentException>(() => RFmxInstrMXImpl.GetNIRfsaResourceDescriptor(new IntPtr(5), out _));
            var descriptors = Assert.Throws<ArgumentException>(() =>
            {
                string[] names = null;
                RFmxInstrMXImpl.GetNIRfsaResourceDescriptors(new[] { new IntPtr(5) }, ref names);
            });
            var identifier = Assert.Throws<ArgumentException>(() => RFmxInstrMXImpl.GetSessionUniqueIdentifier("", "", out _));

            Assert.StartsWith(RFmxInstrMX._staticExceptionMessagePrefix, descriptor.Message);
            Assert.StartsWith(RFmxInstrMX._staticExceptionMessagePrefix, descriptors.Message);
            Assert.StartsWith(RFmxInstrMX._staticExceptionMessagePrefix, identifier.Message);
        }
    }
}
