using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Languages;

namespace Configurator.CommonViewModel.Lun11
{
    /// <summary>
    /// The choices the Lun 11 pages offer, each list indexed by the code the configuration
    /// stores, and the bit helpers the view models share.
    /// </summary>
    public static class Lun11Lists
    {
        public const int GroupPerimeter = 1;
        public const int GroupFire = 3;

        public static readonly List<string> GroupTypes = new List<string>
        {
            Language.NotUsed, "Perimeter", "Internal", "Fire", "24 hours"
        };

        public const int ZoneEntryExit = 1;
        public const int ZoneInstant = 2;
        public const int ZoneFire = 4;
        public const int ZoneFireSecondAlarm = 5;
        public const int ZoneGrif = 7;
        public const int ZoneRepeater = 8;

        /// <summary>
        /// Zone types; the last one, the radio repeater, is offered for wireless zones only.
        /// </summary>
        public static readonly List<string> ZoneTypes = new List<string>
        {
            Language.NotUsed, "Entry/exit", Language.Instant, "24 hours", "Fire", Language.FireSecondAlarm, "Panic", "Grif",
            Language.Repeater1
        };

        public static readonly List<string> LineTypes = new List<string> { "NC", "NO", "NC + EOL", "NO + EOL", "Double zone" };

        public static readonly List<string> ExtenderTypes = new List<string> { "Extender", "Extender H" };

        public const int OutZoneRepeater = 4;
        public const int OutForbiddenZones = 5;

        public static readonly List<string> OutTypes = new List<string>
        {
            Language.NotUsed, "Siren", "Lamp", "Groups armed", "Zone repeater", "Forbidden zones", Language.OutputsRemoteControl
        };

        public const int ReceiverAstra = 3;
        public const int ReceiverRielta = 4;
        public const int ReceiverCrow = 7;
        public const int ReceiverAjaxMrr101 = 10;
        public const int ReceiverRieltaRk = 11;
        public const int ReceiverAstraRimNew = 13;

        /// <summary>
        /// Wireless receiver types by stored code.
        /// </summary>
        public static readonly List<string> ReceiverTypes = new List<string>
        {
            Language.WirelesZones_Unused, Language.WirelesReciver_ViSonic, Language.WirelesReciver_Ajax,
            Language.WirelesReciver_Astra, Language.WirelesReciver_Rielta, Language.WirelesReciver_Roiscok,
            Language.WirelesReciver_R433Visonic, Language.WirelesReciver_Crow, Language.WirelesReciver_Р433МJablotron,
            Language.WirelesReceiver_AstraRIM, Language.WirelesReciver_AjaxMRR101, Language.WirelesReciver_RieltaRK,
            Language.WirelesReciver_RieltaRK + " New", Language.WirelesReceiver_AstraRIM + " New",
            Language.ProtectionAndSecurity, "LunAir"
        };

        /// <summary>
        /// Shortest sensor loss timeout in minutes per receiver code; the unused receiver has none.
        /// </summary>
        public static readonly int[] MinSensorLossTimeout = { 0, 70, 70, 70, 10, 70, 70, 10, 45, 70, 25, 10, 10, 70, 10, 10 };

        public static readonly List<string> Numbers1To16 = Range(1, 16);

        /// <summary>
        /// "Not used" followed by the numbers from..to.
        /// </summary>
        public static List<string> NotUseAnd(int from, int to)
        {
            var list = Range(from, to);
            list.Insert(0, Language.NotUse);
            return list;
        }

        public static List<string> Range(int from, int to)
        {
            return Enumerable.Range(from, to - from + 1).Select(x => x.ToString(CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// The name at code, or empty text for a code past the list.
        /// </summary>
        public static string Name(List<string> list, int code)
        {
            return code >= 0 && code < list.Count ? list[code] : string.Empty;
        }

        /// <summary>
        /// The code of a name; a name not in the list keeps the current code.
        /// </summary>
        public static byte Code(List<string> list, string name, byte current)
        {
            int index = list.IndexOf(name);
            return index < 0 ? current : (byte)index;
        }

        public static bool Bit(uint value, int bit)
        {
            return (value & (1u << bit)) != 0;
        }

        public static byte SetBit(byte value, int bit, bool on)
        {
            return (byte)(on ? value | (1 << bit) : value & ~(1 << bit));
        }

        public static ushort SetBit(ushort value, int bit, bool on)
        {
            return (ushort)(on ? value | (1 << bit) : value & ~(1 << bit));
        }

        /// <summary>
        /// A bit field of width bits at shift, read from value.
        /// </summary>
        public static uint Field(uint value, int shift, int width)
        {
            return (value >> shift) & ((1u << width) - 1);
        }

        public static uint SetField(uint value, int shift, int width, uint field)
        {
            uint mask = ((1u << width) - 1) << shift;
            return (value & ~mask) | ((field << shift) & mask);
        }

        /// <summary>
        /// Hex text of an identifier; 0 and uint.MaxValue (no identifier) give empty text.
        /// </summary>
        public static string HexId(uint id)
        {
            return id == uint.MaxValue || id == 0 ? string.Empty : id.ToString("X");
        }

        /// <summary>
        /// An identifier from hex text; empty text clears it to uint.MaxValue.
        /// </summary>
        public static uint ParseHexId(string text)
        {
            return string.IsNullOrEmpty(text) ? uint.MaxValue : uint.Parse(text, NumberStyles.AllowHexSpecifier);
        }
    }
}
