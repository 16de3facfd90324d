/*
 * Binds the mobile data page to the main configuration block, reaching it through its own Config
 * property because its base, OperatorChoiceViewModelBase, also takes the operator list. Each
 * setter writes through at once. The Enable and Roaming switches share the single GprsSettings
 * byte and go through HasGprsFlag and SetGprsFlag. Ports are edited as text and parsed. The two
 * network type switches share one stored byte.
 */
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;
using NorbeRex.Lun29C_4G.Model;
using NorbeRex.SharedResources.Enums;

namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// The mobile data link: servers, access point, retries, remote update access, and the
    /// operators whose presets the page copies in.
    /// </summary>
    public class GprsViewModel : OperatorChoiceViewModelBase
    {
        public GprsViewModel(BaseLun29C4GConfigurationProxy model, ObservableCollection<OperatorViewModel> operators)
            : base(model, operators)
        {
        }

        /// <summary>
        /// Casts the proxy held by the base class on every read; a proxy of another type throws
        /// InvalidCastException here.
        /// </summary>
        private Lun29C4GConfiguration Config
        {
            get { return ((Lun29C4GConfigurationProxy)_model).Configuration; }
        }

        #region Settings

        public bool Enabled
        {
            // The model's default GprsSettings is the Enable flag, so a new configuration starts
            // enabled.
            get { return HasGprsFlag(GPRSSettings.Enable); }
            set { SetGprsFlag(GPRSSettings.Enable, value); }
        }

        public bool GPRSRoaming
        {
            get { return HasGprsFlag(GPRSSettings.Roaming); }
            set { SetGprsFlag(GPRSSettings.Roaming, value); }
        }

        public string FirstIP
        {
            get { return Config.FirstIP; }
            set { Config.FirstIP = value; }
        }

        /// <summary>
        /// Text that is no port number keeps the stored port.
        /// </summary>
        public string FirstPort
        {
            get { return Config.FirstPort.ToString(); }
            // For example, "8080" is stored, while "", "-1" or "70000" fail TryParse and leave
            // FirstPort as it was, so the getter shows the old number again.
            set { ushort port; if (ushort.TryParse(value, out port)) Config.FirstPort = port; }
        }

        public string SecondIP
        {
            get { return Config.SecondIP; }
            set { Config.SecondIP = value; }
        }

        public string SecondPort
        {
            get { return Config.SecondPort.ToString(); }
            set { ushort port; if (ushort.TryParse(value, out port)) Config.SecondPort = port; }
        }

        /// <summary>
        /// VPN; NetworkType2 is Internet. Each setter sets the one stored choice, so the two
        /// calls of a radio switch agree in either order.
        /// </summary>
        public bool NetworkType
        {
            get { return Config.NetworkType == 0; }
            // Checking VPN writes 0 and unchecking it writes 1. A stored value other than 0 or 1
            // leaves both switches unchecked until one of them is set.
            set { Config.NetworkType = (byte)(value ? 0 : 1); }
        }

        public bool NetworkType2
        {
            get { return Config.NetworkType == 1; }
            set { Config.NetworkType = (byte)(value ? 1 : 0); }
        }

        public string APN
        {
            get { return Config.APN; }
            set { Config.APN = value; }
        }

        public string UserName
        {
            get { return Config.UserName; }
            set { Config.UserName = value; }
        }

        public string Password
        {
            get { return Config.Password; }
            set { Config.Password = value; }
        }

        public byte CountAttempts
        {
            get { return Config.CountAttempts; }
            set { Config.CountAttempts = value; }
        }

        public byte ConfirmationTimeout
        {
            get { return Config.ConfirmationTimeout; }
            set { Config.ConfirmationTimeout = value; }
        }

        public string UpdateApn
        {
            get { return Config.UpdateApn; }
            set { Config.UpdateApn = value; }
        }

        public string UpdateUserName
        {
            get { return Config.UpdateUserName; }
            set { Config.UpdateUserName = value; }
        }

        public string UpdatePassword
        {
            get { return Config.UpdatePassword; }
            set { Config.UpdatePassword = value; }
        }

        public bool SendTestWhenSessionStarted
        {
            // Nonzero reads as true; writing stores 1 or 0.
            get { return Config.SendTestWhenSessionStarted != 0; }
            set { Config.SendTestWhenSessionStarted = (byte)(value ? 1 : 0); }
        }

        #endregion

        private bool HasGprsFlag(GPRSSettings flag)
        {
            // HasFlag is true only when every bit of flag is set in the stored byte.
            return ((GPRSSettings)Config.GprsSettings).HasFlag(flag);
        }

        private void SetGprsFlag(GPRSSettings flag, bool value)
        {
            var settings = (GPRSSettings)Config.GprsSettings;
            // Sets or clears only the bits of flag: with Enable and Roaming both set, clearing
            // Roaming keeps Enable, and setting a flag that is already set changes nothing.
            Config.GprsSettings = (byte)(value ? settings | flag : settings & ~flag);
        }
    }
}
