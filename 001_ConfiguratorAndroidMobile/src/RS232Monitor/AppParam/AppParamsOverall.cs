/*
 * Packed common application header. With Pack = 1 the fields take 22 bytes, so AppEnd sits at
 * offset 6 and ConfAddr at offset 14.
 */
using System.Runtime.InteropServices;

namespace Configurator.AndroidMobile.RS232Monitor.AppParam
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AppParamsOverall
    {
        public ushort AppId;
        public ushort AppVer;
        public ushort CompAppConf;
        public uint AppEnd;
        public ushort CompAppBoot;
        public ushort BootId;
        public uint ConfAddr;
        public uint ConfSize;
    }
}
