/*
 * Two zone layers share Lun11ZoneViewModel. ZoneViewModel is the general zone, and it is also
 * built for extender zones. OwnZoneViewModel derives from it for the panel's own zones, which this
 * page creates through its factory for each zone and number.
 */
using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod8.ViewModel
{
    /// <summary>
    /// The panel's own zones.
    /// </summary>
    public class ZonesViewModel : Lun11ZonesViewModel<OwnZoneViewModel>
    {
        public ZonesViewModel(Lun11Configuration configuration)
            : base(configuration, (zone, number) => new OwnZoneViewModel(zone, number))
        {
        }
    }

    public class ZoneViewModel : Lun11ZoneViewModel
    {
        public ZoneViewModel(Lun11Zone zone, int number)
            : base(zone, number)
        {
        }
    }

    /// <summary>
    /// A zone of the panel itself.
    /// </summary>
    public class OwnZoneViewModel : ZoneViewModel
    {
        public OwnZoneViewModel(Lun11Zone zone, int number)
            : base(zone, number)
        {
        }
    }
}
