namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// A keyboard: its options, the groups it controls and its two zones.
	/// </summary>
	public class Lun11M3Keyboard
	{
		/// <summary>
		/// Bit 0 tamper, 1 alarm button, 2 loud alarm button, 3 fire button, 4 medical button,
		/// 5 siren, 6 alarm memory off, 7 quick arming off.
		/// </summary>
		public byte Flags = 0x3F;
		public ushort GroupsMask = 1;
		public Lun11M3Zone[] Zones = Lun11M3Configuration.New<Lun11M3Zone>(Lun11M3Configuration.KeyboardZoneCount);
	}
}
