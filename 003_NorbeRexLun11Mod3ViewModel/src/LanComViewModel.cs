/*
 * Presents the LAN/Wi-Fi channel page over two parts of one configuration: the Wi-Fi settings
 * (WifiConfig) and the LAN settings (LanCom). Both are fetched once in the constructor, and every
 * property reads and writes them directly. Choice properties turn stored codes into list text
 * through Lun11Lists. Port properties go through Lun11M3Lists.Port, so text that does not parse
 * leaves the stored port alone. WiFiON and DHCP decide which rows the page shows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using Languages;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The LAN/Wi-Fi channel. In LAN mode (WiFiON) the page hides the Wi-Fi connector, access point
	/// and password rows; with DHCP it hides the fixed address rows.
	/// </summary>
	public class LanComViewModel : OperatorChoiceViewModelBase
	{
		/// <summary>
		/// Static, so it is built once and shared by every instance. WorkMode maps _wifi.Enable
		/// against this list.
		/// </summary>
		private static readonly List<string> _workModes = new List<string> { "LAN", "Wi-Fi" };
		/// <summary>
		/// Built once, when the type is first used, from the Language.Connector text at that
		/// moment. WifiOutConnection maps _wifi.Uart against it.
		/// </summary>
		private static readonly List<string> _connectors = new List<string> { Language.Connector + " 1", Language.Connector + " 2" };

		private readonly Lun11M3Configuration _configuration;
		private readonly Lun11M3LanCom _lanCom;
		private readonly Lun11M3WifiConfig _wifi;

		public LanComViewModel(Lun11M3Configuration configuration, ObservableCollection<OperatorViewModel> operators)
			: base(configuration, operators)
		{
			_configuration = configuration;
			_lanCom = configuration.LanCom;
			_wifi = configuration.WifiConfig;
		}

		public bool IsNotAlternativeTesting
		{
			// Read from the configuration on each get, so it always follows the current
			// AlternativeTesting flag.
			get { return !_configuration.AlternativeTesting; }
		}

		/// <summary>
		/// This configuration keeps no channel priority, so the LAN/Wi-Fi channel is always in it
		/// and its work mode can be chosen.
		/// </summary>
		public bool IsSetLanWifiInChannelPriority
		{
			get { return true; }
		}

		public List<string> WorkModeList
		{
			get { return _workModes; }
		}

		public string WorkMode
		{
			get { return Lun11Lists.Name(_workModes, _wifi.Enable); }
			// The current Enable value is passed to Lun11Lists.Code along with the chosen text.
			set { _wifi.Enable = Lun11Lists.Code(_workModes, value, _wifi.Enable); }
		}

		/// <summary>
		/// LAN mode: the Wi-Fi rows are hidden.
		/// </summary>
		public bool WiFiON
		{
			// True only when Enable is 0, the value the summary calls LAN mode.
			get { return _wifi.Enable == 0; }
		}

		public List<string> WifiConnectionList
		{
			get { return _connectors; }
		}

		public string WifiOutConnection
		{
			get { return Lun11Lists.Name(_connectors, _wifi.Uart); }
			set { _wifi.Uart = Lun11Lists.Code(_connectors, value, _wifi.Uart); }
		}

		public string WifiAPN { get { return _wifi.Ssid; } set { _wifi.Ssid = value; } }
		public string WifiPassword { get { return _wifi.Password; } set { _wifi.Password = value; } }
		public bool DHCP { get { return _lanCom.Dhcp; } set { _lanCom.Dhcp = value; } }
		/// <summary>
		/// The address properties are plain pass-throughs: this view model does not check the text,
		/// and whatever the page sends is stored.
		/// </summary>
		public string SelfIP { get { return _lanCom.SelfIP; } set { _lanCom.SelfIP = value; } }
		public string GateWay { get { return _lanCom.GateWay; } set { _lanCom.GateWay = value; } }
		public string SubNetMask { get { return _lanCom.SubNetMask; } set { _lanCom.SubNetMask = value; } }
		public string PrimaryDNS { get { return _lanCom.PrimaryDNS; } set { _lanCom.PrimaryDNS = value; } }
		public string SecondaryDNS { get { return _lanCom.SecondaryDNS; } set { _lanCom.SecondaryDNS = value; } }
		public byte CountConnectAttempts { get { return _lanCom.CountConnectAttempts; } set { _lanCom.CountConnectAttempts = value; } }
		public string FirstIP { get { return _lanCom.FirstIP; } set { _lanCom.FirstIP = value; } }
		public string SecondIP { get { return _lanCom.SecondIP; } set { _lanCom.SecondIP = value; } }
		public string VideoIP { get { return _lanCom.VideoIP; } set { _lanCom.VideoIP = value; } }

		public string FirstPort
		{
			// Formatted with the invariant culture, matching the invariant-culture parse in the
			// setter.
			get { return _lanCom.FirstPort.ToString(CultureInfo.InvariantCulture); }
			// Lun11M3Lists.Port accepts digits only (NumberStyles.None). For example, "8080"
			// stores 8080, while "70000", "-1", "" or "80 " fail and leave FirstPort unchanged.
			set { _lanCom.FirstPort = Lun11M3Lists.Port(value, _lanCom.FirstPort); }
		}

		public string SecondPort
		{
			get { return _lanCom.SecondPort.ToString(CultureInfo.InvariantCulture); }
			// Same parse rules as FirstPort: invalid text keeps the current SecondPort.
			set { _lanCom.SecondPort = Lun11M3Lists.Port(value, _lanCom.SecondPort); }
		}

		public string VideoPort
		{
			get { return _lanCom.VideoPort.ToString(CultureInfo.InvariantCulture); }
			// Same parse rules as FirstPort: invalid text keeps the current VideoPort.
			set { _lanCom.VideoPort = Lun11M3Lists.Port(value, _lanCom.VideoPort); }
		}

		/// <summary>
		/// 4-255.
		/// </summary>
		public byte CountSendAttempts { get { return _lanCom.CountSendAttempts; } set { _lanCom.CountSendAttempts = value; } }
		/// <summary>
		/// Stored as given: no range check happens here, unlike the port setters.
		/// </summary>
		public byte ConfirmationTimeout { get { return _lanCom.ConfirmationTimeout; } set { _lanCom.ConfirmationTimeout = value; } }
		public bool EnabledVideo { get { return _lanCom.EnabledVideo; } set { _lanCom.EnabledVideo = value; } }
	}
}
