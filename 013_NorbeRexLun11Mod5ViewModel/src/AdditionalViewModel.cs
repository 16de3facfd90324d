using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod5.Model;

namespace NorbeRex.Lun11Mod5.ViewModel
{
    /// <summary>
    /// Additional settings of the mod5: GSM jamming detection and its siren, besides the Lun 11
    /// ones.
    /// </summary>
    public class AdditionalViewModel : Lun11AdditionalViewModel
    {
        readonly Lun11M5Configuration _mod5;

        public AdditionalViewModel(Lun11M5Configuration configuration)
            : base(configuration)
        {
            _mod5 = configuration;
        }

        public bool GSMJammingDetEnable { get { return _mod5.GsmJammingDetection; } set { _mod5.GsmJammingDetection = value; } }

        /// <summary>
        /// The siren on GSM jamming.
        /// </summary>
        public bool DisableJammingSiren { get { return _mod5.JammingSiren; } set { _mod5.JammingSiren = value; } }
    }
}
