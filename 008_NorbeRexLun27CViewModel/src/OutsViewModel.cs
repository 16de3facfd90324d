/*
 * Builds both lists for the outputs page once, in the constructor: one view model per own output
 * and one per Spectra output, each numbered from 1.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel.Lun27C29C;
using NorbeRex.Lun27C.CustomObjects;

namespace NorbeRex.Lun27C.ViewModel
{
    /// <summary>
    /// The Lun 27C outputs page: its own outputs and the control panel's.
    /// </summary>
    public class OutsViewModel : OutsViewModelBase
    {
        public OutsViewModel(OutsSettings outs, CentralSettings central) : base(outs, central)
        {
            Outs = outs.Outs.Select((o, i) => new OutViewModel(o, i + 1)).ToList();
            // Each Spectra output view model also receives the array of own outputs.
            OutsSpectraParadox = outs.SpectraOuts.Select((o, i) => new OutViewModelSpectraParadox(o, i + 1, outs.Outs)).ToList();
        }

        public List<OutViewModel> Outs { get; }

        public List<OutViewModelSpectraParadox> OutsSpectraParadox { get; }
    }
}
