/*
 * Declares the driver's exported functions for platform invoke. Each one returns an Int32 status,
 * and RFmxInstrMXHandle.ReleaseHandle treats any value of zero or more as success. Calls tied to a
 * session take it as the RFmxInstrMXHandle SafeHandle, so the marshaler holds a reference on it
 * for the length of the call and it cannot be released mid-call. Calls that return text or lists
 * follow one pattern: the caller supplies a StringBuilder or array together with its size, and the
 * driver usually reports a count through an out parameter. A few calls take only a resource name
 * or a raw analyzer handle and need no open session.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NationalInstruments.RFmx.InstrMX.Internal
{
    /// <summary>
    /// The entry points of the native driver, one per method. Strings go in as UTF-8, an out
    /// string is allocated by the driver and freed by the runtime, and booleans travel as 32-bit
    /// ints. Where a caller passes an array by ref, a managed method with that signature hands the
    /// array on to an extern that takes it by value, so the driver receives a pointer to the
    /// elements rather than a pointer to the array reference.
    /// </summary>
    internal static class RFmxInstrMXNativeMethods
    {
        /// <summary>
        /// The native driver library, found beside the assemblies.
        /// </summary>
        internal const string LibraryName = "RFmxInstrMXDriver";

        /// <summary>
        /// Opens or joins a session by resource name. The marshaler builds the out handle through
        /// RFmxInstrMXHandle's public parameterless constructor, so the handle is owned and is
        /// closed when it is released. isNewSession comes back from the same call, so the caller
        /// learns in one step whether the session already existed.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 Initialize(String resourceName, String optionString, out RFmxInstrMXHandle instrumentHandle, out Boolean isNewSession);

        /// <summary>
        /// The analyzer handle is passed as a raw IntPtr and goes through unchanged. The session
        /// handle that results is owned by the RFmxInstrMXHandle the marshaler creates.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 InitializeFromNIRFSASession(IntPtr niRfsaHandle, out RFmxInstrMXHandle instrumentHandle);

        /// <summary>
        /// Here the analyzer handles travel as UInt32 values rather than IntPtr. numberOfAnalyzers
        /// tells the driver how many to read, so it must not exceed the array's length.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 InitializeFromNIRFSASessionArray(UInt32[] analyzerHandles, Int32 numberOfAnalyzers, out RFmxInstrMXHandle instrumentHandle);

        /// <summary>
        /// This is the only call that takes the session as a raw IntPtr.
        /// RFmxInstrMXHandle.ReleaseHandle passes its handle field here, with forceDestroy false,
        /// while the SafeHandle is being released.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 Close(IntPtr instrumentHandle, Boolean forceDestroy);

        /// <summary>
        /// Reads the error stored for the session as a code and a description, both filled in by
        /// this one call.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetError(RFmxInstrMXHandle instrumentHandle, out Int32 errorCode, out String errorDescription);

        /// <summary>
        /// Looks up the text for a code the caller already has, instead of the error stored in the
        /// session.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetErrorString(RFmxInstrMXHandle instrumentHandle, Int32 errorCode, out String errorDescription);

        /// <summary>
        /// Returns the underlying analyzer handle as a raw IntPtr. It is not wrapped in a
        /// SafeHandle, so nothing in this class closes it.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetNIRFSASession(RFmxInstrMXHandle instrumentHandle, out IntPtr nIRFSASession);

        /// <summary>
        /// The caller must allocate niRfsaHandles with at least arraySize elements. The driver
        /// fills the array in place and reports a count through actualArraySize. The wrapper never
        /// reassigns the parameter, so after the call the caller still holds the same array. A null
        /// array reaches the driver as a null pointer.
        /// </summary>
        internal static Int32 GetNIRfsaSessionArray(RFmxInstrMXHandle instrumentHandle, ref UInt32[] niRfsaHandles, Int32 arraySize, out Int32 actualArraySize)
        {
            return GetNIRfsaSessionArrayNative(instrumentHandle, niRfsaHandles, arraySize, out actualArraySize);
        }

        /// <summary>
        /// [In, Out] makes the driver's writes visible in the managed array. Arrays of blittable
        /// elements are pinned; arrays of other element types are copied back after the call.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "GetNIRfsaSessionArray")]
        private static extern Int32 GetNIRfsaSessionArrayNative(RFmxInstrMXHandle instrumentHandle, [In, Out] UInt32[] niRfsaHandles, Int32 arraySize, out Int32 actualArraySize);

        /// <summary>
        /// Needs no session of this driver, only the analyzer handle. The descriptor comes back as
        /// a single string.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetNIRfsaResourceDescriptor(IntPtr rfsaHandle, out String rfsaResourceDescriptor);

        /// <summary>
        /// Writes the descriptors for all handles into one StringBuilder. numberOfelements counts
        /// the handles. arraySize is the number of characters the builder can take, and it must not
        /// exceed the builder's capacity.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetNIRfsaResourceDescriptors(UInt32[] niRfsaHandles, Int32 numberOfelements, Int32 arraySize, StringBuilder rfsaResourceDescriptors);

        /// <summary>
        /// Works from the resource name and option string alone, with no session handle. The
        /// identifier is written into the caller's buffer of arraySize characters.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetSessionUniqueIdentifier(String resourceName, String optionString, Int32 arraySize, StringBuilder sessionUniqueIdentifier);

        /// <summary>
        /// Also needs no session. It reports open-session information as JSON text for one resource
        /// name, written into the caller's buffer.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetOpenSessionsInformation(String resourceName, Int32 arraySize, StringBuilder infoJson);

        /// <summary>
        /// Every scalar attribute call has the same shape: session, selector string, attribute id,
        /// then the value. Each width and sign has its own entry point, from SByte here to Double
        /// further down.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetAttributeI8(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, SByte attrVal);

        /// <summary>
        /// Reads return the value through an out parameter, which is copied back to the caller when
        /// the call returns.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeI8(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out SByte attrVal);

        /// <summary>
        /// Same parameters as GetAttributeI8, but the managed name binds to a native export of its
        /// own, so the two must not be swapped.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeDesiredI8(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out SByte attrVal);

        /// <summary>
        /// Byte is unsigned, so values 128 to 255 pass unchanged, where SByte would need them as
        /// negatives.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetAttributeU8(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, Byte attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeU8(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Byte attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeDesiredU8(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Byte attrVal);

        /// <summary>
        /// Int16 holds -32768 to 32767. A wider value has to be range-checked before the cast, or
        /// it wraps; for example, 40000 becomes -25536.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetAttributeI16(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, Int16 attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeI16(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Int16 attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeDesiredI16(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Int16 attrVal);

        /// <summary>
        /// UInt16 holds 0 to 65535, which covers the upper half that Int16 cannot carry.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetAttributeU16(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, UInt16 attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeU16(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out UInt16 attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeDesiredU16(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out UInt16 attrVal);

        /// <summary>
        /// Int32 has the same width as the status return and the attribute id.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetAttributeI32(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, Int32 attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeI32(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Int32 attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeDesiredI32(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Int32 attrVal);

        /// <summary>
        /// Values above Int32.MaxValue, such as 3000000000, need this entry point; they do not fit
        /// SetAttributeI32.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetAttributeU32(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, UInt32 attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeU32(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out UInt32 attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeDesiredU32(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out UInt32 attrVal);

        /// <summary>
        /// Int64 values travel as 8 bytes. Unsigned 64-bit values have only the U64 array entry
        /// points below.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetAttributeI64(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, Int64 attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeI64(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Int64 attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeDesiredI64(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Int64 attrVal);

        /// <summary>
        /// Single keeps about seven significant digits. 2.4e9 is exact, but 2400000001 rounds to
        /// 2400000000, because Singles in that range are 256 apart.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetAttributeF32(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, Single attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeF32(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Single attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeDesiredF32(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Single attrVal);

        /// <summary>
        /// Double holds integers exactly up to 2^53, so 2.4e9, the value the example writes,
        /// arrives unchanged.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetAttributeF64(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, Double attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeF64(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Double attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeDesiredF64(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Double attrVal);

        /// <summary>
        /// The handle parameter is spelled intrumentHandle here. Marshaling goes by position, so
        /// the name has no effect on the call.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetAttributeString(RFmxInstrMXHandle intrumentHandle, String selectorString, Int32 attributeId, String attrVal);

        /// <summary>
        /// Returns the whole value in one call, with no caller buffer or size, unlike the
        /// StringBuilder calls further down.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeString(RFmxInstrMXHandle intrumentHandle, String selectorString, Int32 attributeId, out String attrVal);

        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeDesiredString(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out String attrVal);

        /// <summary>
        /// The author comes back as a raw Int32 code.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetAttributeAuthor(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, out Int32 author);

        /// <summary>
        /// Takes no value: only the selector string and attribute id say what is reset.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ResetAttribute(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId);

        /// <summary>
        /// Array setters pass the elements by value, which pins arrays of these element types.
        /// arraySize tells the driver how many elements to read, so it must not exceed
        /// attrVal.Length.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 InstrSetAttributeI8Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, SByte[] attrVal, Int32 arraySize);

        /// <summary>
        /// Same rule as the other ref wrappers: allocate attrVal beforehand with at least arraySize
        /// elements. numberOfElements is the driver's count.
        /// </summary>
        internal static Int32 InstrGetAttributeI8Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref SByte[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return InstrGetAttributeI8ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        /// <summary>
        /// The extern takes the array by value with [In, Out], so the elements the driver writes
        /// show up in the caller's array.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "InstrGetAttributeI8Array")]
        private static extern Int32 InstrGetAttributeI8ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] SByte[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        internal static Int32 GetAttributeDesiredI8Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref SByte[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return GetAttributeDesiredI8ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "GetAttributeDesiredI8Array")]
        private static extern Int32 GetAttributeDesiredI8ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] SByte[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        /// <summary>
        /// Byte arrays pin like the others, and the driver reads arraySize bytes starting at
        /// element 0.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 InstrSetAttributeU8Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, Byte[] attrVal, Int32 arraySize);

        /// <summary>
        /// The driver can only write into the array it is given; it cannot grow it, so a value
        /// longer than arraySize has to be read again with a larger array.
        /// </summary>
        internal static Int32 InstrGetAttributeU8Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref Byte[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return InstrGetAttributeU8ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "InstrGetAttributeU8Array")]
        private static extern Int32 InstrGetAttributeU8ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] Byte[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        internal static Int32 GetAttributeDesiredU8Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref Byte[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return GetAttributeDesiredU8ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "GetAttributeDesiredU8Array")]
        private static extern Int32 GetAttributeDesiredU8ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] Byte[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        /// <summary>
        /// Int32 arrays take 4 bytes per element, so an arraySize of 3 covers 12 bytes.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 InstrSetAttributeI32Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, Int32[] attrVal, Int32 arraySize);

        internal static Int32 InstrGetAttributeI32Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref Int32[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return InstrGetAttributeI32ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "InstrGetAttributeI32Array")]
        private static extern Int32 InstrGetAttributeI32ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] Int32[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        internal static Int32 GetAttributeDesiredI32Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref Int32[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return GetAttributeDesiredI32ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "GetAttributeDesiredI32Array")]
        private static extern Int32 GetAttributeDesiredI32ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] Int32[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        /// <summary>
        /// UInt32 arrays use the same layout as Int32 arrays; only how the bits are read differs.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 InstrSetAttributeU32Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, UInt32[] attrVal, Int32 arraySize);

        internal static Int32 InstrGetAttributeU32Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref UInt32[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return InstrGetAttributeU32ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "InstrGetAttributeU32Array")]
        private static extern Int32 InstrGetAttributeU32ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] UInt32[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        internal static Int32 GetAttributeDesiredU32Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref UInt32[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return GetAttributeDesiredU32ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "GetAttributeDesiredU32Array")]
        private static extern Int32 GetAttributeDesiredU32ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] UInt32[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        /// <summary>
        /// Each Int64 element is 8 bytes, so an arraySize of 4 covers 32 bytes.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 InstrSetAttributeI64Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, Int64[] attrVal, Int32 arraySize);

        internal static Int32 InstrGetAttributeI64Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref Int64[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return InstrGetAttributeI64ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "InstrGetAttributeI64Array")]
        private static extern Int32 InstrGetAttributeI64ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] Int64[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        internal static Int32 GetAttributeDesiredI64Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref Int64[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return GetAttributeDesiredI64ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "GetAttributeDesiredI64Array")]
        private static extern Int32 GetAttributeDesiredI64ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] Int64[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        /// <summary>
        /// This pair is the only way to reach unsigned 64-bit attribute values.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 InstrSetAttributeU64Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, UInt64[] attrVal, Int32 arraySize);

        internal static Int32 InstrGetAttributeU64Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref UInt64[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return InstrGetAttributeU64ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "InstrGetAttributeU64Array")]
        private static extern Int32 InstrGetAttributeU64ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] UInt64[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        internal static Int32 GetAttributeDesiredU64Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref UInt64[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return GetAttributeDesiredU64ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "GetAttributeDesiredU64Array")]
        private static extern Int32 GetAttributeDesiredU64ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] UInt64[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        /// <summary>
        /// Single arrays take 4 bytes per element, so three values take 12 bytes.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 InstrSetAttributeF32Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, Single[] attrVal, Int32 arraySize);

        internal static Int32 InstrGetAttributeF32Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref Single[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return InstrGetAttributeF32ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "InstrGetAttributeF32Array")]
        private static extern Int32 InstrGetAttributeF32ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] Single[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        internal static Int32 GetAttributeDesiredF32Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref Single[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return GetAttributeDesiredF32ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "GetAttributeDesiredF32Array")]
        private static extern Int32 GetAttributeDesiredF32ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] Single[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        /// <summary>
        /// Double arrays take 8 bytes per element, so three values take 24 bytes.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 InstrSetAttributeF64Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, Double[] attrVal, Int32 arraySize);

        internal static Int32 InstrGetAttributeF64Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref Double[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return InstrGetAttributeF64ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "InstrGetAttributeF64Array")]
        private static extern Int32 InstrGetAttributeF64ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] Double[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        internal static Int32 GetAttributeDesiredF64Array(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref Double[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return GetAttributeDesiredF64ArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "GetAttributeDesiredF64Array")]
        private static extern Int32 GetAttributeDesiredF64ArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] Double[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        /// <summary>
        /// The setter's array has no [In, Out], so it is marshaled in only. If ComplexSingle cannot
        /// be pinned, the driver works on a copy and nothing flows back.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 InstrSetAttributeComplexSingleArray(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ComplexSingle[] attrVal, Int32 arraySize);

        internal static Int32 InstrGetAttributeComplexSingleArray(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref ComplexSingle[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return InstrGetAttributeComplexSingleArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "InstrGetAttributeComplexSingleArray")]
        private static extern Int32 InstrGetAttributeComplexSingleArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] ComplexSingle[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        internal static Int32 GetAttributeDesiredComplexSingleArray(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref ComplexSingle[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return GetAttributeDesiredComplexSingleArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "GetAttributeDesiredComplexSingleArray")]
        private static extern Int32 GetAttributeDesiredComplexSingleArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] ComplexSingle[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        [DllImport(LibraryName)]
        internal static extern Int32 InstrSetAttributeComplexDoubleArray(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ComplexDouble[] attrVal, Int32 arraySize);

        /// <summary>
        /// The getter wrappers for complex arrays follow the same caller-allocated pattern as the
        /// real-valued ones.
        /// </summary>
        internal static Int32 InstrGetAttributeComplexDoubleArray(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref ComplexDouble[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return InstrGetAttributeComplexDoubleArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "InstrGetAttributeComplexDoubleArray")]
        private static extern Int32 InstrGetAttributeComplexDoubleArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] ComplexDouble[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        internal static Int32 GetAttributeDesiredComplexDoubleArray(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, ref ComplexDouble[] attrVal, Int32 arraySize, out Int32 numberOfElements)
        {
            return GetAttributeDesiredComplexDoubleArrayNative(instrumentHandle, selectorString, attributeId, attrVal, arraySize, out numberOfElements);
        }

        [DllImport(LibraryName, EntryPoint = "GetAttributeDesiredComplexDoubleArray")]
        private static extern Int32 GetAttributeDesiredComplexDoubleArrayNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attributeId, [In, Out] ComplexDouble[] attrVal, Int32 arraySize, out Int32 numberOfElements);

        /// <summary>
        /// The reference source is given by name as a string, and its frequency as a Double.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ConfigureFrequencyReference(RFmxInstrMXHandle instrumentHandle, String selectorString, String frequencyReferenceSource, Double frequencyReferenceFrequency);

        /// <summary>
        /// The auto flag travels as Int32, not Boolean, so the caller passes the driver's numeric
        /// value directly.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ConfigureMechanicalAttenuation(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 mechanicalAttenuationAuto, Double mechanicalAttenuationValue);

        /// <summary>
        /// Has the same flag-plus-value shape as ConfigureMechanicalAttenuation.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ConfigureRFAttenuation(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 attenuationAuto, Double attenuationValue);

        /// <summary>
        /// Takes no selector string. The signal source is a raw Int32 and the output terminal a
        /// string.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ExportSignal(RFmxInstrMXHandle instrumentHandle, Int32 exportSignalSource, String exportSignalOutputTerminal);

        /// <summary>
        /// The shared-LO setting is another Int32 flag, scoped by the selector string.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ConfigureAutomaticSGSASharedLO(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 automaticSGSASharedLO);

        /// <summary>
        /// Also names its handle intrumentHandle. The trace status is a raw Int32.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetIOTraceStatus(RFmxInstrMXHandle intrumentHandle, Int32 IOTraceStatus);

        /// <summary>
        /// Takes only the handle, with no selector string.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SendSoftwareEdgeStartTrigger(RFmxInstrMXHandle instrumentHandle);

        /// <summary>
        /// Like SendSoftwareEdgeStartTrigger, it takes only the handle.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SendSoftwareEdgeAdvanceTrigger(RFmxInstrMXHandle instrumentHandle);

        /// <summary>
        /// done arrives as an Int32, unlike the Boolean outs of CheckIfSignalExists.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 CheckAcquisitionStatus(RFmxInstrMXHandle instrumentHandle, out Int32 done);

        /// <summary>
        /// Blocks the calling thread in native code until the driver returns. The timeout is passed
        /// through as a Double.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 WaitForAcquisitionComplete(RFmxInstrMXHandle instrumentHandle, Double timeout);

        /// <summary>
        /// frequency and externalAttenuation pair up by index. Both must hold at least
        /// calibrationDataSize elements, because the driver reads that many from each.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 CfgExternalAttenuationTable(RFmxInstrMXHandle instrumentHandle, String selectorString, String tableName, Double[] frequency, Double[] externalAttenuation, Int32 calibrationDataSize);

        /// <summary>
        /// The table is chosen by a name string. Whether that name exists is reported only through
        /// the returned status.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SelectActiveExternalAttenuationTable(RFmxInstrMXHandle instrumentHandle, String selectorString, String tableName);

        /// <summary>
        /// Deletes one table by name. DeleteAllExternalAttenuationTables below needs no name.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 DeleteExternalAttenuationTable(RFmxInstrMXHandle instrumentHandle, String selectorString, String tableName);

        /// <summary>
        /// Clears every table under the selector string in one call.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 DeleteAllExternalAttenuationTables(RFmxInstrMXHandle instrumentHandle, String selectorString);

        /// <summary>
        /// All the table names come back in one StringBuilder of arraySize characters.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetExternalAttenuationTableNames(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 arraySize, StringBuilder externalAttenuationTableNames);

        /// <summary>
        /// The active name comes back in a caller buffer of arraySize characters.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetActiveTableName(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 arraySize, StringBuilder activeTableName);

        /// <summary>
        /// The table type comes back as a raw Int32.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetExternalAttenuationTableType(RFmxInstrMXHandle instrumentHandle, String selectorString, String tableName, out Int32 calibrationTableType);

        /// <summary>
        /// One entry point for each interpolation method. Only the linear one takes a format.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ConfigureExternalAttenuationInterpolationNearest(RFmxInstrMXHandle instrumentHandle, String selectorString, String tableName);

        /// <summary>
        /// The format is a raw Int32. RFmxInstrMXLinearInterpolationFormat values go through this
        /// parameter.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ConfigureExternalAttenuationInterpolationLinear(RFmxInstrMXHandle instrumentHandle, String selectorString, String tableName, Int32 format);

        /// <summary>
        /// Like the nearest variant, it takes only the table name.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ConfigureExternalAttenuationInterpolationSpline(RFmxInstrMXHandle instrumentHandle, String selectorString, String tableName);

        /// <summary>
        /// Names no table, so which table is read depends on the session's state. The example
        /// selects "cable" before calling it.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetExternalAttenuationTableActualValue(RFmxInstrMXHandle intrumentHandle, String selectorString, out Double externalAttenuation);

        /// <summary>
        /// sParameters is a rank-3 array. C# stores such arrays row-major, so the last index varies
        /// fastest in the memory the driver reads. Three Int32 counts and an orientation code come
        /// with it.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ConfigureSParameterExternalAttenuationTable(RFmxInstrMXHandle instrumentHandle, String selectorString, String tableName, Double[] frequency, Int32 numberOfFrequency, ComplexDouble[, , ] sParameters, Int32 numberOfSParameters, Int32 numberOfPorts, Int32 sParameterOrientation);

        /// <summary>
        /// Loads the table from an .s2p file path instead of arrays. The orientation is again a raw
        /// Int32.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 LoadSParameterExternalAttenuationTableFromS2pFile(RFmxInstrMXHandle instrumentHandle, String selectorString, String tableName, String s2pFilePath, Int32 sParameterOrientation);

        /// <summary>
        /// The type is set as a raw Int32, and GetSParameterExternalAttenuationType reads it back
        /// in the same form.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ConfigureSParameterExternalAttenuationType(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 sParameterType);

        [DllImport(LibraryName)]
        internal static extern Int32 GetSParameterExternalAttenuationType(RFmxInstrMXHandle instrumentHandle, String selectorString, out Int32 sParameterType);

        /// <summary>
        /// The enabled flag travels as Int32.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ConfigureSParameterExternalAttenuationPowerCompensationEnabled(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 powerCompensationEnabled);

        /// <summary>
        /// Enabling and disabling take only a selector string and no value.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 EnableCalibrationPlane(RFmxInstrMXHandle instrumentHandle, String selectorString);

        [DllImport(LibraryName)]
        internal static extern Int32 DisableCalibrationPlane(RFmxInstrMXHandle instrumentHandle, String selectorString);

        /// <summary>
        /// The plane names come back in one StringBuilder of arraySize characters.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetCalibrationPlaneNames(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 arraySize, StringBuilder calibrationPlaneNames);

        /// <summary>
        /// The enabled state comes back as Int32, not Boolean.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetCalibrationPlaneEnabled(RFmxInstrMXHandle instrumentHandle, String selectorString, out Int32 calibrationPlaneEnabled);

        /// <summary>
        /// Creates the configuration under signalName for a personality given as a raw Int32 id.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 CreateDefaultSignalConfiguration(RFmxInstrMXHandle instrumentHandle, String signalName, Int32 personalityID);

        /// <summary>
        /// Returns two outs at once: whether the signal exists, and the personality it belongs to.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 CheckIfSignalExists(RFmxInstrMXHandle instrumentHandle, String signalName, out Boolean signalConfigurationExists, out Int32 localPersonality);

        /// <summary>
        /// Has the same shape as CheckIfSignalExists, for lists.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 CheckIfListExists(RFmxInstrMXHandle instrumentHandle, String listName, out Boolean listExists, out Int32 localPersonality);

        /// <summary>
        /// Mixes a StringBuilder for the names with an Int32 array for the personalities. Each has
        /// its own size going in (arraySize and numberOfPersonalitiesInput) and its own count
        /// coming out.
        /// </summary>
        internal static Int32 GetSignalConfigurationNames(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 personalityFilter, StringBuilder signalNames, Int32 arraySize, out Int32 numberOfSignalConfigurationsRequired, ref Int32[] personality, Int32 numberOfPersonalitiesInput, out Int32 numberOfPersonalitiesOut)
        {
            return GetSignalConfigurationNamesNative(instrumentHandle, selectorString, personalityFilter, signalNames, arraySize, out numberOfSignalConfigurationsRequired, personality, numberOfPersonalitiesInput, out numberOfPersonalitiesOut);
        }

        /// <summary>
        /// Only the personality array needs [In, Out]. A StringBuilder is already marshaled in and
        /// out by default.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "GetSignalConfigurationNames")]
        private static extern Int32 GetSignalConfigurationNamesNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 personalityFilter, StringBuilder signalNames, Int32 arraySize, out Int32 numberOfSignalConfigurationsRequired, [In, Out] Int32[] personality, Int32 numberOfPersonalitiesInput, out Int32 numberOfPersonalitiesOut);

        /// <summary>
        /// Has the same shape as GetSignalConfigurationNames, but lists names instead of signal
        /// configurations.
        /// </summary>
        internal static Int32 GetListNames(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 personalityFilter, StringBuilder listNames, Int32 arraySize, out Int32 numberOfListsRequired, ref Int32[] personality, Int32 numberOfPersonalitiesInput, out Int32 numberOfPersonalitiesOut)
        {
            return GetListNamesNative(instrumentHandle, selectorString, personalityFilter, listNames, arraySize, out numberOfListsRequired, personality, numberOfPersonalitiesInput, out numberOfPersonalitiesOut);
        }

        [DllImport(LibraryName, EntryPoint = "GetListNames")]
        private static extern Int32 GetListNamesNative(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 personalityFilter, StringBuilder listNames, Int32 arraySize, out Int32 numberOfListsRequired, [In, Out] Int32[] personality, Int32 numberOfPersonalitiesInput, out Int32 numberOfPersonalitiesOut);

        /// <summary>
        /// Fills personality with up to arraySize ids and reports the driver's count.
        /// </summary>
        internal static Int32 GetAllLoadedPersonalities(RFmxInstrMXHandle instrumentHandle, String selectorString, ref Int32[] personality, Int32 arraySize, out Int32 numberOfPersonalitiesOut)
        {
            return GetAllLoadedPersonalitiesNative(instrumentHandle, selectorString, personality, arraySize, out numberOfPersonalitiesOut);
        }

        [DllImport(LibraryName, EntryPoint = "GetAllLoadedPersonalities")]
        private static extern Int32 GetAllLoadedPersonalitiesNative(RFmxInstrMXHandle instrumentHandle, String selectorString, [In, Out] Int32[] personality, Int32 arraySize, out Int32 numberOfPersonalitiesOut);

        /// <summary>
        /// The timestamp is a UInt32, which tops out at 4294967295. The 64-bit variant below can
        /// carry larger stamps.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetSignalConfigurationState(RFmxInstrMXHandle instrumentHandle, String signalName, Int32 personality, out Int32 signalState, out UInt32 timeStamp);

        /// <summary>
        /// Same call as GetSignalConfigurationState, but with a UInt64 timestamp.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetSignalConfigurationState64(RFmxInstrMXHandle instrumentHandle, String signalName, Int32 personality, out Int32 signalState, out UInt64 timeStamp);

        /// <summary>
        /// Returns the name in a caller buffer, together with an element count and a state code.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetActiveResultName(RFmxInstrMXHandle instrumentHandle, String signalName, Int32 personality, Int32 arraySize, StringBuilder resultOutput, out Int32 numberOfElements, out Int32 resultState);

        /// <summary>
        /// Configurations are saved to and loaded from files named by path. The path string is
        /// handed to the driver as given.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SaveAllConfigurations(RFmxInstrMXHandle instrumentHandle, String filePath);

        [DllImport(LibraryName)]
        internal static extern Int32 LoadAllConfigurations(RFmxInstrMXHandle instrumentHandle, String filePath, Boolean loadRFInstrConfiguration);

        /// <summary>
        /// jsonStringLength is the size of the buffer the caller offers. jsonStringOutLength is the
        /// length the driver reports.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SaveConfigurationsToJson(RFmxInstrMXHandle instrumentHandle, String signalNames, StringBuilder jsonString, Int32 jsonStringLength, out Int32 jsonStringOutLength);

        /// <summary>
        /// The JSON length travels separately from the string itself.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 LoadConfigurationsFromJson(RFmxInstrMXHandle intrumentHandle, String jsonString, Int32 jsonStringLength);

        /// <summary>
        /// Saving and loading for revert are a pair that both work through a file path.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SaveAllForRevert(RFmxInstrMXHandle instrumentHandle, String filePath);

        [DllImport(LibraryName)]
        internal static extern Int32 LoadAllForRevert(RFmxInstrMXHandle instrumentHandle, String filePath);

        /// <summary>
        /// Three reset entry points, each taking only the handle.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ResetToDefault(RFmxInstrMXHandle instrumentHandle);

        [DllImport(LibraryName)]
        internal static extern Int32 ResetDriver(RFmxInstrMXHandle instrumentHandle);

        [DllImport(LibraryName)]
        internal static extern Int32 ResetEntireSession(RFmxInstrMXHandle instrumentHandle);

        /// <summary>
        /// stepsToOmit is a raw Int32, scoped by the selector string.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SelfCalibrate(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 stepsToOmit);

        /// <summary>
        /// Limits calibration with two frequency bounds and two reference-level bounds, all
        /// Doubles.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SelfCalibrateRange(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 stepsToOmit, Double minimumFrequency, Double maximumFrequency, Double minimumReferenceLevel, Double maximumReferenceLevel);

        /// <summary>
        /// Both results come back as Int32 outs.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 IsSelfCalibrateValid(RFmxInstrMXHandle instrumentHandle, String selectorString, out Int32 selfCalibrateValid, out Int32 validSteps);

        /// <summary>
        /// The step is an Int64 here, unlike the Int32 stepsToOmit. The date comes back as five
        /// separate Int32 values, down to the minute.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetSelfCalibrateLastDateAndTime(RFmxInstrMXHandle instrumentHandle, String selectorString, Int64 selfCalibrateStep, out Int32 year, out Int32 month, out Int32 day, out Int32 hour, out Int32 minute);

        /// <summary>
        /// Uses the same Int64 step selector as GetSelfCalibrateLastDateAndTime. The temperature is
        /// a Double.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetSelfCalibrateLastTemperature(RFmxInstrMXHandle instrumentHandle, String selectorString, Int64 selfCalibrateStep, out Double temperature);

        /// <summary>
        /// Two arrays the caller allocates (personality ids and timestamps) pass through ref, each
        /// with its own size in and count out. Three out Strings are allocated by the driver.
        /// </summary>
        internal static Int32 GetInitiaitedSnapshotStrings(RFmxInstrMXHandle instrumentHandle, out UInt64 snapshotHandle, ref Int32[] personalityIDArray, Int32 numberOfElements, out Int32 numberOfInitiatedSnapshots, out String signalNames, Int32 numberOfElementsSignalNames, out Int32 numberOfElementsSignalNamesOut, out String resultNames, Int32 numberOfElementsResultNames, out Int32 numberOfElementsResultNamesOut, out String snapshotIdentifiers, Int32 numberOfElementsSnapshotIdentifiers, out Int32 numberOfElementsSnapshotIdentifiersOut, ref UInt64[] signalTimestampArray, Int32 numberOfElementsSignalTimestampArray, out Int32 numberOfSignalTimestampsOut)
        {
            return GetInitiaitedSnapshotStringsNative(instrumentHandle, out snapshotHandle, personalityIDArray, numberOfElements, out numberOfInitiatedSnapshots, out signalNames, numberOfElementsSignalNames, out numberOfElementsSignalNamesOut, out resultNames, numberOfElementsResultNames, out numberOfElementsResultNamesOut, out snapshotIdentifiers, numberOfElementsSnapshotIdentifiers, out numberOfElementsSnapshotIdentifiersOut, signalTimestampArray, numberOfElementsSignalTimestampArray, out numberOfSignalTimestampsOut);
        }

        /// <summary>
        /// Both arrays carry [In, Out] so the driver's writes reach them. The out Strings need no
        /// caller buffer.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "GetInitiaitedSnapshotStrings")]
        private static extern Int32 GetInitiaitedSnapshotStringsNative(RFmxInstrMXHandle instrumentHandle, out UInt64 snapshotHandle, [In, Out] Int32[] personalityIDArray, Int32 numberOfElements, out Int32 numberOfInitiatedSnapshots, out String signalNames, Int32 numberOfElementsSignalNames, out Int32 numberOfElementsSignalNamesOut, out String resultNames, Int32 numberOfElementsResultNames, out Int32 numberOfElementsResultNamesOut, out String snapshotIdentifiers, Int32 numberOfElementsSnapshotIdentifiers, out Int32 numberOfElementsSnapshotIdentifiersOut, [In, Out] UInt64[] signalTimestampArray, Int32 numberOfElementsSignalTimestampArray, out Int32 numberOfSignalTimestampsOut);

        /// <summary>
        /// Takes the snapshotHandle by value. It has the UInt64 type that
        /// GetInitiaitedSnapshotStrings writes out, and the rest of the shape matches that call.
        /// </summary>
        internal static Int32 GetSnapshotInfoFromCache(RFmxInstrMXHandle instrumentHandle, UInt64 snapshotHandle, ref Int32[] personalityIDArray, Int32 numberOfElements, out Int32 numberOfInitiatedSnapshots, out String signalNames, Int32 numberOfElementsSignalNames, out Int32 numberOfElementsSignalNamesOut, out String resultNames, Int32 numberOfElementsResultNames, out Int32 numberOfElementsResultNamesOut, out String snapshotIdentifiers, Int32 numberOfElementsSnapshotIdentifiers, out Int32 numberOfElementsSnapshotIdentifiersOut, ref UInt64[] signalTimestampArray, Int32 numberOfElementsSignalTimestampArray, out Int32 numberOfSignalTimestampsOut)
        {
            return GetSnapshotInfoFromCacheNative(instrumentHandle, snapshotHandle, personalityIDArray, numberOfElements, out numberOfInitiatedSnapshots, out signalNames, numberOfElementsSignalNames, out numberOfElementsSignalNamesOut, out resultNames, numberOfElementsResultNames, out numberOfElementsResultNamesOut, out snapshotIdentifiers, numberOfElementsSnapshotIdentifiers, out numberOfElementsSnapshotIdentifiersOut, signalTimestampArray, numberOfElementsSignalTimestampArray, out numberOfSignalTimestampsOut);
        }

        [DllImport(LibraryName, EntryPoint = "GetSnapshotInfoFromCache")]
        private static extern Int32 GetSnapshotInfoFromCacheNative(RFmxInstrMXHandle instrumentHandle, UInt64 snapshotHandle, [In, Out] Int32[] personalityIDArray, Int32 numberOfElements, out Int32 numberOfInitiatedSnapshots, out String signalNames, Int32 numberOfElementsSignalNames, out Int32 numberOfElementsSignalNamesOut, out String resultNames, Int32 numberOfElementsResultNames, out Int32 numberOfElementsResultNamesOut, out String snapshotIdentifiers, Int32 numberOfElementsSnapshotIdentifiers, out Int32 numberOfElementsSnapshotIdentifiersOut, [In, Out] UInt64[] signalTimestampArray, Int32 numberOfElementsSignalTimestampArray, out Int32 numberOfSignalTimestampsOut);

        /// <summary>
        /// Returns a single snapshot: one personality id, one state code and a UInt64 timestamp.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetLatestConfigurationSnapshot(RFmxInstrMXHandle instrumentHandle, out UInt64 snapshotHandle, out Int32 personalityID, out String signalNames, Int32 numberOfElementsSignalNames, out Int32 numberOfElementsSignalNamesOut, out String snapshotIdentifier, Int32 numberOfElementsSnapshotIdentifier, out Int32 numberOfElementsSnapshotIdentifierOut, out Int32 signalConfigurationState, out UInt64 signalTimestamp);

        /// <summary>
        /// Snapshots are addressed by a personality id together with a selector string.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetSnapshotState(RFmxInstrMXHandle instrumentHandle, Int32 personality, String selectorString, out Int32 snapshotState);

        /// <summary>
        /// Returns the snapshot's error as a code and a string, like GetError does for the session.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetErrorInfoFromSnapshot(RFmxInstrMXHandle instrumentHandle, Int32 personality, String selectorString, out Int32 errorCode, out String errorDescription);

        /// <summary>
        /// Deletes by the same personality id and selector string addressing.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 DeleteSnapshot(RFmxInstrMXHandle instrumentHandle, Int32 personalityID, String selectorString);

        /// <summary>
        /// The trace flags are Int32 values, scoped by the selector string.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetTracesInfoForMonitorSnapshot(RFmxInstrMXHandle instrumentHandle, String selectorString, out Int32 allTracesEnabled);

        /// <summary>
        /// Set and get for the forced-trace flag share that Int32 form.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 SetForceAllTracesEnabled(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 allTracesEnabled);

        [DllImport(LibraryName)]
        internal static extern Int32 GetForceAllTracesEnabled(RFmxInstrMXHandle instrumentHandle, String selectorString, out Int32 allTracesEnabled);

        /// <summary>
        /// Takes only the handle.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 StopMonitoringAndClearAllSnapshots(RFmxInstrMXHandle instrumentHandle);

        /// <summary>
        /// The result comes back as an Int32 flag.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetDebugForNamedResultsEnabled(RFmxInstrMXHandle instrumentHandle, out Int32 debugForNamedResultsEnabled);

        /// <summary>
        /// Needs no session, only a resource name. Register and
        /// UnregisterSpecialClientSnapshotInterest are a pair.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 RegisterSpecialClientSnapshotInterest(String resourceName);

        [DllImport(LibraryName)]
        internal static extern Int32 UnregisterSpecialClientSnapshotInterest(String resourceName);

        /// <summary>
        /// Liveness comes back as an Int32, not a Boolean.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 PingServer(RFmxInstrMXHandle instrumentHandle, out Int32 isConnectionAlive);

        /// <summary>
        /// The privilege level goes in as a raw Int32. GetPrivilegeLevel returns it along with the
        /// connection state.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 RequestPrivilege(RFmxInstrMXHandle instrumentHandle, Int32 privilegeLevel);

        [DllImport(LibraryName)]
        internal static extern Int32 GetPrivilegeLevel(RFmxInstrMXHandle instrumentHandle, out Int32 isConnectionAlive, out Int32 privilegeLevel);

        /// <summary>
        /// The version comes back as one out String.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetRFmxVersion(RFmxInstrMXHandle instrumentHandle, out String RFmxVersion);

        /// <summary>
        /// The ports come back in a caller buffer of arraySize characters.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetAvailablePorts(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 arraySize, StringBuilder availablePorts);

        /// <summary>
        /// Uses the same buffer pattern as GetAvailablePorts.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetAvailablePaths(RFmxInstrMXHandle instrumentHandle, String selectorString, Int32 arraySize, StringBuilder availablePaths);

        /// <summary>
        /// This session comes back as an Int32, unlike the IntPtr analyzer handles.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 GetNIVnasdiSession(RFmxInstrMXHandle instrumentHandle, out Int32 NIVnasdiSession);

        /// <summary>
        /// Converts a level in one call. The power units and terminal configuration are Int32
        /// codes, the bandwidth is a Double, and the result comes back through an out parameter.
        /// Also names its handle intrumentHandle.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 ConvertForPowerUnitsUtility(RFmxInstrMXHandle intrumentHandle, Double referenceOrTriggerLevelIn, Int32 inputPowerUnits, Int32 outputPowerUnits, Int32 terminalConfiguration, Double bandwidth, out Double referenceOrTriggerLevelOut);

        /// <summary>
        /// The callbacks are raw pointers that the garbage collector does not track. Whatever they
        /// point to must stay alive until UnRegisterExternalRFSubsystemCallbacks runs.
        /// numberOfPointers must not exceed the array's length.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 RegisterExternalRFSubsystemCallbacks(RFmxInstrMXHandle instrumentHandle, IntPtr externalRFSubsystemContext, IntPtr[] callbacks, Int32 numberOfPointers, Int32 callbackVersion);

        /// <summary>
        /// Takes only the handle, so it removes all the callbacks registered for the session at
        /// once.
        /// </summary>
        [DllImport(LibraryName)]
        internal static extern Int32 UnRegisterExternalRFSubsystemCallbacks(RFmxInstrMXHandle instrumentHandle);
    }
}
