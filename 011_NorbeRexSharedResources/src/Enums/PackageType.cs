/*
 * Codes for kinds of device reply, explicitly numbered 0x00 to 0x0a.
 */
namespace NorbeRex.SharedResources.Enums
{
    public enum PackageType
    {
        PackageDeviceData = 0x00,
        PackageDevicePasswordAccept = 0x01,
        PackageDevicePasswordDeny = 0x02,
        PackageDeviceReadConfig = 0x03,
        PackageDeviceReadKeys = 0x04,
        PackageDeviceWriteConfig = 0x05,
        PackageDeviceWriteKeys = 0x06,
        PackageDeviceReadStatus = 0x07,
        PackageDeviceFinishSession = 0x08,
        PackageDeviceError = 0x09,
        PackageDevicePasswordNeed = 0x0a,
        /// <summary>
        /// Has no explicit value, so it takes 0x0b, one past PackageDevicePasswordNeed.
        /// </summary>
        PackageDeviceTypeNotFound
    }
}
