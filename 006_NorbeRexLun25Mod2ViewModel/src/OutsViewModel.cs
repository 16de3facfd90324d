/*
 * Wraps each Lun25M2Out in the array in a mod2 OutViewModel numbered from 1, so array index 0
 * shows as output 1. The list is built once, in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 outputs page.
    /// </summary>
    public class OutsViewModel : ViewModelBase
    {
        public OutsViewModel(Lun25M2Out[] outs)
        {
            Outs = outs.Select((output, i) => new OutViewModel(output, i + 1)).ToList();
        }

        public List<OutViewModel> Outs { get; }
    }
}
