using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Hardware.Usb;

namespace Configurator.AndroidMobile.USBDevice
{
    /// <summary>
    /// HID transport over UsbManager and UsbDeviceConnection: one report out on the interrupt OUT
    /// endpoint, one report in from the interrupt IN endpoint. Transfers run at once on the
    /// calling thread; the tasks are returned completed.
    /// </summary>
    public class AndroidHidDevice
    {
        private readonly int _reportLength;
        private readonly int _vendorId;
        private UsbDevice _device;
        private UsbDeviceConnection _connection;
        private UsbEndpoint _readEndpoint;
        private UsbEndpoint _writeEndpoint;

        public AndroidHidDevice(int reportLength, int vendorId, int productId)
        {
            _reportLength = reportLength;
            _vendorId = vendorId;
            ProductId = productId;
        }

        public int ProductId { get; }

        public bool IsInitialized { get; private set; }

        private static UsbManager UsbManager => (UsbManager)Application.Context.GetSystemService(Context.UsbService);

        /// <summary>
        /// Finds the attached device with these vendor and product ids.
        /// </summary>
        public Task CheckForDeviceAsync()
        {
            _device = UsbManager.DeviceList.Values.FirstOrDefault(d => d.VendorId == _vendorId && d.ProductId == ProductId);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the device and claims its HID interface. IsInitialized stays false when the
        /// device is gone or has no HID interface.
        /// </summary>
        public Task InitializeAsync()
        {
            if (_device == null)
                CheckForDeviceAsync();
            var hid = _device == null ? null : Enumerable.Range(0, _device.InterfaceCount).Select(_device.GetInterface)
                .FirstOrDefault(i => i.InterfaceClass == UsbClass.Hid);
            var connection = hid == null ? null : UsbManager.OpenDevice(_device);
            if (connection != null && connection.ClaimInterface(hid, true))
            {
                for (var i = 0; i < hid.EndpointCount; i++)
                {
                    var endpoint = hid.GetEndpoint(i);
                    if (endpoint.Direction == UsbAddressing.In)
                        _readEndpoint = endpoint;
                    else
                        _writeEndpoint = endpoint;
                }

                _connection = connection;
                IsInitialized = true;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// True while the device is still attached.
        /// </summary>
        public Task<bool> GetIsConnectedAsync() =>
            Task.FromResult(_device != null && UsbManager.DeviceList.Values.Contains(_device));

        /// <summary>
        /// Sends data as one report, padded with zeros to the report length.
        /// </summary>
        public Task WriteAsync(byte[] data)
        {
            var report = new byte[_reportLength];
            data.CopyTo(report, 0);
            if (_connection == null || _connection.BulkTransfer(_writeEndpoint, report, report.Length, 1000) < 0)
                throw new IOException("HID write failed");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reads one report; empty when nothing came.
        /// </summary>
        public Task<byte[]> ReadAsync()
        {
            var report = new byte[_reportLength];
            var count = _connection == null ? -1 : _connection.BulkTransfer(_readEndpoint, report, report.Length, 1000);
            return Task.FromResult(count < 0 ? new byte[0] : report.Take(count).ToArray());
        }
    }
}
