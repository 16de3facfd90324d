using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace Configurator.AndroidMobile.Model
{
    /// <summary>
    /// The device that MainController hands to every configuration it opens; made from a device's
    /// info, or empty when there is none.
    /// </summary>
    public class LocalConnectedDevice : IConnectedDevice
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public int BootVersion { get; set; }
        public DeviceType ID { get; set; }
        public int AppConfigurator { get; set; }
        public bool? Status { get; set; }
        public byte Locked { get; set; }
        public bool WrongDevice { get; set; }
        public bool RemoteDeviceStatus { get; set; }

        public LocalConnectedDevice(IDeviceInfo deviceInfo)
        {
            if (deviceInfo == null)
            {
                return;
            }

            ID = deviceInfo.AppDeviceId;
            Version = deviceInfo.AppVersion;
            AppConfigurator = deviceInfo.AppConfigurator;
        }
    }
}
