using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// An output: its type (an index into the output view model's list), the zone it repeats
	/// (0xFF: none), its groups and options.
	/// </summary>
	public class Lun11M3Out
	{
		public byte Type;
		public byte Zone = byte.MaxValue;
		public ushort GroupsMask;
		/// <summary>
		/// Bit 0 key fob confirmation, bit 1 siren confirmation.
		/// </summary>
		public byte Flags;
		/// <summary>
		/// Seconds, 0-600.
		/// </summary>
		public ushort ExitDelay;
		public ushort ExitTime;
		[MaxLength(15)]
		public string Text = string.Empty;
	}
}
