/*
 * Wraps each output in the array in an OutViewModel numbered from 1, so array index 0 shows as
 * output 1. The list is built once, in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// The Lun 25 outputs page.
    /// </summary>
    public class OutsViewModel : ViewModelBase
    {
        public OutsViewModel(OutSettings[] outs)
        {
            Outs = outs.Select((output, i) => new OutViewModel(output, i + 1)).ToList();
        }

        public List<OutViewModel> Outs { get; }
    }
}
