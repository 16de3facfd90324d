/*
 * Wraps each output of the configuration in an OutViewModel, numbered from 1 and tagged with the
 * extender it belongs to, "-" for the panel's first four.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using NorbeRex.Lun11Mod5.Model;

namespace NorbeRex.Lun11Mod5.ViewModel
{
    /// <summary>
    /// The panel's four outputs, then two of each extender.
    /// </summary>
    public class OutsViewModel : Configurator.CommonViewModel.ViewModelBase
    {
        const int PanelOuts = 4;

        public OutsViewModel(Lun11M5Configuration configuration)
        {
            // Index 4 gives number 5 on extender (4 - 4) / 2 + 1 = 1; index 7 gives number 8 on
            // extender (7 - 4) / 2 + 1 = 2.
            Outs = new ObservableCollection<OutViewModel>(configuration.Outs.Select((o, i) => new OutViewModel(o, i + 1,
                i < PanelOuts ? "-" : ((i - PanelOuts) / 2 + 1).ToString(CultureInfo.InvariantCulture))));
        }

        public ObservableCollection<OutViewModel> Outs { get; }
    }
}
