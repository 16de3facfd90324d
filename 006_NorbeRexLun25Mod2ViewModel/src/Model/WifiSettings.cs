/*
 * Holds the LAN/Wi-Fi channel settings that WifiViewModel edits, along with the defaults for a new
 * configuration. Channel priority and DHCP start on, with 3 connect attempts, 4 send attempts and
 * a confirmation timeout of 30.
 */
using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun25Mod2.Model
{
    /// <summary>
    /// The LAN/Wi-Fi channel: work mode (0 Wi-Fi, 1 LAN), the access point, addressing and the
    /// monitoring station's servers.
    /// </summary>
    public class WifiSettings
    {
        public bool LanWifiInChannelPriority = true;
        public bool AlternativeTesting;
        /// <summary>
        /// An index into WifiViewModel.WorkModeList; a value above 1 reads as null there.
        /// </summary>
        public byte WorkMode;
        public string WifiAPN = string.Empty;
        public string WifiPassword = string.Empty;
        public bool DHCP = true;
        [MaxLength(15)]
        public string SelfIP = string.Empty;
        [MaxLength(15)]
        public string GateWay = string.Empty;
        [MaxLength(15)]
        public string SubNetMask = string.Empty;
        [MaxLength(15)]
        public string PrimaryDns = string.Empty;
        [MaxLength(15)]
        public string SecondaryDns = string.Empty;
        public byte CountConnectAttempts = 3;
        public string FirstIP = string.Empty;
        /// <summary>
        /// Five characters are enough for any port number up to 65535.
        /// </summary>
        [MaxLength(5)]
        public string FirstPort = string.Empty;
        public string SecondIP = string.Empty;
        [MaxLength(5)]
        public string SecondPort = string.Empty;
        public byte CountSendAttempts = 4;
        public byte ConfirmationTimeout = 30;
    }
}
