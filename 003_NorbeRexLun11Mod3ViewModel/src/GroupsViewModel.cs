/*
 * Builds one GroupViewModel per group of the configuration, in index order, and tells the page
 * whether the bus takes the vandal-proof reader.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	public class GroupsViewModel : ViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;

		public GroupsViewModel(Lun11M3Configuration configuration)
		{
			_configuration = configuration;
			// The list is built once; it does not follow later changes to the length of the
			// configuration's group array.
			Groups = Enumerable.Range(0, configuration.Groups.Length).Select(i => new GroupViewModel(configuration, i)).ToList();
		}

		public List<GroupViewModel> Groups { get; }

		/// <summary>
		/// The RS-485 bus takes the vandal-proof reader.
		/// </summary>
		public bool BusEnabled
		{
			// Bus type 1 is also what ExtenderViewModel requires.
			get { return _configuration.BusType == 1; }
		}
	}
}
