/*
 * Gives the mod2 GPRS page the common GPRS view model over the given settings and the shared
 * operator list, adding nothing of its own.
 */
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 GPRS page.
    /// </summary>
    public class GprsViewModel : GprsViewModelBase
    {
        public GprsViewModel(GprsSettings gprs, ObservableCollection<OperatorViewModel> operators) : base(gprs, operators)
        {
        }
    }
}
