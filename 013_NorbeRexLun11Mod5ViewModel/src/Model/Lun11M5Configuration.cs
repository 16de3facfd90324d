/*
 * Holds the mod5 configuration as public fields with default values, extending Lun11Configuration
 * with arrays sized by the constants declared here. The nested classes Lun11M5Lind, Lun11M5Fire,
 * Lun11M5Gprs and Lun11M5Voice group their own settings, and the view models edit these objects in
 * place. XmlAttribute marks on Lun11M5Lind shape its XmlSerializer form, and MaxLength marks give
 * string length limits. Every string field declared here starts non-null, with the constructor
 * filling KeyPhones.
 */
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod5.Model
{
    /// <summary>
    /// The Lun 11 mod5 configuration: the Lun 11 settings and the mod5's Linds, own outputs, fire
    /// detection, GPRS and voice channels, GSM jamming detection, Dozor and its camera, and a
    /// mobile phone per key.
    /// </summary>
    public class Lun11M5Configuration : Lun11Configuration
    {
        public const int LindCount = 8;
        public const int LindZoneCount = 4;
        /// <summary>
        /// Four outputs plus two per extender; for example, if ExtenderCount were 4 this would give
        /// 12.
        /// </summary>
        public const int OutCount = 4 + ExtenderCount * 2;

        /// <summary>
        /// The array length sets the number of rows LindsViewModel shows, LindCount (8).
        /// </summary>
        public Lun11M5Lind[] Linds = New<Lun11M5Lind>(LindCount);
        public Lun11Out[] Outs = New<Lun11Out>(OutCount);
        public Lun11M5Fire Fire = new Lun11M5Fire();
        public Lun11M5Gprs Gprs = new Lun11M5Gprs();
        public Lun11M5Voice Voice = new Lun11M5Voice();
        public bool GsmJammingDetection;
        public bool JammingSiren;
        public bool DozorEnabled;
        public bool DozorCameraEnabled;
        public Lun11Camera DozorCamera = new Lun11Camera();
        /// <summary>
        /// Index in the frames-in-memory list.
        /// </summary>
        public byte DozorMemoryStorage;
        /// <summary>
        /// Seconds between pictures.
        /// </summary>
        public byte DozorTimerDoPhoto = 1;
        public byte DozorPhotoAmount = 1;
        /// <summary>
        /// new string[KeyCount] holds nulls, which is why the constructor sets each entry to
        /// string.Empty.
        /// </summary>
        [MaxLength(15)]
        public string[] KeyPhones = new string[KeyCount];

        public Lun11M5Configuration()
        {
            for (int i = 0; i < KeyCount; i++)
                KeyPhones[i] = string.Empty;
        }
    }

    public class Lun11M5Lind
    {
        [XmlAttribute]
        public bool Enabled;
        [XmlAttribute]
        public byte Type;
        /// <summary>
        /// Starts at 1, not 0.
        /// </summary>
        [XmlAttribute]
        public byte Group = 1;
        [XmlAttribute]
        public bool Tamper;
        /// <summary>
        /// Each Lind owns LindZoneCount (4) zones, which LindGroupViewModel numbers after all other
        /// zones.
        /// </summary>
        public Lun11Zone[] Zones = Lun11Configuration.New<Lun11Zone>(Lun11M5Configuration.LindZoneCount);
    }

    public class Lun11M5Fire
    {
        /// <summary>
        /// 0 standard, 1 fire on second trigger.
        /// </summary>
        public byte Mode;
        public bool DetectFire2;
        public byte ResetTimeout = 10;
        public byte WaitTimeout = 10;
        public byte WaitForSecondAlarmTimeout = 60;
    }

    public class Lun11M5Gprs
    {
        public bool Enabled;
        public string FirstIP = string.Empty;
        [MaxLength(5)]
        public string FirstPort = "5000";
        public string SecondIP = string.Empty;
        [MaxLength(5)]
        public string SecondPort = "5000";
        /// <summary>
        /// 0 VPN, 1 Internet.
        /// </summary>
        public byte NetworkType = 1;
        public string Apn = string.Empty;
        public string UserName = string.Empty;
        public string Password = string.Empty;
        public byte CountAttempts = 3;
        public byte ConfirmationTimeout = 30;
        public bool Roaming;
        public string UpdateApn = string.Empty;
        public string UpdateUserName = string.Empty;
        public string UpdatePassword = string.Empty;
        public bool Video;
        public string ThirdIP = string.Empty;
        [MaxLength(5)]
        public string ThirdPort = "5001";
        public bool SendTestWhenSessionStarted;
    }

    public class Lun11M5Voice
    {
        public bool Enabled;
        [MaxLength(15)]
        public string FirstPCNOrlan = string.Empty;
        [MaxLength(15)]
        public string SecondPCNOrlan = string.Empty;
        [MaxLength(15)]
        public string FirstQueryOrlan = string.Empty;
        [MaxLength(15)]
        public string SecondQueryOrlan = string.Empty;
        public byte CountAttempts = 3;
        public byte AckTimeout = 30;
        public bool Roaming;
    }
}
