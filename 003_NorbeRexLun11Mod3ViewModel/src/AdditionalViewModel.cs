/*
 * Exposes the additional device settings of one configuration as bindable properties that read and
 * write the configuration object directly, with no copy and no change notification raised here.
 * Time synchronisation is one stored code shown as three radio-button properties, and which of
 * them may be chosen depends on the mobile data channel settings. The time correction is edited as
 * signed hour text picked from a fixed list.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// Remote setup, installer password, image sending, jamming detection, zone reactivation, alarm
	/// limit and the additional time synchronisation: none (BtNotUse), from the monitoring station
	/// over the mobile data channel (BtPcn) or SNTP over its Internet link (BtSntp).
	/// </summary>
	public class AdditionalViewModel : ViewModelBase
	{
		/// <summary>
		/// Range(-12, 27) yields -12 up to +14; the format gives "+3", "-5" and a plain "0", the
		/// same form SyncTimeCorrection returns, so the stored value matches an entry of the list.
		/// </summary>
		private static readonly List<string> _timeZones = Enumerable.Range(-12, 27).Select(h => h.ToString("+0;-0;0", CultureInfo.InvariantCulture)).ToList();

		private readonly Lun11M3Configuration _configuration;

		public AdditionalViewModel(Lun11M3Configuration configuration)
		{
			_configuration = configuration;
		}

		public bool EnableRemoteConfig { get { return _configuration.EnableRemoteConfig; } set { _configuration.EnableRemoteConfig = value; } }
		public string MasterPassword { get { return _configuration.MasterPassword; } set { _configuration.MasterPassword = value; } }
		public bool EnableRemoteConfigUSB { get { return _configuration.EnableRemoteConfigUSB; } set { _configuration.EnableRemoteConfigUSB = value; } }
		public bool SendImageOnAlarmButton { get { return _configuration.SendImageOnAlarmButton; } set { _configuration.SendImageOnAlarmButton = value; } }
		public bool EnableRemotePhoto { get { return _configuration.EnableRemotePhoto; } set { _configuration.EnableRemotePhoto = value; } }
		public bool GSMJammingDetEnable { get { return _configuration.GSMJammingDetEnable; } set { _configuration.GSMJammingDetEnable = value; } }
		public bool DisableJammingSiren { get { return _configuration.DisableJammingSiren; } set { _configuration.DisableJammingSiren = value; } }

		/// <summary>
		/// Seconds, 0-250.
		/// </summary>
		public byte ReactivateZonesDelay { get { return _configuration.ReactivateZonesDelay; } set { _configuration.ReactivateZonesDelay = value; } }
		public bool UseAlarmLimit { get { return _configuration.UseAlarmLimit; } set { _configuration.UseAlarmLimit = value; } }

		/// <summary>
		/// 20-200.
		/// </summary>
		public ushort AlarmNumber { get { return _configuration.AlarmNumber; } set { _configuration.AlarmNumber = value; } }

		public bool BtNotUse
		{
			get { return _configuration.TimeSync == 0; }
			// Setting false does nothing, so only the button being checked writes its code, and
			// unchecking the old button cannot overwrite the new choice; the same holds for BtPcn
			// and BtSntp.
			set { if (value) _configuration.TimeSync = 0; }
		}

		public bool BtPcn
		{
			get { return _configuration.TimeSync == 1; }
			set { if (value) _configuration.TimeSync = 1; }
		}

		public bool BtSntp
		{
			get { return _configuration.TimeSync == 2; }
			set { if (value) _configuration.TimeSync = 2; }
		}

		public bool EnableBtPcn
		{
			// The station option needs the mobile data channel switched on.
			get { return _configuration.Gprs.Enabled; }
		}

		public bool EnableBtSntp
		{
			// SNTP also needs network type 1, the value GprsViewModel shows as Internet.
			get { return _configuration.Gprs.Enabled && _configuration.Gprs.NetworkType == 1; }
		}

		/// <summary>
		/// Offsets from UTC in hours, -12 to +14.
		/// </summary>
		public List<string> TimeZones
		{
			get { return _timeZones; }
		}

		public string SyncTimeCorrection
		{
			get { return _configuration.SyncTimeCorrection.ToString("+0;-0;0", CultureInfo.InvariantCulture); }
			// Text such as "+3" or "-12" becomes a signed byte; text that is empty, not a number
			// or outside -128..127 throws before the assignment, so the configuration keeps its
			// old value.
			set { _configuration.SyncTimeCorrection = sbyte.Parse(value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture); }
		}

		public string SntpIp { get { return _configuration.SntpIp; } set { _configuration.SntpIp = value; } }
		public ushort PortSntp { get { return _configuration.SntpPort; } set { _configuration.SntpPort = value; } }
	}
}
