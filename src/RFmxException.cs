using System;

namespace NationalInstruments.RFmx.InstrMX
{
    /// <summary>
    /// A driver error that no more specific exception type describes.
    /// </summary>
    public class RFmxException : Exception
    {
        public RFmxException(string message)
            : base(message)
        {
        }
    }
}
