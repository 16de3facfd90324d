/*
 * The 22-byte common header plus one uint, 26 bytes packed.
 */
using System.Runtime.InteropServices;

namespace Configurator.AndroidMobile.RS232Monitor.AppParam
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AppParamsLun9cM2
    {
        public AppParamsOverall Overall;
        public uint ConfTmpAddr;
    }
}
