namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// Fire detection: Mode 1 raises the fire alarm on the second trigger; times in seconds, 10-255.
	/// </summary>
	public class Lun11M3Fire
	{
		public byte Mode;
		public bool DetectFire2;
		public byte ResetTimeout = 10;
		public byte WaitTimeout = 10;
		public byte WaitForSecondAlarmTimeout = 60;
	}
}
