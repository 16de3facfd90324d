/*
 * Binds the Dozor camera block of a configuration to its page: the enable flag, resolution and
 * frame storage picked from fixed text lists, photo timing and count, four trigger zones and the
 * event checkboxes. Groups come from the GroupsMaskViewModel base, which reads and writes the
 * camera's group mask through the GroupsMask override. Each event checkbox is one bit of the
 * settings' event byte, tested and changed by CameraEventSettingsHelper. Every read and write goes
 * straight to the camera object taken from the configuration.
 */
using System.Collections.Generic;
using System.Globalization;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Helpers;
using NorbeRex.Lun11Mod3.Model;
using NorbeRex.Lun11Mod3.Model.Enums;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The Dozor camera: picture settings and the events (zones, groups) it takes pictures on. Like
	/// the Dozor module it can be switched only without a Crow receiver.
	/// </summary>
	public class DozorCameraViewModel : GroupsMaskViewModel
	{
		/// <summary>
		/// Lun11Lists.Name and Code translate between these texts and the stored Resolution value.
		/// </summary>
		private static readonly List<string> _resolutions = new List<string> { "160x120", "320x240", "640x480" };
		private static readonly List<string> _memoryFrames = new List<string> { "1", "2", "4", "8", "16" };

		private readonly Lun11M3Configuration _configuration;
		private readonly Lun11M3DozorCamera _camera;

		public DozorCameraViewModel(Lun11M3Configuration configuration)
		{
			_configuration = configuration;
			// The camera object is fetched once; if configuration.DozorCamera were later replaced,
			// this view model would keep editing the old object.
			_camera = configuration.DozorCamera;
		}

		/// <summary>
		/// Returns the camera's own settings object, so writes through it, such as group_mask in
		/// GroupsMask, change the camera itself.
		/// </summary>
		private CameraEventSettings Events
		{
			get { return _camera.cameraEventSettings; }
		}

		protected override ushort GroupsMask
		{
			get { return Events.group_mask; }
			set { Events.group_mask = value; }
		}

		public bool Enabled { get { return _camera.Enable; } set { _camera.Enable = value; } }

		public bool CrowDisable
		{
			// Evaluated on every read, so the enable state follows the configuration's current
			// receiver choice without a stored flag.
			get { return !Lun11M3Lists.IsCrow(_configuration); }
		}

		public List<string> Types
		{
			get { return _resolutions; }
		}

		public string Resolution
		{
			get { return Lun11Lists.Name(_resolutions, _camera.Resolution); }
			set { _camera.Resolution = Lun11Lists.Code(_resolutions, value, _camera.Resolution); }
		}

		public List<string> CameraMemoryStorageList
		{
			get { return _memoryFrames; }
		}

		/// <summary>
		/// Frames the camera keeps, as a number text; PhotoAmount may not exceed it.
		/// </summary>
		public string CameraMemoryStorage
		{
			get { return Lun11Lists.Name(_memoryFrames, _camera.MemoryFrames); }
			set { _camera.MemoryFrames = Lun11Lists.Code(_memoryFrames, value, _camera.MemoryFrames); }
		}

		/// <summary>
		/// Seconds between pictures, 1-255.
		/// </summary>
		public byte TimerDoPhoto { get { return _camera.TimerDoPhoto; } set { _camera.TimerDoPhoto = value; } }

		public string PhotoAmount
		{
			get { return _camera.PhotoAmount.ToString(CultureInfo.InvariantCulture); }
			// byte.Parse throws for text that is empty, not a number or above 255, in which case
			// PhotoAmount is left unchanged.
			set { _camera.PhotoAmount = byte.Parse(value, CultureInfo.InvariantCulture); }
		}

		public List<string> ZonesNumbers
		{
			get { return Lun11M3Lists.PanelZoneNumbers; }
		}

		/// <summary>
		/// Slots 0-3 of the event settings; getZone and setZone convert between a slot and the zone
		/// text the page picks from ZonesNumbers.
		/// </summary>
		public string Zone1 { get { return Events.getZone(0); } set { Events.setZone(0, value); } }
		public string Zone2 { get { return Events.getZone(1); } set { Events.setZone(1, value); } }
		public string Zone3 { get { return Events.getZone(2); } set { Events.setZone(2, value); } }
		public string Zone4 { get { return Events.getZone(3); } set { Events.setZone(3, value); } }

		/// <summary>
		/// Each event is one bit of SettingsEvent, chosen by the EventsSettings value used as a
		/// mask.
		/// </summary>
		public bool ZoneAlarm { get { return Get(EventsSettings.ZonesAlarm); } set { Set(EventsSettings.ZonesAlarm, value); } }
		public bool GroupAlarm { get { return Get(EventsSettings.GroupsAlarm); } set { Set(EventsSettings.GroupsAlarm, value); } }
		public bool GroupArmed { get { return Get(EventsSettings.GroupsArm); } set { Set(EventsSettings.GroupsArm, value); } }
		public bool GroupOpen { get { return Get(EventsSettings.GroupsDisarm); } set { Set(EventsSettings.GroupsDisarm, value); } }
		public bool GroupFire { get { return Get(EventsSettings.GroupsFire); } set { Set(EventsSettings.GroupsFire, value); } }

		private bool Get(EventsSettings eventSetting)
		{
			return CameraEventSettingsHelper.GetCameraGroupState(Events, eventSetting);
		}

		private void Set(EventsSettings eventSetting, bool value)
		{
			// Passed by ref to the camera's field itself, so the helper's change lands on the
			// camera's settings.
			CameraEventSettingsHelper.SetCameraGroupState(ref _camera.cameraEventSettings, eventSetting, value);
		}
	}
}
