namespace NorbeRex.Lun11Mod3.Model.Enums
{
	/// <summary>
	/// Wireless receiver types, as Lun11M3Configuration.WirelessZonesRecieverType stores them.
	/// </summary>
	public enum Resources : byte
	{
		Rielta = 4,
		Crow = 7,
		PironR2 = 11,
		Lun14v5 = 12,
		AstraRimNew = 13,
		Pro4kOhrDuo = 14,
		LumAir = 15
	}
}
