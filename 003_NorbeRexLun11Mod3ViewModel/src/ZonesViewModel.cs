/*
 * Wraps each configuration zone in a NewOwnZoneViewModel, numbered from 1 by its array position,
 * and builds the list once in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The panel's own zones.
	/// </summary>
	public class ZonesViewModel : ViewModelBase
	{
		public ZonesViewModel(Lun11M3Configuration configuration)
		{
			Zones = configuration.Zones.Select((z, i) => new NewOwnZoneViewModel(z, i + 1)).ToList();
		}

		public List<NewOwnZoneViewModel> Zones { get; }
	}
}
