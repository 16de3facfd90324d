using Configurator.CommonViewModel.Lun27C29C;

namespace NorbeRex.Lun27C.ViewModel
{
    /// <summary>
    /// An own output of a Lun 27C.
    /// </summary>
    public class OutViewModel : OutViewModelBase
    {
        public OutViewModel(OutSettings output, int number) : base(output, number)
        {
        }
    }
}
