namespace NationalInstruments.RFmx.InstrMX
{
    /// <summary>
    /// Which way an S-parameter table faces the device under test. The library passes its values to the driver as Int32.
    /// </summary>
    public enum RFmxInstrMXSParameterOrientation
    {
    }
}
