// Stand-in for a Lun 11 family panel (mod3, mod5, mod8) on USB HID, vendor 0x0483, product
// 0x5750: it takes one 64-byte report on its interrupt OUT endpoint and answers with one report on
// its interrupt IN endpoint. A small report (id 0x01) carries a 4-byte address at [1..4] and the
// command at [5]; a big report (id 0x03) carries an address and 32 bytes to program at [5..36].
using System;
using System.Collections.Generic;
using Android.Hardware.Usb;

namespace Stubs.Panels
{
    /// <summary>A Lun 11 family panel on USB HID.</summary>
    public class HidPanel : Panel
    {
        public const int VendorId = 0x0483;
        public const int ProductId = 0x5750;

        private const int ReportLength = 64;
        private const byte ReportToDeviceSmall = 0x01;
        private const byte ReportFromDeviceSmall = 0x02;
        private const byte ReportToDeviceBig = 0x03;
        private const byte ReportFromDeviceBig = 0x04;
        private const byte ResetDevice = 0x00;
        private const byte EraseFlash = 0x01;
        private const byte ReadLong = 0x02;
        private const byte GetInfo = 0x05;
        private const byte GetKey = 0x07;
        private const byte SetPassword = 0x08;
        private const byte ReadImei = 0x09;
        private const byte ErrDevice = 0x0C;

        private readonly Queue<byte[]> replies = new Queue<byte[]>();

        /// <summary>A panel whose memory holds these headers; see Panel for where they sit.</summary>
        public HidPanel(int appId, int appVersion, int bootId, int bootVersion, int parAppBoot = 1, int appConfigurator = 1,
            string password = null, byte pcnLock = 0)
            : base(appId, appVersion, bootId, bootVersion, parAppBoot, appConfigurator, password)
        {
            PcnLock = pcnLock;
        }

        /// <summary>The PCN lock byte of the device info (170, 187, 204 locked; 85, 119 banned).</summary>
        public byte PcnLock { get; set; }

        protected override void PowerUp() => replies.Clear();

        protected override UsbDevice CreateDevice(string name) =>
            new UsbDevice(name, VendorId, ProductId, this,
                new UsbInterface(0, UsbClass.Hid, 0, 0,
                    new UsbEndpoint(0x81, UsbAddressing.XferInterrupt, ReportLength),
                    new UsbEndpoint(0x01, UsbAddressing.XferInterrupt, ReportLength)));

        public override int BulkTransfer(UsbEndpoint endpoint, byte[] buffer, int offset, int length, int timeout)
        {
            lock (Sync)
            {
                if (endpoint.Direction == UsbAddressing.Out)
                {
                    var request = new byte[ReportLength];
                    Array.Copy(buffer, offset, request, 0, Math.Min(length, ReportLength));
                    replies.Enqueue(Answer(request));
                    return length;
                }

                // Nothing to say: the read times out.
                if (replies.Count == 0) return -1;
                var reply = replies.Dequeue();
                int count = Math.Min(length, reply.Length);
                Array.Copy(reply, 0, buffer, offset, count);
                return count;
            }
        }

        public override int ControlTransfer(int requestType, int request, int value, int index, byte[] buffer, int offset, int length, int timeout) => -1;

        private byte[] Answer(byte[] request)
        {
            var reply = new byte[ReportLength];
            reply[0] = ReportFromDeviceSmall;
            int address = BitConverter.ToInt32(request, 1);

            if (request[0] == ReportToDeviceBig)
            {
                if (Locked) return Error(reply);
                var data = new byte[32];
                Array.Copy(request, 5, data, 0, 32);
                Program(address, data);
                reply[5] = ReportFromDeviceBig;
                return reply;
            }

            if (request[0] != ReportToDeviceSmall) return Error(reply);

            switch (request[5])
            {
                case ResetDevice:
                    reply[5] = ResetDevice;
                    return reply;
                case EraseFlash:
                    if (Locked) return Error(reply);
                    Erase(address);
                    reply[5] = ReportFromDeviceBig;
                    return reply;
                case ReadLong:
                    if (Locked) return Error(reply);
                    reply[0] = ReportFromDeviceBig;
                    Array.Copy(request, 1, reply, 1, 4);
                    Read(address, 32).CopyTo(reply, 5);
                    return reply;
                case GetInfo:
                    // DeviceParameters: the boot header, then the application header.
                    Read(BootBase, 6).CopyTo(reply, 1);
                    Read(AppBase, 6).CopyTo(reply, 7);
                    reply[35] = PcnLock;
                    // 0 tells the app that the panel is locked.
                    reply[36] = (byte)(Locked ? 0 : 1);
                    return reply;
                case GetKey:
                    BitConverter.GetBytes(Key).CopyTo(reply, 1);
                    return reply;
                case SetPassword:
                    var password = new byte[4];
                    Array.Copy(request, 1, password, 0, 4);
                    BitConverter.GetBytes(CheckPassword(password)).CopyTo(reply, 1);
                    return reply;
                case ReadImei:
                    ImeiBytes(15).CopyTo(reply, 1);
                    return reply;
                default:
                    return Error(reply);
            }
        }

        private static byte[] Error(byte[] reply)
        {
            reply[5] = ErrDevice;
            return reply;
        }
    }
}
