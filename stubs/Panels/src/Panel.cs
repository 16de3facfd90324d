// Stand-in for an alarm panel's hardware, the part common to both families: its memory (flash and
// configuration in one address space, erased bytes read 0xFF), the headers in that memory from
// which it reports its identity, its password lock, the key on its reader and its IMEI. A panel
// is plugged into the Android host with Attach and pulled out with Detach; its memory outlives a
// re-plug, its lock does not.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Hardware.Usb;
using Android.Host;

namespace Stubs.Panels
{
    /// <summary>
    /// A panel. The boot header at BootBase holds BootId, BootVersion and ParAppBoot, the
    /// application header at AppBase holds AppId, AppVersion and AppConfigurator (little-endian
    /// ushorts each); a firmware image written there brings its own header, and the panel then
    /// reports it.
    /// </summary>
    public abstract class Panel : IUsbDeviceBackend
    {
        /// <summary>The flash page that an erase clears.</summary>
        public const int PageSize = 2048;

        public const int BootBase = 0x08000000;

        public const int AppBase = 0x08008000;

        private static int nextDevice;
        private readonly Dictionary<int, byte[]> pages = new Dictionary<int, byte[]>();

        /// <summary>Lock held while the panel works on a transfer.</summary>
        protected readonly object Sync = new object();

        protected Panel(int appId, int appVersion, int bootId, int bootVersion, int parAppBoot, int appConfigurator, string password)
        {
            Write(BootBase, Words(bootId, bootVersion, parAppBoot));
            Write(AppBase, Words(appId, appVersion, appConfigurator));
            Password = password;
        }

        /// <summary>Up to four characters; none leaves the panel unlocked.</summary>
        public string Password { get; set; }

        /// <summary>Set on each attach when there is a password; the right password clears it.</summary>
        public bool Locked { get; protected set; }

        /// <summary>The key last touched to the panel's reader; 0 for none.</summary>
        public uint Key { get; set; }

        public string Imei { get; set; } = "356938035643809";

        public int BootId => Word(BootBase);

        public int BootVersion => Word(BootBase + 2);

        public int ParAppBoot => Word(BootBase + 4);

        public int AppId => Word(AppBase);

        public int AppVersion => Word(AppBase + 2);

        public int AppConfigurator => Word(AppBase + 4);

        /// <summary>The USB device while attached, else null.</summary>
        public UsbDevice Device { get; private set; }

        /// <summary>Plugs the panel in; it powers up locked when it has a password.</summary>
        public void Attach()
        {
            lock (Sync)
            {
                Locked = !string.IsNullOrEmpty(Password);
                PowerUp();
            }
            Device = CreateDevice("/dev/bus/usb/001/" + (++nextDevice).ToString("000"));
            AndroidHost.AttachUsb(Device);
        }

        public void Detach()
        {
            if (Device == null) return;
            AndroidHost.DetachUsb(Device);
            Device = null;
        }

        /// <summary>What the memory holds from address on.</summary>
        public byte[] Read(int address, int length)
        {
            lock (Sync)
            {
                var data = new byte[length];
                for (int i = 0; i < length; i++)
                    data[i] = pages.TryGetValue((address + i) / PageSize, out var page) ? page[(address + i) % PageSize] : (byte)0xFF;
                return data;
            }
        }

        /// <summary>Puts data into the memory from address on.</summary>
        public void Write(int address, byte[] data) => Store(address, data, (old, b) => b);

        /// <summary>Flash programming: a written byte can only clear bits of the erased 0xFF.</summary>
        protected void Program(int address, byte[] data) => Store(address, data, (old, b) => (byte)(old & b));

        /// <summary>Erases the page that holds address.</summary>
        protected void Erase(int address)
        {
            lock (Sync) pages.Remove(address / PageSize);
        }

        /// <summary>1 and unlocks when the four bytes are the password (ASCII, zero-padded), else 0.</summary>
        protected uint CheckPassword(byte[] password)
        {
            var own = new byte[4];
            Encoding.ASCII.GetBytes(Password ?? "").Take(4).ToArray().CopyTo(own, 0);
            if (!own.SequenceEqual(password.Take(4))) return 0;
            Locked = false;
            return 1;
        }

        /// <summary>The IMEI's ASCII bytes, zero-padded to length.</summary>
        protected byte[] ImeiBytes(int length)
        {
            var bytes = new byte[length];
            Encoding.ASCII.GetBytes(Imei ?? "").Take(length).ToArray().CopyTo(bytes, 0);
            return bytes;
        }

        /// <summary>Clears what the panel was in the middle of (a new power-up).</summary>
        protected abstract void PowerUp();

        protected abstract UsbDevice CreateDevice(string name);

        public abstract int BulkTransfer(UsbEndpoint endpoint, byte[] buffer, int offset, int length, int timeout);

        public abstract int ControlTransfer(int requestType, int request, int value, int index, byte[] buffer, int offset, int length, int timeout);

        protected int Word(int address) => BitConverter.ToUInt16(Read(address, 2), 0);

        protected static byte[] Words(params int[] values) => values.SelectMany(v => BitConverter.GetBytes((ushort)v)).ToArray();

        private void Store(int address, byte[] data, Func<byte, byte, byte> combine)
        {
            lock (Sync)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    int a = address + i;
                    if (!pages.TryGetValue(a / PageSize, out var page))
                        pages[a / PageSize] = page = Enumerable.Repeat((byte)0xFF, PageSize).ToArray();
                    page[a % PageSize] = combine(page[a % PageSize], data[i]);
                }
            }
        }
    }
}
