/*
 * Lists output roles as byte codes: Unused is 0 and the others run from 1 to 4.
 */
namespace NorbeRex.Lun29C_4G.Model.Enums
{
    public enum OutType : byte
    {
        Unused,
        RemoteLED,
        PcnControl,
        Armed,
        ArmingDisarming
    }
}
