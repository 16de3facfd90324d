using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 fire page.
    /// </summary>
    public class FireViewModel : FireViewModelBase
    {
        public FireViewModel(FireSettings fire) : base(fire)
        {
        }
    }
}
