/*
 * Byte flag set whose only defined bit, 0x01, is Enable.
 */
using System;

namespace NorbeRex.Lun29C_4G.Model.Enums
{
    [Flags]
    public enum SocketEnum : byte
    {
        Enable = 0x01
    }
}
