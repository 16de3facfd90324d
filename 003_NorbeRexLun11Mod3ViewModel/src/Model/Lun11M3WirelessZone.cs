using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// A wireless zone. Repeater and Terminal are wireless zone indices (0xFF: none); Sensivity is
	/// an index into the zone view model's list.
	/// </summary>
	public class Lun11M3WirelessZone
	{
		public uint SensorId = uint.MaxValue;
		/// <summary>
		/// Zero-based.
		/// </summary>
		public byte Group;
		/// <summary>
		/// Bits 0-3 zone type (15: not used), bit 4 silent, bit 5 additional zone, bit 6 key fob,
		/// bit 7 set by WirelesZonesViewModel on the zones past the wireless zone count.
		/// </summary>
		public byte ZoneTypeAndSilentAndKeyFob = 0x81;
		/// <summary>
		/// Bit 0 bypass when arming, bit 1 door bell, bit 2 terminal inverted.
		/// </summary>
		public byte Flags;
		public byte Repeater = byte.MaxValue;
		public byte Terminal = byte.MaxValue;
		public byte Sensivity = 1;
		[MaxLength(15)]
		public string TextSms = string.Empty;
	}
}
