/*
 * Calls run through Impl in a fixed order. The code writes two attributes and reads them back. It
 * then builds a table named "cable", makes it the active table, sets how it is interpolated, and
 * reads the attenuation that results. Every call is inside the using block, so the session is
 * disposed and its map entry removed even when a call throws.
 */
using System;
using NationalInstruments.RFmx.InstrMX;

namespace NationalInstruments.RFmx.InstrMX.Example
{
    /// <summary>
    /// Opens a session, sets and reads back two attributes, configures an external attenuation
    /// table and reads its value, prints the saved configuration and shows a driver error as the
    /// exception the library throws.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // The first command-line argument names the resource when one is given. Otherwise the
            // default name is used.
            string resourceName = args.Length > 0 ? args[0] : "Analyzer1";
            using (var session = new RFmxInstrMX(resourceName, "Simulate=1"))
            {
                var impl = session.Impl;
                // Attribute ids 1 and 2 are passed as raw numbers with an empty selector string.
                // The reads below use the same ids and the same selector.
                impl.SetAttributeF64("", 1, 2.4e9);
                impl.SetAttributeString("", 2, "PXI_Trig0");
                impl.GetAttributeF64("", 1, out double centerFrequency);
                impl.GetAttributeString("", 2, out string triggerSource);
                Console.WriteLine("Opened {0}: attribute 1 = {1} Hz, attribute 2 = {2}", resourceName, centerFrequency, triggerSource);

                // The two arrays pair up by index: 1e9 with 0.5, 2e9 with 1.0, and 4e9 with 2.5.
                impl.CfgExternalAttenuationTable("", "cable", new[] { 1e9, 2e9, 4e9 }, new[] { 0.5, 1.0, 2.5 });
                impl.SelectActiveExternalAttenuationTable("", "cable");
                // The last argument is a raw Int32 format value.
                impl.ConfigureExternalAttenuationInterpolationLinear("", "cable", 0);
                impl.GetExternalAttenuationTableActualValue("", out double attenuation);
                Console.WriteLine("External attenuation of table 'cable' at the middle of its span: {0} dB", attenuation);

                impl.SaveConfigurationsToJson("", out string json);
                Console.WriteLine("Saved configuration: {0}", json);

                try
                {
                    // Only ArgumentException is caught here. Any other exception type leaves Main,
                    // and the using block still disposes the session.
                    impl.SelectActiveExternalAttenuationTable("", "no such table");
                }
                catch (ArgumentException e)
                {
                    Console.WriteLine("{0}: {1}", e.GetType().Name, e.Message);
                }
            }
        }
    }
}
