namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// A wireless output: an output with its identifier (uint.MaxValue: none) and the wireless zone
	/// index of its repeater (0xFF: none).
	/// </summary>
	public class Lun11M3WirelessOut : Lun11M3Out
	{
		public uint Id = uint.MaxValue;
		public byte Repeater = byte.MaxValue;
	}
}
