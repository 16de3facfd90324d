/*
 * Exposes the additional settings of a configuration proxy to a UI as bindable properties that
 * read and write fields of the proxy's Configuration directly. Each editable value has an Original
 * counterpart read from the proxy returned by GetOriginalLunConfigurationProxy, and an IsChanged
 * property that compares the two. Setters raise the IsChanged notification rather than their own.
 * The three time-synchronization radio buttons are not stored on their own but derived from the
 * SntpDisable and TimeSyncEnable flag pair. SetTimeSinc recomputes both which radio is checked and
 * which radios are enabled; it runs in the constructor and again on every read of MasterPassword.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Configurator.CommonViewModel;
using NorbeRex.Lun29C_4G.Model;
using Languages;
using NorbeRex.SharedResources.Extensions;

namespace NorbeRex.Lun29C_4G.ViewModel
{
    public class AdditionalViewModel : Lun29C4GViewModelBase
    {
        #region private properties

        /// <summary>
        /// The as cast yields null when the model is some other proxy type, and every property
        /// below would then throw NullReferenceException on first access.
        /// </summary>
        private Lun29C4GConfigurationProxy ConfigProxy
        {
            get { return _model as Lun29C4GConfigurationProxy; }
        }

        /// <summary>
        /// Fetched again on each access; every Original and IsChanged property reads through it, so
        /// their baseline is whatever the model returns at that moment.
        /// </summary>
        private Lun29C4GConfigurationProxy ConfigProxyOrig
        {
            get { return _model.GetOriginalLunConfigurationProxy() as Lun29C4GConfigurationProxy; }
        }

        #endregion

        #region Public properties

        public string MasterPassword
        {
            get
            {
                // Reading the password also recomputes the radio-button state and raises their
                // notifications, so any binding or IsChanged check that reads this property
                // refreshes the time-sync radios as a side effect.
                SetTimeSinc();
                // The four bytes of the uint are decoded in machine byte order, so a password
                // stored from "ab" comes back as "ab" followed by two null characters; a stored
                // zero maps to the empty string instead.
                return ConfigProxy.Configuration.MasterPassword != 0 ? Encoding.ASCII.GetString(BitConverter.GetBytes(ConfigProxy.Configuration.MasterPassword)) : string.Empty;
            }
            set
            {
                // BitConverter.ToUInt32 reads four bytes from index 0, so shorter input is padded
                // with zero bytes; characters past the fourth are dropped, and
                // non-ASCII characters are stored as '?'.
                var bytes = Encoding.ASCII.GetBytes(value);
                Array.Resize(ref bytes, Math.Max(bytes.Length, 4));
                ConfigProxy.Configuration.MasterPassword = BitConverter.ToUInt32(bytes, 0);
                // The UI re-reads IsChangedMasterPassword, which compares this getter's decoded
                // text with the original decoded the same way, so padding null characters appear
                // on both sides of the comparison.
                OnPropertyChanged("IsChangedMasterPassword");
            }
        }

        public bool EnableRemoteConfig
        {
            // Any nonzero byte counts as enabled here, unlike EnableRemoteConfigUSB, which
            // requires exactly 1.
            get { return ConfigProxy.Configuration.EnableRemoteConfig != 0; }
            set
            {
                if (value)
                {
                    ConfigProxy.Configuration.EnableRemoteConfig = 1;
                }
                else
                {
                    ConfigProxy.Configuration.EnableRemoteConfig = 0;
                }
                OnPropertyChanged("IsChangedEnableRemoteConfig");
            }
        }


        #region Original properties

        public string OriginalMasterPassword
        {
            get { return ConfigProxyOrig.Configuration.MasterPassword != 0 ? Encoding.ASCII.GetString(BitConverter.GetBytes(ConfigProxyOrig.Configuration.MasterPassword)) : string.Empty; }
        }

        public bool IsChangedMasterPassword
        {
            // Calling MasterPassword here also runs SetTimeSinc, so checking for a password change
            // re-raises the radio-button notifications.
            get { return !MasterPassword.Equals(OriginalMasterPassword); }
        }

        public bool OriginalEnableRemoteConfig
        {
            get { return ConfigProxyOrig.Configuration.EnableRemoteConfig != 0; }
        }

        public bool IsChangedEnableRemoteConfig
        {
            get { return !EnableRemoteConfig.Equals(OriginalEnableRemoteConfig); }
        }

        #endregion

        #endregion

        #region Constructor
        public AdditionalViewModel(BaseLun29C4GConfigurationProxy model)
            : base(model)
        {
            // Enumerable.Range(-12, 25) yields the offsets -12 through 12, so the list holds 25
            // strings from "-12" to "12".
            TimeZones = new List<string>(Enumerable.Range(-12, 25).Select(x => x.ToString()).ToList());
            // Gives the radio backing fields and enable flags their first values from the
            // configuration; before this call they are all false.
            SetTimeSinc();
            model.CloneAdditional();
        }
        #endregion

        #region Public properties

        public bool EnableRemoteConfigUSB
        {
            // Only exactly 1 reads as true, so a stored value such as 2 shows as unchecked, and
            // the first toggle rewrites the byte as 0 or 1.
            get { return ConfigProxy.Configuration.UsbConfigWithoutPass == 1; }
            set
            {
                if (value)
                {
                    ConfigProxy.Configuration.UsbConfigWithoutPass = 1;
                }
                else
                {
                    ConfigProxy.Configuration.UsbConfigWithoutPass = 0;
                }
                OnPropertyChanged("IsChangedEnableRemoteConfigUSB");
            }
        }

        public bool OriginalEnableRemoteConfigUSB
        {
            get { return ConfigProxyOrig.Configuration.UsbConfigWithoutPass == 1; }
        }

        public bool IsChangedEnableRemoteConfigUSB
        {
            get { return !EnableRemoteConfigUSB.Equals(OriginalEnableRemoteConfigUSB); }
        }


        #region JammingDetector
        public bool GSMJammingDetEnable
        {
            get { return ConfigProxy.Configuration.enableJamming != 0; }
            set
            {
                ConfigProxy.Configuration.enableJamming = (byte)(value ? 1 : 0);
                OnPropertyChanged("IsChangedGSMJammingDetEnable");
            }
        }

        public bool OriginalGSMJammingDetEnable
        {
            get { return ConfigProxyOrig.Configuration.enableJamming != 0; }
        }

        public bool IsChangedGSMJammingDetEnable
        {
            get { return !GSMJammingDetEnable.Equals(OriginalGSMJammingDetEnable); }
        }
        #endregion

        public List<string> TimeZones { get; set; }

        public string SyncTimeCorrection
        {
            get { return ConfigProxy.Configuration.TimeSyncCorrection.ToString(); }
            set
            {
                // sbyte.Parse throws FormatException for non-numeric text and OverflowException
                // outside -128 to 127; in either case the stored value is left unchanged and no
                // notification is raised.
                ConfigProxy.Configuration.TimeSyncCorrection = sbyte.Parse(value);
                OnPropertyChanged("IsChangedSyncTimeCorrection");
            }
        }

        public string OriginalSyncTimeCorrection
        {
            // Unlike the other Original properties, this one tolerates a missing original proxy by
            // returning the empty string, which makes IsChangedSyncTimeCorrection report a change.
            get { return ConfigProxyOrig != null ? ConfigProxyOrig.Configuration.TimeSyncCorrection.ToString() : string.Empty; }
        }

        public bool IsChangedSyncTimeCorrection
        {
            get { return !SyncTimeCorrection.Equals(OriginalSyncTimeCorrection); }
        }

        public string SntpIp
        {
            get
            {
                var sntp = ConfigProxy.Configuration.SntpServer;
                // A null buffer reads as the empty string, so IsChangedSntpIp can call Equals
                // without a null check.
                if (sntp != null)
                {
                    var ip = new string(sntp);
                    return ip.RemoveNullTeminateCharacters();
                }
                return string.Empty;
            }
            set
            {
                // The text is handed to the extension with a fixed length of 32 when it is written
                // into SntpServer.
                ConfigProxy.Configuration.SntpServer = value.ConvertStringToCharArray(32);
                OnPropertyChanged("IsChangedSntpIp");
            }
        }

        public bool IsChangedSntpIp
        {
            get { return !SntpIp.Equals(OriginalSntpIp); }
        }

        public string OriginalSntpIp
        {
            get
            {
                var sntp = ConfigProxyOrig.Configuration.SntpServer;
                if (sntp != null)
                {
                    var ip = new string(sntp);
                    return ip.RemoveNullTeminateCharacters();
                }
                return string.Empty;
            }
        }

        public UInt16 PortSntp
        {
            get { return ConfigProxy.Configuration.SntpPort; }
            set
            {
                ConfigProxy.Configuration.SntpPort = string.IsNullOrEmpty(value.ToString()) ? Convert.ToUInt16(123) : value;
                OnPropertyChanged("IsChangedPortSntp");
            }
        }

        public bool IsChangedPortSntp
        {
            get { return !PortSntp.Equals(OriginalPortSntp); }
        }

        public UInt16 OriginalPortSntp
        {
            get { return ConfigProxyOrig.Configuration.SntpPort; }
        }

        /// <summary>
        /// Tests whether the configuration matches one of three flag combinations: index 0 for
        /// BtNotUse, 1 for BtPcn and 2 for BtSntp. SntpDisable counts as set when it is 1 or 255,
        /// so SntpDisable 255 with TimeSyncEnable 1 matches index 1. Any other index or
        /// combination, such as TimeSyncEnable 2, returns false.
        /// </summary>
        private bool GetTimeSynchronization(int value)
        {
            var config = ConfigProxy.Configuration;

            switch (value)
            {
                case 0:
                {
                    if ((config.SntpDisable == 1 || config.SntpDisable == 255) && config.TimeSyncEnable == 0)
                    {
                        return true;
                    }
                    break;
                }
                case 1:
                {
                    if ((config.SntpDisable == 1 || config.SntpDisable == 255) && config.TimeSyncEnable == 1)
                    {
                        return true;
                    }
                    break;
                }
                case 2:
                {
                    if (config.SntpDisable == 0 && config.TimeSyncEnable == 0)
                    {
                        return true;
                    }
                    break;
                }
            }
            return false;
        }

        #region Radio buttons

        private bool _disableTimeSinc;

        /// <summary>
        /// Set to true in every branch of SetTimeSinc; the setter only stores the field and raises
        /// no notification.
        /// </summary>
        public bool DisableTimeSinc { get { return _disableTimeSinc; } set { _disableTimeSinc = value; } }

        private bool _enableBtPcn;
        public bool EnableBtPcn { get { return _enableBtPcn; } set { _enableBtPcn = value; } }

        private bool _enableBtSntp;
        public bool EnableBtSntp { get { return _enableBtSntp; } set { _enableBtSntp = value; } }

        private bool _btNotUse;

        public bool BtNotUse
        {
            get
            {
                // The getter overwrites the stored field from the configuration, so the checked
                // state follows SntpDisable and TimeSyncEnable rather than the last value
                // assigned.
                _btNotUse = GetTimeSynchronization(0);
                return _btNotUse;
            }
            set
            {
                _btNotUse = value;
                // Only a true assignment has an effect. It clears the other two radios through
                // their setters, which store false and stop there, so the calls do not recurse. It
                // then writes the flag pair that index 0 recognises. A false assignment only
                // stores the field, which the next read overwrites.
                if (_btNotUse)
                {
                    BtPcn = false;
                    BtSntp = false;
                    ConfigProxy.Configuration.SntpDisable = 1;
                    ConfigProxy.Configuration.TimeSyncEnable = 0;
                }
            }
        }

        private bool _btPcn;

        public bool BtPcn
        {
            get
            {
                _btPcn = GetTimeSynchronization(1);
                return _btPcn;
            }
            set
            {
                _btPcn = value;
                if (_btPcn)
                {
                    // Writing SntpDisable 1 and TimeSyncEnable 1 makes index 1 match on the next
                    // read of BtPcn.
                    BtNotUse = false;
                    BtSntp = false;
                    ConfigProxy.Configuration.SntpDisable = 1;
                    ConfigProxy.Configuration.TimeSyncEnable = 1;
                }
            }
        }

        private bool _btSntp;

        public bool BtSntp
        {
            get
            {
                _btSntp = GetTimeSynchronization(2);
                return _btSntp;
            }
            set
            {
                _btSntp = value;
                if (_btSntp)
                {
                    BtNotUse = false;
                    BtPcn = false;
                    // Index 2 needs SntpDisable to be exactly 0, which is the value written here.
                    ConfigProxy.Configuration.SntpDisable = 0;
                    ConfigProxy.Configuration.TimeSyncEnable = 0;
                }
            }
        }

        #endregion

        /// <summary>
        /// Decides which radios may be chosen. With WorkMode 0 and PcnType 0, only the PCN radio is
        /// enabled; for any other PcnType or any nonzero WorkMode, only the SNTP radio is.
        /// DisableTimeSinc becomes true on both paths. It then checks combinations 0, 1 and 2 in
        /// that order, selects the first match and raises notifications for all three radios.
        /// </summary>
        private void SetTimeSinc()
        {
            var config = ConfigProxy.Configuration;

            if (config.WorkMode == 0)
            {
                if (config.PcnType == 0)
                {
                    _enableBtPcn = true;
                    _enableBtSntp = false;
                    OnPropertyChanged("EnableBtPcn");
                    OnPropertyChanged("EnableBtSntp");
                }
                else
                {
                    _enableBtPcn = false;
                    _enableBtSntp = true;
                    OnPropertyChanged("EnableBtPcn");
                    OnPropertyChanged("EnableBtSntp");
                }
                _disableTimeSinc = true;
                OnPropertyChanged("DisableTimeSinc");

            }
            else
            {
                _enableBtPcn = false;
                _enableBtSntp = true;
                OnPropertyChanged("EnableBtPcn");
                OnPropertyChanged("EnableBtSntp");
                _disableTimeSinc = true;
                OnPropertyChanged("DisableTimeSinc");
            }

            // If none of the three combinations matches, the backing fields keep their earlier
            // values and no radio notification is raised.
            if (GetTimeSynchronization(0))
            {
                _btNotUse = true;
                _btPcn = _btSntp = false;
                OnPropertyChanged("BtNotUse");
                OnPropertyChanged("BtPcn");
                OnPropertyChanged("BtSntp");
            }
            else if (GetTimeSynchronization(1))
            {
                _btPcn = true;
                _btSntp = _btNotUse = false;
                OnPropertyChanged("BtNotUse");
                OnPropertyChanged("BtPcn");
                OnPropertyChanged("BtSntp");
            }
            else if (GetTimeSynchronization(2))
            {
                _btSntp = true;
                _btNotUse = _btPcn = false;
                OnPropertyChanged("BtNotUse");
                OnPropertyChanged("BtPcn");
                OnPropertyChanged("BtSntp");
            }
        }
        #endregion
    }
}
