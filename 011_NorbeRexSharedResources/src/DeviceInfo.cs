/*
 * Mutable implementation of IDeviceInfo whose setters let values be filled in after construction;
 * Locked and PcnLock are extra bytes beyond what the interface exposes.
 */
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.SharedResources
{
    public class DeviceInfo : IDeviceInfo
    {
        public DeviceType AppDeviceId { get; set; }

        public DeviceType RealAppId { get; set; }

        public DeviceType RealBootId { get; set; }

        public string AppVersion { get; set; }


        public int AppConfigurator    { get; set;}

        public DeviceHeader BootParameters { get; set; }

        public byte Locked { get; set; }

        public byte PcnLock { get; set; }
    }
   
}
