/*
 * Edits one wireless siren in place. It offers two string views of the same Id, a pair of
 * confirmation flags, and a repeater zone that is chosen by name from Choices.RepeaterZones and
 * stored as its index.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// A Lun 25 mod2 wireless siren. Its identifier is shown as 8 hex digits, or as a decimal
    /// number for a Crow receiver; 0 is no identifier.
    /// </summary>
    public class WirelesSirenViewModel : DecoratorViewModelBase
    {
        public WirelesSirenViewModel(WirelessSirenSettings siren, int number) : base(siren)
        {
            Number = number;
        }

        private WirelessSirenSettings Siren => (WirelessSirenSettings)_model;

        public int Number { get; }

        public string WirelesSirenId
        {
            get => Siren.Id == 0 ? string.Empty : Siren.Id.ToString("X8");
            // Parsing takes hex digits without a 0x prefix, so "1A2B" stores 6699 and shows back
            // as "00001A2B". Text that is not hex, or that needs more than 32 bits, throws.
            set => Siren.Id = string.IsNullOrEmpty(value) ? 0 : uint.Parse(value, NumberStyles.HexNumber);
        }

        public string NewWirelesSirenId
        {
            get => Siren.Id == 0 ? string.Empty : Siren.Id.ToString();
            // This is the same Id in decimal, so 6699 here is 00001A2B on the hex property.
            set => Siren.Id = string.IsNullOrEmpty(value) ? 0 : uint.Parse(value);
        }

        public bool OutsAsSirenKeyFobAck
        {
            get => Siren.OutsAsSirenKeyFobAck;
            set => Siren.OutsAsSirenKeyFobAck = value;
        }

        public bool SirenConfirmAck
        {
            get => Siren.SirenConfirmAck;
            set => Siren.SirenConfirmAck = value;
        }

        public List<string> RepeaterZonesNumberList => Choices.RepeaterZones;

        public string RepeaterZoneNumber
        {
            get => RepeaterZonesNumberList.ElementAtOrDefault(Siren.RepeaterZone);
            // IndexOf gives -1 for a name not in the list, and the byte cast stores that as 255.
            // The getter then returns null for it.
            set => Siren.RepeaterZone = (byte)RepeaterZonesNumberList.IndexOf(value);
        }
    }
}
