namespace NorbeRex.Lun11Mod3.Model.Enums
{
	/// <summary>
	/// Crow wireless sensor type, as crowWrlsSensors[].type stores it.
	/// </summary>
	public enum WrlsSensorType : byte
	{
		Pir = 0,
		Magnet = 1,
		Smoke = 2,
		Glass = 3,
		Video = 4
	}
}
