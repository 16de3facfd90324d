/*
 * Lists channel kinds; Unknown is an alias sharing Dummy's value, 3.
 */
namespace NorbeRex.Lun29C_4G.Model.Enums
{
    public enum ChannelTypesEnum
    {
        Sim1,
        Sim2,
        Wifi,
        Dummy,
        Unknown = Dummy
    }
}
