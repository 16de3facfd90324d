using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// Remote setup, installer password, sirens, tamper, jamming, buzzer, key secret and time
    /// synchronisation.
    /// </summary>
    public class AdditionalSettings
    {
        public bool EnableRemoteConfig;
        [MaxLength(4)]
        public string MasterPassword = "1234";
        public bool EnableRemoteConfigUSB;
        public ushort FireTimeout = 180;
        public ushort SecureTimeout = 180;
        public bool TurnOffTamper;
        public bool EnableMainSiren;
        public bool GSMJammingDetEnable;
        public bool DisableJammingSiren;
        public bool EnableBuiltBuzzer = true;
        public ulong SecureKeySecret;
        public bool SurGardTime;
        /// <summary>
        /// Time synchronisation source: 0 none, 1 monitoring station (CCP), 2 SNTP.
        /// </summary>
        public byte TimeSync;
        /// <summary>
        /// Hours from UTC, -12 to 12.
        /// </summary>
        public sbyte SyncTimeCorrection;
        [MaxLength(32)]
        public string SntpIp = string.Empty;
        public ushort PortSntp = 123;
    }
}
