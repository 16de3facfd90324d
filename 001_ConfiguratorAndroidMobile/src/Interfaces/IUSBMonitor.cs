/*
 * Device link contract: read or write configuration bytes from addrFrom with a progress callback,
 * where writes also take a flash page size; the other members fetch device info, the key, the zone
 * and the IMEI asynchronously.
 */
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;
using System;
using System.Threading.Tasks;

namespace Configurator.AndroidMobile.Interfaces
{
    public interface IUSBMonitor
    {
        Task<byte[]> ReadAsync(int addrFrom, int configurationLength, Action<int> progress, DeviceType ID);
        void Write(int addrFrom, byte[] configuration, Action<int> progress, int flashPageSize, DeviceType ID);
        Task<IDeviceInfo> GetDeviceInfoAsync();

        Task<uint> ReadKey();
        Task<uint> ReadZone();
        void GetZone();
        Task<String> ReadIMEI();
    }
}
