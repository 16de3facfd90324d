/*
 * Device error codes, numbered 0 to 3 by explicit values.
 */
namespace NorbeRex.SharedResources.Enums
{
    public enum ErrorType
    {
        ErrorDeviceAlarm = 0x00,
        ErrorWrongAddress = 0x01,
        ErrorUnknownCommand = 0x02,
        ErrorUnknownParameters = 0x03
    }
}
