namespace NorbeRex.SharedResources.Interfaces
{
    /// <summary>
    /// Connection and lock state of a device shown in the tool.
    /// </summary>
    public interface IConnectedDevice : IDevice
    {
        /// <summary>
        /// Device status either active or not
        /// </summary>
        bool? Status { get; set; }

        /// <summary>
        /// Lock status
        /// </summary>
        byte Locked { get; set; }

        /// <summary>
        /// Wrong device 
        /// </summary>
        bool WrongDevice { get; set; }

        /// <summary>
        /// Device remote status . ON or OFF
        /// </summary>
        bool RemoteDeviceStatus { get; set; }
    }
}
