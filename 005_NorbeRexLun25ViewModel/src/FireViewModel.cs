using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// The Lun 25 fire page.
    /// </summary>
    public class FireViewModel : FireViewModelBase
    {
        public FireViewModel(FireSettings fire) : base(fire)
        {
        }
    }
}
