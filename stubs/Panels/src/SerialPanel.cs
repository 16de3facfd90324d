// Stand-in for a Lun 25 family panel behind a CP21xx USB serial bridge (vendor 0x5019, product
// 0x53D8, the ids the app adds to the serial driver's probe table). The host's bytes come as bulk
// OUT transfers and the panel's answers go back on bulk IN; the bridge's CP210x vendor control
// requests (request type 0x41) set the line, send a break and purge. A break, a purge of the
// host's side or a new enable makes the panel wait for a new command; a purge of the panel's
// side drops the answer not yet read.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Hardware.Usb;

namespace Stubs.Panels
{
    /// <summary>
    /// A Lun 25 family panel on the serial link. Commands (one byte, then its arguments): 0x2C
    /// poll, 0x01 type, 0x06 device info, 0x0F read 16 bytes at a 16-bit address, 0x02 key, 0x0C
    /// password, 0x0E IMEI, 0x07 and 0x0A write one byte (at ConfAddr or 0x2000 plus a 16-bit
    /// offset), 0x09 program a page of the application (4-byte offset, then the page as one
    /// transfer), 0x0B and 0x0D reset.
    /// </summary>
    public class SerialPanel : Panel
    {
        public const int VendorId = 0x5019;
        public const int ProductId = 0x53D8;

        /// <summary>Where command 0x0A writes.</summary>
        public const int SecondBlockBase = 0x2000;

        private const int RequestType = 0x41;
        private const int IfcEnable = 0x00;
        private const int SetBreak = 0x05;
        private const int Purge = 0x12;

        /// <summary>Argument bytes after each command byte.</summary>
        private static readonly Dictionary<byte, int> ArgumentCount = new Dictionary<byte, int>
        {
            { 0x2C, 0 }, { 0x01, 2 }, { 0x06, 0 }, { 0x0F, 2 }, { 0x02, 2 }, { 0x0C, 4 }, { 0x0E, 0 },
            { 0x07, 3 }, { 0x0A, 3 }, { 0x09, 4 }, { 0x0B, 0 }, { 0x0D, 0 },
        };

        private readonly Queue<byte> output = new Queue<byte>();
        private readonly List<byte> command = new List<byte>();
        private bool pageNext;

        /// <summary>A panel whose memory holds these headers; see Panel for where they sit.</summary>
        public SerialPanel(int appId, int appVersion, int bootId, int bootVersion, int parAppBoot = 1, int appConfigurator = 1,
            string password = null, int confAddr = 0)
            : base(appId, appVersion, bootId, bootVersion, parAppBoot, appConfigurator, password)
        {
            ConfAddr = confAddr;
        }

        /// <summary>Where command 0x07 writes; the device info reports it.</summary>
        public int ConfAddr { get; set; }

        protected override void PowerUp()
        {
            output.Clear();
            NewCommand();
        }

        protected override UsbDevice CreateDevice(string name) =>
            new UsbDevice(name, VendorId, ProductId, this,
                new UsbInterface(0, UsbClass.VendorSpec, 0, 0,
                    new UsbEndpoint(0x81, UsbAddressing.XferBulk, 64),
                    new UsbEndpoint(0x01, UsbAddressing.XferBulk, 64)));

        public override int BulkTransfer(UsbEndpoint endpoint, byte[] buffer, int offset, int length, int timeout)
        {
            lock (Sync)
            {
                if (endpoint.Direction == UsbAddressing.In)
                {
                    int count = Math.Min(length, output.Count);
                    for (int i = 0; i < count; i++) buffer[offset + i] = output.Dequeue();
                    return count;
                }

                if (pageNext)
                {
                    ProgramPage(buffer.Skip(offset).Take(length).ToArray());
                    return length;
                }

                for (int i = 0; i < length; i++)
                {
                    command.Add(buffer[offset + i]);
                    if (!ArgumentCount.TryGetValue(command[0], out int arguments))
                        NewCommand();
                    else if (command.Count == arguments + 1 && command[0] == 0x09)
                    {
                        // The page follows: the rest of this transfer, or else the next one.
                        pageNext = true;
                        if (i + 1 < length) ProgramPage(buffer.Skip(offset + i + 1).Take(length - i - 1).ToArray());
                        return length;
                    }
                    else if (command.Count == arguments + 1)
                        Execute();
                }

                return length;
            }
        }

        public override int ControlTransfer(int requestType, int request, int value, int index, byte[] buffer, int offset, int length, int timeout)
        {
            if (requestType != RequestType) return -1;
            lock (Sync)
            {
                if (request == IfcEnable || request == SetBreak && value != 0 || request == Purge && (value & 0x05) != 0)
                    NewCommand();
                if (request == Purge && (value & 0x0A) != 0)
                    output.Clear();
            }
            return length;
        }

        private void NewCommand()
        {
            command.Clear();
            pageNext = false;
        }

        /// <summary>Answers the command now complete in `command`; most answers begin with its echo.</summary>
        private void Execute()
        {
            var c = command.ToArray();
            int offset = c.Length >= 3 ? c[1] | c[2] << 8 : 0;
            NewCommand();
            switch (c[0])
            {
                case 0x2C:
                    Send(0x2C, 0x2C);
                    break;
                case 0x01:
                    Send(c);
                    Send((byte)AppId);
                    break;
                case 0x06:
                    Send(c);
                    Send(Info());
                    break;
                case 0x0F:
                    // A locked panel keeps its memory to itself and does not answer.
                    if (Locked) break;
                    Send(c);
                    Send(Read(offset, 16));
                    break;
                case 0x02:
                    Send(c);
                    Send(BitConverter.GetBytes(Key));
                    break;
                case 0x0C:
                    Send(c);
                    Send((byte)CheckPassword(c.Skip(1).ToArray()));
                    break;
                case 0x0E:
                    Send(c);
                    Send(ImeiBytes(16));
                    break;
                case 0x07:
                case 0x0A:
                    if (Locked) break;
                    Write((c[0] == 0x07 ? ConfAddr : SecondBlockBase) + offset, new[] { c[3] });
                    Send(c);
                    break;
            }
        }

        /// <summary>Command 0x09's page: programmed into the application at the offset, echoed with a check byte.</summary>
        private void ProgramPage(byte[] page)
        {
            var header = command.ToArray();
            NewCommand();
            if (Locked) return;
            Write(AppBase + BitConverter.ToInt32(header, 1), page);
            Send(header);
            Send(page);
            Send((byte)page.Sum(b => b));
        }

        /// <summary>
        /// The 128-byte device info: AppParamsOverall (AppId, AppVer, CompAppConf, AppEnd,
        /// CompAppBoot, BootId, ConfAddr, ConfSize) and the Lun 25 fields after it, then the boot
        /// version at 126 and at 127 1 when unlocked, 0 when locked, as the app reads it.
        /// </summary>
        private byte[] Info()
        {
            var info = new byte[128];
            Read(AppBase, 6).CopyTo(info, 0);
            Words(ParAppBoot, BootId).CopyTo(info, 10);
            BitConverter.GetBytes(ConfAddr).CopyTo(info, 14);
            info[126] = (byte)BootVersion;
            info[127] = (byte)(Locked ? 0 : 1);
            return info;
        }

        private void Send(params byte[] bytes)
        {
            foreach (var b in bytes) output.Enqueue(b);
        }
    }
}
