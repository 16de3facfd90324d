/*
 * Boot and application id, version and compatibility stored as six ushorts; Pack = 1 lays them out
 * in order with no padding, 12 bytes in all.
 */
using System.Runtime.InteropServices;

namespace Configurator.AndroidMobile.Model
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DeviceParameters
    {
        public ushort BootId;
        public ushort BootVersion;
        public ushort BootAppCompatibility;

        public ushort AppId;
        public ushort AppVersion;
        public ushort AppConfiguratorCompatibility;
    }
}
