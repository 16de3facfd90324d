/*
 * Exposes the relay module's on/off flag and one OutViewModel per Mrv8Outs entry, both writing
 * straight into the configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The relay module's eight outputs (PGM29-PGM36).
	/// </summary>
	public class MRV8ViewModel : ViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;

		public MRV8ViewModel(Lun11M3Configuration configuration)
		{
			_configuration = configuration;
			// Outputs are numbered 1 to 8 from their array index (i + 1).
			Outs = configuration.Mrv8Outs.Select((o, i) => new OutViewModel(o, i + 1)).ToList();
		}

		public bool Enabled
		{
			get { return _configuration.Mrv8Enabled; }
			set { _configuration.Mrv8Enabled = value; }
		}

		public List<OutViewModel> Outs { get; }
	}
}
