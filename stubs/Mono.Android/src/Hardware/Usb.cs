// Stand-in for android.hardware.usb: UsbManager lists the devices attached to the host
// (AndroidHost.AttachUsb); a device has interfaces and endpoints; its connection hands bulk and
// control transfers to the device's IUsbDeviceBackend, the seam that a simulated device fills.
using System.Collections.Generic;
using System.Linq;
using Android.Host;
using Android.OS;

namespace Android.Host
{
    /// <summary>What a simulated USB device implements: it answers the transfers of a connection.</summary>
    public interface IUsbDeviceBackend
    {
        /// <summary>A bulk or interrupt transfer; IN endpoints fill buffer. Returns the bytes moved, or -1.</summary>
        int BulkTransfer(Hardware.Usb.UsbEndpoint endpoint, byte[] buffer, int offset, int length, int timeout);

        /// <summary>A control transfer on endpoint 0. Returns the bytes moved, or -1.</summary>
        int ControlTransfer(int requestType, int request, int value, int index, byte[] buffer, int offset, int length, int timeout);
    }
}

namespace Android.Hardware.Usb
{
    public enum UsbAddressing
    {
        Out = 0,
        In = 128,
        XferControl = 0,
        XferIsochronous = 1,
        XferBulk = 2,
        XferInterrupt = 3,
    }

    public enum UsbClass
    {
        PerInterface = 0,
        Comm = 2,
        Hid = 3,
        CdcData = 10,
        VendorSpec = 255,
    }

    public class UsbManager : Java.Lang.Object
    {
        public const string ActionUsbDeviceAttached = "android.hardware.usb.action.USB_DEVICE_ATTACHED";
        public const string ActionUsbDeviceDetached = "android.hardware.usb.action.USB_DEVICE_DETACHED";
        public const string ExtraDevice = "device";

        internal static readonly UsbManager Instance = new UsbManager();

        /// <summary>The attached devices by device name.</summary>
        public IDictionary<string, UsbDevice> DeviceList
        {
            get
            {
                lock (AndroidHost.UsbDeviceList) return AndroidHost.UsbDeviceList.ToDictionary(d => d.DeviceName);
            }
        }

        public bool HasPermission(UsbDevice device) => true;

        /// <summary>Opens a connection; null when the device is no longer attached.</summary>
        public UsbDeviceConnection OpenDevice(UsbDevice device) => device.Detached ? null : new UsbDeviceConnection(device);
    }

    public class UsbDevice : Java.Lang.Object, IParcelable
    {
        private static int nextId = 1000;
        private readonly UsbInterface[] interfaces;

        /// <summary>A device for the host to attach; backend answers its transfers.</summary>
        public UsbDevice(string deviceName, int vendorId, int productId, IUsbDeviceBackend backend, params UsbInterface[] interfaces)
        {
            DeviceName = deviceName;
            VendorId = vendorId;
            ProductId = productId;
            Backend = backend;
            this.interfaces = interfaces;
            DeviceId = System.Threading.Interlocked.Increment(ref nextId);
        }

        public string DeviceName { get; }

        public int DeviceId { get; }

        public int VendorId { get; }

        public int ProductId { get; }

        public int InterfaceCount => interfaces.Length;

        public UsbInterface GetInterface(int index) => interfaces[index];

        internal IUsbDeviceBackend Backend { get; }

        internal bool Detached { get; set; }

        public override string ToString() => $"UsbDevice[{DeviceName}, vendor 0x{VendorId:x4}, product 0x{ProductId:x4}]";
    }

    public class UsbInterface : Java.Lang.Object
    {
        private readonly UsbEndpoint[] endpoints;

        public UsbInterface(int id, UsbClass interfaceClass, int interfaceSubclass, int interfaceProtocol, params UsbEndpoint[] endpoints)
        {
            Id = id;
            InterfaceClass = interfaceClass;
            InterfaceSubclass = interfaceSubclass;
            InterfaceProtocol = interfaceProtocol;
            this.endpoints = endpoints;
        }

        public int Id { get; }

        public UsbClass InterfaceClass { get; }

        public int InterfaceSubclass { get; }

        public int InterfaceProtocol { get; }

        public int EndpointCount => endpoints.Length;

        public UsbEndpoint GetEndpoint(int index) => endpoints[index];
    }

    public class UsbEndpoint : Java.Lang.Object
    {
        /// <summary>An endpoint: address (bit 7 set for IN), transfer type and packet size.</summary>
        public UsbEndpoint(int address, UsbAddressing type, int maxPacketSize)
        {
            Address = address;
            Type = type;
            MaxPacketSize = maxPacketSize;
        }

        public int Address { get; }

        public int EndpointNumber => Address & 0x0f;

        public UsbAddressing Direction => (UsbAddressing)(Address & 0x80);

        public UsbAddressing Type { get; }

        public int MaxPacketSize { get; }
    }

    /// <summary>An open device; transfers go to the device's backend (-1 once it is detached or closed).</summary>
    public class UsbDeviceConnection : Java.Lang.Object
    {
        private readonly UsbDevice device;
        private bool closed;

        internal UsbDeviceConnection(UsbDevice device) { this.device = device; }

        private bool Gone => closed || device.Detached;

        public bool ClaimInterface(UsbInterface intf, bool force) => !Gone;

        public bool ReleaseInterface(UsbInterface intf) => !Gone;

        public int BulkTransfer(UsbEndpoint endpoint, byte[] buffer, int length, int timeout) => BulkTransfer(endpoint, buffer, 0, length, timeout);

        public int BulkTransfer(UsbEndpoint endpoint, byte[] buffer, int offset, int length, int timeout) =>
            Gone ? -1 : device.Backend.BulkTransfer(endpoint, buffer, offset, length, timeout);

        public int ControlTransfer(int requestType, int request, int value, int index, byte[] buffer, int length, int timeout) =>
            Gone ? -1 : device.Backend.ControlTransfer(requestType, request, value, index, buffer, 0, length, timeout);

        public void Close() => closed = true;
    }
}
