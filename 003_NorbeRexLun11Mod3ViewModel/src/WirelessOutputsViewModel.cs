using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The wireless outputs in use; only the Crow receiver and the LunR family drive them
	/// (CrowOff), otherwise the page shows SetTextOutputs and no outputs.
	/// </summary>
	public class WirelessOutputsViewModel : ViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;
		private readonly List<WirelessOutputViewModel> _outputs;

		public WirelessOutputsViewModel(Lun11M3Configuration configuration)
		{
			_configuration = configuration;
			_outputs = Enumerable.Range(0, configuration.WirelessOuts.Length).Select(i => new WirelessOutputViewModel(configuration, i)).ToList();
		}

		public bool CrowOff
		{
			get { return Lun11M3Lists.HasSirens(_configuration); }
		}

		/// <summary>
		/// Identifiers can be enrolled.
		/// </summary>
		public bool CrowRecieverType
		{
			get { return Lun11M3Lists.HasSirens(_configuration); }
		}

		public string SetTextOutputs
		{
			get { return "Wireless outputs need a Crow or LunR receiver"; }
		}

		public string StrReceiverType
		{
			get { return Lun11M3Lists.ReceiverText(_configuration); }
		}

		public List<string> WirelesOutputsNumbers
		{
			get { return Lun11Lists.Range(0, Lun11M3Configuration.WirelessOutputCount); }
		}

		/// <summary>
		/// The outputs in use are the clear bits of WirelessOutDisabledMask from output 1 on.
		/// </summary>
		public string WirelesOutputsCount
		{
			get { return Lun11M3Lists.LeadingClearBits(_configuration.WirelessOutDisabledMask).ToString(CultureInfo.InvariantCulture); }
			set { _configuration.WirelessOutDisabledMask = Lun11M3Lists.ClearBitsMask(int.Parse(value, CultureInfo.InvariantCulture)); }
		}

		public IEnumerable<WirelessOutputViewModel> WirelesOutputs
		{
			get { return CrowOff ? _outputs.Take(Lun11M3Lists.LeadingClearBits(_configuration.WirelessOutDisabledMask)) : Enumerable.Empty<WirelessOutputViewModel>(); }
		}
	}
}
