using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// The settings of a Lun 11 mod3 panel, as the configuration file and the panel's memory image
	/// (ConfigurationImage) keep them. Counts are fixed by the constructor: an image fits only an
	/// object made by it. Panel zone numbers: own zones 1-8, extender zones 9-72, keyboard zones
	/// 73-88, Lind zones 89-144, wireless zones 145-192.
	/// </summary>
	public class Lun11M3Configuration
	{
		public const int GroupCount = 16;
		public const int ZoneCount = 8;
		public const int ExtenderCount = 8;
		public const int ExtenderZoneCount = 8;
		public const int KeyboardCount = 8;
		public const int KeyboardZoneCount = 2;
		public const int LindCount = 8;
		public const int LindZoneCount = 7;
		public const int WirelessZoneCount = 48;
		public const int WirelessSirenCount = 16;
		public const int WirelessOutputCount = 16;
		public const int OutCount = 28;
		public const int Mrv8OutCount = 8;
		public const int CameraCount = 16;
		public const int PanelZoneCount = 192;
		public const int FirstExtenderZone = 9;
		public const int FirstKeyboardZone = 73;
		public const int FirstLindZone = 89;
		public const int FirstWirelessZone = 145;

		#region General
		/// <summary>
		/// Address bus: 0 one-wire reader, 1 RS-485 (extenders, keyboards, Linds, vandal-proof reader).
		/// </summary>
		public byte BusType = 1;
		public bool AlternativeTesting;
		public bool EnableRemoteConfig = true;
		public bool EnableRemoteConfigUSB = true;
		[MaxLength(4)]
		public string MasterPassword = "1234";
		public bool SendImageOnAlarmButton;
		public bool EnableRemotePhoto;
		public bool GSMJammingDetEnable;
		public bool DisableJammingSiren;
		/// <summary>
		/// Seconds, 0-250.
		/// </summary>
		public byte ReactivateZonesDelay;
		public bool UseAlarmLimit;
		/// <summary>
		/// 20-200 alarms.
		/// </summary>
		public ushort AlarmNumber = 20;
		/// <summary>
		/// Additional time synchronisation: 0 none, 1 monitoring station (CCP), 2 SNTP.
		/// </summary>
		public byte TimeSync;
		/// <summary>
		/// Time zone offset from UTC, in hours.
		/// </summary>
		public sbyte SyncTimeCorrection = 2;
		[MaxLength(32)]
		public string SntpIp = "pool.ntp.org";
		public ushort SntpPort = 123;
		[MaxLength(32)]
		public string FtpServer = string.Empty;
		public ushort FtpPort = 21;
		#endregion

		#region Groups and wired zones
		public Lun11M3Group[] Groups = New<Lun11M3Group>(GroupCount);
		public Lun11M3Zone[] Zones = New<Lun11M3Zone>(ZoneCount);
		public Lun11M3Extender[] Extenders = New<Lun11M3Extender>(ExtenderCount);
		public byte KeyboardsCount;
		public bool Lind120;
		public bool LindNotificationSound;
		public Lun11M3Keyboard[] Keyboards = New<Lun11M3Keyboard>(KeyboardCount);
		public Lun11M3Lind[] Linds = New<Lun11M3Lind>(LindCount);
		public Lun11M3Out[] Outs = New<Lun11M3Out>(OutCount);
		public bool Mrv8Enabled;
		public Lun11M3Out[] Mrv8Outs = New<Lun11M3Out>(Mrv8OutCount);
		public Lun11M3Fire Fire = new Lun11M3Fire();
		#endregion

		#region Wireless system
		public byte WirelessZonesRecieverType;
		/// <summary>
		/// Sensor loss timeout in seconds; uint.MaxValue is unset.
		/// </summary>
		public uint TestTimeoutWrlsConnect;
		public byte SendInterferenceCode;
		/// <summary>
		/// Frequency letter of the Astra RIM New receiver, an index into its letter list.
		/// </summary>
		public byte FrequencyLetter;
		public byte Rielta_network = 1;
		public ushort Rielta_key = ushort.MaxValue;
		public byte Rielta_user_conf_on;
		/// <summary>
		/// 0: the Crow sensors keep their own settings, 1: the panel sets them (crowWrlsSensors).
		/// </summary>
		public byte crowWirelessSensorsExtSettingsEnable;
		/// <summary>
		/// One bit per wireless zone, 16 zones a word.
		/// </summary>
		public ushort[] EnableWirelesZones = new ushort[3];
		public Lun11M3WirelessZone[] WirelessZones = New<Lun11M3WirelessZone>(WirelessZoneCount);
		public CrowWrlsSensor[] crowWrlsSensors = New<CrowWrlsSensor>(WirelessZoneCount);
		public Lun11MCrowVideoModel[] CrowVideoConfiguration = New<Lun11MCrowVideoModel>(CameraCount);
		public Lun11M3WirelessSirens WirelessSirens = new Lun11M3WirelessSirens();
		/// <summary>
		/// One bit per wireless output; a clear bit is an output in use, counted from output 1.
		/// </summary>
		public ushort WirelessOutDisabledMask = ushort.MaxValue;
		public Lun11M3WirelessOut[] WirelessOuts = New<Lun11M3WirelessOut>(WirelessOutputCount);
		#endregion

		#region Channels
		public Lun11M3Gprs Gprs = new Lun11M3Gprs();
		public Lun11M3Voice Voice = new Lun11M3Voice();
		public Lun11M3WifiConfig WifiConfig = new Lun11M3WifiConfig();
		public Lun11M3LanCom LanCom = new Lun11M3LanCom();
		public Lun11M3Tk17 Tk17 = new Lun11M3Tk17();
		public byte DozorEnable;
		public Lun11M3DozorCamera DozorCamera = new Lun11M3DozorCamera();
		#endregion

		public Lun11M3Configuration()
		{
			Groups[0].GroupType = 1;
			for (int i = 0; i < ZoneCount; i++)
				Zones[i].Type = 1;
		}

		/// <summary>
		/// An array of count new items.
		/// </summary>
		public static T[] New<T>(int count) where T : new()
		{
			var items = new T[count];
			for (int i = 0; i < count; i++)
				items[i] = new T();
			return items;
		}
	}
}
