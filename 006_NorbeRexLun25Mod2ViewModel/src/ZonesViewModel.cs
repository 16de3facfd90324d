using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 zones page: the wired zones and their doubling zones, numbered after them.
    /// </summary>
    public class ZonesViewModel : ViewModelBase
    {
        public ZonesViewModel(Lun25M2Configuration configuration)
        {
            var zones = configuration.Zones;
            ZonesList = zones.Select((zone, i) => new ZoneViewModel(zone, i + 1)).ToList();
            AddZonesList = configuration.AddZones
                .Select((zone, i) => new AddZoneViewModel(zone, zones[i], zones.Length + i + 1)).ToList();
        }

        public List<ZoneViewModel> ZonesList { get; }

        public List<AddZoneViewModel> AddZonesList { get; }
    }
}
