namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// A device on the Lind line: Type 0 is an address module (with zones), 1 a Lind-120 of a
	/// group (Group, zero-based).
	/// </summary>
	public class Lun11M3Lind
	{
		public bool Enabled;
		public byte Type;
		public byte Group;
		public bool TamperEnable;
		public Lun11M3Zone[] Zones = Lun11M3Configuration.New<Lun11M3Zone>(Lun11M3Configuration.LindZoneCount);
	}
}
