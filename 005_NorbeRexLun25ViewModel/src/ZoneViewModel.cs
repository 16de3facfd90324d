using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// A wired or lind zone of a Lun 25 panel.
    /// </summary>
    public class ZoneViewModel : ZoneViewModelBase
    {
        public ZoneViewModel(ZoneSettings zone, int number) : base(zone, number)
        {
        }
    }
}
