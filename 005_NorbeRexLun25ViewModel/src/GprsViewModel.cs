/*
 * Forwards the GPRS settings and the operators collection to GprsViewModelBase, which holds the
 * page's behaviour; the class adds nothing.
 */
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// The Lun 25 GPRS page.
    /// </summary>
    public class GprsViewModel : GprsViewModelBase
    {
        public GprsViewModel(GprsSettings gprs, ObservableCollection<OperatorViewModel> operators) : base(gprs, operators)
        {
        }
    }
}
