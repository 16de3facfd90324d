/*
 * Gives the Lun 11 extender base classes factories: the page builds an ExtenderViewModel for each
 * index, and each extender wraps its zones in this namespace's ZoneViewModel with the number the
 * base passes.
 */
using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod8.ViewModel
{
    /// <summary>
    /// The zone extenders and their zones.
    /// </summary>
    public class ExtendersViewModel : Lun11ExtendersViewModel<ExtenderViewModel>
    {
        public ExtendersViewModel(Lun11Configuration configuration)
            : base(configuration, index => new ExtenderViewModel(configuration, index))
        {
        }
    }

    public class ExtenderViewModel : Lun11ExtenderViewModel<ZoneViewModel>
    {
        public ExtenderViewModel(Lun11Configuration configuration, int index)
            : base(configuration, index, (zone, number) => new ZoneViewModel(zone, number))
        {
        }
    }
}
