/*
 * Kinds of device data block, numbered implicitly 0 to 9 in listed order.
 */
namespace NorbeRex.SharedResources.Enums
{
    public enum TypeConfigEnum
    {
        MainConfig,
        UsersConfig,
        FirmWare,
        Journal,
        None,
        DirectConfig,
        SpecialConfig,
        Boot,
        core,
        context
    }
}
