/*
 * Hands the GPRS settings and the shared operator collection to GprsViewModelBase unchanged, and
 * adds no properties of its own.
 */
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun27C29C;

namespace NorbeRex.Lun29C.ViewModel
{
    /// <summary>
    /// The Lun 29C GPRS page.
    /// </summary>
    public class GprsViewModel : GprsViewModelBase
    {
        public GprsViewModel(GprsSettings gprs, ObservableCollection<OperatorViewModel> operators) : base(gprs, operators)
        {
        }
    }
}
