namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// The wireless sirens. In each mask a clear bit turns the siren (or its option) on: a siren is
	/// in use, confirms arming with the key fob (armAckEnabled) or with its own sound (sirenAck).
	/// </summary>
	public class Lun11M3WirelessSirens
	{
		public uint[] wid = { uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue,
			uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue,
			uint.MaxValue, uint.MaxValue, uint.MaxValue };
		public ushort enabledMask = ushort.MaxValue;
		public ushort armAckEnabled = ushort.MaxValue;
		public ushort sirenAck = ushort.MaxValue;
		/// <summary>
		/// Per siren, one bit per group.
		/// </summary>
		public ushort[] groupsMask = new ushort[Lun11M3Configuration.WirelessSirenCount];
		/// <summary>
		/// Per siren, the wireless zone index of its repeater (0xFF: none).
		/// </summary>
		public byte[] repeater = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
	}
}
