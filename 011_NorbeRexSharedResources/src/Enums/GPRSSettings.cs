/*
 * Bit flags stored in one byte; Enable | Roaming is 3.
 */
using System;

namespace NorbeRex.SharedResources.Enums
{
    [Flags]
    public enum GPRSSettings : byte
    {
        Enable = 1,
        Roaming = 2,
        DestinationIP = 4
    }
}
