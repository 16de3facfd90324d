using Configurator.CommonViewModel.Lun27C29C;

namespace NorbeRex.Lun27C.ViewModel
{
    /// <summary>
    /// The Lun 27C additional page.
    /// </summary>
    public class AdditionalViewModel : AdditionalViewModelBase
    {
        public AdditionalViewModel(AdditionalSettings additional) : base(additional)
        {
        }
    }
}
