/*
 * Binds four pages of a Lun 11 panel to one shared Lun11Configuration: the LAN/Wi-Fi channel, the
 * telephone line channel, the firmware update server and the additional settings. Every property
 * reads or writes a field of that object directly, with no copy or check of its own. Pages built
 * over the same configuration therefore see each other's edits, and the configuration holds what
 * gets saved. The two channel pages also hand the configuration and the workspace's operators to
 * OperatorChoiceViewModelBase. Choices that the panel stores as small codes are shown either as
 * list names or as groups of booleans over one code.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Languages;

namespace Configurator.CommonViewModel.Lun11
{
    /// <summary>
    /// The LAN/Wi-Fi channel. In LAN mode (WiFiON) the page hides the Wi-Fi connector and access
    /// point rows.
    /// </summary>
    public class Lun11LanComViewModel : OperatorChoiceViewModelBase
    {
        readonly Lun11Configuration _configuration;
        /// <summary>
        /// Taken from configuration.LanCom once, at construction, and the page keeps this object. A
        /// load must therefore fill the existing section objects rather than replace them, or the
        /// page goes on editing the old one.
        /// </summary>
        readonly Lun11LanCom _lanCom;

        public Lun11LanComViewModel(Lun11Configuration configuration, ObservableCollection<OperatorViewModel> operators)
            : base(configuration, operators)
        {
            _configuration = configuration;
            _lanCom = configuration.LanCom;
        }

        /// <summary>
        /// Read from the configuration on each get; true while alternative testing is off.
        /// </summary>
        public bool IsNotAlternativeTesting { get { return !_configuration.AlternativeTesting; } }

        public bool IsSetLanWifiInChannelPriority { get { return true; } }

        /// <summary>
        /// Listed in the order of the Lun11LanCom.WorkMode codes, 0 LAN then 1 Wi-Fi.
        /// </summary>
        public List<string> WorkModeList { get; } = new List<string> { "LAN", "Wi-Fi" };

        public string WorkMode
        {
            get { return Lun11Lists.Name(WorkModeList, _lanCom.WorkMode); }
            set { _lanCom.WorkMode = Lun11Lists.Code(WorkModeList, value, _lanCom.WorkMode); }
        }

        /// <summary>
        /// True for code 0, the first entry of WorkModeList.
        /// </summary>
        public bool WiFiON { get { return _lanCom.WorkMode == 0; } }

        /// <summary>
        /// The labels are built from Language.Connector when the view model is created, so an
        /// instance keeps the text of the language that was current then.
        /// </summary>
        public List<string> WifiConnectionList { get; } = new List<string> { Language.Connector + " 1", Language.Connector + " 2" };

        public string WifiOutConnection
        {
            get { return Lun11Lists.Name(WifiConnectionList, _lanCom.WifiConnector); }
            set { _lanCom.WifiConnector = Lun11Lists.Code(WifiConnectionList, value, _lanCom.WifiConnector); }
        }

        public string WifiAPN { get { return _lanCom.WifiApn; } set { _lanCom.WifiApn = value; } }
        public string WifiPassword { get { return _lanCom.WifiPassword; } set { _lanCom.WifiPassword = value; } }
        public bool DHCP { get { return _lanCom.Dhcp; } set { _lanCom.Dhcp = value; } }
        public string SelfIP { get { return _lanCom.SelfIP; } set { _lanCom.SelfIP = value; } }
        public string GateWay { get { return _lanCom.GateWay; } set { _lanCom.GateWay = value; } }
        public string SubNetMask { get { return _lanCom.SubNetMask; } set { _lanCom.SubNetMask = value; } }
        public string PrimaryDNS { get { return _lanCom.PrimaryDNS; } set { _lanCom.PrimaryDNS = value; } }
        public string SecondaryDNS { get { return _lanCom.SecondaryDNS; } set { _lanCom.SecondaryDNS = value; } }
        /// <summary>
        /// From here on, some page names differ from the section's: CountConnectAttempts is
        /// ConnectAttempts, CountSendAttempts is SendAttempts and EnabledVideo is Video.
        /// </summary>
        public byte CountConnectAttempts { get { return _lanCom.ConnectAttempts; } set { _lanCom.ConnectAttempts = value; } }
        public string FirstIP { get { return _lanCom.FirstIP; } set { _lanCom.FirstIP = value; } }
        public string FirstPort { get { return _lanCom.FirstPort; } set { _lanCom.FirstPort = value; } }
        public string SecondIP { get { return _lanCom.SecondIP; } set { _lanCom.SecondIP = value; } }
        public string SecondPort { get { return _lanCom.SecondPort; } set { _lanCom.SecondPort = value; } }
        public byte CountSendAttempts { get { return _lanCom.SendAttempts; } set { _lanCom.SendAttempts = value; } }
        public byte ConfirmationTimeout { get { return _lanCom.ConfirmationTimeout; } set { _lanCom.ConfirmationTimeout = value; } }
        public bool EnabledVideo { get { return _lanCom.Video; } set { _lanCom.Video = value; } }
        public string VideoIP { get { return _lanCom.VideoIP; } set { _lanCom.VideoIP = value; } }
        public string VideoPort { get { return _lanCom.VideoPort; } set { _lanCom.VideoPort = value; } }
    }

    /// <summary>
    /// The telephone line channel (TK-17); tone and pulse dialing are one choice.
    /// </summary>
    public class Lun11Tk17ViewModel : OperatorChoiceViewModelBase
    {
        readonly Lun11Configuration _configuration;
        /// <summary>
        /// Captured at construction like the LAN section, so it needs the same in-place loading.
        /// </summary>
        readonly Lun11Tk17 _tk17;

        public Lun11Tk17ViewModel(Lun11Configuration configuration, ObservableCollection<OperatorViewModel> operators)
            : base(configuration, operators)
        {
            _configuration = configuration;
            _tk17 = configuration.Tk17;
        }

        public bool IsNotAlternativeTesting { get { return !_configuration.AlternativeTesting; } }

        public bool Enabled { get { return _tk17.Enabled; } set { _tk17.Enabled = value; } }
        public bool LineBusy { get { return _tk17.LineBusy; } set { _tk17.LineBusy = value; } }
        public bool Wait425 { get { return _tk17.Wait425; } set { _tk17.Wait425 = value; } }

        public bool DTMFDial
        {
            get { return _tk17.Dial == 0; }
            // Dial holds one of two codes. With Dial at 1, the tone button's true writes 0 and the
            // pulse button's false is ignored. Any other stored code leaves both buttons
            // unchecked.
            set { if (value) _tk17.Dial = 0; }
        }

        public bool PulseDial
        {
            get { return _tk17.Dial == 1; }
            set { if (value) _tk17.Dial = 1; }
        }

        public string FirstPCNOrlan { get { return _tk17.FirstPCNOrlan; } set { _tk17.FirstPCNOrlan = value; } }
        public string SecondPCNOrlan { get { return _tk17.SecondPCNOrlan; } set { _tk17.SecondPCNOrlan = value; } }
        public byte WaitPreDial { get { return _tk17.WaitPreDial; } set { _tk17.WaitPreDial = value; } }
        public byte WaitHandshake { get { return _tk17.WaitHandshake; } set { _tk17.WaitHandshake = value; } }
        public byte DialAttempt { get { return _tk17.DialAttempt; } set { _tk17.DialAttempt = value; } }
        public byte KissOffAttempt { get { return _tk17.KissOffAttempt; } set { _tk17.KissOffAttempt = value; } }
    }

    /// <summary>
    /// The firmware update server.
    /// </summary>
    public class Lun11FtpSettingsViewModel : ViewModelBase
    {
        readonly Lun11Configuration _configuration;

        /// <summary>
        /// Lun 11 keeps the server name and port as FtpServer and FtpPort on the configuration
        /// itself rather than in an FtpSettings object, so this page reads them from there.
        /// </summary>
        public Lun11FtpSettingsViewModel(Lun11Configuration configuration)
        {
            _configuration = configuration;
        }

        public string ServerName { get { return _configuration.FtpServer; } set { _configuration.FtpServer = value; } }

        public ushort Port { get { return _configuration.FtpPort; } set { _configuration.FtpPort = value; } }
    }

    /// <summary>
    /// Additional settings: remote access, installer password, zone reactivation delay, alarm
    /// limit, the image on alarm button and the clock's additional synchronisation, from the CCP
    /// or an SNTP server (one choice; unchecking a button that is not the current choice changes
    /// nothing).
    /// </summary>
    public class Lun11AdditionalViewModel : ViewModelBase
    {
        protected readonly Lun11Configuration _configuration;

        public Lun11AdditionalViewModel(Lun11Configuration configuration)
        {
            _configuration = configuration;
        }

        public bool EnableRemoteConfig { get { return _configuration.EnableRemoteConfig; } set { _configuration.EnableRemoteConfig = value; } }
        public bool EnableRemoteConfigUSB { get { return _configuration.EnableRemoteConfigUSB; } set { _configuration.EnableRemoteConfigUSB = value; } }
        public bool EnableRemotePhoto { get { return _configuration.EnableRemotePhoto; } set { _configuration.EnableRemotePhoto = value; } }
        public string MasterPassword { get { return _configuration.MasterPassword; } set { _configuration.MasterPassword = value; } }
        public byte ReactivateZonesDelay { get { return _configuration.ReactivateZonesDelay; } set { _configuration.ReactivateZonesDelay = value; } }
        public bool UseAlarmLimit { get { return _configuration.UseAlarmLimit; } set { _configuration.UseAlarmLimit = value; } }
        public ushort AlarmNumber { get { return _configuration.AlarmNumber; } set { _configuration.AlarmNumber = value; } }

        public bool SendImageOnAlarmButton
        {
            get { return _configuration.SendImageOnAlarmButton; }
            set { _configuration.SendImageOnAlarmButton = value; }
        }

        bool GetSync(byte mode) { return _configuration.TimeSync == mode; }

        /// <summary>
        /// Checking a button stores its mode, and unchecking clears only the current choice, back
        /// to 0. With TimeSync at 2, unchecking the SNTP button gives 0, so the not-used button
        /// shows as checked. Unchecking the CCP button in that state leaves 2.
        /// </summary>
        void SetSync(byte mode, bool value)
        {
            if (value)
                _configuration.TimeSync = mode;
            else if (_configuration.TimeSync == mode)
                _configuration.TimeSync = 0;
        }

        /// <summary>
        /// The button codes follow TimeSync: 0 none, 1 CCP, 2 SNTP.
        /// </summary>
        public bool BtNotUse { get { return GetSync(0); } set { SetSync(0, value); } }
        public bool BtPcn { get { return GetSync(1); } set { SetSync(1, value); } }
        public bool BtSntp { get { return GetSync(2); } set { SetSync(2, value); } }

        /// <summary>
        /// Both synchronisation sources are always offered.
        /// </summary>
        public bool EnableBtPcn { get { return true; } }
        public bool EnableBtSntp { get { return true; } }

        /// <summary>
        /// Offsets from UTC, -12 to +14 hours.
        /// </summary>
        public List<string> TimeZones { get; } = Enumerable.Range(-12, 27).Select(h => h.ToString("+0;-0;0", CultureInfo.InvariantCulture)).ToList();

        /// <summary>
        /// The getter formats TimeZone with the same pattern as TimeZones, so the default 2 reads
        /// "+2", -5 reads "-5" and 0 reads "0". The setter takes only an entry of that list. "+3"
        /// parses to 3, since the invariant culture accepts the sign, while "3" or "+15" is ignored
        /// and the zone stays as it was.
        /// </summary>
        public string SyncTimeCorrection
        {
            get { return _configuration.TimeZone.ToString("+0;-0;0", CultureInfo.InvariantCulture); }
            set
            {
                if (TimeZones.Contains(value))
                    _configuration.TimeZone = sbyte.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The default is a host name; the text is stored as given.
        /// </summary>
        public string SntpIp { get { return _configuration.SntpIp; } set { _configuration.SntpIp = value; } }

        public ushort PortSntp { get { return _configuration.SntpPort; } set { _configuration.SntpPort = value; } }
    }
}
