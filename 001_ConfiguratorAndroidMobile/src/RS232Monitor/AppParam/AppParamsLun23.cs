/*
 * The 22-byte AppParamsOverall header followed by six packed uints for the codes, temporary config
 * and password areas, 46 bytes in total.
 */
using System.Runtime.InteropServices;

namespace Configurator.AndroidMobile.RS232Monitor.AppParam
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AppParamsLun23
    {
        public AppParamsOverall Overall;
        public uint CodesAddr;
        public uint CodesSize;
        public uint ConfTmpAddr;
        public uint PassAddr;
        public uint PassSize;
        public uint PassTmpAddr;
    }
}
