using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// Remote configuration, the installer password, jamming detection and the clock's time source
    /// (TimeSync: Choices.TimeSyncNone, TimeSyncCcp or TimeSyncSntp).
    /// </summary>
    public class AdditionalSettings
    {
        public bool EnableRemoteConfig;
        [MaxLength(4)]
        public string MasterPassword = string.Empty;
        public bool EnableRemoteConfigUsb;
        public bool GsmJammingDetection;
        public byte TimeSync;
        public sbyte TimeSyncCorrection;
        public string SntpServer = string.Empty;
        public ushort SntpPort = 123;
    }
}
