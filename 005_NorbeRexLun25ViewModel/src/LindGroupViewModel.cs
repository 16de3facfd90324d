using System.Linq;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// A device on the Lun 25 lind bus; its zones are numbered from firstZoneNumber on.
    /// </summary>
    public class LindGroupViewModel : LindGroupViewModelBase<ZoneViewModel>
    {
        public LindGroupViewModel(LindSettings lind, int firstZoneNumber)
            : base(lind, lind.Zones.Select((zone, i) => new ZoneViewModel(zone, firstZoneNumber + i)))
        {
        }
    }
}
