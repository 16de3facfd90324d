using System.Collections.Generic;
using System.Globalization;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// The additional settings page of a Lun 25 family panel. Time can be taken from the
    /// monitoring station or from SNTP only over GPRS, SNTP only on the Internet network.
    /// </summary>
    public abstract class AdditionalViewModelBase : DecoratorViewModelBase
    {
        private readonly GprsSettings _gprs;

        protected AdditionalViewModelBase(AdditionalSettings additional, GprsSettings gprs) : base(additional)
        {
            _gprs = gprs;
        }

        private AdditionalSettings Additional => (AdditionalSettings)_model;

        public bool EnableRemoteConfig
        {
            get => Additional.EnableRemoteConfig;
            set => Additional.EnableRemoteConfig = value;
        }

        public string MasterPassword
        {
            get => Additional.MasterPassword;
            set => Additional.MasterPassword = value;
        }

        public bool EnableRemoteConfigUSB
        {
            get => Additional.EnableRemoteConfigUSB;
            set => Additional.EnableRemoteConfigUSB = value;
        }

        public ushort FireTimeout
        {
            get => Additional.FireTimeout;
            set => Additional.FireTimeout = value;
        }

        public ushort SecureTimeout
        {
            get => Additional.SecureTimeout;
            set => Additional.SecureTimeout = value;
        }

        public bool TurnOffTamper
        {
            get => Additional.TurnOffTamper;
            set => Additional.TurnOffTamper = value;
        }

        public bool EnableMainSiren
        {
            get => Additional.EnableMainSiren;
            set => Additional.EnableMainSiren = value;
        }

        public bool GSMJammingDetEnable
        {
            get => Additional.GSMJammingDetEnable;
            set => Additional.GSMJammingDetEnable = value;
        }

        public bool DisableJammingSiren
        {
            get => Additional.DisableJammingSiren;
            set => Additional.DisableJammingSiren = value;
        }

        public bool EnableBuiltBuzzer
        {
            get => Additional.EnableBuiltBuzzer;
            set => Additional.EnableBuiltBuzzer = value;
        }

        /// <summary>
        /// The 64-bit secret as 16 hex digits; empty when none is set (0).
        /// </summary>
        public string SecureKeySecret
        {
            get => Additional.SecureKeySecret == 0 ? string.Empty : Additional.SecureKeySecret.ToString("X16");
            set => Additional.SecureKeySecret = string.IsNullOrEmpty(value) ? 0 : ulong.Parse(value, NumberStyles.HexNumber);
        }

        public bool SurGardTime
        {
            get => Additional.SurGardTime;
            set => Additional.SurGardTime = value;
        }

        /// <summary>
        /// Event times go to the monitoring station, so the option shows while GPRS is in use.
        /// </summary>
        public bool IsVisibileSurGardTime => _gprs.Enabled;

        /// <summary>
        /// The time source buttons; as in a radio group only the button being checked writes.
        /// </summary>
        public bool BtNotUse
        {
            get => Additional.TimeSync == 0;
            set { if (value) Additional.TimeSync = 0; }
        }

        public bool BtPcn
        {
            get => Additional.TimeSync == 1;
            set { if (value) Additional.TimeSync = 1; }
        }

        public bool BtSntp
        {
            get => Additional.TimeSync == 2;
            set { if (value) Additional.TimeSync = 2; }
        }

        public bool EnableBtPcn => _gprs.Enabled;

        public bool EnableBtSntp => _gprs.Enabled && _gprs.NetworkType == 1;

        public List<string> TimeZones => Choices.Numbers(-12, 12);

        public string SyncTimeCorrection
        {
            get => Additional.SyncTimeCorrection.ToString();
            set => Additional.SyncTimeCorrection = sbyte.Parse(value);
        }

        public string SntpIp
        {
            get => Additional.SntpIp;
            set => Additional.SntpIp = value;
        }

        /// <summary>
        /// Set by name through DataChangeHelper.PortChange, which needs a ushort.
        /// </summary>
        public ushort PortSntp
        {
            get => Additional.PortSntp;
            set => Additional.PortSntp = value;
        }
    }
}
