using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The Dozor module; it shares its port with the Crow receiver, so it can be switched only
	/// while no Crow receiver is chosen (CrowDisable).
	/// </summary>
	public class DozorViewModel : ViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;

		public DozorViewModel(Lun11M3Configuration configuration)
		{
			_configuration = configuration;
		}

		public bool Enabled
		{
			get { return _configuration.DozorEnable == 1; }
			set { _configuration.DozorEnable = (byte)(value ? 1 : 0); }
		}

		public bool CrowDisable
		{
			get { return !Lun11M3Lists.IsCrow(_configuration); }
		}
	}
}
