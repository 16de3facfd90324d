/*
 * Byte-sized GSM option flags; each member is a distinct single bit, so any of them can be
 * combined.
 */
using System;

namespace NorbeRex.Lun29C_4G.Model.Enums
{
    [Flags]
    public enum GsmSettings : byte
    {
        Enable = 0x01,
        Roaming = 0x02,
        SendModemReboot = 0x04,
        AutoReturnToMainSim = 0x08
    }
}
