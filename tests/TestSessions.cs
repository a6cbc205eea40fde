using System;
using NationalInstruments.RFmx.InstrMX;
using Xunit;

// The driver stand-in keeps its state in one process-wide store, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NationalInstruments.RFmx.InstrMX.Tests
{
    /// <summary>
    /// Opens sessions on resource names no other test uses.
    /// </summary>
    internal static class TestSessions
    {
        internal static string NewResourceName()
        {
            return "Dev" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        internal static RFmxInstrMX Open()
        {
            return new RFmxInstrMX(NewResourceName(), "");
        }
    }
}
