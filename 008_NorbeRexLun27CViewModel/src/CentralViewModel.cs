using Configurator.CommonViewModel.Lun27C29C;

namespace NorbeRex.Lun27C.ViewModel
{
    /// <summary>
    /// The Lun 27C general page.
    /// </summary>
    public class CentralViewModel : CentralViewModelBase
    {
        public CentralViewModel(CentralSettings central) : base(central, Choices.PanelTypes)
        {
        }
    }
}
