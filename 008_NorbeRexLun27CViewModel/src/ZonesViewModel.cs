/*
 * Wraps the zones settings: one ZoneViewModel per stored zone, numbered from 1, plus the group
 * number and the group's SMS text. The group number is offered as the strings that Choices.Numbers
 * gives.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun27C29C;
using NorbeRex.Lun27C.Model;

namespace NorbeRex.Lun27C.ViewModel
{
    /// <summary>
    /// The Lun 27C zones page: the own zones and the group they form.
    /// </summary>
    public class ZonesViewModel : DecoratorViewModelBase
    {
        public ZonesViewModel(ZonesSettings zones) : base(zones)
        {
            Zones = zones.Zones.Select((z, i) => new ZoneViewModel(z, i + 1)).ToList();
        }

        private ZonesSettings Settings => (ZonesSettings)_model;

        public List<string> NumberGroupZonesList => Choices.Numbers(1, Choices.GroupCount);

        public string NumberGroupZones
        {
            get => Settings.Group.ToString();
            // byte.Parse throws on text that is not a whole number from 0 to 255; the stored
            // default is group 1.
            set => Settings.Group = byte.Parse(value);
        }

        public string MyGroupSmsTxt
        {
            get => Settings.GroupSmsText;
            set => Settings.GroupSmsText = value;
        }

        public List<ZoneViewModel> Zones { get; }
    }
}
