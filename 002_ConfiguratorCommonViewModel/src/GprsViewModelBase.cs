/*
 * Exposes one panel family's GPRS settings to the page by passing each property straight through
 * to the IGprsSettings object given to the constructor. Edits land in that object at once, and
 * nothing is buffered or checked here. The settings and the workspace's operators collection both
 * go to OperatorChoiceViewModelBase, and this class only adds the typed accessors. The single
 * NetworkType byte is shown as two radio-style booleans.
 */
using System.Collections.ObjectModel;

namespace Configurator.CommonViewModel
{
    /// <summary>
    /// The GPRS page of a Lun 25 family panel, a Lun 27C or a Lun 29C, with the workspace's
    /// operators whose settings the page copies in.
    /// </summary>
    public abstract class GprsViewModelBase : OperatorChoiceViewModelBase
    {
        protected GprsViewModelBase(IGprsSettings gprs, ObservableCollection<OperatorViewModel> operators) : base(gprs, operators)
        {
        }

        /// <summary>
        /// Casts _model back to the settings type on every access rather than holding a typed field
        /// of its own.
        /// </summary>
        private IGprsSettings Gprs => (IGprsSettings)_model;

        public bool Enabled
        {
            get => Gprs.Enabled;
            set => Gprs.Enabled = value;
        }

        public string FirstIP
        {
            get => Gprs.FirstIP;
            set => Gprs.FirstIP = value;
        }

        public string FirstPort
        {
            get => Gprs.FirstPort;
            set => Gprs.FirstPort = value;
        }

        public string SecondIP
        {
            get => Gprs.SecondIP;
            set => Gprs.SecondIP = value;
        }

        public string SecondPort
        {
            get => Gprs.SecondPort;
            set => Gprs.SecondPort = value;
        }

        /// <summary>
        /// The VPN button; as in a radio group only the button being checked writes.
        /// </summary>
        public bool NetworkType
        {
            get => Gprs.NetworkType == 0;
            // Example: with NetworkType at 1, checking VPN sends true here and writes 0. The
            // Internet button's false then arrives at NetworkType2 and is dropped, so the order of
            // the two calls does not matter.
            set { if (value) Gprs.NetworkType = 0; }
        }

        /// <summary>
        /// The Internet button.
        /// </summary>
        public bool NetworkType2
        {
            // A stored value other than 0 or 1 leaves both buttons unchecked.
            get => Gprs.NetworkType == 1;
            set { if (value) Gprs.NetworkType = 1; }
        }

        public string APN
        {
            get => Gprs.APN;
            set => Gprs.APN = value;
        }

        public string UserName
        {
            get => Gprs.UserName;
            set => Gprs.UserName = value;
        }

        public string Password
        {
            get => Gprs.Password;
            set => Gprs.Password = value;
        }

        public byte CountAttempts
        {
            get => Gprs.CountAttempts;
            set => Gprs.CountAttempts = value;
        }

        public byte ConfirmationTimeout
        {
            get => Gprs.ConfirmationTimeout;
            set => Gprs.ConfirmationTimeout = value;
        }

        public bool GPRSRoaming
        {
            get => Gprs.GPRSRoaming;
            set => Gprs.GPRSRoaming = value;
        }

        public string UpdateApn
        {
            get => Gprs.UpdateApn;
            set => Gprs.UpdateApn = value;
        }

        public string UpdateUserName
        {
            get => Gprs.UpdateUserName;
            set => Gprs.UpdateUserName = value;
        }

        public string UpdatePassword
        {
            get => Gprs.UpdatePassword;
            set => Gprs.UpdatePassword = value;
        }

        public bool SendTestWhenSessionStarted
        {
            get => Gprs.SendTestWhenSessionStarted;
            set => Gprs.SendTestWhenSessionStarted = value;
        }
    }
}
