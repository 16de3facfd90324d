// Stand-in for the USB serial driver library (Hoho.Android.UsbSerial.Driver and .Extensions): a
// probe table that maps vendor/product ids to drivers, a CP21xx driver whose port speaks to the
// device through UsbDeviceConnection (bulk transfers for data, CP210x vendor control requests for
// line settings, break and purge), and SerialInputOutputManager, which opens and sets up a port.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using global::Android.Hardware.Usb;

namespace Hoho.Android.UsbSerial.Driver
{
    public enum StopBits
    {
        One = 1,
        Two = 2,
        OnePointFive = 3,
    }

    public enum Parity
    {
        None = 0,
        Odd = 1,
        Even = 2,
        Mark = 3,
        Space = 4,
    }

    public interface IUsbSerialDriver
    {
        UsbDevice Device { get; }

        IList<UsbSerialPort> Ports { get; }
    }

    public abstract class UsbSerialPort
    {
        protected UsbSerialPort(IUsbSerialDriver driver, int portNumber)
        {
            Driver = driver;
            PortNumber = portNumber;
        }

        public IUsbSerialDriver Driver { get; }

        public int PortNumber { get; }

        public abstract void Open(UsbDeviceConnection connection);

        public abstract void Close();

        /// <summary>Reads what the device has sent, at most dest.Length bytes; 0 when nothing came.</summary>
        public abstract int Read(byte[] dest, int timeoutMillis);

        public abstract int Write(byte[] src, int timeoutMillis);

        public abstract void SetParameters(int baudRate, int dataBits, StopBits stopBits, Parity parity);

        public abstract void SetBreakState(bool value);

        public abstract bool PurgeHwBuffers(bool flushRX, bool flushTX);
    }

    /// <summary>Which driver serves which vendor and product id.</summary>
    public class ProbeTable
    {
        private readonly Dictionary<(int, int), Type> drivers = new Dictionary<(int, int), Type>();

        public ProbeTable AddProduct(int vendorId, int productId, Type driverType)
        {
            drivers[(vendorId, productId)] = driverType;
            return this;
        }

        internal Type FindDriver(int vendorId, int productId) => drivers.TryGetValue((vendorId, productId), out var t) ? t : null;
    }

    public class UsbSerialProber
    {
        private readonly ProbeTable table;

        public UsbSerialProber(ProbeTable table) { this.table = table; }

        /// <summary>A new table that knows the Silicon Labs CP210x bridges.</summary>
        public static ProbeTable DefaultProbeTable
        {
            get
            {
                // This stub's default table holds only the CP210x products, while the library's
                // default table also maps other bridge families, such as FTDI, Prolific, CH34x and
                // CDC ACM, to their drivers.
                var t = new ProbeTable();
                foreach (var product in new[] { 0xEA60, 0xEA70, 0xEA71, 0xEA80 }) t.AddProduct(0x10C4, product, typeof(Cp21xxSerialDriver));
                return t;
            }
        }

        /// <summary>A driver for each attached device that the table knows.</summary>
        public IList<IUsbSerialDriver> FindAllDrivers(UsbManager usbManager)
        {
            var result = new List<IUsbSerialDriver>();
            foreach (var device in usbManager.DeviceList.Values)
            {
                var type = table.FindDriver(device.VendorId, device.ProductId);
                if (type != null) result.Add((IUsbSerialDriver)Activator.CreateInstance(type, device));
            }
            return result;
        }
    }

    /// <summary>A Silicon Labs CP21xx bridge: one port per USB interface.</summary>
    public class Cp21xxSerialDriver : IUsbSerialDriver
    {
        public Cp21xxSerialDriver(UsbDevice device)
        {
            Device = device;
            Ports = Enumerable.Range(0, device.InterfaceCount).Select(i => (UsbSerialPort)new Cp21xxSerialPort(this, i)).ToList();
        }

        public UsbDevice Device { get; }

        public IList<UsbSerialPort> Ports { get; }

        private sealed class Cp21xxSerialPort : UsbSerialPort
        {
            // CP210x vendor requests (host to device, vendor, interface).
            private const int RequestType = 0x41;
            private const int IfcEnable = 0x00;
            private const int SetLineCtl = 0x03;
            private const int SetBreak = 0x05;
            private const int Purge = 0x12;
            private const int SetBaudRate = 0x1E;

            private UsbDeviceConnection connection;
            private UsbInterface usbInterface;
            private UsbEndpoint readEndpoint;
            private UsbEndpoint writeEndpoint;

            public Cp21xxSerialPort(IUsbSerialDriver driver, int portNumber) : base(driver, portNumber) { }

            public override void Open(UsbDeviceConnection connection)
            {
                if (this.connection != null) throw new Java.IO.IOException("Already open");
                usbInterface = Driver.Device.GetInterface(PortNumber);
                if (!connection.ClaimInterface(usbInterface, true)) throw new Java.IO.IOException("Could not claim interface " + PortNumber);
                for (int i = 0; i < usbInterface.EndpointCount; i++)
                {
                    var ep = usbInterface.GetEndpoint(i);
                    if (ep.Type != UsbAddressing.XferBulk) continue;
                    if (ep.Direction == UsbAddressing.In) readEndpoint = ep; else writeEndpoint = ep;
                }
                this.connection = connection;
                Control(IfcEnable, 1, null);
            }

            public override void Close()
            {
                if (connection == null) return;
                Control(IfcEnable, 0, null);
                connection.ReleaseInterface(usbInterface);
                connection.Close();
                connection = null;
            }

            private UsbDeviceConnection Connection => connection ?? throw new Java.IO.IOException("Port not open");

            private void Control(int request, int value, byte[] data)
            {
                if (Connection.ControlTransfer(RequestType, request, value, usbInterface.Id, data, data?.Length ?? 0, 5000) < 0)
                    throw new Java.IO.IOException("Control transfer 0x" + request.ToString("x2") + " failed");
            }

            public override int Read(byte[] dest, int timeoutMillis)
            {
                int n = Connection.BulkTransfer(readEndpoint, dest, dest.Length, timeoutMillis);
                return n < 0 ? 0 : n;
            }

            public override int Write(byte[] src, int timeoutMillis)
            {
                // In this stub one bulk transfer carries the whole buffer, whereas the library
                // writes in chunks of its write-buffer size until every byte is sent or a transfer
                // fails.
                int n = Connection.BulkTransfer(writeEndpoint, src, src.Length, timeoutMillis);
                if (n < 0) throw new Java.IO.IOException("Error writing " + src.Length + " bytes");
                return n;
            }

            public override void SetParameters(int baudRate, int dataBits, StopBits stopBits, Parity parity)
            {
                Control(SetBaudRate, 0, BitConverter.GetBytes(baudRate));
                int stop = stopBits == StopBits.One ? 0 : stopBits == StopBits.OnePointFive ? 1 : 2;
                Control(SetLineCtl, (dataBits << 8) | ((int)parity << 4) | stop, null);
            }

            public override void SetBreakState(bool value) => Control(SetBreak, value ? 1 : 0, null);

            public override bool PurgeHwBuffers(bool flushRX, bool flushTX)
            {
                int value = (flushRX ? 0x0a : 0) | (flushTX ? 0x05 : 0);
                if (value != 0) Control(Purge, value, null);
                return true;
            }
        }
    }
}

namespace Hoho.Android.UsbSerial.Extensions
{
    using Hoho.Android.UsbSerial.Driver;

    public static class UsbSerialProberExtensions
    {
        public static Task<IList<IUsbSerialDriver>> FindAllDriversAsync(this UsbSerialProber prober, UsbManager usbManager) =>
            Task.Run(() => prober.FindAllDrivers(usbManager));
    }

    /// <summary>
    /// Opens a port with its line settings. The app reads and writes the port itself, so this
    /// stand-in runs no background read loop.
    /// </summary>
    public class SerialInputOutputManager : IDisposable
    {
        private readonly UsbSerialPort port;

        public SerialInputOutputManager(UsbSerialPort port) { this.port = port; }

        public int BaudRate { get; set; } = 9600;

        public int DataBits { get; set; } = 8;

        public StopBits StopBits { get; set; } = StopBits.One;

        public Parity Parity { get; set; } = Parity.None;

        public bool IsOpen { get; private set; }

        public event EventHandler<UnhandledExceptionEventArgs> ErrorReceived;

        public void Open(UsbManager usbManager)
        {
            if (IsOpen) throw new InvalidOperationException("Already open");
            var connection = usbManager.OpenDevice(port.Driver.Device) ?? throw new Java.IO.IOException("Failed to open device");
            try
            {
                port.Open(connection);
                port.SetParameters(BaudRate, DataBits, StopBits, Parity);
            }
            catch (Exception e)
            {
                ErrorReceived?.Invoke(this, new UnhandledExceptionEventArgs(e, false));
                throw;
            }
            IsOpen = true;
        }

        public void Close()
        {
            if (!IsOpen) return;
            IsOpen = false;
            port.Close();
        }

        public void Dispose() => Close();
    }
}
