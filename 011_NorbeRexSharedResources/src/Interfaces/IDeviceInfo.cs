using NorbeRex.SharedResources.Enums;

namespace NorbeRex.SharedResources.Interfaces
{
    /// <summary>
    /// Read-only identity data for a device.
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// Device id
        /// </summary>
        DeviceType AppDeviceId { get; }

        DeviceType RealAppId { get; }

        DeviceType RealBootId { get; }

        /// <summary>
        /// App version
        /// </summary>
        string AppVersion { get; }

        /// <summary>
        /// App configurator
        /// </summary>
        int AppConfigurator { get; }

        /// <summary>
        /// Device parameters
        /// </summary>
        DeviceHeader BootParameters { get; }
    }
}
