using System.Linq;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// The Lun 25 lind bus page; lind zones follow the wired zones in numbering.
    /// </summary>
    public class LindsViewModel : LindsViewModelBase<LindGroupViewModel>
    {
        public LindsViewModel(LindBusSettings bus)
            : base(bus, bus.Linds.Select((lind, i) => new LindGroupViewModel(lind, Choices.ZoneCount + i * lind.Zones.Length + 1)))
        {
        }
    }
}
