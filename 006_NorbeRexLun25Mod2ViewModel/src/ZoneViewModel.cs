using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// A wired or lind zone of a Lun 25 mod2 panel.
    /// </summary>
    public class ZoneViewModel : ZoneViewModelBase
    {
        public ZoneViewModel(ZoneSettings zone, int number) : base(zone, number)
        {
        }

        /// <summary>
        /// An unused zone and a fire zone cannot be silent.
        /// </summary>
        public bool IsEnabledSilent => Zone.Type != Choices.ZoneNotUsed && Zone.Type != Choices.ZoneFire;
    }
}
