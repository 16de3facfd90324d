/*
 * Device access contract: block reads and writes from a start address with progress callbacks,
 * plus queries for device info, keys, zones and an IMEI.
 */
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Model;

namespace NorbeRex.SharedResources.Interfaces
{
    public interface IMonitor
    {
        byte[] Read(int addrFrom, int configurationLength, System.Action<int> progress, DeviceType ID);

        void Write(int addrFrom, byte[] configuration, System.Action<int> progress, int flashPageSize, DeviceType ID);

        IDeviceInfo GetDeviceInfoAsync();

        uint ReadKey();

        uint WriteAddrAm11(int addr);

        InfoData ReadZone();

        void GetZone();

        string ReadIMEI();
    }
}
