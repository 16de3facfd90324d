/*
 * Builds one LindGroupViewModel per entry of configuration.Linds, passing each its index so that
 * zone numbering follows array order. BusEnabled reads the bus type on every get.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	public class LindsViewModel : ViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;

		public LindsViewModel(Lun11M3Configuration configuration)
		{
			_configuration = configuration;
			Linds = Enumerable.Range(0, configuration.Linds.Length).Select(i => new LindGroupViewModel(configuration, i)).ToList();
		}

		public List<LindGroupViewModel> Linds { get; }

		/// <summary>
		/// The RS-485 bus takes the vandal-proof reader.
		/// </summary>
		public bool BusEnabled
		{
			get { return _configuration.BusType == 1; }
		}
	}
}
