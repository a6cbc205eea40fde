namespace NationalInstruments.RFmx.InstrMX
{
    /// <summary>
    /// The formats in which an external attenuation table is interpolated linearly. The library passes its values to the driver as Int32.
    /// </summary>
    public enum RFmxInstrMXLinearInterpolationFormat
    {
    }
}
