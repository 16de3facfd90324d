namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// The settings the panel gives a wireless sensor: its type (WrlsSensorType, or a LunR/LunAir
	/// type byte) and a settings word whose layout depends on the type.
	/// </summary>
	public class CrowWrlsSensor
	{
		public byte type;
		public uint settings;
	}
}
