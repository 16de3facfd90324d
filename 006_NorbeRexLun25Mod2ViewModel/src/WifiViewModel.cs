/*
 * Binds the mod2 LAN/Wi-Fi page to a WifiSettings object, with most properties reading or writing
 * one field directly. The work mode is shown as a name from a two-item list and stored as that
 * name's index. Read-only flags report alternative testing off, channel priority and LAN mode, so
 * bindings can depend on them. Nothing here checks addresses, ports or counts.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 LAN/Wi-Fi channel page.
    /// </summary>
    public class WifiViewModel : OperatorChoiceViewModelBase
    {
        public WifiViewModel(WifiSettings wifi, ObservableCollection<OperatorViewModel> operators) : base(wifi, operators)
        {
        }

        private WifiSettings Wifi => (WifiSettings)_model;

        /// <summary>
        /// Inverts AlternativeTesting, so a binding gets true while alternative testing is off.
        /// </summary>
        public bool IsNotAlternativeTesting => !Wifi.AlternativeTesting;

        /// <summary>
        /// The work mode can be chosen only while the channel priority holds the LAN/Wi-Fi channel.
        /// </summary>
        public bool IsSetLanWifiInChannelPriority => Wifi.LanWifiInChannelPriority;

        /// <summary>
        /// A new list is built on every read, and its order fixes the stored code: Wi-Fi is 0 and
        /// LAN is 1.
        /// </summary>
        public List<string> WorkModeList => new List<string> { "Wi-Fi", "LAN" };

        public string WorkMode
        {
            // A stored WorkMode of 1 reads as "LAN", and a value above 1 reads as null through
            // ElementAtOrDefault.
            get => WorkModeList.ElementAtOrDefault(Wifi.WorkMode);
            // IndexOf returns -1 for a name not in the list, and the byte cast stores that as 255.
            set => Wifi.WorkMode = (byte)WorkModeList.IndexOf(value);
        }

        /// <summary>
        /// True in LAN mode, where no access point is joined; the page hides the access point rows
        /// then.
        /// </summary>
        public bool WiFiON => Wifi.WorkMode == 1;

        /// <summary>
        /// Unlike the address fields, WifiAPN and WifiPassword have no MaxLength in the model.
        /// </summary>
        public string WifiAPN
        {
            get => Wifi.WifiAPN;
            set => Wifi.WifiAPN = value;
        }

        public string WifiPassword
        {
            get => Wifi.WifiPassword;
            set => Wifi.WifiPassword = value;
        }

        public bool DHCP
        {
            get => Wifi.DHCP;
            set => Wifi.DHCP = value;
        }

        /// <summary>
        /// Address fields are plain strings marked MaxLength 15 in the model. That length fits a
        /// dotted IPv4 address such as 192.168.100.200.
        /// </summary>
        public string SelfIP
        {
            get => Wifi.SelfIP;
            set => Wifi.SelfIP = value;
        }

        public string GateWay
        {
            get => Wifi.GateWay;
            set => Wifi.GateWay = value;
        }

        public string SubNetMask
        {
            get => Wifi.SubNetMask;
            set => Wifi.SubNetMask = value;
        }

        public string PrimaryDns
        {
            get => Wifi.PrimaryDns;
            set => Wifi.PrimaryDns = value;
        }

        public string SecondaryDns
        {
            get => Wifi.SecondaryDns;
            set => Wifi.SecondaryDns = value;
        }

        public byte CountConnectAttempts
        {
            get => Wifi.CountConnectAttempts;
            set => Wifi.CountConnectAttempts = value;
        }

        public string FirstIP
        {
            get => Wifi.FirstIP;
            set => Wifi.FirstIP = value;
        }

        public string FirstPort
        {
            get => Wifi.FirstPort;
            set => Wifi.FirstPort = value;
        }

        public string SecondIP
        {
            get => Wifi.SecondIP;
            set => Wifi.SecondIP = value;
        }

        public string SecondPort
        {
            get => Wifi.SecondPort;
            set => Wifi.SecondPort = value;
        }

        /// <summary>
        /// The page takes 4 to 255.
        /// </summary>
        public byte CountSendAttempts
        {
            get => Wifi.CountSendAttempts;
            set => Wifi.CountSendAttempts = value;
        }

        public byte ConfirmationTimeout
        {
            get => Wifi.ConfirmationTimeout;
            set => Wifi.ConfirmationTimeout = value;
        }
    }
}
