/*
 * Names two orderings of the channels G1, V1, G2 and V2.
 */
namespace NorbeRex.Lun29C_4G.Model.Enums
{
    public enum ChannelRuleEnum
    {
        G1V1G2V2,
        G1G2V2V1
    }
}
