/*
 * Holds the HID transport for device classes: a read delegate, a write delegate and the
 * AndroidHidDevice, all supplied by Initialize. Derived classes reach the transport through the
 * _ProcessReadFromHid and _ProcessWriteToHid properties and build the abstract device operations
 * on it. Initialize must therefore run before any of those operations, or the delegates are null.
 */
using System;
using System.Threading.Tasks;
using Configurator.AndroidMobile.Model;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Exceptions;
using NorbeRex.SharedResources.Interfaces;

namespace Configurator.AndroidMobile.USBDevice
{
    public abstract class LunHidDeviceBase
    {
        public static object _syncObject = new object();

        public delegate Task<byte[]> ProcessReadFromHid();

        public delegate Task ProcessWriteToHid(byte[] data);

        protected AndroidHidDevice connectedDev;
        private readonly string notConnected = Languages.Language.NoConnectionToDevice;
        private bool lastState;
        protected ProcessReadFromHid _processReadFromHid;
        protected ProcessWriteToHid _processWriteToHid;

        public ProcessReadFromHid _ProcessReadFromHid
        {
            get { return _processReadFromHid; }
        }

        public ProcessWriteToHid _ProcessWriteToHid
        {
            get { return _processWriteToHid; }
        }

        protected abstract Task<byte[]> ReadDeviceInfo();

        public void Initialize(ProcessReadFromHid readFromHid, ProcessWriteToHid writeToHid,
            AndroidHidDevice _connectedDev)
        {
            _processReadFromHid = readFromHid;
            _processWriteToHid = writeToHid;
            connectedDev = _connectedDev;
        }

        public abstract Task<byte[]> Read(int addrFrom, int configurationLength, Action<int> progress, DeviceType ID, TypeConfigEnum typeConfig);

        public abstract Task WriteAsync(int addrFrom, byte[] configuration, Action<int> progress, int flashPageSize, DeviceType ID,
    TypeConfigEnum typeConfig);
        public abstract Task SendResetCommandAsync(DeviceType id);
        public abstract Task<bool> SendClearJournalCommandAsync();
		public abstract Task<string> GetIMEIAsync();

        /// <summary>
        /// Sends only while lastState is true and otherwise returns without sending. Any exception
        /// from the device write is replaced by DeviceNotConnectedException carrying the localized
        /// no-connection message.
        /// </summary>
        private async Task SendDataToHidAsync(byte[] data)
        {
            try
            {
                if (lastState)
                    await connectedDev.WriteAsync(data);
            }
            catch (Exception)
            {
                throw new DeviceNotConnectedException(notConnected);
            }
        }

        /// <summary>
        /// Unlike the write, a false lastState throws here. A reply shorter than two bytes is also
        /// treated as a lost connection.
        /// </summary>
        private async Task<byte[]> ReadDataFromHid()
        {
            if (!lastState) throw new DeviceNotConnectedException(notConnected);
            var buffReceive = await connectedDev.ReadAsync();
            if (buffReceive.Length < 2) throw new DeviceNotConnectedException(notConnected);
            return buffReceive;
        }



        
        public abstract Task<IDeviceInfo> GetDeviceInfoAsync();
        public abstract Task<uint> GetPasswordInfoAsync(char[] password, DeviceType ID);
        public abstract Task<uint> ReadKeyAsync();

        protected abstract void GetZone();

        /// <summary>
        /// Implementations turn a raw info reply into DeviceParameters and may change the array
        /// they are given.
        /// </summary>
        protected abstract DeviceParameters FillDeviceParametersFromArray(byte[] @params);
    }
}
