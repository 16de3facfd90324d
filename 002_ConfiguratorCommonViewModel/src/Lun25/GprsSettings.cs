using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// The GPRS channel to the monitoring station and the remote update access.
    /// </summary>
    public class GprsSettings
    {
        public bool Enabled;
        [MaxLength(32)]
        public string FirstIP = string.Empty;
        [MaxLength(5)]
        public string FirstPort = string.Empty;
        [MaxLength(32)]
        public string SecondIP = string.Empty;
        [MaxLength(5)]
        public string SecondPort = string.Empty;
        /// <summary>
        /// 0 VPN, 1 Internet.
        /// </summary>
        public byte NetworkType;
        [MaxLength(31)]
        public string APN = string.Empty;
        [MaxLength(15)]
        public string UserName = string.Empty;
        public string Password = string.Empty;
        public byte CountAttempts = 3;
        public byte ConfirmationTimeout = 30;
        public bool GPRSRoaming;
        [MaxLength(31)]
        public string UpdateApn = string.Empty;
        [MaxLength(15)]
        public string UpdateUserName = string.Empty;
        [MaxLength(15)]
        public string UpdatePassword = string.Empty;
        public bool SendTestWhenSessionStarted;
    }
}
