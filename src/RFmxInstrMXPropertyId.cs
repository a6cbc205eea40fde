namespace NationalInstruments.RFmx.InstrMX
{
    /// <summary>
    /// The identifiers of the driver's attributes. The library passes its values to the driver as Int32.
    /// </summary>
    public enum RFmxInstrMXPropertyId
    {
    }
}
