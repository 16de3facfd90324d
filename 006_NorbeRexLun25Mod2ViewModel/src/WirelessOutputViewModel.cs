using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Configurator.CommonViewModel.Lun25;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// A Lun 25 mod2 wireless output: an output with a radio identifier (8 hex digits, empty for
    /// 0) and the repeater zone it is heard through, which a Rielta RK receiver uses.
    /// </summary>
    public class WirelessOutputViewModel : OutViewModel
    {
        private readonly Lun25M2Wireless _wireless;

        public WirelessOutputViewModel(WirelessOutputSettings output, int number, Lun25M2Wireless wireless) : base(output, number)
        {
            _wireless = wireless;
        }

        private WirelessOutputSettings Output => (WirelessOutputSettings)_model;

        public string WirelessOutputId
        {
            get => Output.Id == 0 ? string.Empty : Output.Id.ToString("X8");
            set => Output.Id = string.IsNullOrEmpty(value) ? 0 : uint.Parse(value, NumberStyles.HexNumber);
        }

        public List<string> RepeaterZonesNumberList => Choices.RepeaterZones;

        public string RepeaterZoneNumber
        {
            get => RepeaterZonesNumberList.ElementAtOrDefault(Output.RepeaterZone);
            set => Output.RepeaterZone = (byte)RepeaterZonesNumberList.IndexOf(value);
        }

        public bool IsRepeaterEnabled => _wireless.ReceiverType == Choices.ReceiverRieltaRk;
    }
}
