/*
 * Names three DTMF send modes, numbered 0 to 2 in declaration order.
 */
namespace NorbeRex.Lun29C_4G.Model.Enums
{
    public enum DtmfSendTypeEnum
    {
        BaseSend,
        AutoSend,
        ModemSend,
    }
}
