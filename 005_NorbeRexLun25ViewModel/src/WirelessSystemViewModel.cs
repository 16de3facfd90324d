using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// The Lun 25 wireless system page.
    /// </summary>
    public class WirelessSystemViewModel : WirelessSystemViewModelBase
    {
        public WirelessSystemViewModel(WirelessSettings wireless) : base(wireless)
        {
        }
    }
}
