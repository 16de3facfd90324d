/*
 * Binds the GPRS and voice channel pages to the Gprs and Voice objects of a Lun11M5Configuration,
 * each captured once in the constructor. The configuration and the shared operator list also go to
 * OperatorChoiceViewModelBase. Nearly every property reads and writes one model field directly,
 * though some names differ from the model's: APN maps to Apn, GPRSRoaming to Roaming and
 * EnabledVideo to Video. The only logic is the NetworkType and NetworkType2 pair, two flags over
 * the single NetworkType byte, suited to a pair of radio buttons.
 */
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod5.Model;

namespace NorbeRex.Lun11Mod5.ViewModel
{
    /// <summary>
    /// The GPRS channel; VPN and Internet are one choice.
    /// </summary>
    public class GprsViewModel : OperatorChoiceViewModelBase
    {
        readonly Lun11M5Gprs _gprs;

        public GprsViewModel(Lun11M5Configuration configuration, ObservableCollection<OperatorViewModel> operators)
            : base(configuration, operators)
        {
            // Captures Gprs once, so assigning a new Lun11M5Gprs to the configuration afterwards
            // would not reach this view model.
            _gprs = configuration.Gprs;
        }

        public bool Enabled { get { return _gprs.Enabled; } set { _gprs.Enabled = value; } }
        public string FirstIP { get { return _gprs.FirstIP; } set { _gprs.FirstIP = value; } }
        /// <summary>
        /// The model caps each port at five characters through MaxLength(5), and this setter passes
        /// the text through unchanged.
        /// </summary>
        public string FirstPort { get { return _gprs.FirstPort; } set { _gprs.FirstPort = value; } }
        public string SecondIP { get { return _gprs.SecondIP; } set { _gprs.SecondIP = value; } }
        public string SecondPort { get { return _gprs.SecondPort; } set { _gprs.SecondPort = value; } }

        /// <summary>
        /// VPN.
        /// </summary>
        public bool NetworkType
        {
            // True only for code 0. A code other than 0 or 1 leaves both flags false.
            get { return _gprs.NetworkType == 0; }
            // Setting false does nothing, so clearing one radio button leaves the code as it was.
            // The choice changes only when a flag is set true: for example, setting NetworkType2
            // to true stores 1, after which NetworkType reads false.
            set { if (value) _gprs.NetworkType = 0; }
        }

        /// <summary>
        /// Internet.
        /// </summary>
        public bool NetworkType2
        {
            get { return _gprs.NetworkType == 1; }
            // Code 1 is the model's default, so a new configuration shows Internet chosen.
            set { if (value) _gprs.NetworkType = 1; }
        }

        public string APN { get { return _gprs.Apn; } set { _gprs.Apn = value; } }
        public string UserName { get { return _gprs.UserName; } set { _gprs.UserName = value; } }
        public string Password { get { return _gprs.Password; } set { _gprs.Password = value; } }
        public byte CountAttempts { get { return _gprs.CountAttempts; } set { _gprs.CountAttempts = value; } }
        public byte ConfirmationTimeout { get { return _gprs.ConfirmationTimeout; } set { _gprs.ConfirmationTimeout = value; } }
        public bool GPRSRoaming { get { return _gprs.Roaming; } set { _gprs.Roaming = value; } }
        public string UpdateApn { get { return _gprs.UpdateApn; } set { _gprs.UpdateApn = value; } }
        public string UpdateUserName { get { return _gprs.UpdateUserName; } set { _gprs.UpdateUserName = value; } }
        public string UpdatePassword { get { return _gprs.UpdatePassword; } set { _gprs.UpdatePassword = value; } }
        public bool EnabledVideo { get { return _gprs.Video; } set { _gprs.Video = value; } }
        public string ThirdIP { get { return _gprs.ThirdIP; } set { _gprs.ThirdIP = value; } }
        public string ThirdPort { get { return _gprs.ThirdPort; } set { _gprs.ThirdPort = value; } }
        public bool SendTestWhenSessionStarted { get { return _gprs.SendTestWhenSessionStarted; } set { _gprs.SendTestWhenSessionStarted = value; } }
    }

    /// <summary>
    /// The voice channel.
    /// </summary>
    public class VoiceViewModel : OperatorChoiceViewModelBase
    {
        readonly Lun11M5Voice _voice;

        public VoiceViewModel(Lun11M5Configuration configuration, ObservableCollection<OperatorViewModel> operators)
            : base(configuration, operators)
        {
            // Captures Voice once, in the same way as _gprs.
            _voice = configuration.Voice;
        }

        public bool Enabled { get { return _voice.Enabled; } set { _voice.Enabled = value; } }
        public string FirstPCNOrlan { get { return _voice.FirstPCNOrlan; } set { _voice.FirstPCNOrlan = value; } }
        public string SecondPCNOrlan { get { return _voice.SecondPCNOrlan; } set { _voice.SecondPCNOrlan = value; } }
        public string FirstQueryOrlan { get { return _voice.FirstQueryOrlan; } set { _voice.FirstQueryOrlan = value; } }
        public string SecondQueryOrlan { get { return _voice.SecondQueryOrlan; } set { _voice.SecondQueryOrlan = value; } }
        public byte CountAttempts { get { return _voice.CountAttempts; } set { _voice.CountAttempts = value; } }
        public byte AckTimeout { get { return _voice.AckTimeout; } set { _voice.AckTimeout = value; } }
        public bool Roaming { get { return _voice.Roaming; } set { _voice.Roaming = value; } }
    }
}
