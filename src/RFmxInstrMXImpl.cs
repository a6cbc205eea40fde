/*
 * Wraps one native RFmx instrument session. Each instance holds an instrument handle and forwards
 * calls to RFmxInstrMXNativeMethods with it, and most wrappers pass the native status through
 * TestForError. TestForError gets a description from QueryError, picks an exception type by code
 * range in CreateException, and for a short list of codes asks the owning session to drop its map
 * entry. Results of unknown size use two calls: the first, with an empty buffer, reports the size
 * needed, and the second fills a buffer of that size. Static helpers apply the same error handling
 * without a session, while Close and Dispose end the handle's life.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;

namespace NationalInstruments.RFmx.InstrMX.Internal
{
    /// <summary>
    /// Reports failures against the RFmxInstrMX object in _session and keeps one native handle in
    /// _instrumentHandle. Cleanup runs through the public Dispose, which calls the private
    /// Dispose(bool) at the end of the class.
    /// </summary>
    internal sealed class RFmxInstrMXImpl : IDisposable
    {
        //-----------------------------------------------------------------------------
        //                              Fields
        //-----------------------------------------------------------------------------

        private bool _isDisposed;

        /// <summary>
        /// Back-reference set once by the private constructor. TestForError reads its IsDisposed
        /// flag and calls its RemoveCurrentResourceFromMap, and GetException takes the exception
        /// message prefix from it.
        /// </summary>
        private RFmxInstrMX _session;

        /// <summary>
        /// Shared handle object passed to the native GetError and GetErrorString when no
        /// session-specific handle is meant. This lets the static methods and the fallback paths in
        /// QueryError get error text without an open instance.
        /// </summary>
        internal static readonly RFmxInstrMXHandle NullInstrumentHandle = new RFmxInstrMXHandle(false);

        /// <summary>
        /// Current native handle. Each constructor assigns it, and Close may replace it. Every
        /// wrapper reads it through InstrumentHandle at call time, so a replacement made by Close
        /// applies to all later calls without further bookkeeping.
        /// </summary>
        private RFmxInstrMXHandle _instrumentHandle;
 
        //-----------------------------------------------------------------------------
        //                              Properties
        //-----------------------------------------------------------------------------
        
        internal RFmxInstrMX Session
        {
            get { return _session; }
        }

        /// <summary>
        /// Wrappers never cache this value and always read it fresh. After Close swaps in a
        /// non-owning handle, the next native call already uses the replacement.
        /// </summary>
        internal RFmxInstrMXHandle InstrumentHandle
        {
            get { return _instrumentHandle; }
        }

        //-----------------------------------------------------------------------------
        //                           Constructors
        //-----------------------------------------------------------------------------
        private RFmxInstrMXImpl(RFmxInstrMX session)
        {
            // Runs before the body of each session-taking constructor, so Session is set before
            // any native call. TestForError needs Session on a failed call to read IsDisposed and
            // the message prefix.
            _session = session;
        }

        /// <summary>
        /// Opens a session by resource name and option string. isNewSession is written by the
        /// native Initialize call and handed back to the caller unchanged; nothing in this class
        /// reads it.
        /// </summary>
        internal RFmxInstrMXImpl(RFmxInstrMX session, string resourceName, string optionString, out bool isNewSession)
            : this(session)
        {
            // Call Init Method in P/Invoke
            RFmxInstrMXHandle newHandle;
            int 
                rfmxInstrMXError = RFmxInstrMXNativeMethods.Initialize(resourceName: resourceName, optionString: optionString, instrumentHandle: out newHandle, isNewSession: out isNewSession);
            // The handle is stored before the status is checked. TestForError reaches QueryError,
            // which calls GetError on InstrumentHandle, so the error text for a failed open can be
            // looked up on the handle the driver just returned.
            _instrumentHandle = newHandle;
            // A negative status throws out of the constructor, and the caller gets no instance.
            // Zero or a positive status leaves the new handle in place.
            TestForError(rfmxInstrMXError);
        }

        /// <summary>
        /// Builds the session on top of an existing NI-RFSA session pointer. It uses the same order
        /// as the resource-name constructor: store the returned handle first, then check the
        /// status, so error text can be queried on it.
        /// </summary>
        internal RFmxInstrMXImpl(RFmxInstrMX session, IntPtr niRfsaHandle):
            this(session)
        {
            // Call Init Method in P/Invoke
            RFmxInstrMXHandle newHandle;
            int
                rfmxInstrMXError = RFmxInstrMXNativeMethods.InitializeFromNIRFSASession(niRfsaHandle: niRfsaHandle, instrumentHandle: out newHandle);
            _instrumentHandle = newHandle;
            TestForError(rfmxInstrMXError);
        }

        /// <summary>
        /// Adopts a raw handle made elsewhere instead of opening a session. ownsHandle is passed to
        /// RFmxInstrMXHandle.CreateFromCHandle unchanged. The only native call made here is the
        /// probe read below.
        /// </summary>
        internal RFmxInstrMXImpl(RFmxInstrMX session, IntPtr instrumentHandle, bool ownsHandle)
           : this(session)
        {
            _instrumentHandle = RFmxInstrMXHandle.CreateFromCHandle(instrumentHandle, ownsHandle);
            try
            {
                Int32 getVal;
                // The probe reads integer attribute 31 with an empty selector. The value itself is
                // thrown away; the read only tests whether calls on the adopted pointer succeed.
                GetAttributeI32("", 31, out getVal);
            }
            catch (Exception ex)
            {
                // Any failure of the probe, whether TestForError's RFmx exception or some other
                // exception, is wrapped as an invalid-handle error. The original exception goes in
                // as the cause, and the static message prefix is used.
                throw RFmxInstrMXExceptionBuilder.InvalidInstrumentHandle(ex, RFmxInstrMX._staticExceptionMessagePrefix);
            }
        }

        /// <summary>
        /// Builds one session from several NI-RFSA pointers. niRfsaHandle must be non-null, because
        /// its Length is read both by GetHandles and for the analyzer count. The converted array
        /// and the count sent therefore always agree.
        /// </summary>
        internal RFmxInstrMXImpl(RFmxInstrMX session, IntPtr[] niRfsaHandle)
            : this(session)
        {
            // Call Init Method in P/Invoke
            RFmxInstrMXHandle newHandle;
            // Each pointer is narrowed to a 32-bit unsigned value before it reaches native code;
            // GetHandles shows how the narrowing works.
            uint[] handles = GetHandles(niRfsaHandle);
            int
                rfmxInstrMXError = RFmxInstrMXNativeMethods.InitializeFromNIRFSASessionArray(analyzerHandles: handles, numberOfAnalyzers: niRfsaHandle.Length, instrumentHandle: out newHandle);
            _instrumentHandle = newHandle;
            TestForError(rfmxInstrMXError);
        }
        // ----------------
        //// Custom Methods
        // ----------------
        internal static String[] SplitStringByComma(string commaSeperatedString)
        {
            // Splits the comma-joined lists the driver returns. Empty pieces are dropped but
            // spaces are kept: "a,,b," gives ["a","b"], "a, b" gives ["a"," b"], and "" gives an
            // empty array. A null argument throws NullReferenceException.
            return commaSeperatedString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Converts pointer handles into the uint array that the native multi-analyzer calls take.
        /// The output has one entry per input, in the same order. The constructor and
        /// GetNIRfsaResourceDescriptors both use it.
        /// </summary>
        internal static uint[] GetHandles(IntPtr[] niRfsaHandles)
        {
            uint[] handles = new uint[niRfsaHandles.Length];
            for (int i = 0; i < niRfsaHandles.Length; i++)
            {
                // ToInt32 narrows the pointer to 32 bits, and the unchecked cast then reinterprets
                // the sign bit. An IntPtr holding 5 stays 5, while one holding -1 becomes
                // 4294967295.
                handles[i] = unchecked((uint)niRfsaHandles[i].ToInt32());
            }
            return handles;
        }

        /// <summary>
        /// Forwards the reference source name and frequency for the channel picked by the selector.
        /// No values are checked here; a negative status throws through TestForError, and any other
        /// status is returned.
        /// </summary>
        internal Int32 ConfigureFrequencyReference(String channelName, String frequencyReferenceSource, Double frequencyReferenceFrequency)
        {
            return TestForError(RFmxInstrMXNativeMethods.ConfigureFrequencyReference(instrumentHandle: InstrumentHandle,
                                                                       selectorString: channelName,
                                                                       frequencyReferenceSource: frequencyReferenceSource,
                                                                       frequencyReferenceFrequency: frequencyReferenceFrequency));
        }

        /// <summary>
        /// mechanicalAttenuationAuto is sent as a raw Int32, not a bool, and
        /// mechanicalAttenuationValue as a Double. This method checks neither value's range.
        /// </summary>
        internal Int32 ConfigureMechanicalAttenuation(String channelName, Int32 mechanicalAttenuationAuto, Double mechanicalAttenuationValue)
        {
            return TestForError(RFmxInstrMXNativeMethods.ConfigureMechanicalAttenuation(instrumentHandle: InstrumentHandle,
                                                                       selectorString: channelName,
                                                                       mechanicalAttenuationAuto: mechanicalAttenuationAuto,
                                                                       mechanicalAttenuationValue: mechanicalAttenuationValue));
        }

        /// <summary>
        /// Follows the same pattern as ConfigureMechanicalAttenuation for RF attenuation: an Int32
        /// auto flag and a Double value, forwarded as given.
        /// </summary>
        internal Int32 ConfigureRFAttenuation(String channelName, Int32 attenuationAuto, Double attenuationValue)
        {
            return TestForError(RFmxInstrMXNativeMethods.ConfigureRFAttenuation(instrumentHandle: InstrumentHandle,
                                                                       selectorString: channelName,
                                                                       attenuationAuto: attenuationAuto,
                                                                       attenuationValue: attenuationValue));
        }

        /// <summary>
        /// This closes the raw handle passed in, not necessarily InstrumentHandle. forceDestroy is
        /// passed through to the native call. When it is InstrumentHandle, that handle is marked
        /// invalid and replaced by one of the same value that owns nothing, so disposing does not
        /// close it a second time and later calls still reach the driver with the closed value.
        /// </summary>
        internal Int32 Close(IntPtr instrumentHandle, bool forceDestroy)
        {
            // TestForError runs before the comparison below. A failed native close therefore
            // throws before any handle swap, and InstrumentHandle stays the object it was.
            Int32 rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.Close(instrumentHandle: instrumentHandle,
                                                                       forceDestroy: forceDestroy));
            if (instrumentHandle == InstrumentHandle.DangerousGetHandle())
            {
                InstrumentHandle.SetHandleAsInvalid();
                // Any code still holding the old handle object now sees it as invalid, while this
                // instance continues with the new non-owning wrapper.
                _instrumentHandle = RFmxInstrMXHandle.CreateFromCHandle(instrumentHandle, false);
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Takes no selector string, unlike the attribute calls. exportSignalSource is a raw Int32
        /// code and exportSignalOutputTerminal a terminal name, both passed through unchecked.
        /// </summary>
        internal Int32 ExportSignal(Int32 exportSignalSource, String exportSignalOutputTerminal)
        {
            return TestForError(RFmxInstrMXNativeMethods.ExportSignal(instrumentHandle: InstrumentHandle,
                                                                       exportSignalSource: exportSignalSource,
                                                                       exportSignalOutputTerminal: exportSignalOutputTerminal));
        }

        /// <summary>
        /// Reads a boolean through the native 32-bit integer getter. Convert.ToBoolean maps 0 to
        /// false and any other value, such as 1 or 2, to true. If the read fails, TestForError
        /// throws before value is assigned.
        /// </summary>
        internal Int32 GetAttributeBool(String channelName, Int32 attributeID, out Boolean value)
        {
            Int32 attrVal;
            Int32 rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeI32(  instrumentHandle: InstrumentHandle,
                                                                                                               selectorString: channelName,
                                                                                                               attributeId: attributeID,
                                                                                                               attrVal: out attrVal));

            value = Convert.ToBoolean(attrVal);
            return rfmxInstrMXError;
        }
        /// <summary>
        /// Double getter. The out value is whatever the native call wrote, returned together with
        /// the checked status.
        /// </summary>
        internal Int32 GetAttributeF64(String channelName, Int32 attributeID, out Double attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeF64(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString:channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }
        /// <summary>
        /// Integer getter. Besides normal use, the handle-adopting constructor calls it as its
        /// validity probe, so a failure here becomes an invalid-handle exception there.
        /// </summary>
        internal Int32 GetAttributeI32(String channelName, Int32 attributeID, out Int32 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeI32(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }
        /// <summary>
        /// String getter. Buffer handling for the out string is defined by the native declaration,
        /// so no size query happens here, unlike the list getters further down.
        /// </summary>
        internal Int32 GetAttributeString(String channelName, Int32 attributeID, out String value)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeString(intrumentHandle: InstrumentHandle,
                                                                                                 selectorString: channelName,
                                                                                                 attributeId: attributeID,
                                                                                                 attrVal: out value));
        }
        /// <summary>
        /// Returns the NI-RFSA session pointer the driver associates with this instrument handle.
        /// GetNIRfsaSessionArray further down is the multi-analyzer counterpart.
        /// </summary>
        internal Int32 GetNIRFSASession(out IntPtr nIRFSASession)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetNIRFSASession(instrumentHandle: InstrumentHandle,
                                                                  nIRFSASession: out nIRFSASession));
        }
        
        /// <summary>
        /// Reads the stored error code and description for this handle. If this call itself fails,
        /// TestForError reaches QueryError, which calls the native GetError directly, so there is
        /// no loop back into this method.
        /// </summary>
        internal Int32 GetError(out Int32 errorCode, out String errorDescription)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetError(instrumentHandle: InstrumentHandle, errorCode: out errorCode, errorDescription: out errorDescription));
        }

        /// <summary>
        /// Looks up the text for a given code on this handle. GetStaticErrorMessage does the same
        /// with NullInstrumentHandle when no instance is available.
        /// </summary>
        internal Int32 GetErrorString(Int32 errorCode, out String errorDescription)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetErrorString(instrumentHandle: InstrumentHandle, errorCode: errorCode, errorDescription: out errorDescription));
        }

        /// <summary>
        /// Unlike the resource-name constructor, this returns the new handle through handleOut and
        /// leaves _instrumentHandle untouched, so this instance does not track the returned handle.
        /// </summary>
        internal Int32 Initialize(String resourceName, String optionString, out RFmxInstrMXHandle handleOut, out Boolean isNewSession)
        {
            return TestForError(RFmxInstrMXNativeMethods.Initialize(resourceName: resourceName, optionString: optionString, instrumentHandle: out handleOut, isNewSession: out isNewSession));
        }

        /// <summary>
        /// Static, so TestForError and its session lookups are unavailable. A negative status is
        /// turned into an exception directly, using GetStaticErrorMessage and the static prefix.
        /// Zero or a positive status is returned with resourceName as written.
        /// </summary>
        internal static Int32 GetNIRfsaResourceDescriptor(IntPtr niRfsaHandle, out String resourceName)
        {
            int rfsaError = RFmxInstrMXNativeMethods.GetNIRfsaResourceDescriptor(rfsaHandle: niRfsaHandle, 
                                                                                 rfsaResourceDescriptor: out resourceName);
            if (rfsaError < 0)
            {
                string errorMessage = GetStaticErrorMessage(rfsaError);
                throw CreateException(rfsaError, errorMessage, RFmxInstrMX._staticExceptionMessagePrefix);
            }
            return rfsaError;
        }
        
        /// <summary>
        /// Native reset of this handle's configuration. The status is checked the same way as in
        /// the other wrappers.
        /// </summary>
        internal Int32 ResetToDefault()
        {
            return TestForError(RFmxInstrMXNativeMethods.ResetToDefault(instrumentHandle: InstrumentHandle));
        }

        /// <summary>
        /// The property id enum is cast to its underlying int for the native call, so any enum
        /// value, even one not defined, is sent as its number.
        /// </summary>
        internal Int32 ResetAttribute(string channelName, RFmxInstrMXPropertyId attributeIdentifier)
        {
            return TestForError(RFmxInstrMXNativeMethods.ResetAttribute(instrumentHandle: InstrumentHandle, selectorString: channelName, attributeId: (int)attributeIdentifier));
        }

        /// <summary>
        /// Native driver reset for this handle. It takes no selector, unlike ResetAttribute.
        /// </summary>
        internal Int32 ResetDriver()
        {
            return TestForError(RFmxInstrMXNativeMethods.ResetDriver(instrumentHandle: InstrumentHandle));
        }

        /// <summary>
        /// author receives an Int32 from the driver and is returned as is; this method gives it no
        /// meaning.
        /// </summary>
        internal Int32 GetAttributeAuthor(String selectorString, Int32 attributeIdentifier, out Int32 author)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeAuthor(instrumentHandle: InstrumentHandle, selectorString:selectorString, attributeId: attributeIdentifier, author: out author));
        }
        /// <summary>
        /// Bool setter built on the 32-bit integer setter. Convert.ToInt32 sends true as 1 and
        /// false as 0, which GetAttributeBool reads back through its nonzero test.
        /// </summary>
        internal Int32 SetAttributeBool(string channelName, Int32 attributeID, Boolean value)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetAttributeI32(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: Convert.ToInt32( value)));
        }
        /// <summary>
        /// Double setter. There is no range or NaN check here, so any double is handed to the
        /// driver.
        /// </summary>
        internal Int32 SetAttributeF64(string channelName, Int32 attributeID, Double attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetAttributeF64(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: attrVal));
        }
        /// <summary>
        /// 32-bit integer setter. SetAttributeBool routes through the same native call.
        /// </summary>
        internal Int32 SetAttributeI32(string channelName, Int32 attributeID, Int32 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetAttributeI32(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: attrVal));
        }
        /// <summary>
        /// 64-bit integer setter, paired with GetAttributeI64 below.
        /// </summary>
        internal Int32 SetAttributeI64(string channelName, Int32 attributeID, Int64 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetAttributeI64(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: attrVal));
        }
        /// <summary>
        /// String setter. The string goes to the native call without a length argument; its
        /// marshalling is set by the native declaration.
        /// </summary>
        internal Int32 SetAttributeString(string channelName, Int32 attributeID, String attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetAttributeString(intrumentHandle: InstrumentHandle,
                                                                                                 selectorString: channelName,
                                                                                                 attributeId: attributeID,
                                                                                                 attrVal: attrVal));
        }
        
        /// <summary>
        /// 64-bit integer getter, the read side of SetAttributeI64.
        /// </summary>
        internal Int32 GetAttributeI64(String channelName, Int32 attributeID, out Int64 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeI64(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }
        

        /// <summary>
        /// 16-bit signed getter. Unlike the bool getter, it has no widening or conversion: the out
        /// type matches the native parameter.
        /// </summary>
        internal Int32 GetAttributeI16(String channelName, Int32 attributeID, out Int16 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeI16(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }
        
        /// <summary>
        /// 16-bit signed setter, paired with GetAttributeI16.
        /// </summary>
        internal Int32 SetAttributeI16(String channelName, Int32 attributeID, Int16 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetAttributeI16(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: attrVal));
        }

        /// <summary>
        /// Single-precision float getter. The value stays a Single and is not widened to Double.
        /// </summary>
        internal Int32 GetAttributeF32(String channelName, Int32 attributeID, out Single attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeF32(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }

        /// <summary>
        /// Single-precision float setter, paired with GetAttributeF32.
        /// </summary>
        internal Int32 SetAttributeF32(String channelName, Int32 attributeID, Single attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetAttributeF32(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: attrVal));
        }

        /// <summary>
        /// Signed 8-bit setter. The SByte range -128 to 127 is enforced by the C# type itself.
        /// </summary>
        internal Int32 SetAttributeI8(String channelName, Int32 attributeID, SByte attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetAttributeI8(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: attrVal));
        }

        /// <summary>
        /// Signed 8-bit getter, paired with SetAttributeI8.
        /// </summary>
        internal Int32 GetAttributeI8(String channelName, Int32 attributeID, out SByte attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeI8(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }

        /// <summary>
        /// Unsigned 8-bit setter. The Byte type limits values to 0 to 255.
        /// </summary>
        internal Int32 SetAttributeU8(String channelName, Int32 attributeID, Byte attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetAttributeU8(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: attrVal));
        }

        /// <summary>
        /// Unsigned 8-bit getter, paired with SetAttributeU8.
        /// </summary>
        internal Int32 GetAttributeU8(String channelName, Int32 attributeID, out Byte attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeU8(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }

        /// <summary>
        /// Unsigned 16-bit setter, paired with GetAttributeU16.
        /// </summary>
        internal Int32 SetAttributeU16(String channelName, Int32 attributeID, UInt16 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetAttributeU16(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: attrVal));
        }

        /// <summary>
        /// Unsigned 16-bit getter, paired with SetAttributeU16.
        /// </summary>
        internal Int32 GetAttributeU16(String channelName, Int32 attributeID, out UInt16 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeU16(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }

        /// <summary>
        /// Unsigned 32-bit setter, paired with GetAttributeU32.
        /// </summary>
        internal Int32 SetAttributeU32(String channelName, Int32 attributeID, UInt32 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetAttributeU32(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: attrVal));
        }

        /// <summary>
        /// Unsigned 32-bit getter, paired with SetAttributeU32.
        /// </summary>
        internal Int32 GetAttributeU32(String channelName, Int32 attributeID, out UInt32 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeU32(  instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }

        /// <summary>
        /// Reads an array in two calls. The first passes a null array with capacity 0 and gets back
        /// only the element count. y is reused when its length already equals that count and
        /// replaced otherwise, so callers must use the array returned through ref. Example: with 4
        /// stored values, a y of length 4 is filled in place, while a y of length 10 becomes a new
        /// array of 4.
        /// </summary>
        internal Int32 GetAttributeI8Array(string selectorString, Int32 attributeId, ref SByte[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            SByte[] value = null;
            // arraySize receives 0 because by-value arguments are evaluated before the call; the
            // count is then written into the same variable through numberOfElements.
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeI8Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            // TestForError has already thrown on a negative status, so this block follows any
            // successful first call. A count of 0 leaves y as an empty array, and the second call
            // is still made with capacity 0.
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new sbyte[actualArraySize];
                }
                // The capacity sent is actualArraySize from the first call, which equals y.Length
                // after the check above.
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeI8Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// A null y is sent as a null array with size 0; otherwise the full length is sent, so the
        /// whole array is always written.
        /// </summary>
        internal Int32 SetAttributeI8Array(string selectorString, Int32 attributeId, SByte[] y)
        {
            Int32 size = ((y != null) ? y.Length : 0);
            return TestForError(RFmxInstrMXNativeMethods.InstrSetAttributeI8Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: y, arraySize: size));
        }

        /// <summary>
        /// Same two-call read as GetAttributeI8Array for Int32 values. The count comes from the
        /// first call, y is kept or replaced to match it, and the second call fills it.
        /// </summary>
        internal Int32 GetAttributeI32Array(string selectorString, Int32 attributeId, ref Int32[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            Int32[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeI32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new int[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeI32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Int32 array setter. A null array goes out with size 0, as in SetAttributeI8Array.
        /// </summary>
        internal Int32 SetAttributeI32Array(string selectorString, Int32 attributeId, Int32[] y)
        {
            Int32 size = ((y != null) ? y.Length : 0);
            return TestForError(RFmxInstrMXNativeMethods.InstrSetAttributeI32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: y, arraySize: size));
        }

        /// <summary>
        /// Two-call read for Int64 arrays. Example: a reported count of 3 with y null gives a new
        /// long[3], which the second call fills.
        /// </summary>
        internal Int32 GetAttributeI64Array(string selectorString, Int32 attributeId, ref Int64[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            Int64[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeI64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new long[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeI64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Int64 array setter, sending y.Length or 0 for null.
        /// </summary>
        internal Int32 SetAttributeI64Array(string selectorString, Int32 attributeId, Int64[] y)
        {
            Int32 size = ((y != null) ? y.Length : 0);
            return TestForError(RFmxInstrMXNativeMethods.InstrSetAttributeI64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: y, arraySize: size));
        }

        /// <summary>
        /// Two-call read for UInt64 arrays, with the same reuse rule: y keeps its identity only
        /// when its length already matches the reported count.
        /// </summary>
        internal Int32 GetAttributeU64Array(string selectorString, Int32 attributeId, ref UInt64[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            UInt64[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeU64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new ulong[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeU64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// UInt64 array setter. A null array is passed with size 0.
        /// </summary>
        internal Int32 SetAttributeU64Array(string selectorString, Int32 attributeId, UInt64[] y)
        {
            Int32 size = ((y != null) ? y.Length : 0);
            return TestForError(RFmxInstrMXNativeMethods.InstrSetAttributeU64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: y, arraySize: size));
        }

        /// <summary>
        /// Two-call read for byte arrays. A y of matching length is filled in place, so a caller
        /// can keep one buffer across repeated reads of a fixed-size attribute.
        /// </summary>
        internal Int32 GetAttributeU8Array(string selectorString, Int32 attributeId, ref Byte[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            Byte[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeU8Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new byte[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeU8Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Byte array setter, forwarding the array and its length.
        /// </summary>
        internal Int32 SetAttributeU8Array(string selectorString, Int32 attributeId, Byte[] y)
        {
            Int32 size = ((y != null) ? y.Length : 0);
            return TestForError(RFmxInstrMXNativeMethods.InstrSetAttributeU8Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: y, arraySize: size));
        }

        /// <summary>
        /// Two-call read for UInt32 arrays. The first call's count decides both the length of y and
        /// the capacity sent on the second call.
        /// </summary>
        internal Int32 GetAttributeU32Array(string selectorString, Int32 attributeId, ref UInt32[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            UInt32[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeU32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new uint[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeU32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// UInt32 array setter. Its size is 0 for null, otherwise the array length.
        /// </summary>
        internal Int32 SetAttributeU32Array(string selectorString, Int32 attributeId, UInt32[] y)
        {
            Int32 size = ((y != null) ? y.Length : 0);
            return TestForError(RFmxInstrMXNativeMethods.InstrSetAttributeU32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: y, arraySize: size));
        }

        /// <summary>
        /// Two-call read for Single arrays, following the same sizing rule as the other array
        /// getters.
        /// </summary>
        internal Int32 GetAttributeF32Array(string selectorString, Int32 attributeId, ref Single[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            Single[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeF32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new float[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeF32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Single array setter. No element checks are made here.
        /// </summary>
        internal Int32 SetAttributeF32Array(string selectorString, Int32 attributeId, Single[] y)
        {
            Int32 size = ((y != null) ? y.Length : 0);
            return TestForError(RFmxInstrMXNativeMethods.InstrSetAttributeF32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: y, arraySize: size));
        }

        /// <summary>
        /// Two-call read for Double arrays. Example: a count of 0 turns a non-empty y into an empty
        /// double array.
        /// </summary>
        internal Int32 GetAttributeF64Array(string selectorString, Int32 attributeId, ref Double[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            Double[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeF64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new double[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeF64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Double array setter. A null array is sent with size 0.
        /// </summary>
        internal Int32 SetAttributeF64Array(string selectorString, Int32 attributeId, Double[] y)
        {
            Int32 size = ((y != null) ? y.Length : 0);
            return TestForError(RFmxInstrMXNativeMethods.InstrSetAttributeF64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: y, arraySize: size));
        }

        /// <summary>
        /// Two-call read for arrays of ComplexSingle from the NationalInstruments namespace. Each
        /// element travels as one value of that struct type.
        /// </summary>
        internal Int32 GetAttributeComplexSingleArray(string selectorString, Int32 attributeId, ref ComplexSingle[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            ComplexSingle[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeComplexSingleArray(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new NationalInstruments.ComplexSingle[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeComplexSingleArray(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// ComplexSingle array setter, sending the element count, not the number of float
        /// components.
        /// </summary>
        internal Int32 SetAttributeComplexSingleArray(string selectorString, Int32 attributeId, ComplexSingle[] y)
        {
            Int32 size = ((y != null) ? y.Length : 0);
            return TestForError(RFmxInstrMXNativeMethods.InstrSetAttributeComplexSingleArray(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: y, arraySize: size));
        }

        /// <summary>
        /// Two-call read for ComplexDouble arrays, using the same reuse-or-replace rule for y.
        /// </summary>
        internal Int32 GetAttributeComplexDoubleArray(string selectorString, Int32 attributeId, ref ComplexDouble[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            ComplexDouble[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeComplexDoubleArray(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new NationalInstruments.ComplexDouble[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.InstrGetAttributeComplexDoubleArray(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// ComplexDouble array setter. Its size is the element count, or 0 for null.
        /// </summary>
        internal Int32 SetAttributeComplexDoubleArray(string selectorString, Int32 attributeId, ComplexDouble[] y)
        {
            Int32 size = ((y != null) ? y.Length : 0);
            return TestForError(RFmxInstrMXNativeMethods.InstrSetAttributeComplexDoubleArray(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: y, arraySize: size));
        }

        


        /// <summary>
        /// Passes the timeout as a Double without conversion. What it means on the native side is
        /// not set here.
        /// </summary>
        internal Int32 WaitForAcquisitionComplete(Double timeout)
        {
            return TestForError(RFmxInstrMXNativeMethods.WaitForAcquisitionComplete(instrumentHandle: InstrumentHandle, timeout: timeout));
        }
        /// <summary>
        /// Saves all configurations to filePath. The path string is passed through unchanged.
        /// </summary>
        internal Int32 SaveAllConfigurations(String filePath)
        {
            return TestForError(RFmxInstrMXNativeMethods.SaveAllConfigurations(instrumentHandle: InstrumentHandle, filePath: filePath));
        }
        /// <summary>
        /// The length sent is jsonString.Length, counted in UTF-16 code units. A null jsonString
        /// throws NullReferenceException before the native call.
        /// </summary>
        internal Int32 LoadConfigurationsFromJson(String jsonString)
        {
            return TestForError(RFmxInstrMXNativeMethods.LoadConfigurationsFromJson(intrumentHandle: InstrumentHandle, jsonString: jsonString, jsonStringLength: jsonString.Length));
        }
        /// <summary>
        /// The Boolean argument goes straight to the native declaration, unlike most flags here,
        /// which are converted to Int32 first.
        /// </summary>
        internal Int32 LoadAllConfigurations(string filePath, Boolean loadRFInstrConfiguration)
        {
            return TestForError(RFmxInstrMXNativeMethods.LoadAllConfigurations(instrumentHandle: InstrumentHandle, filePath: filePath, loadRFInstrConfiguration: loadRFInstrConfiguration));
        }
        /// <summary>
        /// Resets the entire session behind this handle in one native call with no selector.
        /// </summary>
        internal Int32 ResetEntireSession()
        {
            return TestForError(RFmxInstrMXNativeMethods.ResetEntireSession(instrumentHandle: InstrumentHandle));
        }
        /// <summary>
        /// The native call reports completion as an Int32. Convert.ToBoolean turns any nonzero
        /// value into true; if the status is negative, TestForError throws before done is set.
        /// </summary>
        internal Int32 CheckAcquisitionStatus(out System.Boolean done)
        {
            Int32 rfmxInstrMXError;
            Int32 doneInternal;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.CheckAcquisitionStatus(instrumentHandle: InstrumentHandle, done: out doneInternal));
            done = Convert.ToBoolean(doneInternal);
            return rfmxInstrMXError;
        }
        /// <summary>
        /// Makes a named external attenuation table active for the selector. Both strings are
        /// forwarded unchanged.
        /// </summary>
        internal Int32 SelectActiveExternalAttenuationTable(string selectorString, string tableName)
        {
            return TestForError(RFmxInstrMXNativeMethods.SelectActiveExternalAttenuationTable(instrumentHandle: InstrumentHandle, selectorString: selectorString, tableName: tableName));
        }
        internal Int32 CfgExternalAttenuationTable(string selectorString, string tableName, double[] frequency, double[] externalAttenuation)
        {
            // RFmxInstrMXParameterCheck compares the two array lengths and supplies the single
            // count sent as calibrationDataSize, so the driver gets one length for both arrays.
            int calibrationDataSize = RFmxInstrMXParameterCheck.ValidateArrayParameterSizesAreEqual(new String[] { "frequency", "externalAttenuation" }, new Array[] { frequency, externalAttenuation });
            // Empty arrays are sent as null, while null stays null and non-empty arrays pass
            // unchanged. Example: frequency = new double[0] goes out as null together with the
            // count from the check above.
            return TestForError(RFmxInstrMXNativeMethods.CfgExternalAttenuationTable(instrumentHandle: InstrumentHandle, selectorString: selectorString, tableName: tableName, frequency: ((frequency != null) && (frequency.Length == 0)) ? null : frequency, externalAttenuation: ((externalAttenuation != null) && (externalAttenuation.Length == 0)) ? null : externalAttenuation, calibrationDataSize: calibrationDataSize));
        }
        /// <summary>
        /// Deletes every external attenuation table for the selector in one call.
        /// </summary>
        internal Int32 DeleteAllExternalAttenuationTables(string selectorString)
        {
            return TestForError(RFmxInstrMXNativeMethods.DeleteAllExternalAttenuationTables(instrumentHandle: InstrumentHandle, selectorString: selectorString));
        }
        /// <summary>
        /// Disables the calibration plane for the selector. EnableCalibrationPlane below is its
        /// counterpart.
        /// </summary>
        internal Int32 DisableCalibrationPlane(string selectorString)
        {
            return TestForError(RFmxInstrMXNativeMethods.DisableCalibrationPlane(instrumentHandle: InstrumentHandle, selectorString: selectorString));
        }
        /// <summary>
        /// Enables the calibration plane named by the selector.
        /// </summary>
        internal Int32 EnableCalibrationPlane(string selectorString)
        {
            return TestForError(RFmxInstrMXNativeMethods.EnableCalibrationPlane(instrumentHandle: InstrumentHandle, selectorString: selectorString));
        }
        /// <summary>
        /// Deletes one named table. The selector and table name are forwarded unchanged.
        /// </summary>
        internal Int32 DeleteExternalAttenuationTable(string selectorString, string tableName)
        {
            return TestForError(RFmxInstrMXNativeMethods.DeleteExternalAttenuationTable(instrumentHandle: InstrumentHandle, selectorString: selectorString, tableName: tableName));
        }
        /// <summary>
        /// Both outputs come straight from the native call; the Boolean is marshalled by the native
        /// declaration, not by Convert.
        /// </summary>
        internal Int32 CheckIfSignalExists(string signalName, out System.Boolean signalConfigurationExists, out Int32 localPersonality)
        {
            return TestForError(RFmxInstrMXNativeMethods.CheckIfSignalExists(instrumentHandle: InstrumentHandle, signalName: signalName, signalConfigurationExists: out signalConfigurationExists, localPersonality: out localPersonality));
        }
        /// <summary>
        /// Same shape as CheckIfSignalExists, but for named lists.
        /// </summary>
        internal Int32 CheckIfListExists(string listName, out System.Boolean listExists, out Int32 localPersonality)
        {
            return TestForError(RFmxInstrMXNativeMethods.CheckIfListExists(instrumentHandle: InstrumentHandle, listName: listName, listExists: out listExists, localPersonality: out localPersonality));
        }
        /// <summary>
        /// Returns an Int32 session value, not an IntPtr as GetNIRFSASession does.
        /// </summary>
        internal Int32 GetNIVnasdiSession(out Int32 NIVnasdiSession)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetNIVnasdiSession(instrumentHandle: InstrumentHandle, NIVnasdiSession: out NIVnasdiSession));
        }

        /// <summary>
        /// powerCompensationEnabled is passed as a raw Int32, not converted from a bool.
        /// </summary>
        internal Int32 ConfigureSParameterExternalAttenuationPowerCompensationEnabled(string selectorString, Int32 powerCompensationEnabled)
        {
            return TestForError(RFmxInstrMXNativeMethods.ConfigureSParameterExternalAttenuationPowerCompensationEnabled(instrumentHandle: InstrumentHandle, selectorString: selectorString, powerCompensationEnabled: powerCompensationEnabled));
        }


        /// <summary>
        /// Two-call read of a comma list in which the first call's non-negative status is the
        /// buffer size needed, not a plain success code. A StringBuilder with that capacity is
        /// made, and the same number is sent as arraySize on the second call. Example: the first
        /// call returns 30, the buffer holds 30, and text "a,b" yields ["a","b"].
        /// </summary>
        internal Int32 GetAvailablePaths(string selectorString, ref string[] availablePaths)
        {
            Int32 bufferSize = 0;
            Int32 rfmxInstrMXError = default(Int32);
            StringBuilder availablePathsBuffer = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAvailablePaths(instrumentHandle: InstrumentHandle, selectorString: selectorString, arraySize: bufferSize, availablePaths: availablePathsBuffer));
            if (rfmxInstrMXError >= 0)
            {
                // Inside this block the status is non-negative, so a new buffer is always created
                // here, sized from the first call.
                if (((availablePathsBuffer == null)) || (rfmxInstrMXError >= 0))
                {
                    availablePathsBuffer = new StringBuilder(rfmxInstrMXError);
                }
                // The second call's status is what the method returns, so callers can receive a
                // positive number.
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAvailablePaths(instrumentHandle: InstrumentHandle, selectorString: selectorString, arraySize: rfmxInstrMXError, availablePaths: availablePathsBuffer));
            }
            availablePaths = RFmxInstrMXImpl.SplitStringByComma(availablePathsBuffer.ToString());
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Two-call read of two outputs at once. The first call sends no name buffer, size 0 and no
        /// personality array, and learns the needed name-buffer size and the personality count.
        /// personality is reused if its length matches and replaced otherwise. The second call
        /// fills both, and the names are split on commas with empty entries dropped.
        /// </summary>
        internal Int32 GetSignalConfigurationNames(string selectorString, Int32 personalityFilter, ref string[] signalNames, ref Int32[] personality)
        {
            Int32 rfmxInstrMXError;
            Int32 numberOfSignalsConfigureNamesRequired = 0;
            Int32 sizeOfSignalNamesBufferInput = 0;
            Int32 numberOfPersonalitiesOut = 0;
            Int32[] personalityOut = null;
            StringBuilder signalNamesBuffer = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetSignalConfigurationNames(instrumentHandle: InstrumentHandle, selectorString: selectorString, personalityFilter: personalityFilter, signalNames: signalNamesBuffer, arraySize: sizeOfSignalNamesBufferInput, numberOfSignalConfigurationsRequired: out numberOfSignalsConfigureNamesRequired, personality: ref personalityOut, numberOfPersonalitiesInput: sizeOfSignalNamesBufferInput, numberOfPersonalitiesOut: out numberOfPersonalitiesOut));
            if (rfmxInstrMXError >= 0)
            {
                if ((personality == null) || (personality.Length != numberOfPersonalitiesOut))
                {
                    personality = new int[numberOfPersonalitiesOut];
                }
                if (((signalNamesBuffer == null)) || (numberOfSignalsConfigureNamesRequired >= 0))
                {
                    signalNamesBuffer = new StringBuilder(numberOfSignalsConfigureNamesRequired);
                }
                // The personality count from the first call becomes the input capacity for
                // personality, which the check above guarantees equals personality.Length.
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetSignalConfigurationNames(instrumentHandle: InstrumentHandle, selectorString: selectorString, personalityFilter: personalityFilter, signalNames: signalNamesBuffer, arraySize: numberOfSignalsConfigureNamesRequired, numberOfSignalConfigurationsRequired: out numberOfSignalsConfigureNamesRequired, personality: ref personality, numberOfPersonalitiesInput: numberOfPersonalitiesOut, numberOfPersonalitiesOut: out sizeOfSignalNamesBufferInput));
            }
            // The StringBuilder is always set by this point, because a failed first call would
            // have thrown in TestForError.
            signalNames = RFmxInstrMXImpl.SplitStringByComma(signalNamesBuffer.ToString());
            return rfmxInstrMXError;
        }


        /// <summary>
        /// isConnectionAlive is true for any nonzero value the native call reports.
        /// </summary>
        internal Int32 PingServer(out System.Boolean isConnectionAlive)
        {
            Int32 rfmxInstrMXError;
            Int32 isConnectionAliveInternal;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.PingServer(instrumentHandle: InstrumentHandle, isConnectionAlive: out isConnectionAliveInternal));
            isConnectionAlive = Convert.ToBoolean(isConnectionAliveInternal);
            return rfmxInstrMXError;
        }
        /// <summary>
        /// privilegeLevel is sent as a raw Int32; this method has no mapping of levels.
        /// </summary>
        internal Int32 RequestPrivilege(Int32 privilegeLevel)
        {
            return TestForError(RFmxInstrMXNativeMethods.RequestPrivilege(instrumentHandle: InstrumentHandle, privilegeLevel: privilegeLevel));
        }
        /// <summary>
        /// Returns both the connection flag, converted from Int32 with Convert.ToBoolean, and the
        /// current privilege level from one native call.
        /// </summary>
        internal Int32 GetPrivilegeLevel(out System.Boolean isConnectionAlive, out Int32 privilegeLevel)
        {
            Int32 rfmxInstrMXError;
            Int32 isConnectionAliveInternal;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetPrivilegeLevel(instrumentHandle: InstrumentHandle, isConnectionAlive: out isConnectionAliveInternal, privilegeLevel: out privilegeLevel));
            isConnectionAlive = Convert.ToBoolean(isConnectionAliveInternal);
            return rfmxInstrMXError;
        }
        /// <summary>
        /// This overload is chosen by its UInt64 timestamp and calls the native function with the
        /// 64 suffix.
        /// </summary>
        internal Int32 GetSignalConfigurationState(string signalName, Int32 personality, out Int32 signalState, out UInt64 timeStamp)
        {
            return TestForError((RFmxInstrMXNativeMethods.GetSignalConfigurationState64(instrumentHandle: InstrumentHandle, signalName: signalName, personality: personality, signalState: out signalState, timeStamp: out timeStamp)));
        }
        /// <summary>
        /// This overload is chosen by its UInt32 timestamp and calls the native function without
        /// the 64 suffix.
        /// </summary>
        internal Int32 GetSignalConfigurationState(string signalName, Int32 personality, out Int32 signalState, out UInt32 timeStamp)
        {
            return TestForError((RFmxInstrMXNativeMethods.GetSignalConfigurationState(instrumentHandle: InstrumentHandle, signalName: signalName, personality: personality, signalState: out signalState, timeStamp: out timeStamp)));
        }
        /// <summary>
        /// Two-call string read where the size comes from the out count numberOfElements, not from
        /// the status. The first call also fills resultState, which the second call writes again,
        /// so the returned state is the second one.
        /// </summary>
        internal Int32 GetActiveResultName(String signalName, Int32 personality, out String resultName, out Int32 resultState)
        {
            Int32 rfmxInstrMXError;
            Int32 bufferSize = 0;
            Int32 actualArraySize = 0;
            StringBuilder resultNameBuffer = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetActiveResultName(instrumentHandle: InstrumentHandle,
                                                                                                            signalName: signalName,
                                                                                                            personality: personality,
                                                                                                            arraySize: bufferSize,
                                                                                                            resultOutput: resultNameBuffer,
                                                                                                            numberOfElements: out actualArraySize,
                                                                                                            resultState: out resultState));
            if (rfmxInstrMXError >= 0)
            {
                if ((resultNameBuffer == null) || (actualArraySize >= 0))
                {
                    resultNameBuffer = new StringBuilder(actualArraySize);
                }
                // The status of this second call is not checked here. It is checked at the return,
                // after the text has been copied out of the buffer.
                rfmxInstrMXError = RFmxInstrMXNativeMethods.GetActiveResultName(instrumentHandle: InstrumentHandle, 
                                                                                signalName: signalName, 
                                                                                personality: personality, 
                                                                                arraySize: actualArraySize, 
                                                                                resultOutput: resultNameBuffer, 
                                                                                numberOfElements: out bufferSize, 
                                                                                resultState: out resultState);
            }
            resultName = resultNameBuffer.ToString();
            // A negative status from the second call throws here, so on failure the caller never
            // sees resultName.
            return TestForError(rfmxInstrMXError);
        }
        /// <summary>
        /// Same two-call pattern as GetActiveResultName. The JSON length comes from
        /// jsonStringOutLength on the first call and becomes the buffer capacity and input length
        /// for the second.
        /// </summary>
        internal Int32 SaveConfigurationsToJson(String signalNames, out String jsonString)
        {
            Int32 rfmxInstrMXError;
            Int32 bufferSize = 0;
            Int32 actualArraySize = 0;
            StringBuilder jsonBuffer = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.SaveConfigurationsToJson(instrumentHandle: InstrumentHandle, signalNames: signalNames, jsonString: jsonBuffer, jsonStringLength: bufferSize, jsonStringOutLength: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((jsonBuffer == null) || (actualArraySize >= 0))
                {
                    jsonBuffer = new StringBuilder(actualArraySize);
                }
                rfmxInstrMXError = RFmxInstrMXNativeMethods.SaveConfigurationsToJson(instrumentHandle: InstrumentHandle, signalNames: signalNames, jsonString: jsonBuffer, jsonStringLength: actualArraySize, jsonStringOutLength: out bufferSize);
            }
            // The buffer is copied before the second status is checked, and the check at the
            // return throws on failure.
            jsonString = jsonBuffer.ToString();
            return TestForError(rfmxInstrMXError);
        }
        /// <summary>
        /// Two-call read of personality ids. The first call with a null array and size 0 reports
        /// the count, personality is reused or replaced to match it, and the second call fills it.
        /// </summary>
        internal Int32 GetAllLoadedPersonalities(string selectorString, ref Int32[] personality)
        {
            Int32 rfmxInstrMXError;
            Int32 sizeOfPersonalitiesArraOut = 0;
            Int32 sizeOfPersonalitiesArrayInput = 0;
            Int32[] personalityOut = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAllLoadedPersonalities(instrumentHandle: InstrumentHandle, selectorString: selectorString, personality: ref personalityOut, arraySize: sizeOfPersonalitiesArrayInput, numberOfPersonalitiesOut: out sizeOfPersonalitiesArraOut));
            if (rfmxInstrMXError >= 0)
            {
                if ((personality == null) || (personality.Length != sizeOfPersonalitiesArraOut))
                {
                    personality = new int[sizeOfPersonalitiesArraOut];
                }
                // This status is left unchecked until the return statement, which runs
                // TestForError on it.
                rfmxInstrMXError = RFmxInstrMXNativeMethods.GetAllLoadedPersonalities(instrumentHandle: InstrumentHandle, selectorString: selectorString, personality: ref personality, arraySize: sizeOfPersonalitiesArraOut, numberOfPersonalitiesOut: out sizeOfPersonalitiesArrayInput);
            }
            return TestForError(rfmxInstrMXError);
        }
        /// <summary>
        /// Debug flag for named results, converted from Int32 so that any nonzero value reads as
        /// true.
        /// </summary>
        internal Int32 GetDebugForNamedResultsEnabled(out System.Boolean debugForNamedResultsEnabled)
        {
            Int32 rfmxInstrMXError;
            Int32 debugForNamedResultsEnabledInternal;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetDebugForNamedResultsEnabled(instrumentHandle: InstrumentHandle, debugForNamedResultsEnabled: out debugForNamedResultsEnabledInternal));
            debugForNamedResultsEnabled = Convert.ToBoolean(debugForNamedResultsEnabledInternal);
            return rfmxInstrMXError;
        }
        
        /// <summary>
        /// Same as GetAttributeBool, but through the Desired variant of the native integer getter;
        /// nonzero reads as true.
        /// </summary>
        internal Int32 GetAttributeDesiredBool(String channelName, Int32 attributeID, out Boolean value)
        {
            Int32 attrVal;
            Int32 rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredI32(instrumentHandle: InstrumentHandle,
                                                                                                               selectorString: channelName,
                                                                                                               attributeId: attributeID,
                                                                                                               attrVal: out attrVal));

            value = Convert.ToBoolean(attrVal);
            return rfmxInstrMXError;
        }
        /// <summary>
        /// Double read through the Desired native getter. It differs from GetAttributeF64 only in
        /// the native function called.
        /// </summary>
        internal Int32 GetAttributeDesiredF64(String channelName, Int32 attributeID, out Double attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredF64(instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }
        /// <summary>
        /// Int32 read through the Desired native getter. GetAttributeDesiredBool uses the same
        /// call.
        /// </summary>
        internal Int32 GetAttributeDesiredI32(String channelName, Int32 attributeID, out Int32 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredI32(instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }
        /// <summary>
        /// String read through the Desired native getter. Out-string marshalling is set by the
        /// native declaration.
        /// </summary>
        internal Int32 GetAttributeDesiredString(String channelName, Int32 attributeID, out String value)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredString(instrumentHandle: InstrumentHandle,
                                                                                                 selectorString: channelName,
                                                                                                 attributeId: attributeID,
                                                                                                 attrVal: out value));
        }

        /// <summary>
        /// Int64 read through the Desired native getter.
        /// </summary>
        internal Int32 GetAttributeDesiredI64(String channelName, Int32 attributeID, out Int64 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredI64(instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }
        

        /// <summary>
        /// Int16 read through the Desired native getter.
        /// </summary>
        internal Int32 GetAttributeDesiredI16(String channelName, Int32 attributeID, out Int16 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredI16(instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }

        /// <summary>
        /// Single read through the Desired native getter, with no widening to Double.
        /// </summary>
        internal Int32 GetAttributeDesiredF32(String channelName, Int32 attributeID, out Single attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredF32(instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }

        /// <summary>
        /// SByte read through the Desired native getter.
        /// </summary>
        internal Int32 GetAttributeDesiredI8(String channelName, Int32 attributeID, out SByte attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredI8(instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }

        /// <summary>
        /// Byte read through the Desired native getter.
        /// </summary>
        internal Int32 GetAttributeDesiredU8(String channelName, Int32 attributeID, out Byte attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredU8(instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }

        /// <summary>
        /// UInt16 read through the Desired native getter.
        /// </summary>
        internal Int32 GetAttributeDesiredU16(String channelName, Int32 attributeID, out UInt16 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredU16(instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }

        /// <summary>
        /// UInt32 read through the Desired native getter.
        /// </summary>
        internal Int32 GetAttributeDesiredU32(String channelName, Int32 attributeID, out UInt32 attrVal)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredU32(instrumentHandle: InstrumentHandle,
                                                                                            selectorString: channelName,
                                                                                            attributeId: attributeID,
                                                                                            attrVal: out attrVal));
        }

        /// <summary>
        /// Desired-value version of GetAttributeI8Array. The count comes from a first call with a
        /// null array and capacity 0, then y is reused or replaced and filled.
        /// </summary>
        internal Int32 GetAttributeDesiredI8Array(string selectorString, Int32 attributeId, ref SByte[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            SByte[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredI8Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new sbyte[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredI8Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Desired-value Int32 array read, with the same two calls and the same rule that y is
        /// replaced whenever its length differs from the count.
        /// </summary>
        internal Int32 GetAttributeDesiredI32Array(string selectorString, Int32 attributeId, ref Int32[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            Int32[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredI32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new int[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredI32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Desired-value Int64 array read. Example: a count of 2 with y of length 5 gives a new
        /// long[2].
        /// </summary>
        internal Int32 GetAttributeDesiredI64Array(string selectorString, Int32 attributeId, ref Int64[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            Int64[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredI64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new long[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredI64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Desired-value UInt64 array read, following the same two-call sizing.
        /// </summary>
        internal Int32 GetAttributeDesiredU64Array(string selectorString, Int32 attributeId, ref UInt64[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            UInt64[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredU64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new ulong[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredU64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Desired-value byte array read; a matching y is filled in place.
        /// </summary>
        internal Int32 GetAttributeDesiredU8Array(string selectorString, Int32 attributeId, ref Byte[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            Byte[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredU8Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new byte[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredU8Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Desired-value UInt32 array read. The second call's capacity is the first call's count.
        /// </summary>
        internal Int32 GetAttributeDesiredU32Array(string selectorString, Int32 attributeId, ref UInt32[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            UInt32[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredU32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new uint[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredU32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Desired-value Single array read, with the same sizing rule.
        /// </summary>
        internal Int32 GetAttributeDesiredF32Array(string selectorString, Int32 attributeId, ref Single[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            Single[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredF32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new float[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredF32Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Desired-value Double array read. A count of 0 yields an empty array.
        /// </summary>
        internal Int32 GetAttributeDesiredF64Array(string selectorString, Int32 attributeId, ref Double[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            Double[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredF64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new double[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredF64Array(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Desired-value ComplexSingle array read, sized in elements of the struct.
        /// </summary>
        internal Int32 GetAttributeDesiredComplexSingleArray(string selectorString, Int32 attributeId, ref ComplexSingle[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            ComplexSingle[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredComplexSingleArray(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new NationalInstruments.ComplexSingle[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredComplexSingleArray(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Desired-value ComplexDouble array read, with the same two-call protocol as the other
        /// array getters.
        /// </summary>
        internal Int32 GetAttributeDesiredComplexDoubleArray(string selectorString, Int32 attributeId, ref ComplexDouble[] y)
        {
            Int32 actualArraySize = 0;
            Int32 size = 0;
            Int32 rfmxInstrMXError = default(Int32);
            ComplexDouble[] value = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredComplexDoubleArray(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref value, arraySize: actualArraySize, numberOfElements: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((y == null) || ((y.Length != actualArraySize)))
                {
                    y = new NationalInstruments.ComplexDouble[actualArraySize];
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAttributeDesiredComplexDoubleArray(instrumentHandle: InstrumentHandle, selectorString: selectorString, attributeId: attributeId, attrVal: ref y, arraySize: actualArraySize, numberOfElements: out size));
            }
            return rfmxInstrMXError;
        }



        /// <summary>
        /// Passes a context pointer and an array of callback pointers. A null array is sent with a
        /// count of 0, otherwise its length. callbackVersion is forwarded unchanged.
        /// </summary>
        internal Int32 RegisterExternalRFSubsystemCallbacks(IntPtr externalRFSubsystemContext, IntPtr[] callbacks, Int32 callbackVersion)
        {
            int NumberOfPointers = ((callbacks != null)) ? callbacks.Length : 0;
            return TestForError(RFmxInstrMXNativeMethods.RegisterExternalRFSubsystemCallbacks(instrumentHandle: InstrumentHandle, externalRFSubsystemContext: externalRFSubsystemContext, callbacks: callbacks, numberOfPointers: NumberOfPointers, callbackVersion: callbackVersion));
        }
        

        /// <summary>
        /// Takes only the handle, passed positionally, and removes whatever callbacks were
        /// registered for it.
        /// </summary>
        internal Int32 UnRegisterExternalRFSubsystemCallbacks()
        {
            return TestForError(RFmxInstrMXNativeMethods.UnRegisterExternalRFSubsystemCallbacks(InstrumentHandle));
        }
        /// <summary>
        /// The version text comes from an out string marshalled by the native declaration.
        /// </summary>
        internal Int32 GetRFmxVersion(out String RFmxVersion)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetRFmxVersion(instrumentHandle: InstrumentHandle, RFmxVersion: out RFmxVersion));
        }
        /// <summary>
        /// The first call uses fixed capacities: 16 personality IDs, 16 timestamps, and 4096
        /// characters for each of the three strings. It returns a snapshot handle and the real
        /// counts. The arrays are trimmed to those counts. When the handle is nonzero, the data is
        /// read again from the cache with exact sizes.
        /// </summary>
        internal Int32 GetInitiaitedSnapshotStrings(ref Int32[] personalityIDArray, out String signalNames, out String resultNames, out String snapshotIdentifiers, ref UInt64[] signalTimestampArray)
        {
            // Fixed capacity for personality ids; numberOfElementsSignalArray is the shared
            // capacity for all three strings.
            Int32 numberOfElements = 16;
            Int32 numberOfElementsSignalArray = 4096;
            Int32 numberOfElementsOutParam = 0;
            Int32 numberOfElementsStructArray = 16;
            UInt64 snapshotHandle = 0;
            // The caller's arrays are always replaced before the call, so their previous contents
            // and lengths play no part in the result.
            personalityIDArray = new int[numberOfElements];
            signalTimestampArray = new ulong[numberOfElementsStructArray];
            Int32 rmfxInstrMXError, numberOfInitiatedSnapshotsOut, numberOfElementsSignalNamesOut, numberOfElementsResultNamesOut, numberOfElementsSnapshotIdentifiersOut, numberOfSignalTimestampsOut;
            rmfxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetInitiaitedSnapshotStrings(instrumentHandle: InstrumentHandle,
                                                                            snapshotHandle: out snapshotHandle,
                                                                            personalityIDArray: ref personalityIDArray,
                                                                            numberOfElements: numberOfElements,
                                                                            numberOfInitiatedSnapshots: out numberOfInitiatedSnapshotsOut,
                                                                            signalNames: out signalNames,
                                                                            numberOfElementsSignalNames: numberOfElementsSignalArray,
                                                                            numberOfElementsSignalNamesOut: out numberOfElementsSignalNamesOut,
                                                                            resultNames: out resultNames,
                                                                            numberOfElementsResultNames: numberOfElementsSignalArray,
                                                                            numberOfElementsResultNamesOut: out numberOfElementsResultNamesOut,
                                                                            snapshotIdentifiers: out snapshotIdentifiers,
                                                                            numberOfElementsSnapshotIdentifiers: numberOfElementsSignalArray,
                                                                            numberOfElementsSnapshotIdentifiersOut: out numberOfElementsSnapshotIdentifiersOut,
                                                                            signalTimestampArray: ref signalTimestampArray,
                                                                            numberOfElementsSignalTimestampArray: numberOfElementsStructArray,
                                                                            numberOfSignalTimestampsOut: out numberOfSignalTimestampsOut));
            // Array.Resize keeps leading elements: with 3 snapshots reported, personalityIDArray
            // goes from 16 entries to 3. A count above 16 enlarges the array with zeros, which the
            // cache read below fills when it runs.
            Array.Resize<Int32>(ref personalityIDArray, numberOfInitiatedSnapshotsOut);
            Array.Resize<UInt64>(ref signalTimestampArray, numberOfSignalTimestampsOut);
            // A zero snapshot handle skips the cache read, so the strings and trimmed arrays from
            // the first call are what is returned.
            if ((rmfxInstrMXError >= 0) && (snapshotHandle!=0))
            {
                
                // Every count output of this call lands in numberOfElementsOutParam. Only the
                // arrays and strings are taken from it, and the capacities sent are the exact
                // counts from the first call.
                rmfxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetSnapshotInfoFromCache(instrumentHandle: InstrumentHandle,
                                                                            snapshotHandle: snapshotHandle,
                                                                            personalityIDArray: ref personalityIDArray,
                                                                            numberOfElements: numberOfInitiatedSnapshotsOut,
                                                                            numberOfInitiatedSnapshots: out numberOfElementsOutParam,
                                                                            signalNames: out signalNames,
                                                                            numberOfElementsSignalNames: numberOfElementsSignalNamesOut,
                                                                            numberOfElementsSignalNamesOut: out numberOfElementsOutParam,
                                                                            resultNames: out resultNames,
                                                                            numberOfElementsResultNames: numberOfElementsResultNamesOut,
                                                                            numberOfElementsResultNamesOut: out numberOfElementsOutParam,
                                                                            snapshotIdentifiers: out snapshotIdentifiers,
                                                                            numberOfElementsSnapshotIdentifiers: numberOfElementsSnapshotIdentifiersOut,
                                                                            numberOfElementsSnapshotIdentifiersOut: out numberOfElementsOutParam,
                                                                            signalTimestampArray: ref signalTimestampArray,
                                                                            numberOfElementsSignalTimestampArray: numberOfSignalTimestampsOut,
                                                                            numberOfSignalTimestampsOut: out numberOfElementsOutParam));
            }
            return rmfxInstrMXError;
        }
        /// <summary>
        /// personalityID and selector together name the snapshot to delete; both are forwarded
        /// unchanged.
        /// </summary>
        internal Int32 DeleteSnapshot(Int32 personalityID, string selectorString)
        {
            return TestForError(RFmxInstrMXNativeMethods.DeleteSnapshot(instrumentHandle: InstrumentHandle, personalityID:personalityID, selectorString: selectorString));
        }
        /// <summary>
        /// Reads the latest configuration snapshot in up to two calls. The first call gives both
        /// strings a capacity of 4096 and returns a snapshot handle plus the real lengths. If the
        /// handle is nonzero, the strings are re-read from the cache with those exact lengths.
        /// </summary>
        internal Int32 GetLatestConfigurationSnapshot(out Int32 personalityID, out String signalNames, out String snapshotIdentifier, out Int32 signalConfigurationState, out UInt64 signalTimestamp)
        {
            // numberOfElementsSignalNames starts at 4096 and is overwritten by the first call with
            // the real signal-name length.
            int numberOfElementsOutParam = 0, numberOfElementsSignalNames = 4096, numberOfElementsSnapshotIdentifier;
            UInt64 snapshotHandle = 0;
            // The capacity for snapshotIdentifier is read from numberOfElementsSignalNames before
            // the call, so it is 4096 even though the same variable also receives an output.
            Int32 rmfxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetLatestConfigurationSnapshot(instrumentHandle: InstrumentHandle,
                                                                                snapshotHandle:out snapshotHandle,
                                                                                personalityID: out personalityID,
                                                                                signalNames: out signalNames,
                                                                                numberOfElementsSignalNames: numberOfElementsSignalNames,
                                                                                numberOfElementsSignalNamesOut: out numberOfElementsSignalNames,
                                                                                snapshotIdentifier: out snapshotIdentifier,
                                                                                numberOfElementsSnapshotIdentifier: numberOfElementsSignalNames,
                                                                                numberOfElementsSnapshotIdentifierOut: out numberOfElementsSnapshotIdentifier,
                                                                                signalConfigurationState: out signalConfigurationState,
                                                                                signalTimestamp: out signalTimestamp));
            // personalityID, signalConfigurationState and signalTimestamp keep the values from the
            // first call; only the two strings are refreshed.
            if ((rmfxInstrMXError >= 0) && (snapshotHandle != 0))
            {
                int [] personalityID1 = null;
                UInt64[] signalTimestamp1 = null;
                String resultName = null;

                // The arrays and the result name are passed as null with capacity 0, so this cache
                // read fills only signal names and the snapshot identifier.
                rmfxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetSnapshotInfoFromCache(instrumentHandle: InstrumentHandle,
                                                                            snapshotHandle: snapshotHandle,
                                                                            personalityIDArray: ref personalityID1,
                                                                            numberOfElements: 0,
                                                                            numberOfInitiatedSnapshots: out numberOfElementsOutParam,
                                                                            signalNames: out signalNames,
                                                                            numberOfElementsSignalNames: numberOfElementsSignalNames,
                                                                            numberOfElementsSignalNamesOut: out numberOfElementsOutParam,
                                                                            resultNames: out resultName,
                                                                            numberOfElementsResultNames: 0,
                                                                            numberOfElementsResultNamesOut: out numberOfElementsOutParam,
                                                                            snapshotIdentifiers: out snapshotIdentifier,
                                                                            numberOfElementsSnapshotIdentifiers: numberOfElementsSnapshotIdentifier,
                                                                            numberOfElementsSnapshotIdentifiersOut: out numberOfElementsOutParam,
                                                                            signalTimestampArray: ref signalTimestamp1,
                                                                            numberOfElementsSignalTimestampArray: 0,
                                                                            numberOfSignalTimestampsOut: out numberOfElementsOutParam));
            }
            return rmfxInstrMXError;
        }
        /// <summary>
        /// allTracesEnabled is true for any nonzero value the driver reports.
        /// </summary>
        internal Int32 GetTracesInfoForMonitorSnapshot(string selectorString,out System.Boolean allTracesEnabled)
        {
            Int32 allTracesEnabledInternal;
            Int32 rfmxInstrMXError= TestForError(RFmxInstrMXNativeMethods.GetTracesInfoForMonitorSnapshot(instrumentHandle: InstrumentHandle, selectorString: selectorString, allTracesEnabled: out allTracesEnabledInternal));
            allTracesEnabled = Convert.ToBoolean(allTracesEnabledInternal);
            return rfmxInstrMXError;
        }
        /// <summary>
        /// The Boolean is sent as 1 or 0 through Convert.ToInt32.
        /// </summary>
        internal Int32 SetForceAllTracesEnabled(string channelName, System.Boolean allTracesEnabled)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetForceAllTracesEnabled(instrumentHandle: InstrumentHandle, selectorString: channelName, allTracesEnabled: Convert.ToInt32(allTracesEnabled)));
        }
        /// <summary>
        /// Read side of SetForceAllTracesEnabled, mapping nonzero back to true.
        /// </summary>
        internal Int32 GetForceAllTracesEnabled(string channelName, out System.Boolean allTracesEnabled)
        {
            Int32 allTracesEnabledInternal;
            Int32 rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetForceAllTracesEnabled(instrumentHandle: InstrumentHandle, selectorString: channelName, allTracesEnabled: out allTracesEnabledInternal));
            allTracesEnabled = Convert.ToBoolean(allTracesEnabledInternal);
            return rfmxInstrMXError;
        }
        /// <summary>
        /// One native call with no selector, covering monitoring and all stored snapshots of this
        /// handle.
        /// </summary>
        internal Int32 StopMonitoringAndClearAllSnapshots()
        {
            return TestForError(RFmxInstrMXNativeMethods.StopMonitoringAndClearAllSnapshots(instrumentHandle: InstrumentHandle));
        }
        /// <summary>
        /// stepsToOmit is an Int32 passed as is; this method does not interpret it.
        /// </summary>
        internal Int32 SelfCalibrate(String selectorString, Int32 stepsToOmit)
        {
            return TestForError(RFmxInstrMXNativeMethods.SelfCalibrate(instrumentHandle: InstrumentHandle, selectorString: selectorString, stepsToOmit: stepsToOmit));
        }
        /// <summary>
        /// Like SelfCalibrate but with frequency and reference-level bounds. The bounds are not
        /// compared with each other here.
        /// </summary>
        internal Int32 SelfCalibrateRange(string selectorString, Int32 stepsToOmit, Double minimumFrequency, Double maximumFrequency, Double minimumReferenceLevel, Double maximumReferenceLevel)
        {
            return TestForError(RFmxInstrMXNativeMethods.SelfCalibrateRange(instrumentHandle: InstrumentHandle, selectorString: selectorString, stepsToOmit: stepsToOmit, minimumFrequency: minimumFrequency, maximumFrequency: maximumFrequency, minimumReferenceLevel: minimumReferenceLevel, maximumReferenceLevel: maximumReferenceLevel));
        }
        /// <summary>
        /// snapshotState is an Int32 code returned unchanged from the driver.
        /// </summary>
        internal Int32 GetSnapshotState(Int32 personality, string selectorString, out Int32 snapshotState)
        {
            return TestForError( RFmxInstrMXNativeMethods.GetSnapshotState(instrumentHandle: InstrumentHandle,personality: personality, selectorString: selectorString, snapshotState: out snapshotState));
        }
        
        /// <summary>
        /// Reads an error code and description stored in a snapshot. It is separate from GetError,
        /// which reads the handle's own last error.
        /// </summary>
        internal Int32 GetErrorInfoFromSnapshot(Int32 personality, string selectorString, out Int32 errorCode, out String errorDescription)
        {
            return  TestForError(RFmxInstrMXNativeMethods.GetErrorInfoFromSnapshot(instrumentHandle: InstrumentHandle, personality: personality, selectorString: selectorString, errorCode: out errorCode, errorDescription: out errorDescription));
        }
        /// <summary>
        /// Writes state to filePath for a later LoadAllForRevert.
        /// </summary>
        internal Int32 SaveAllForRevert(string filePath)
        {
            return TestForError(RFmxInstrMXNativeMethods.SaveAllForRevert(instrumentHandle: InstrumentHandle, filePath: filePath));
        }
        /// <summary>
        /// Loads state saved by SaveAllForRevert from filePath.
        /// </summary>
        internal Int32 LoadAllForRevert(string filePath)
        {
            return TestForError(RFmxInstrMXNativeMethods.LoadAllForRevert(instrumentHandle: InstrumentHandle, filePath: filePath));
        }

        /// <summary>
        /// The Boolean is converted to 1 or 0 for the native Int32 parameter.
        /// </summary>
        internal Int32 SetIOTraceStatus(Boolean IOTraceStatus)
        {
            return TestForError(RFmxInstrMXNativeMethods.SetIOTraceStatus(intrumentHandle: InstrumentHandle, IOTraceStatus: Convert.ToInt32(IOTraceStatus)));
        }
        internal Int32 GetSelfCalibrateLastDateAndTime(string selectorString, Int64 selfCalibrateStep, out System.DateTime timestamp)
        {
            Int32 year, month, day, hour, minute;
            Int32 rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetSelfCalibrateLastDateAndTime(instrumentHandle: InstrumentHandle,selectorString: selectorString,selfCalibrateStep: selfCalibrateStep,year: out year, month: out month, day: out day, hour: out hour, minute: out minute));
            // Seconds are fixed at 0 because the driver reports only up to minutes. Values
            // DateTime rejects, such as month 0, make the constructor throw
            // ArgumentOutOfRangeException.
            timestamp = new DateTime(year, month, day, hour, minute, 0);
            return rfmxInstrMXError;
        }
        /// <summary>
        /// selfCalibrateStep is an Int64, matching GetSelfCalibrateLastDateAndTime, and picks which
        /// step's temperature is returned.
        /// </summary>
        internal Int32 GetSelfCalibrateLastTemperature(string selectorString, Int64 selfCalibrateStep, out Double temperature)
        {
            return TestForError( RFmxInstrMXNativeMethods.GetSelfCalibrateLastTemperature(instrumentHandle: InstrumentHandle, selectorString: selectorString, selfCalibrateStep: selfCalibrateStep, temperature: out temperature));
        }
        
        /// <summary>
        /// Converts a level between power units in the driver. All inputs are Int32 or Double
        /// values forwarded unchanged, and the converted level comes back through the out Double.
        /// </summary>
        internal Int32 ConvertForPowerUnitsUtility(Double referenceOrTriggerLevelIn, Int32 inputPowerUnits, Int32 outputPowerUnits, Int32 terminalConfiguration, Double bandwidth, out Double referenceOrTriggerLevelOut)
        {
            return TestForError(RFmxInstrMXNativeMethods.ConvertForPowerUnitsUtility(intrumentHandle: InstrumentHandle,
                                                                                    referenceOrTriggerLevelIn: referenceOrTriggerLevelIn,
                                                                                    inputPowerUnits: inputPowerUnits,
                                                                                    outputPowerUnits: outputPowerUnits,
                                                                                    terminalConfiguration: terminalConfiguration,
                                                                                    bandwidth: bandwidth,
                                                                                    referenceOrTriggerLevelOut: out referenceOrTriggerLevelOut));
        }
        /// <summary>
        /// Same size-in-status protocol as GetAvailablePaths. The first call's non-negative status
        /// sizes the buffer, the second call fills it, and the comma list is split with empty
        /// entries dropped.
        /// </summary>
        internal Int32 GetAvailablePorts(string selectorString, ref string[] availablePorts)
        {
            Int32 bufferSize = 0;
            Int32 rfmxInstrMXError = default(Int32);
            StringBuilder availablePortsBuffer = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAvailablePorts(instrumentHandle: InstrumentHandle, selectorString: selectorString, arraySize: bufferSize, availablePorts: availablePortsBuffer));
            if (rfmxInstrMXError >= 0)
            {
                if (((availablePortsBuffer == null)) || (rfmxInstrMXError >= 0))
                {
                    availablePortsBuffer = new StringBuilder(rfmxInstrMXError);
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetAvailablePorts(instrumentHandle: InstrumentHandle, selectorString: selectorString, arraySize: rfmxInstrMXError, availablePorts: availablePortsBuffer));
            }
            availablePorts = RFmxInstrMXImpl.SplitStringByComma(availablePortsBuffer.ToString());
            return rfmxInstrMXError;
        }
        /// <summary>
        /// Sets nearest-value interpolation for the named table.
        /// </summary>
        internal Int32 ConfigureExternalAttenuationInterpolationNearest(string selectorString,string tableName)
        {
            return TestForError(RFmxInstrMXNativeMethods.ConfigureExternalAttenuationInterpolationNearest(instrumentHandle: InstrumentHandle, selectorString: selectorString, tableName: tableName));
        }
        /// <summary>
        /// The format enum is cast to int for the native call.
        /// </summary>
        internal Int32 ConfigureExternalAttenuationInterpolationLinear(string selectorString, string tableName, RFmxInstrMXLinearInterpolationFormat format)
        {
            return TestForError( RFmxInstrMXNativeMethods.ConfigureExternalAttenuationInterpolationLinear(instrumentHandle: InstrumentHandle, selectorString: selectorString, tableName: tableName, format: (int)format));
        }
        /// <summary>
        /// Sets spline interpolation for the named table, the third choice beside nearest and
        /// linear.
        /// </summary>
        internal Int32 ConfigureExternalAttenuationInterpolationSpline(string selectorString, string tableName)
        {
            return TestForError(RFmxInstrMXNativeMethods.ConfigureExternalAttenuationInterpolationSpline(instrumentHandle: InstrumentHandle, selectorString: selectorString, tableName: tableName));
        }
        internal Int32 ConfigureSParameterExternalAttenuationTable(string selectorString, string tableName, double[] frequency, ComplexDouble[,,] sParameters, RFmxInstrMXSParameterOrientation sParameterOrientation)
        {
            int sparameterDataSize = 0;
            // The last two dimensions must be equal and give the port count. Example: a [10,2,2]
            // array sends 2 ports and 40 S-parameters, the total element count.
            if (sParameters.GetLength(1) == sParameters.GetLength(2))
            {
                sparameterDataSize = sParameters.GetLength(1);
            }
            else
            {
                // Thrown before any native call, so a mismatched array never reaches the driver.
                throw RFmxInstrMXExceptionBuilder.DimensionMismatch("sParameters");
            }
            // numberOfFrequency comes from frequency.Length; the first dimension of sParameters is
            // not compared with it here.
            return TestForError(RFmxInstrMXNativeMethods.ConfigureSParameterExternalAttenuationTable(instrumentHandle: InstrumentHandle, selectorString: selectorString, tableName: tableName, frequency: frequency, numberOfFrequency: frequency.Length, sParameters: sParameters, numberOfSParameters: sParameters.Length, numberOfPorts: sparameterDataSize, sParameterOrientation: (int)sParameterOrientation));
        }
        /// <summary>
        /// Loads the table from an s2p file path. The orientation enum is cast to Int32 for the
        /// native call.
        /// </summary>
        internal Int32 LoadSParameterExternalAttenuationTableFromS2pFile(string selectorString, string tableName, string s2pFilePath, RFmxInstrMXSParameterOrientation sParameterOrientation)
        {
            return TestForError(RFmxInstrMXNativeMethods.LoadSParameterExternalAttenuationTableFromS2pFile(instrumentHandle: InstrumentHandle, selectorString: selectorString, tableName: tableName, s2pFilePath: s2pFilePath, sParameterOrientation: (Int32)sParameterOrientation));
        }
        /// <summary>
        /// Returns validity as a Boolean converted from Int32, plus validSteps as a raw Int32.
        /// </summary>
        internal Int32 IsSelfCalibrateValid(string selectorString, out Boolean selfCalibrateValid, out Int32 validSteps)
        {
            Int32 rfmxInstrMXError;
            Int32 selfCalibrateValidInternal;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.IsSelfCalibrateValid(instrumentHandle: InstrumentHandle, selectorString: selectorString, selfCalibrateValid: out selfCalibrateValidInternal, validSteps: out validSteps));
            selfCalibrateValid = Convert.ToBoolean(selfCalibrateValidInternal);
            return rfmxInstrMXError;
        }
        /// <summary>
        /// Size-in-status two-call read, as in GetAvailablePaths, with the result split into plane
        /// names.
        /// </summary>
        internal Int32 GetCalibrationPlaneNames(string selectorString, ref string[] calibrationPlaneNames)
        {
            int bufferSize = 0;
            Int32 rfmxInstrMXError = default(Int32);
            StringBuilder calibrationPlaneNamesBuffer = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetCalibrationPlaneNames(instrumentHandle: InstrumentHandle, selectorString: selectorString, arraySize: bufferSize, calibrationPlaneNames: calibrationPlaneNamesBuffer));
            if (rfmxInstrMXError >= 0)
            {
                if (((calibrationPlaneNamesBuffer == null)) || (rfmxInstrMXError >= 0))
                {
                    calibrationPlaneNamesBuffer = new StringBuilder(rfmxInstrMXError);
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetCalibrationPlaneNames(instrumentHandle: InstrumentHandle, selectorString: selectorString, arraySize: rfmxInstrMXError, calibrationPlaneNames: calibrationPlaneNamesBuffer));
            }
            calibrationPlaneNames = RFmxInstrMXImpl.SplitStringByComma(calibrationPlaneNamesBuffer.ToString());
            return rfmxInstrMXError;
        }
        /// <summary>
        /// calibrationPlaneEnabled stays an Int32 here rather than being turned into a Boolean.
        /// </summary>
        internal Int32 GetCalibrationPlaneEnabled(string selectorString, out Int32 calibrationPlaneEnabled)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetCalibrationPlaneEnabled(instrumentHandle: InstrumentHandle, selectorString: selectorString, calibrationPlaneEnabled: out calibrationPlaneEnabled));
        }
        /// <summary>
        /// Same two-call sizing as the list getters, but the text is returned whole, not split on
        /// commas.
        /// </summary>
        internal Int32 GetActiveTableName(string selectorString, out string activeTableName)
        {
            int bufferSize = 0;
            Int32 rfmxInstrMXError = default(Int32);
            StringBuilder activeTableNameBuffer = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetActiveTableName(instrumentHandle: InstrumentHandle, selectorString: selectorString, arraySize: bufferSize, activeTableName: activeTableNameBuffer));
            if (rfmxInstrMXError >= 0)
            {
                if (((activeTableNameBuffer == null)) || (rfmxInstrMXError >= 0))
                {
                    activeTableNameBuffer = new StringBuilder(rfmxInstrMXError);
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetActiveTableName(instrumentHandle: InstrumentHandle, selectorString: selectorString, arraySize: rfmxInstrMXError, activeTableName: activeTableNameBuffer));
            }
            activeTableName = activeTableNameBuffer.ToString();
            return rfmxInstrMXError;
        }
        /// <summary>
        /// Two-call read where the first status sizes the buffer; table names come back split on
        /// commas.
        /// </summary>
        internal Int32 GetExternalAttenuationTableNames(string selectorString, ref string[] externalAttenuationTableNames)
        {
            Int32 bufferSize = 0;
            Int32 rfmxInstrMXError = default(Int32);
            StringBuilder externalAttenuationTableNamesBuffer = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetExternalAttenuationTableNames(instrumentHandle: InstrumentHandle, selectorString: selectorString, arraySize: bufferSize, externalAttenuationTableNames: externalAttenuationTableNamesBuffer));
            if (rfmxInstrMXError >= 0)
            {
                if (((externalAttenuationTableNamesBuffer == null)) || (rfmxInstrMXError >= 0))
                {
                    externalAttenuationTableNamesBuffer = new StringBuilder(rfmxInstrMXError);
                }
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetExternalAttenuationTableNames(instrumentHandle: InstrumentHandle, selectorString: selectorString, arraySize: rfmxInstrMXError, externalAttenuationTableNames: externalAttenuationTableNamesBuffer));
            }
            externalAttenuationTableNames = RFmxInstrMXImpl.SplitStringByComma(externalAttenuationTableNamesBuffer.ToString());
            return rfmxInstrMXError;
        }
        /// <summary>
        /// calibrationTableType is a raw Int32 code from the driver.
        /// </summary>
        internal Int32 GetExternalAttenuationTableType(string selectorString, string tableName, out Int32 calibrationTableType)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetExternalAttenuationTableType(instrumentHandle: InstrumentHandle, selectorString: selectorString, tableName: tableName, calibrationTableType: out calibrationTableType));
        }
        /// <summary>
        /// automaticSGSASharedLO is sent as an Int32 without validation.
        /// </summary>
        internal Int32 ConfigureAutomaticSGSASharedLO(string selectorString, int automaticSGSASharedLO)
        {
            return TestForError(RFmxInstrMXNativeMethods.ConfigureAutomaticSGSASharedLO(instrumentHandle: InstrumentHandle, selectorString: selectorString, automaticSGSASharedLO: automaticSGSASharedLO));
        }
        /// <summary>
        /// sParameterType is sent as a raw Int32.
        /// </summary>
        internal Int32 ConfigureSParameterExternalAttenuationType(string selectorString, Int32 sParameterType)
        {
            return TestForError(RFmxInstrMXNativeMethods.ConfigureSParameterExternalAttenuationType(instrumentHandle: InstrumentHandle, selectorString: selectorString, sParameterType: sParameterType));
        }
        /// <summary>
        /// Read side of ConfigureSParameterExternalAttenuationType.
        /// </summary>
        internal Int32 GetSParameterExternalAttenuationType(string selectorString, out Int32 sParameterType)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetSParameterExternalAttenuationType(instrumentHandle: InstrumentHandle, selectorString: selectorString, sParameterType: out sParameterType));
        }
        /// <summary>
        /// Static, so each native status is checked inline instead of by TestForError. A negative
        /// status after either call throws with text from GetStaticErrorMessage. The first call's
        /// status, when not negative, is the buffer size for the second.
        /// </summary>
        internal static Int32 GetSessionUniqueIdentifier(string resourceName, string optionString, out string sessionUniqueIdentifier)
        {
            Int32 bufferSize = 0;
            Int32 rfmxInstrMXError = default(Int32);
            StringBuilder sessionUniqueIdentifierBuffer = null;
            rfmxInstrMXError = RFmxInstrMXNativeMethods.GetSessionUniqueIdentifier(resourceName: resourceName, optionString: optionString, arraySize: bufferSize, sessionUniqueIdentifier: sessionUniqueIdentifierBuffer);
            if (rfmxInstrMXError < 0)
            {
                string errorMessage = GetStaticErrorMessage(rfmxInstrMXError);
                throw CreateException(rfmxInstrMXError, errorMessage, RFmxInstrMX._staticExceptionMessagePrefix);
            }
            // The StringBuilder capacity and the size sent on the second call are both the first
            // call's status, so the two match.
            sessionUniqueIdentifierBuffer = new StringBuilder(rfmxInstrMXError);
            rfmxInstrMXError = RFmxInstrMXNativeMethods.GetSessionUniqueIdentifier(resourceName: resourceName, optionString: optionString, arraySize: rfmxInstrMXError, sessionUniqueIdentifier: sessionUniqueIdentifierBuffer);
            if (rfmxInstrMXError < 0)
            {
                string errorMessage = GetStaticErrorMessage(rfmxInstrMXError);
                throw CreateException(rfmxInstrMXError, errorMessage, RFmxInstrMX._staticExceptionMessagePrefix);
            }
            sessionUniqueIdentifier = sessionUniqueIdentifierBuffer.ToString();
            return rfmxInstrMXError;
        }
        /// <summary>
        /// Static two-call read over several NI-RFSA pointers. The pointers are converted by
        /// GetHandles on both calls, and the count sent is niRfsaHandles.Length. The first status
        /// sizes the buffer, and the joined descriptors are split on commas.
        /// </summary>
        internal static int GetNIRfsaResourceDescriptors(IntPtr[] niRfsaHandles, ref string[] rfsaResouceDescriptors)
        {
            Int32 bufferSize = 0;
            Int32 rfmxInstrMXError = default(Int32);
            StringBuilder rfsaResouceDescriptorsBuffer = null;
            // niRfsaHandles must be non-null, because both GetHandles and the count argument read
            // its Length.
            rfmxInstrMXError = RFmxInstrMXNativeMethods.GetNIRfsaResourceDescriptors(niRfsaHandles: RFmxInstrMXImpl.GetHandles(niRfsaHandles),numberOfelements: niRfsaHandles.Length, arraySize: bufferSize, rfsaResourceDescriptors: rfsaResouceDescriptorsBuffer);
            if (rfmxInstrMXError < 0)
            {
                string errorMessage = GetStaticErrorMessage(rfmxInstrMXError);
                throw CreateException(rfmxInstrMXError, errorMessage, RFmxInstrMX._staticExceptionMessagePrefix);
            }
            rfsaResouceDescriptorsBuffer = new StringBuilder(rfmxInstrMXError);
            rfmxInstrMXError = RFmxInstrMXNativeMethods.GetNIRfsaResourceDescriptors(niRfsaHandles: RFmxInstrMXImpl.GetHandles(niRfsaHandles), numberOfelements: niRfsaHandles.Length, arraySize: rfmxInstrMXError, rfsaResourceDescriptors: rfsaResouceDescriptorsBuffer);
            if (rfmxInstrMXError < 0)
            {
                string errorMessage = GetStaticErrorMessage(rfmxInstrMXError);
                throw CreateException(rfmxInstrMXError, errorMessage, RFmxInstrMX._staticExceptionMessagePrefix);
            }
            rfsaResouceDescriptors = RFmxInstrMXImpl.SplitStringByComma(rfsaResouceDescriptorsBuffer.ToString());
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Two-call read of the NI-RFSA sessions behind this handle. The first call with a null
        /// array and size 0 reports the count, a uint array of that size is filled, and the values
        /// are widened back to IntPtr.
        /// </summary>
        internal Int32 GetNIRfsaSessionArray(ref IntPtr[] niRfsaSessions)
        {
            Int32 bufferSize = 0;
            Int32 actualArraySize = 0;
            Int32 rfmxInstrMXError;
            UInt32[] niRfsaHandles = null;
            UInt32[] niRfsaHandles_New = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetNIRfsaSessionArray(instrumentHandle: InstrumentHandle, niRfsaHandles: ref niRfsaHandles, arraySize: bufferSize, actualArraySize: out actualArraySize));
            if (rfmxInstrMXError >= 0)
            {
                if ((niRfsaSessions == null) || ((niRfsaSessions.Length != actualArraySize)))
                {
                    niRfsaSessions = new IntPtr[actualArraySize];
                }
                // A fresh uint array is made for the second call because the driver hands back
                // 32-bit values, not pointers.
                niRfsaHandles_New = new UInt32[actualArraySize];
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetNIRfsaSessionArray(instrumentHandle: InstrumentHandle, niRfsaHandles: ref niRfsaHandles_New, arraySize: actualArraySize, actualArraySize: out bufferSize));
                // niRfsaSessions is replaced by the converted array, one IntPtr per returned
                // value; for example, 7 and 9 become IntPtr 7 and IntPtr 9.
                niRfsaSessions = Array.ConvertAll<UInt32, IntPtr>(niRfsaHandles_New, delegate (uint value) { return new IntPtr(value); });
            }
            return rfmxInstrMXError;
        }

        /// <summary>
        /// Static two-call read of a JSON text whose size is the first call's status. Statuses are
        /// checked once, after the second call or after a failed first call, since there is no
        /// instance for TestForError.
        /// </summary>
        internal static Int32 GetOpenSessionsInformation(String resourceName, out String infoJson)
        {
            Int32 bufferSize = 0; 
            Int32 rfmxInstrMXError = default(Int32);
            StringBuilder infoJsonBuffer = null;
            rfmxInstrMXError = RFmxInstrMXNativeMethods.GetOpenSessionsInformation(resourceName: resourceName, arraySize: bufferSize, infoJson: infoJsonBuffer);
            if ((rfmxInstrMXError) >= 0)
            {
                if (((infoJsonBuffer == null)) || (rfmxInstrMXError >= 0))
                {
                    infoJsonBuffer = new StringBuilder(rfmxInstrMXError);
                }
                // Runs only if the first call succeeded; otherwise its negative status goes
                // straight to the check below.
                rfmxInstrMXError = RFmxInstrMXNativeMethods.GetOpenSessionsInformation(resourceName: resourceName, arraySize: rfmxInstrMXError, infoJson: infoJsonBuffer);
            }
            if (rfmxInstrMXError < 0)
            {
                string errorMessage;
                int tmpError = 0;
                // The shared NullInstrumentHandle's error text is used only if GetError succeeds
                // and reports the same code; otherwise the static lookup supplies the text.
                if ((RFmxInstrMXNativeMethods.GetError(NullInstrumentHandle, out tmpError, out errorMessage) < 0) || (tmpError != rfmxInstrMXError))
                {
                    errorMessage = GetStaticErrorMessage(rfmxInstrMXError);
                }
                throw CreateException(rfmxInstrMXError, errorMessage, RFmxInstrMX._staticExceptionMessagePrefix);
            }
            infoJson = infoJsonBuffer.ToString();
            return rfmxInstrMXError;
        }
          

        /// <summary>
        /// Static; the native status is returned as is, and no exception is raised here even for a
        /// negative value.
        /// </summary>
        internal static Int32 RegisterSpecialClientSnapshotInterest(string resourceName)
        {
            return RFmxInstrMXNativeMethods.RegisterSpecialClientSnapshotInterest(resourceName);
        }
        /// <summary>
        /// Counterpart of RegisterSpecialClientSnapshotInterest, also returning the raw status
        /// without checking it.
        /// </summary>
        internal static Int32 UnregisterSpecialClientSnapshotInterest(String resourceName)
        {
            return RFmxInstrMXNativeMethods.UnregisterSpecialClientSnapshotInterest(resourceName: resourceName);
        }

        /// <summary>
        /// Sends a software start trigger on this handle.
        /// </summary>
        internal Int32 SendSoftwareEdgeStartTrigger()
        {
            return TestForError(RFmxInstrMXNativeMethods.SendSoftwareEdgeStartTrigger(instrumentHandle: InstrumentHandle));
        }

        /// <summary>
        /// Sends a software advance trigger on this handle, separate from the start trigger above.
        /// </summary>
        internal Int32 SendSoftwareEdgeAdvanceTrigger()
        {
            return TestForError(RFmxInstrMXNativeMethods.SendSoftwareEdgeAdvanceTrigger(instrumentHandle: InstrumentHandle));
        }

        /// <summary>
        /// Returns the attenuation value currently in effect for the selector, as a Double.
        /// </summary>
        internal Int32 GetExternalAttenuationTableActualValue(String selectorString, out Double externalAttenuation)
        {
            return TestForError(RFmxInstrMXNativeMethods.GetExternalAttenuationTableActualValue(intrumentHandle: InstrumentHandle, selectorString: selectorString, externalAttenuation: out externalAttenuation));
        }
        /// <summary>
        /// Same two-output protocol as GetSignalConfigurationNames, applied to lists. Sizes come
        /// from a first call with no buffers, personality is reused or replaced to match the count,
        /// and the names are split on commas.
        /// </summary>
        internal Int32 GetListNames(string selectorString, Int32 personalityFilter, ref string[] listNames, ref Int32[] personality)
        {
            Int32 rfmxInstrMXError;
            Int32 numberOfListNamesRequired = 0;
            Int32 sizeOfListNamesBufferInput = 0;
            Int32 numberOfPersonalitiesOut = 0;
            Int32[] personalityOut = null;
            StringBuilder listNamesBuffer = null;
            rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetListNames(instrumentHandle: InstrumentHandle, selectorString: selectorString, personalityFilter: personalityFilter, listNames: listNamesBuffer, arraySize: sizeOfListNamesBufferInput, numberOfListsRequired: out numberOfListNamesRequired, personality: ref personalityOut, numberOfPersonalitiesInput: sizeOfListNamesBufferInput, numberOfPersonalitiesOut: out numberOfPersonalitiesOut));
            if (rfmxInstrMXError >= 0)
            {
                if ((personality == null) || (personality.Length != numberOfPersonalitiesOut))
                {
                    personality = new int[numberOfPersonalitiesOut];
                }
                if (((listNamesBuffer == null)) || (numberOfListNamesRequired >= 0))
                {
                    listNamesBuffer = new StringBuilder(numberOfListNamesRequired);
                }
                // The personality capacity sent is the first call's count, which equals
                // personality.Length after the check above.
                rfmxInstrMXError = TestForError(RFmxInstrMXNativeMethods.GetListNames(instrumentHandle: InstrumentHandle, selectorString: selectorString, personalityFilter: personalityFilter, listNames: listNamesBuffer, arraySize: numberOfListNamesRequired, numberOfListsRequired: out numberOfListNamesRequired, personality: ref personality, numberOfPersonalitiesInput: numberOfPersonalitiesOut, numberOfPersonalitiesOut: out sizeOfListNamesBufferInput));
            }
            listNames = RFmxInstrMXImpl.SplitStringByComma(listNamesBuffer.ToString());
            return rfmxInstrMXError;
        }
        /// <summary>
        /// personalityID is a raw Int32 forwarded with the new signal name.
        /// </summary>
        internal Int32 CreateDefaultSignalConfiguration(String signalName, Int32 personalityID)
        {
            return TestForError(RFmxInstrMXNativeMethods.CreateDefaultSignalConfiguration(instrumentHandle: InstrumentHandle, signalName: signalName, personalityID: personalityID));
        }
        /// <summary>
        /// Central status check for instance calls. Zero and positive statuses are returned
        /// unchanged and become the wrapper's result. A negative status always throws; only the
        /// extra step before throwing differs between the two branches.
        /// </summary>
        internal Int32 TestForError(Int32 status)
        {
            if (status < 0)
            {
                // The map entry is removed only while the session is not disposed and the code is
                // one of those IsErrorCodeForInvalidHandle lists.
                if (Session.IsDisposed == false && IsErrorCodeForInvalidHandle(status))
                {
                    // The exception is built first, so QueryError asks the driver about this
                    // handle before RemoveCurrentResourceFromMap runs.
                    Exception e = this.GetException(status, false);
                    Session.RemoveCurrentResourceFromMap();
                    throw e;
                }
                else
                {
                    throw this.GetException(status, false);
                }
            }
            return status;
        }

        /// <summary>
        /// Lists three codes; TestForError uses this answer to decide whether to call
        /// RemoveCurrentResourceFromMap. Of the three, -380598 maps to ArgumentException in
        /// CreateException, and the other two fall outside its ranges and map to RFmxException.
        /// </summary>
        internal static bool IsErrorCodeForInvalidHandle(int errorCode)
        {
            if (errorCode == -380598 || errorCode == -379849 || errorCode == -379699)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the exception for a failed status. The description comes from QueryError and is
        /// combined with the code, and the type is chosen by CreateException using the session's
        /// prefix. Both calls in TestForError pass false, so a null result never reaches them.
        /// </summary>
        internal Exception GetException(int status, bool returnNullIfDescriptionEmpty)
        {
            string errorDescription = QueryError(status);
            // With the flag set and an empty or null description, no exception object is made and
            // null is returned.
            if (returnNullIfDescriptionEmpty && string.IsNullOrEmpty(errorDescription))
            {
                return null;
            }
            // The message is the description, a newline, the resource text for xErrorCode, a colon
            // and the code; for example, "<description>", then a new line, then that text followed
            // by ": -380227".
            string message = string.Format("{0}{1}{2}: {3}", errorDescription, System.Environment.NewLine, RFmxInstrMXExceptionBuilder.GetResourceString("xErrorCode"), status);
            return CreateException(status, message, Session._exceptionMessagePrefix);
        }

        /// <summary>
        /// Finds text for a status in up to three steps: the error stored on this handle, then the
        /// error stored on NullInstrumentHandle, then a static lookup by code. A stored error is
        /// used only when its code equals the status.
        /// </summary>
        internal string QueryError(int status)
        {
            Int32 error;
            string errorDescription;
            // If the handle's own GetError call fails, the static lookup is used directly, without
            // trying the shared handle.
            if (RFmxInstrMXNativeMethods.GetError(InstrumentHandle, out error, out errorDescription) < 0)
            {
                errorDescription = GetStaticErrorMessage(status);
            }
            else
            {
                // The handle's stored error belongs to a different code; for example, the status
                // is -380227 but the handle holds -380210, so the shared handle is tried next.
                if (error != status)
                {
                    if (RFmxInstrMXNativeMethods.GetError(NullInstrumentHandle, out error, out errorDescription) < 0 || error != status)
                    {
                        errorDescription = GetStaticErrorMessage(status);
                    }
                }
            }
            return errorDescription;
        }

        /// <summary>
        /// Looks up text by code on NullInstrumentHandle, so it needs no open session; static
        /// methods and QueryError's fallback paths use it.
        /// </summary>
        internal static string GetStaticErrorMessage(int errorCode)
        {
            string errorDescription;
            RFmxInstrMXNativeMethods.GetErrorString(NullInstrumentHandle, errorCode, out errorDescription);
            return errorDescription;
        }

        /// <summary>
        /// Chooses an exception type from the code. Three code ranges have their own switch, and
        /// codes in a range but not listed, or outside all ranges, get a plain RFmx exception.
        /// Example: -380227 gives NotImplementedException, -380500 falls to the default, and
        /// -200000 takes the last branch.
        /// </summary>
        internal static Exception CreateException(int status, string description, string exceptionMessagePrefix)
        {
            // First range, from -380599 up to -380101 inclusive, checked with both bounds.
            if (status <= -380101 && status >= -380599)
            {
                switch (status)
                {
                    case -380599:
                    case -380598:
                    case -380597:
                    case -380596:
                    case -380456:
                    case -380450:
                    case -380449:
                    case -380425:
                    case -380424:
                    case -380412:
                    case -380411:
                    case -380410:
                    case -380407:
                    case -380405:
                    case -380237:
                    case -380236:
                    case -380234:
                    case -380233:
                    case -380225:
                    case -380223:
                    case -380221:
                    case -380220:
                    case -380219:
                    case -380216:
                    case -380215:
                    case -380214:
                    case -380210:
                    case -380209:
                        return RFmxInstrMXExceptionBuilder.ArgumentException(description, exceptionMessagePrefix);
                    case -380227:
                        return RFmxInstrMXExceptionBuilder.NotImplementedException(description, exceptionMessagePrefix);
                    case -380453:
                    case -380429:
                    case -380428:
                    case -380419:
                    case -380224:
                    case -380207:
                        return RFmxInstrMXExceptionBuilder.NotSupportedException(description, exceptionMessagePrefix);
                    case -380452:
                    case -380448:
                    case -380445:
                    case -380444:
                    case -380443:
                    case -380232:
                        return RFmxInstrMXExceptionBuilder.InvalidOperationException(description, exceptionMessagePrefix);
                    case -380434:
                    case -380433:
                    case -380404:
                    case -380235:
                    case -380213:
                        return RFmxInstrMXExceptionBuilder.OutOfRange(description, exceptionMessagePrefix);
                    case -380594:
                    case -380206:
                        return RFmxInstrMXExceptionBuilder.InsufficientMemoryException(description, exceptionMessagePrefix);
                    case -380204:
                    case -380203:
                        return RFmxInstrMXExceptionBuilder.OutOfMemoryException(description, exceptionMessagePrefix);
                    default:
                        return RFmxInstrMXExceptionBuilder.RFmxException(description, exceptionMessagePrefix);
                }
            }
            else if (status <= -379501 && status >= -379614)
            {
                // Second range, from -379614 up to -379501 inclusive. It holds only argument and
                // out-of-range cases before the default.
                switch (status)
                {
                    case -379611:
                    case -379607:
                    case -379601:
                    case -379501:
                        return RFmxInstrMXExceptionBuilder.ArgumentException(description, exceptionMessagePrefix);
                    case -379614:
                    case -379613:
                    case -379612:
                    case -379610:
                    case -379609:
                    case -379608:
                    case -379606:
                    case -379605:
                    case -379604:
                    case -379603:
                    case -379602:
                    case -379505:
                    case -379504:
                    case -379503:
                    case -379502:
                        return RFmxInstrMXExceptionBuilder.OutOfRange(description, exceptionMessagePrefix);
                    default:
                        return RFmxInstrMXExceptionBuilder.RFmxException(description, exceptionMessagePrefix);
                }
            }
            else if (status <= -379301 && status >= -379411)
            {
                // Third range, from -379411 up to -379301 inclusive; -379309 is the single code
                // mapped to NullValue.
                switch (status)
                {
                    case -379309:
                        return RFmxInstrMXExceptionBuilder.NullValue(description, exceptionMessagePrefix);
                    case -379401:
                    case -379301:
                        return RFmxInstrMXExceptionBuilder.ArgumentException(description, exceptionMessagePrefix);
                    case -379411:
                    case -379410:
                    case -379405:
                    case -379404:
                    case -379403:
                    case -379402:
                    case -379316:
                    case -379312:
                    case -379311:
                    case -379310:
                    case -379308:
                    case -379307:
                    case -379306:
                    case -379305:
                    case -379304:
                    case -379303:
                    case -379302:
                        return RFmxInstrMXExceptionBuilder.OutOfRange(description, exceptionMessagePrefix);
                    default:
                        return RFmxInstrMXExceptionBuilder.RFmxException(description, exceptionMessagePrefix);
                }
            }
            else
            {
                // Any code outside the three ranges, including the second and third codes
                // IsErrorCodeForInvalidHandle lists, lands here.
                return RFmxInstrMXExceptionBuilder.RFmxException(description, exceptionMessagePrefix);
            }
        }

        [SecuritySafeCritical]
        public void Dispose()
        {
            // Dispose(true) releases the handle object. SuppressFinalize then takes this instance
            // off the finalization queue.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // The bulk of the clean-up code is implemented in Dispose(bool)
        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Disposes whichever handle object is current, including the non-owning
                    // replacement that Close installs.
                    if (InstrumentHandle != null)
                    {
                        InstrumentHandle.Dispose();
                    }
                }

                // Set whether or not disposing is true, so the handle is never disposed twice
                // through this method.
                _isDisposed = true;
            }
        }
    }
}
