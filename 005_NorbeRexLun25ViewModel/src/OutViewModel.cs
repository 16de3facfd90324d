using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// An output of a Lun 25 panel.
    /// </summary>
    public class OutViewModel : OutViewModelBase
    {
        public OutViewModel(OutSettings output, int number) : base(output, number)
        {
        }
    }
}
