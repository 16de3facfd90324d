/*
 * Builds one ZoneViewModel per element of the zones array, numbered from 1 in array order. They
 * are exposed as an ObservableCollection that the constructor fills once.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// The Lun 25 wired zones page.
    /// </summary>
    public class ZonesViewModel : ViewModelBase
    {
        public ZonesViewModel(ZoneSettings[] zones)
        {
            Zones = new ObservableCollection<ZoneViewModel>(zones.Select((zone, i) => new ZoneViewModel(zone, i + 1)));
        }

        public ObservableCollection<ZoneViewModel> Zones { get; }
    }
}
