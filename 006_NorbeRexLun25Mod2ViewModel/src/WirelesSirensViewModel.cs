/*
 * Wraps the wireless model's sirens for the sirens page. One view model per siren is built once,
 * and the page lists only the first SirensCount of them. The other properties read the receiver
 * type to choose texts and to decide which columns and controls apply.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;
using Languages;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 wireless sirens page: as many sirens as WirelesSirensCount says. Without a
    /// receiver (CrowOff false) the count cannot be changed.
    /// </summary>
    public class WirelesSirensViewModel : DecoratorViewModelBase
    {
        private readonly List<WirelesSirenViewModel> _sirens;

        public WirelesSirensViewModel(Lun25M2Wireless wireless) : base(wireless)
        {
            // Siren view models are built once and numbered from 1, so changing the count only
            // changes how many WirelesSirens shows.
            _sirens = wireless.Sirens.Select((siren, i) => new WirelesSirenViewModel(siren, i + 1)).ToList();
        }

        private Lun25M2Wireless Wireless => (Lun25M2Wireless)_model;

        public bool CrowOff => Wireless.ReceiverType != Choices.ReceiverNotUsed;

        public string SetTextSiren => Language.TransmitterType + ": " + Language.NotUsed;

        public string StrReceiverType => Language.TransmitterType + ": " + Choices.ReceiverTypes.ElementAtOrDefault(Wireless.ReceiverType);

        public bool IsCrowReciver => Wireless.ReceiverType == Choices.ReceiverCrow;

        public bool ShowRieltaRkiСolumn => Wireless.ReceiverType == Choices.ReceiverRieltaRk;

        public List<string> WirelesSirensNumbers => Choices.Numbers(0, _sirens.Count);

        public string WirelesSirensCount
        {
            get => Wireless.SirensCount.ToString();
            // byte.Parse throws on text that is not a whole number from 0 to 255.
            set => Wireless.SirensCount = byte.Parse(value);
        }

        /// <summary>
        /// Take stops at the end of the list, so a count above the number of sirens shows all of
        /// them; a count of 3 gives sirens 1 to 3.
        /// </summary>
        public List<WirelesSirenViewModel> WirelesSirens => _sirens.Take(Wireless.SirensCount).ToList();
    }
}
