namespace NorbeRex.Lun11Mod3.Model.Enums
{
	/// <summary>
	/// The events that make a camera take pictures; each value is its bit in
	/// CameraEventSettings.SettingsEvent.
	/// </summary>
	public enum EventsSettings : byte
	{
		ZonesAlarm = 0x01,
		GroupsAlarm = 0x02,
		GroupsArm = 0x04,
		GroupsDisarm = 0x08,
		GroupsFire = 0x10
	}
}
