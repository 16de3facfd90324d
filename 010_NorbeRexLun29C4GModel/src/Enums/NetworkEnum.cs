/*
 * Byte network flags; ToneDuration200 and ToneDuration400 equal ModemDtmf combined with the Enable
 * bit (0x11) or the Roaming bit (0x12).
 */
using System;

namespace NorbeRex.Lun29C_4G.Model.Enums
{
    [Flags]
    public enum NetworkEnum : byte
    {
        Enable = 0x01,
        Roaming = 0x02,
        CSD = 0x04,
        AutoDtmf = 0x08,
        ModemDtmf = 0x10,
        ToneDuration200 = 0x11,
        ToneDuration400 = 0x12
    }
}
