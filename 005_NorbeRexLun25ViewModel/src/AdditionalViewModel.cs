using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// The Lun 25 additional settings page.
    /// </summary>
    public class AdditionalViewModel : AdditionalViewModelBase
    {
        public AdditionalViewModel(AdditionalSettings additional, GprsSettings gprs) : base(additional, gprs)
        {
        }
    }
}
