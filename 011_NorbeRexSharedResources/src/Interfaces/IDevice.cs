using NorbeRex.SharedResources.Enums;

namespace NorbeRex.SharedResources.Interfaces
{
    /// <summary>
    /// Basic identity of a device.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Gets or sets device name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets device version
        /// </summary>
        string Version { get; set; }

        /// <summary>
        /// Gets or sets boot version
        /// </summary>
        int BootVersion { get; set; }

        /// <summary>
        /// Gets or sets device id
        /// </summary>
        DeviceType ID { get; set; }

        /// <summary>
        /// Gets or sets primary configurator version
        /// </summary>
        int AppConfigurator { get; set; }
    }
}
