using System.Collections.Generic;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// The additional page: remote configuration, the installer password, jamming detection and the
    /// clock's time source, chosen with three radio buttons of which only the one being checked
    /// writes.
    /// </summary>
    public abstract class AdditionalViewModelBase : DecoratorViewModelBase
    {
        protected AdditionalViewModelBase(AdditionalSettings additional) : base(additional)
        {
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
            get => Additional.EnableRemoteConfigUsb;
            set => Additional.EnableRemoteConfigUsb = value;
        }

        public bool GSMJammingDetEnable
        {
            get => Additional.GsmJammingDetection;
            set => Additional.GsmJammingDetection = value;
        }

        #region Time synchronization

        public bool BtNotUse
        {
            get => Additional.TimeSync == Choices.TimeSyncNone;
            set { if (value) Additional.TimeSync = Choices.TimeSyncNone; }
        }

        public bool BtPcn
        {
            get => Additional.TimeSync == Choices.TimeSyncCcp;
            set { if (value) Additional.TimeSync = Choices.TimeSyncCcp; }
        }

        public bool BtSntp
        {
            get => Additional.TimeSync == Choices.TimeSyncSntp;
            set { if (value) Additional.TimeSync = Choices.TimeSyncSntp; }
        }

        /// <summary>
        /// Either source can be chosen.
        /// </summary>
        public bool EnableBtPcn => true;

        public bool EnableBtSntp => true;

        public List<string> TimeZones => Choices.TimeZones;

        /// <summary>
        /// One of TimeZones; the monitoring centre's time and SNTP's share it.
        /// </summary>
        public string SyncTimeCorrection
        {
            get => Additional.TimeSyncCorrection.ToString();
            set => Additional.TimeSyncCorrection = sbyte.Parse(value);
        }

        public string SntpIp
        {
            get => Additional.SntpServer;
            set => Additional.SntpServer = value;
        }

        public ushort PortSntp
        {
            get => Additional.SntpPort;
            set => Additional.SntpPort = value;
        }

        #endregion
    }
}
