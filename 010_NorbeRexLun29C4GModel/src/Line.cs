using System.Runtime.InteropServices;

namespace NorbeRex.Lun29C_4G.Model
{
    /// <summary>
    /// A zone's line as ZoneConfiguration holds it; no screen of this part edits zones, so it names
    /// no fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Line
    {
    }
}
