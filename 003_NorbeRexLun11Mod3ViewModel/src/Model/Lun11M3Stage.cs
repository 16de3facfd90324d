namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// One day of a group's arming schedule; times are minutes after midnight.
	/// </summary>
	public class Lun11M3Stage
	{
		/// <summary>
		/// Bit 0 arming, bit 1 arming at home, bit 2 disarming by schedule turned off.
		/// </summary>
		public byte Flags = 0x07;
		public ushort ArmTime = 20 * 60;
		public ushort DisarmTime = 8 * 60;
	}
}
