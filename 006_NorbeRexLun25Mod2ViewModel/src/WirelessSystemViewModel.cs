using Configurator.CommonViewModel.Lun25;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 wireless system page, with the Lun-Air energy saving mode while a receiver
    /// is in use.
    /// </summary>
    public class WirelessSystemViewModel : WirelessSystemViewModelBase
    {
        public WirelessSystemViewModel(Lun25M2Wireless wireless) : base(wireless)
        {
        }

        public bool LunAirEnergyMode
        {
            get => ((Lun25M2Wireless)Wireless).LunAirEnergyMode;
            set => ((Lun25M2Wireless)Wireless).LunAirEnergyMode = value;
        }

        /// <summary>
        /// "Visible" while a receiver is in use, else "Collapsed".
        /// </summary>
        public string LunAirEnergyModeDisable => Wireless.ReceiverType != Choices.ReceiverNotUsed ? "Visible" : "Collapsed";
    }
}
