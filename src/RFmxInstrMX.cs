using System;
using System.Collections.Generic;
using NationalInstruments.RFmx.InstrMX.Internal;

namespace NationalInstruments.RFmx.InstrMX
{
    /// <summary>
    /// One session of the instrument driver. Each constructor opens or adopts the native session
    /// through RFmxInstrMXImpl, handing itself in, and a session whose resource name is known is
    /// kept in the session map under that name until it is disposed or its handle is found to be
    /// invalid.
    /// </summary>
    public class RFmxInstrMX : IDisposable
    {
        /// <summary>
        /// The message prefix of errors raised where no session exists yet.
        /// </summary>
        internal static readonly string _staticExceptionMessagePrefix = "RFmxInstrMX: ";

        /// <summary>
        /// The open sessions by resource name.
        /// </summary>
        internal static readonly Dictionary<string, RFmxInstrMX> _sessionMap = new Dictionary<string, RFmxInstrMX>();

        /// <summary>
        /// The message prefix of this session's errors. It names the resource when it is known.
        /// </summary>
        internal string _exceptionMessagePrefix;

        private readonly string _resourceName;

        private readonly RFmxInstrMXImpl _impl;

        /// <summary>
        /// Opens a session on resourceName with optionString.
        /// </summary>
        public RFmxInstrMX(string resourceName, string optionString)
        {
            bool isNewSession;
            _resourceName = SetResourceName(resourceName);
            _impl = new RFmxInstrMXImpl(this, resourceName, optionString, out isNewSession);
            IsNewSession = isNewSession;
            AddToMap();
        }

        /// <summary>
        /// Opens the session of the instrument that one analyzer handle belongs to.
        /// </summary>
        public RFmxInstrMX(IntPtr niRfsaHandle)
        {
            string resourceName;
            RFmxInstrMXImpl.GetNIRfsaResourceDescriptor(niRfsaHandle, out resourceName);
            _resourceName = SetResourceName(resourceName);
            _impl = new RFmxInstrMXImpl(this, niRfsaHandle);
            AddToMap();
        }

        /// <summary>
        /// Opens the session of the instruments that the analyzer handles belong to. Its resource
        /// name is their descriptors joined by commas.
        /// </summary>
        public RFmxInstrMX(IntPtr[] niRfsaHandles)
        {
            string[] resourceNames = null;
            RFmxInstrMXImpl.GetNIRfsaResourceDescriptors(niRfsaHandles, ref resourceNames);
            _resourceName = SetResourceName(string.Join(",", resourceNames));
            _impl = new RFmxInstrMXImpl(this, niRfsaHandles);
            AddToMap();
        }

        /// <summary>
        /// Adopts an existing native session handle. ownsHandle decides whether disposing this
        /// session closes it. The resource name is not known, so the session is not mapped.
        /// </summary>
        public RFmxInstrMX(IntPtr instrumentHandle, bool ownsHandle)
        {
            _exceptionMessagePrefix = _staticExceptionMessagePrefix;
            _impl = new RFmxInstrMXImpl(this, instrumentHandle, ownsHandle);
        }

        /// <summary>
        /// Whether opening the session created it, rather than finding it already open.
        /// </summary>
        internal bool IsNewSession { get; private set; }

        public bool IsDisposed { get; private set; }

        internal RFmxInstrMXImpl Impl
        {
            get { return _impl; }
        }

        private string SetResourceName(string resourceName)
        {
            _exceptionMessagePrefix = string.Format("RFmxInstrMX({0}): ", resourceName);
            return resourceName;
        }

        private void AddToMap()
        {
            lock (_sessionMap)
            {
                _sessionMap[_resourceName] = this;
            }
        }

        /// <summary>
        /// Removes the resource from the map, when the map holds this session under it.
        /// </summary>
        internal void RemoveCurrentResourceFromMap()
        {
            lock (_sessionMap)
            {
                RFmxInstrMX mapped;
                if (_resourceName != null && _sessionMap.TryGetValue(_resourceName, out mapped) && mapped == this)
                {
                    _sessionMap.Remove(_resourceName);
                }
            }
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                RemoveCurrentResourceFromMap();
                _impl.Dispose();
                IsDisposed = true;
            }
        }
    }
}
