using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// A wired zone: type and line type (indices into the zone view model's lists), group
	/// (zero-based), flags and times.
	/// </summary>
	public class Lun11M3Zone
	{
		public byte Type;
		public byte Group;
		public byte Line;
		/// <summary>
		/// Bit 0 silent, bit 1 bypass when arming, bit 2 quick arming off, bit 3 door bell.
		/// </summary>
		public byte Flags;
		/// <summary>
		/// Seconds.
		/// </summary>
		public ushort TimeToPush;
		public ushort TimeToBeep = 30;
		[MaxLength(15)]
		public string TextSms = string.Empty;
	}
}
