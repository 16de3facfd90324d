using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Configurator.CommonViewModel.Lun11;
using Languages;
using NorbeRex.Lun11Mod3.Model;
using NorbeRex.Lun11Mod3.Model.Enums;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The choices the pages offer, each list indexed by the code the configuration stores, the
	/// receiver rules the wireless pages share, and bit helpers (the ones mod5 and mod8 share too
	/// are Lun11Lists').
	/// </summary>
	internal static class Lun11M3Lists
	{
		public const int ZoneNotUsed = 0;
		public const int ZoneEntryExit = 1;
		public const int ZoneInstant = 2;
		public const int ZoneFire = 4;
		public const int ZoneFireSecondAlarm = 5;
		public const int ZoneGrif = 7;
		public const int ZoneGas = 8;

		/// <summary>
		/// Wired zone types; own zones add the gas detector (ZoneGas).
		/// </summary>
		public static readonly List<string> ZoneTypes = new List<string>
		{
			Language.NotUsed, "Entry/exit", Language.Instant, "24 hours", "Fire", Language.FireSecondAlarm, "Panic", "Grif"
		};

		public static readonly List<string> OwnZoneTypes = ZoneTypes.Concat(new[] { "Gas" }).ToList();

		public static readonly List<string> LineTypes = new List<string> { "NC", "NO", "NC + EOL", "NO + EOL", Language.DoublingZones };

		public const byte WirelessFire = 4;
		public const byte WirelessFireSecondAlarm = 5;
		public const byte WirelessKeyboard = 7;
		public const byte WirelessRc60 = 8;
		public const byte WirelessRepeater = 9;
		public const byte WirelessNotUsed = 15;

		/// <summary>
		/// Wireless zone types by the code in bits 0-3 of ZoneTypeAndSilentAndKeyFob. Type 6 is the
		/// emergency button, 13 the Protection and Security receiver's own zone.
		/// </summary>
		public static readonly Dictionary<byte, string> WirelessZoneTypes = new Dictionary<byte, string>
		{
			{WirelessNotUsed, Language.NotUsed}, {ZoneEntryExit, "Entry/exit"}, {ZoneInstant, Language.Instant}, {3, "24 hours"},
			{WirelessFire, "Fire"}, {WirelessFireSecondAlarm, Language.FireSecondAlarm}, {6, "Panic"},
			{WirelessKeyboard, Language.ZoneKeyboard}, {WirelessRc60, Language.RC_60}, {WirelessRepeater, Language.Repeater1},
			{13, Language.ProtectionAndSecurity}
		};

		public const int OutSiren = 1;

		/// <summary>
		/// Group types by GroupsType.
		/// </summary>
		public static readonly List<string> GroupTypes = new List<string>
		{
			Language.NotUsed, "Perimeter", "Internal", "Fire", "24 hours", Language.WirelesReciver_Crow
		};

		public static readonly List<string> PanelZoneNumbers = Lun11Lists.NotUseAnd(1, Lun11M3Configuration.PanelZoneCount);

		/// <summary>
		/// A zone or zone index (0xFF: none) as the one-based number text, or "not used".
		/// </summary>
		public static string ZoneName(byte index, int first)
		{
			return index == byte.MaxValue ? Language.NotUse : (first + index).ToString(CultureInfo.InvariantCulture);
		}

		public static byte ZoneIndex(string name, int first)
		{
			int number;
			return int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? (byte)(number - first) : byte.MaxValue;
		}

		/// <summary>
		/// A port from its text; text that is no 16-bit number (the pages allow up to 99999)
		/// keeps the current port.
		/// </summary>
		public static ushort Port(string text, ushort current)
		{
			ushort port;
			return ushort.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out port) ? port : current;
		}

		/// <summary>
		/// Count of the clear bits from bit 0 up to the first set one: the items in use.
		/// </summary>
		public static int LeadingClearBits(ushort mask)
		{
			int count = 0;
			while (count < 16 && !Lun11Lists.Bit(mask, count))
				count++;
			return count;
		}

		/// <summary>
		/// A mask with the first count bits clear.
		/// </summary>
		public static ushort ClearBitsMask(int count)
		{
			return (ushort)(ushort.MaxValue << count);
		}

		/// <summary>
		/// An identifier from decimal text (a Crow number, typed or scanned); empty text clears it
		/// to uint.MaxValue, text that is no number keeps the current one.
		/// </summary>
		public static uint ParseDecimalId(string text, uint current)
		{
			uint id;
			return string.IsNullOrEmpty(text) ? uint.MaxValue : uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out id) ? id : current;
		}

		public static string ReceiverText(Lun11M3Configuration configuration)
		{
			return Language.TransmitterType + ": " + Lun11Lists.Name(Lun11Lists.ReceiverTypes, configuration.WirelessZonesRecieverType);
		}

		public static bool IsCrow(Lun11M3Configuration configuration)
		{
			return configuration.WirelessZonesRecieverType == (byte)Resources.Crow;
		}

		/// <summary>
		/// Wireless sirens and outputs work with the Crow receiver and the LunR family; the
		/// receiver setter clears them for the others.
		/// </summary>
		public static bool HasSirens(Lun11M3Configuration configuration)
		{
			byte type = configuration.WirelessZonesRecieverType;
			return type == (byte)Resources.Crow || type == (byte)Resources.PironR2
				|| type == (byte)Resources.Pro4kOhrDuo || type == (byte)Resources.Lun14v5;
		}

		/// <summary>
		/// The receivers whose devices can go through a radio repeater (the repeater column).
		/// </summary>
		public static bool HasRepeaters(Lun11M3Configuration configuration)
		{
			byte type = configuration.WirelessZonesRecieverType;
			return type == (byte)Resources.LumAir || type == (byte)Resources.PironR2 || type == 9
				|| type == (byte)Resources.AstraRimNew || type == (byte)Resources.Lun14v5
				|| type == (byte)Resources.Pro4kOhrDuo;
		}

		/// <summary>
		/// The wireless zone's bit in EnableWirelesZones is set.
		/// </summary>
		public static bool IsWirelessZoneInUse(Lun11M3Configuration configuration, int index)
		{
			ushort[] mask = configuration.EnableWirelesZones;
			return mask != null && index / 16 < mask.Length && Lun11Lists.Bit(mask[index / 16], index % 16);
		}

		/// <summary>
		/// "Not used" and the numbers of the wireless zones in use that are radio repeaters.
		/// </summary>
		public static List<string> RepeaterNumbers(Lun11M3Configuration configuration)
		{
			var list = new List<string> { Language.NotUse };
			for (byte i = 0; i < configuration.WirelessZones.Length; i++)
			{
				if (IsWirelessZoneInUse(configuration, i) && (configuration.WirelessZones[i].ZoneTypeAndSilentAndKeyFob & 0x0F) == WirelessRepeater)
					list.Add(ZoneName(i, Lun11M3Configuration.FirstWirelessZone));
			}
			return list;
		}
	}
}
