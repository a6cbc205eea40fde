/*
 * Each method wraps a description in the exception type that fits the failure, putting the
 * caller's session prefix in front. Localized message texts are looked up in the assembly's
 * resources. Callers pass the prefix in, so the builder holds no session state. Only
 * InvalidInstrumentHandle and DimensionMismatch fetch their own text from resources.
 */
using System;
using System.Globalization;
using System.Resources;

namespace NationalInstruments.RFmx.InstrMX.Internal
{
    /// <summary>
    /// Builds the exceptions the library throws. Each message starts with the prefix that names
    /// the session, followed by the description.
    /// </summary>
    internal static class RFmxInstrMXExceptionBuilder
    {
        /// <summary>
        /// Creating the manager does not load anything. A missing resource set shows up only when
        /// GetString first runs.
        /// </summary>
        private static readonly ResourceManager _resourceManager = new ResourceManager("NationalInstruments.RFmx.InstrMX.Resources", typeof(RFmxInstrMXExceptionBuilder).Assembly);

        internal static string GetResourceString(string name)
        {
            // The name is resolved against the current UI culture at each call, with the usual
            // fallback to neutral resources. A name that is not found gives null.
            return _resourceManager.GetString(name, CultureInfo.CurrentUICulture);
        }

        internal static ArgumentException ArgumentException(string description, string exceptionMessagePrefix)
        {
            // A null prefix or description drops out of the concatenation, so the message is just
            // the other part.
            return new ArgumentException(exceptionMessagePrefix + description);
        }

        internal static NotImplementedException NotImplementedException(string description, string exceptionMessagePrefix)
        {
            return new NotImplementedException(exceptionMessagePrefix + description);
        }

        internal static NotSupportedException NotSupportedException(string description, string exceptionMessagePrefix)
        {
            return new NotSupportedException(exceptionMessagePrefix + description);
        }

        internal static InvalidOperationException InvalidOperationException(string description, string exceptionMessagePrefix)
        {
            return new InvalidOperationException(exceptionMessagePrefix + description);
        }

        internal static ArgumentOutOfRangeException OutOfRange(string description, string exceptionMessagePrefix)
        {
            // The first constructor argument is the parameter name and is left null. The prefixed
            // text becomes the message.
            return new ArgumentOutOfRangeException(null, exceptionMessagePrefix + description);
        }

        internal static InsufficientMemoryException InsufficientMemoryException(string description, string exceptionMessagePrefix)
        {
            return new InsufficientMemoryException(exceptionMessagePrefix + description);
        }

        internal static OutOfMemoryException OutOfMemoryException(string description, string exceptionMessagePrefix)
        {
            return new OutOfMemoryException(exceptionMessagePrefix + description);
        }

        internal static ArgumentNullException NullValue(string description, string exceptionMessagePrefix)
        {
            // As with OutOfRange, no parameter name is set, and the prefixed text is the message.
            return new ArgumentNullException(null, exceptionMessagePrefix + description);
        }

        internal static RFmxException RFmxException(string description, string exceptionMessagePrefix)
        {
            return new RFmxException(exceptionMessagePrefix + description);
        }

        internal static ArgumentException InvalidInstrumentHandle(Exception innerException, string exceptionMessagePrefix)
        {
            // The original exception is kept as InnerException, so the cause found when the handle
            // was checked is not lost.
            return new ArgumentException(exceptionMessagePrefix + GetResourceString("InvalidInstrumentHandle"), innerException);
        }

        internal static ArgumentException DimensionMismatch(string parameterName)
        {
            // The resource text is used as a composite format string with parameterName as its
            // only argument. The same name is set as ParamName. Unlike the other builders, no
            // session prefix is added.
            return new ArgumentException(string.Format(GetResourceString("DimensionMismatch"), parameterName), parameterName);
        }
    }
}
