using System.Globalization;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// When a camera takes pictures: the event bits (EventsSettings), the groups (one bit each)
	/// and up to four zones (zero-based panel zone numbers, 0xFF: none).
	/// </summary>
	public class CameraEventSettings
	{
		public byte SettingsEvent;
		public ushort group_mask;
		public byte[] zone_num = { byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue };

		/// <summary>
		/// Zone index shown one-based, or "not used".
		/// </summary>
		public string getZone(int index)
		{
			return zone_num[index] == byte.MaxValue
				? Languages.Language.NotUse
				: (zone_num[index] + 1).ToString(CultureInfo.InvariantCulture);
		}

		public void setZone(int index, string value)
		{
			zone_num[index] = value == Languages.Language.NotUse
				? byte.MaxValue
				: (byte)(int.Parse(value, CultureInfo.InvariantCulture) - 1);
		}
	}
}
