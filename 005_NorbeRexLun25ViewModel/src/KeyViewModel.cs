using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// A key and codes of a Lun 25 group.
    /// </summary>
    public class KeyViewModel : KeyViewModelBase
    {
        public KeyViewModel(KeySettings key, int number) : base(key, number)
        {
        }
    }
}
