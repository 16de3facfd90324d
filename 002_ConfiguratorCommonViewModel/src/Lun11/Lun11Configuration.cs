using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace Configurator.CommonViewModel.Lun11
{
    /// <summary>
    /// The settings that Lun 11 mod5 and mod8 panels share, as the configuration file and the
    /// panel's memory image (ConfigurationImage) keep them. Each device's configuration derives
    /// from it and adds its own sections. Counts are fixed: an image fits only an object made by
    /// these constructors.
    /// </summary>
    public class Lun11Configuration
    {
        public const int GroupCount = 16;
        public const int ZoneCount = 8;
        public const int ExtenderCount = 8;
        public const int ExtenderZoneCount = 8;
        public const int KeyboardCount = 8;
        public const int KeyboardZoneCount = 2;
        public const int KeyCount = 512;
        public const int WirelessZoneCount = 48;
        public const int WirelessSirenCount = 16;
        public const int WirelessOutputCount = 16;
        public const int Mrv8OutCount = 8;
        public const int CameraCount = 16;

        /// <summary>
        /// Address bus type: 0 one-wire reader, 1 RS-485 (extenders, keyboards, vandal-proof
        /// reader).
        /// </summary>
        public byte BusType = 1;
        public bool AlternativeTesting;
        public Lun11Group[] Groups = New<Lun11Group>(GroupCount);
        public Lun11Zone[] Zones = New<Lun11Zone>(ZoneCount);
        public Lun11Extender[] Extenders = New<Lun11Extender>(ExtenderCount);
        public Lun11Keyboards Keyboards = new Lun11Keyboards();
        public Lun11Key[] Keys = New<Lun11Key>(KeyCount);
        public Lun11Wireless Wireless = new Lun11Wireless();
        public Lun11Camera[] Cameras = New<Lun11Camera>(CameraCount);
        public bool Mrv8Enabled;
        public Lun11Out[] Mrv8Outs = New<Lun11Out>(Mrv8OutCount);
        public Lun11LanCom LanCom = new Lun11LanCom();
        public Lun11Tk17 Tk17 = new Lun11Tk17();
        public bool EnableRemoteConfig;
        public bool EnableRemoteConfigUSB;
        public bool EnableRemotePhoto;
        [MaxLength(4)]
        public string MasterPassword = string.Empty;
        public byte ReactivateZonesDelay;
        public bool UseAlarmLimit;
        public ushort AlarmNumber = 20;
        public bool SendImageOnAlarmButton;
        /// <summary>
        /// Additional time synchronisation: 0 none, 1 CCP, 2 SNTP.
        /// </summary>
        public byte TimeSync;
        /// <summary>
        /// Time zone offset from UTC, in hours.
        /// </summary>
        public sbyte TimeZone = 2;
        public string SntpIp = "pool.ntp.org";
        public ushort SntpPort = 123;
        public string FtpServer = string.Empty;
        public ushort FtpPort = 21;

        public Lun11Configuration()
        {
            Groups[0].Type = 1;
            for (int i = 0; i < ZoneCount; i++)
                Zones[i].Type = 1;
        }

        public static T[] New<T>(int count) where T : new()
        {
            var items = new T[count];
            for (int i = 0; i < count; i++)
                items[i] = new T();
            return items;
        }
    }

    public class Lun11Group
    {
        public byte Type;
        public ushort EntryDelay = 30;
        public ushort ExitDelay = 30;
        [MaxLength(4)]
        public string AdminPassword = string.Empty;
        [MaxLength(4)]
        public string FirePassword = string.Empty;
        /// <summary>
        /// Bit 0 disarming from CCP, 1 common arm, 2 key copy protection, 3 auto arming, 4 key fob
        /// panic button.
        /// </summary>
        public byte Options;
        public ushort DelayArming = 5;
        public ushort AlarmTimeout = 5;
        /// <summary>
        /// Bit n set: group n+1 is a master of this group.
        /// </summary>
        public ushort MasterMask;
        public Lun11Stage[] Stages = Lun11Configuration.New<Lun11Stage>(7);
    }

    /// <summary>
    /// One day of a group's arming schedule; times are "HH:mm".
    /// </summary>
    public class Lun11Stage
    {
        [MaxLength(5)]
        [XmlAttribute]
        public string ArmTime = "22:00";
        [MaxLength(5)]
        [XmlAttribute]
        public string DisarmTime = "07:00";
        [XmlAttribute]
        public bool ArmSchedule;
        [XmlAttribute]
        public bool AtHomeArmSchedule;
        [XmlAttribute]
        public bool DisarmSchedule;
    }

    public class Lun11Zone
    {
        [XmlAttribute]
        public byte Type;
        /// <summary>
        /// Bit 0 silent, 1 bypass when arming, 2 quick zone off, 3 door bell.
        /// </summary>
        [XmlAttribute]
        public byte Options;
        [XmlAttribute]
        public byte Group = 1;
        [XmlAttribute]
        public byte Line;
        /// <summary>
        /// Push time in seconds.
        /// </summary>
        [XmlAttribute]
        public uint TimeToPush;
        [XmlAttribute]
        public ushort TimeToBeep = 1;
        [MaxLength(15)]
        [XmlAttribute]
        public string Text = string.Empty;
    }

    public class Lun11Extender
    {
        public bool Enabled;
        public byte Type;
        public bool BatteryControl;
        public Lun11Zone[] Zones = Lun11Configuration.New<Lun11Zone>(Lun11Configuration.ExtenderZoneCount);
    }

    public class Lun11Keyboards
    {
        public byte Count;
        public bool Lind120;
        public bool NotificationSound;
        public Lun11Keyboard[] Items = Lun11Configuration.New<Lun11Keyboard>(Lun11Configuration.KeyboardCount);
    }

    public class Lun11Keyboard
    {
        /// <summary>
        /// Bit 0 tamper, 1 alarm button, 2 loud alarm button, 3 fire button, 4 medical button, 5
        /// siren, 6 alarm memory off, 7 quick arming off.
        /// </summary>
        public byte Options = 0x3F;
        public ushort GroupsMask = 1;
        public Lun11Zone[] Zones = Lun11Configuration.New<Lun11Zone>(Lun11Configuration.KeyboardZoneCount);
    }

    public class Lun11Key
    {
        /// <summary>
        /// uint.MaxValue: no key.
        /// </summary>
        [XmlAttribute]
        public uint ButtonKey = uint.MaxValue;
        [MaxLength(4)]
        [XmlAttribute]
        public string UserCode = string.Empty;
        [MaxLength(4)]
        [XmlAttribute]
        public string ForceUserCode = string.Empty;
        [XmlAttribute]
        public ushort GroupsMask;
    }

    public class Lun11Wireless
    {
        public byte ReceiverType;
        /// <summary>
        /// Sensor loss timeout in seconds.
        /// </summary>
        public uint TestTimeout;
        public byte FrequencyLetter;
        public bool SendInterferenceCode;
        public byte ZoneCount;
        public byte RieltaNetwork = 1;
        public ushort RieltaKey = ushort.MaxValue;
        public bool RieltaUserConfig;
        /// <summary>
        /// Crow sensors: false built-in settings, true external (set here).
        /// </summary>
        public bool CrowExternalSettings;
        public Lun11WirelessZone[] Zones = Lun11Configuration.New<Lun11WirelessZone>(Lun11Configuration.WirelessZoneCount);
        public byte SirenCount;
        public Lun11WirelessSiren[] Sirens = Lun11Configuration.New<Lun11WirelessSiren>(Lun11Configuration.WirelessSirenCount);
        public byte OutputCount;
        public Lun11Out[] Outputs = Lun11Configuration.New<Lun11Out>(Lun11Configuration.WirelessOutputCount);
    }

    public class Lun11WirelessZone
    {
        [XmlAttribute]
        public uint SensorId = uint.MaxValue;
        public Lun11Zone Zone = new Lun11Zone();
        /// <summary>
        /// Wireless zone number (1-based) of the repeater, 0 none.
        /// </summary>
        [XmlAttribute]
        public byte Repeater;
        /// <summary>
        /// Wireless zone number (1-based) of the terminal zone, 0 none.
        /// </summary>
        [XmlAttribute]
        public byte Terminal;
        [XmlAttribute]
        public bool Inverse;
        [XmlAttribute]
        public byte Sensitivity;
        [XmlAttribute]
        public byte SensorType;
        /// <summary>
        /// Sensor settings word; its bit fields depend on SensorType.
        /// </summary>
        [XmlAttribute]
        public uint SensorSettings = 0x2010;
    }

    public class Lun11WirelessSiren
    {
        [XmlAttribute]
        public uint SensorId = uint.MaxValue;
        [XmlAttribute]
        public bool KeyFobAck;
        [XmlAttribute]
        public bool SirenAck;
        [XmlAttribute]
        public byte Repeater;
        [XmlAttribute]
        public ushort GroupsMask;
    }

    /// <summary>
    /// An output of the panel, an extender, an MRV-8 or the wireless system.
    /// </summary>
    public class Lun11Out
    {
        [XmlAttribute]
        public byte Type;
        /// <summary>
        /// Zone number for a zone repeater output, 0 none.
        /// </summary>
        [XmlAttribute]
        public byte Zone;
        [XmlAttribute]
        public ushort GroupsMask;
        [XmlAttribute]
        public bool KeyFobAck;
        [XmlAttribute]
        public bool SirenAck;
        [XmlAttribute]
        public ushort ExitDelay;
        [XmlAttribute]
        public ushort ExitTime;
        [MaxLength(15)]
        [XmlAttribute]
        public string Text = string.Empty;
        [XmlAttribute]
        public uint SensorId = uint.MaxValue;
        [XmlAttribute]
        public byte Repeater;
    }

    /// <summary>
    /// A camera and what makes it take pictures.
    /// </summary>
    public class Lun11Camera
    {
        /// <summary>
        /// Wireless zone index the camera belongs to, 0xFF none.
        /// </summary>
        [XmlAttribute]
        public byte LinkedZone = byte.MaxValue;
        [XmlAttribute]
        public byte Resolution;
        [XmlAttribute]
        public byte PictureRate;
        [XmlAttribute]
        public byte Quality;
        [XmlAttribute]
        public byte PicturesInSet;
        [XmlAttribute]
        public bool Sharpness;
        [XmlAttribute]
        public bool Contrast;
        [XmlAttribute]
        public bool PetFilter;
        /// <summary>
        /// Bit 0 alarm in zones, 1 group alarm, 2 groups armed, 3 groups open, 4 groups fire.
        /// </summary>
        [XmlAttribute]
        public byte Events;
        /// <summary>
        /// Zone numbers whose alarm triggers the camera, 0 none.
        /// </summary>
        public byte[] Zones = new byte[4];
        [XmlAttribute]
        public ushort GroupsMask;
    }

    public class Lun11LanCom
    {
        /// <summary>
        /// 0 LAN, 1 Wi-Fi.
        /// </summary>
        public byte WorkMode;
        public byte WifiConnector;
        public string WifiApn = string.Empty;
        public string WifiPassword = string.Empty;
        public bool Dhcp = true;
        [MaxLength(15)]
        public string SelfIP = "192.168.1.100";
        [MaxLength(15)]
        public string GateWay = "192.168.1.1";
        [MaxLength(15)]
        public string SubNetMask = "255.255.255.0";
        [MaxLength(15)]
        public string PrimaryDNS = "8.8.8.8";
        [MaxLength(15)]
        public string SecondaryDNS = "8.8.4.4";
        public byte ConnectAttempts = 3;
        public string FirstIP = string.Empty;
        [MaxLength(5)]
        public string FirstPort = "5000";
        public string SecondIP = string.Empty;
        [MaxLength(5)]
        public string SecondPort = "5000";
        public byte SendAttempts = 4;
        public byte ConfirmationTimeout = 30;
        public bool Video;
        public string VideoIP = string.Empty;
        [MaxLength(5)]
        public string VideoPort = "5001";
    }

    /// <summary>
    /// The telephone line channel (TK-17).
    /// </summary>
    public class Lun11Tk17
    {
        public bool Enabled = true;
        public bool LineBusy;
        public bool Wait425;
        /// <summary>
        /// 0 tone, 1 pulse dialing.
        /// </summary>
        public byte Dial;
        [MaxLength(15)]
        public string FirstPCNOrlan = string.Empty;
        [MaxLength(15)]
        public string SecondPCNOrlan = string.Empty;
        public byte WaitPreDial = 3;
        public byte WaitHandshake = 30;
        public byte DialAttempt = 3;
        public byte KissOffAttempt = 3;
    }
}
