/*
 * Builds one ExtenderViewModel per extender slot of the configuration, once and in index order, so
 * list position i shows extender number i + 1 with its own zone block.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	public class ExtendersViewModel : ViewModelBase
	{
		public ExtendersViewModel(Lun11M3Configuration configuration)
		{
			Extenders = Enumerable.Range(0, configuration.Extenders.Length).Select(i => new ExtenderViewModel(configuration, i)).ToList();
		}

		public List<ExtenderViewModel> Extenders { get; }
	}
}
