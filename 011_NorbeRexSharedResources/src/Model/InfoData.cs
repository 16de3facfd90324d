/*
 * Two ulongs packed without padding, 16 bytes marshaled; returned by IMonitor.ReadZone.
 */
using System.Runtime.InteropServices;

namespace NorbeRex.SharedResources.Model
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
    public struct InfoData
    {
        public ulong Name;
        public ulong Data;
    }
}
