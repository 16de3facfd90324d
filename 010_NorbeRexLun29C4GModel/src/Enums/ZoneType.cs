/*
 * Codes zone kinds in one byte; plain types run from 0x00 to 0x0D, and higher codes sit at 0x10,
 * 0x20 to 0x23 and 0x60.
 */
using System;

namespace NorbeRex.Lun29C_4G.Model.Enums
{
    [Flags]
    public enum ZoneType : byte
    {
        /// <summary>
        /// Alarm24 is 0, so a HasFlag test for it always returns true.
        /// </summary>
        Alarm24 = 0x00,
        Alarm = 0x01,
        Delayed = 0x02,
        ThroughPassage = 0x03,
        StayAtHome = 0x04,
        Fire = 0x05,
        Repeater = 0x06,
        Battery = 0x07,
        Power = 0x08,
        Siren = 0x09,
        Tamper = 0x0A,
        GeneralAlarm = 0x0B,
        ArmingEdge = 0x0C,
        Unused = 0x0D,
        Silent = 0x10,
        RadioKeyFob = 0x20,
        DelayedOrAlarm = 0x21,
        ArmingImpulse = 0x22,
        ArmingTroughPassage = 0x23,
        RC60 = 0x60
    }
}
