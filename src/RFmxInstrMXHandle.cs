using System;
using System.Runtime.InteropServices;

namespace NationalInstruments.RFmx.InstrMX.Internal
{
    /// <summary>
    /// A native session handle. Zero and -1 are invalid. Releasing an owned handle closes the
    /// native session without force, so the driver drops one open count.
    /// </summary>
    internal sealed class RFmxInstrMXHandle : SafeHandle
    {
        /// <summary>
        /// Used by the marshaler to fill out handles from native calls.
        /// </summary>
        public RFmxInstrMXHandle()
            : base(IntPtr.Zero, true)
        {
        }

        internal RFmxInstrMXHandle(bool ownsHandle)
            : base(IntPtr.Zero, ownsHandle)
        {
        }

        public override bool IsInvalid
        {
            get { return handle == IntPtr.Zero || handle == new IntPtr(-1); }
        }

        internal static RFmxInstrMXHandle CreateFromCHandle(IntPtr instrumentHandle, bool ownsHandle)
        {
            RFmxInstrMXHandle newHandle = new RFmxInstrMXHandle(ownsHandle);
            newHandle.SetHandle(instrumentHandle);
            return newHandle;
        }

        protected override bool ReleaseHandle()
        {
            return RFmxInstrMXNativeMethods.Close(instrumentHandle: handle, forceDestroy: false) >= 0;
        }
    }
}
