/*
 * Treats each EventsSettings value as a bit mask over the settings' SettingsEvent byte, and tests,
 * sets or clears it.
 */
using NorbeRex.Lun11Mod3.Model;
using NorbeRex.Lun11Mod3.Model.Enums;

namespace NorbeRex.Lun11Mod3.Helpers
{
	/// <summary>
	/// Reads and sets the event bits of a camera's settings.
	/// </summary>
	public static class CameraEventSettingsHelper
	{
		public static bool GetCameraGroupState(CameraEventSettings settings, EventsSettings eventSetting)
		{
			// True when any bit of the mask is set in SettingsEvent.
			return (settings.SettingsEvent & (byte)eventSetting) != 0;
		}

		public static void SetCameraGroupState(ref CameraEventSettings settings, EventsSettings eventSetting, bool value)
		{
			// Setting ORs the mask in; clearing ANDs with its complement cast back to byte, so the
			// other event bits stay unchanged.
			if (value)
				settings.SettingsEvent |= (byte)eventSetting;
			else
				settings.SettingsEvent &= (byte)~(byte)eventSetting;
		}
	}
}
