using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// The mobile data link; NetworkType 0 is VPN, 1 Internet. Ports are kept as the page enters
    /// them.
    /// </summary>
    public class GprsSettings
    {
        public bool Enabled;
        public string FirstIP = string.Empty;
        [MaxLength(5)]
        public string FirstPort = string.Empty;
        public string SecondIP = string.Empty;
        [MaxLength(5)]
        public string SecondPort = string.Empty;
        public byte NetworkType;
        [MaxLength(31)]
        public string APN = string.Empty;
        [MaxLength(15)]
        public string UserName = string.Empty;
        [MaxLength(15)]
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
