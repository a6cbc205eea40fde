using System;

namespace NationalInstruments.RFmx.InstrMX.Internal
{
    /// <summary>
    /// Checks of parameters made before the driver is called.
    /// </summary>
    internal static class RFmxInstrMXParameterCheck
    {
        /// <summary>
        /// Returns the length the arrays share; a null array counts as empty. Arrays of unequal
        /// length throw an ArgumentException that names the parameters.
        /// </summary>
        internal static int ValidateArrayParameterSizesAreEqual(String[] parameterNames, Array[] parameters)
        {
            int length = (parameters[0] != null) ? parameters[0].Length : 0;
            foreach (Array parameter in parameters)
            {
                if (((parameter != null) ? parameter.Length : 0) != length)
                {
                    throw new ArgumentException(string.Format(RFmxInstrMXExceptionBuilder.GetResourceString("ArraySizesNotEqual"), string.Join(", ", parameterNames)));
                }
            }
            return length;
        }
    }
}
