using System.Linq;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// A device on the Lun 25 mod2 lind bus; its zones are numbered from firstZoneNumber on.
    /// </summary>
    public class LindGroupViewModel : LindGroupViewModelBase<ZoneViewModel>
    {
        public LindGroupViewModel(LindSettings lind, int firstZoneNumber)
            : base(lind, lind.Zones.Select((zone, i) => new ZoneViewModel(zone, firstZoneNumber + i)))
        {
        }

        /// <summary>
        /// The embedded Lind-25 sits in the panel's case and has no tamper of its own.
        /// </summary>
        public bool IsTampere => Lind.Type != Choices.LindEmbedded;
    }
}
