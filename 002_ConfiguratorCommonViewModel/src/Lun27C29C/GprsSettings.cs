/*
 * Holds the mobile data link's settings as plain auto-properties behind IGprsSettings, with no
 * logic of its own. Strings start empty, the attempt count at 3 and the confirmation timeout at
 * 30.
 */
using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// The mobile data link; NetworkType 0 is VPN, 1 Internet. Ports are kept as the page enters
    /// them.
    /// </summary>
    public class GprsSettings : IGprsSettings
    {
        public bool Enabled { get; set; }
        public string FirstIP { get; set; } = string.Empty;
        /// <summary>
        /// MaxLength(5) fits a port of up to 65535, but the attribute only declares the limit;
        /// nothing in this class enforces it.
        /// </summary>
        [MaxLength(5)]
        public string FirstPort { get; set; } = string.Empty;
        public string SecondIP { get; set; } = string.Empty;
        [MaxLength(5)]
        public string SecondPort { get; set; } = string.Empty;
        public byte NetworkType { get; set; }
        [MaxLength(31)]
        public string APN { get; set; } = string.Empty;
        [MaxLength(15)]
        public string UserName { get; set; } = string.Empty;
        [MaxLength(15)]
        public string Password { get; set; } = string.Empty;
        /// <summary>
        /// These defaults apply only to a new instance; later values are stored unchecked.
        /// </summary>
        public byte CountAttempts { get; set; } = 3;
        public byte ConfirmationTimeout { get; set; } = 30;
        public bool GPRSRoaming { get; set; }
        [MaxLength(31)]
        public string UpdateApn { get; set; } = string.Empty;
        [MaxLength(15)]
        public string UpdateUserName { get; set; } = string.Empty;
        [MaxLength(15)]
        public string UpdatePassword { get; set; } = string.Empty;
        public bool SendTestWhenSessionStarted { get; set; }
    }
}
