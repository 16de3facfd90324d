/*
 * Binds the mod2 voice channel page to a VoiceSettings object. The base takes the settings and the
 * shared operator list, and each property here reads or writes one field directly, with no checks.
 * The two PCN numbers and the two query numbers are strings the model marks with MaxLength 15. The
 * attempts and timeout are bytes, 3 and 30 by default.
 */
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 voice channel page.
    /// </summary>
    public class VoiceViewModel : OperatorChoiceViewModelBase
    {
        public VoiceViewModel(VoiceSettings voice, ObservableCollection<OperatorViewModel> operators) : base(voice, operators)
        {
        }

        /// <summary>
        /// The cast depends on _model holding the VoiceSettings given to the only constructor; any
        /// other type would make every property throw InvalidCastException.
        /// </summary>
        private VoiceSettings Voice => (VoiceSettings)_model;

        public bool Enabled
        {
            get => Voice.Enabled;
            set => Voice.Enabled = value;
        }

        public string FirstPCNOrlan
        {
            get => Voice.FirstPCNOrlan;
            set => Voice.FirstPCNOrlan = value;
        }

        public string SecondPCNOrlan
        {
            get => Voice.SecondPCNOrlan;
            set => Voice.SecondPCNOrlan = value;
        }

        public byte CountAttempts
        {
            get => Voice.CountAttempts;
            set => Voice.CountAttempts = value;
        }

        public byte AckTimeout
        {
            get => Voice.AckTimeout;
            set => Voice.AckTimeout = value;
        }

        public string FirstQueryOrlan
        {
            get => Voice.FirstQueryOrlan;
            set => Voice.FirstQueryOrlan = value;
        }

        public string SecondQueryOrlan
        {
            get => Voice.SecondQueryOrlan;
            set => Voice.SecondQueryOrlan = value;
        }

        public bool Roaming
        {
            get => Voice.Roaming;
            set => Voice.Roaming = value;
        }
    }
}
