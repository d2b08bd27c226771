/*
 * Holds state for a HID device key reader: the device handle, attach/connect/read flags, three
 * byte buffers, and key strings that are readable from outside but settable only inside the class.
 * Connected and disconnected handler lists are changed with a lock-free compare-and-swap loop, so
 * concurrent subscribers don't overwrite each other.
 */
using System;
using System.Diagnostics;

namespace Anpr.Engine
{
    internal sealed class HidKeyReader
    {
        /// <summary>
        /// Static, so every reader instance shares one vendor and product id.
        /// </summary>
        private static int s_vendorId;

        private static int s_productId;

        private HidLibrary.HidDevice device;

        private bool attached;

        private bool connected;

        private bool reading;

        private byte[] reportBuffer;

        private byte[] readBuffer;

        private byte[] writeBuffer;

        /// <summary>
        /// Static count shared across all instances, not per reader.
        /// </summary>
        private static int s_instanceCount;

        /// <summary>
        /// The private setter means only code in this class can change the key strings; callers
        /// only read them.
        /// </summary>
        public string KeyCode1
        {
            get
            {
                return keyCode1;
            }

            private set
            {
                keyCode1 = value;
            }
        }

        public string KeyCode2
        {
            get
            {
                return keyCode2;
            }

            private set
            {
                keyCode2 = value;
            }
        }

        public string KeyCode3
        {
            get
            {
                return keyCode3;
            }

            private set
            {
                keyCode3 = value;
            }
        }

        public string KeyVersion
        {
            get
            {
                return keyVersion;
            }

            private set
            {
                keyVersion = value;
            }
        }

        public string KeyName
        {
            get
            {
                return keyName;
            }

            private set
            {
                keyName = value;
            }
        }

        /// <summary>
        /// Takes a snapshot and builds the new value with sy.clq. CompareExchange stores it only if
        /// the field still holds the snapshot. Otherwise it returns the newer value, and the loop
        /// retries from it, so a handler added at the same moment by another thread is kept.
        /// </summary>
        public void AddConnected(EventHandler handler)
        {
            var current = this.connectedHandler;
            EventHandler previous;

            do
            {
                previous = current;
                EventHandler combined = (EventHandler)sy.clq(previous, handler);
                current = System.Threading.Interlocked.CompareExchange(ref this.connectedHandler, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Same retry loop as AddConnected, but the new value comes from tz.cnw, so a concurrent
        /// change forces a rebuild from the latest list.
        /// </summary>
        public void RemoveConnected(EventHandler handler)
        {
            var current = this.connectedHandler;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler combined = (EventHandler)tz.cnw(previous, handler);
                current = System.Threading.Interlocked.CompareExchange(ref this.connectedHandler, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Same compare-and-swap pattern as AddConnected, applied to the disconnected handler
        /// field.
        /// </summary>
        public void AddDisconnected(EventHandler handler)
        {
            var current = this.disconnectedHandler;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler combined = (EventHandler)sy.clq(previous, handler);
                current = System.Threading.Interlocked.CompareExchange(ref this.disconnectedHandler, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Mirrors RemoveConnected for the disconnected handler field.
        /// </summary>
        public void RemoveDisconnected(EventHandler handler)
        {
            EventHandler current = disconnectedHandler;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler combined = (EventHandler)tz.cnw(previous, handler);
                current = System.Threading.Interlocked.CompareExchange(ref this.disconnectedHandler, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string keyCode1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string keyCode2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string keyCode3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string keyVersion;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string keyName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler connectedHandler;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler disconnectedHandler;
    }
}
