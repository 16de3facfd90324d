namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// A zone extender on the address bus; Type 1 is the H type, which has battery control.
	/// </summary>
	public class Lun11M3Extender
	{
		public bool Enabled;
		public byte Type;
		public bool AkbControl;
		public Lun11M3Zone[] Zones = Lun11M3Configuration.New<Lun11M3Zone>(Lun11M3Configuration.ExtenderZoneCount);
	}
}
