/*
 * Packs one zone's settings with no padding, in this field order: a raw type byte, a group byte,
 * then a Line value.
 */
using System.Runtime.InteropServices;
using NorbeRex.Lun29C_4G.Model.Enums;

namespace NorbeRex.Lun29C_4G.Model
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ZoneConfiguration
    {
        public byte ZoneType;
        public byte Group;
        public Line Line;
    }
}
