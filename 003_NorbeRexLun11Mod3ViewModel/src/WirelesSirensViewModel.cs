using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The wireless sirens in use; only the Crow receiver and the LunR family drive them
	/// (CrowOff), otherwise the page shows SetTextSiren and no sirens.
	/// </summary>
	public class WirelesSirensViewModel : ViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;
		private readonly List<WirelesSirenViewModel> _sirens;

		public WirelesSirensViewModel(Lun11M3Configuration configuration)
		{
			_configuration = configuration;
			_sirens = Enumerable.Range(0, Lun11M3Configuration.WirelessSirenCount).Select(i => new WirelesSirenViewModel(configuration, i)).ToList();
		}

		public bool CrowOff
		{
			get { return Lun11M3Lists.HasSirens(_configuration); }
		}

		public string SetTextSiren
		{
			get { return "Wireless sirens need a Crow or LunR receiver"; }
		}

		public string StrReceiverType
		{
			get { return Lun11M3Lists.ReceiverText(_configuration); }
		}

		public bool IsCrowReciver
		{
			get { return Lun11M3Lists.IsCrow(_configuration); }
		}

		public bool ShowRieltaRkiСolumn
		{
			get { return Lun11M3Lists.HasRepeaters(_configuration); }
		}

		public List<string> WirelesSirensNumbers
		{
			get { return Lun11Lists.Range(0, Lun11M3Configuration.WirelessSirenCount); }
		}

		/// <summary>
		/// The sirens in use are the clear bits of enabledMask from siren 1 on.
		/// </summary>
		public string WirelesSirensCount
		{
			get { return Lun11M3Lists.LeadingClearBits(_configuration.WirelessSirens.enabledMask).ToString(CultureInfo.InvariantCulture); }
			set { _configuration.WirelessSirens.enabledMask = Lun11M3Lists.ClearBitsMask(int.Parse(value, CultureInfo.InvariantCulture)); }
		}

		public IEnumerable<WirelesSirenViewModel> WirelesSirens
		{
			get { return CrowOff ? _sirens.Take(Lun11M3Lists.LeadingClearBits(_configuration.WirelessSirens.enabledMask)) : Enumerable.Empty<WirelesSirenViewModel>(); }
		}
	}
}
