using System.ComponentModel.DataAnnotations;
using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod8.Model
{
    /// <summary>
    /// The Lun 11 mod8 configuration: the Lun 11 settings and the mod8's remote access, alarm
    /// limit and zone reactivation settings.
    /// </summary>
    public class Lun11M8Configuration : Lun11Configuration
    {
        public bool EnableRemoteConfig;
        public bool EnableRemoteConfigUSB;
        public bool EnableRemotePhoto;
        [MaxLength(4)]
        public string MasterPassword = string.Empty;
        public ulong SecureKeySecret;
        public byte ReactivateZonesDelay;
        public bool UseAlarmLimit;
        public ushort AlarmNumber = 20;
    }
}
