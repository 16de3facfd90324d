using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;
using Languages;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 wireless outputs page: as many outputs as WirelesOutputsCount says,
    /// numbered after the wired ones. Without a receiver (CrowOff false) the count cannot be
    /// changed; identifiers are entered for a Crow receiver.
    /// </summary>
    public class WirelessOutputsViewModel : DecoratorViewModelBase
    {
        private readonly List<WirelessOutputViewModel> _outputs;

        public WirelessOutputsViewModel(Lun25M2Wireless wireless) : base(wireless)
        {
            _outputs = wireless.Outputs.Select((output, i) => new WirelessOutputViewModel(output, i + 1, wireless)).ToList();
        }

        private Lun25M2Wireless Wireless => (Lun25M2Wireless)_model;

        public bool CrowOff => Wireless.ReceiverType != Choices.ReceiverNotUsed;

        public string SetTextOutputs => Language.TransmitterType + ": " + Language.NotUsed;

        public string StrReceiverType => Language.TransmitterType + ": " + Choices.ReceiverTypes.ElementAtOrDefault(Wireless.ReceiverType);

        public bool CrowRecieverType => Wireless.ReceiverType == Choices.ReceiverCrow;

        public List<string> WirelesOutputsNumbers => Choices.Numbers(0, _outputs.Count);

        public string WirelesOutputsCount
        {
            get => Wireless.OutputsCount.ToString();
            set => Wireless.OutputsCount = byte.Parse(value);
        }

        public List<WirelessOutputViewModel> WirelesOutputs => _outputs.Take(Wireless.OutputsCount).ToList();
    }
}
