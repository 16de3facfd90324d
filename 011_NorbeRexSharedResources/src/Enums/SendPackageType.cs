/*
 * Codes for requests sent to a device, explicitly numbered 0x00 to 0x06.
 */
namespace NorbeRex.SharedResources.Enums
{
    public enum SendPackageType
    {
        SendMasterPass = 0x00,
        SendReadConfig = 0x01,
        SendReadKeys = 0x02,
        SendWriteConfig = 0x03,
        SendWriteKeys = 0x04,
        SendGetStatus = 0x05,
        SenByeAndSaveConfig = 0x06
    }
}
