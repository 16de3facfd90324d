using System.Collections.Generic;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;
using NorbeRex.Lun11Mod3.Model.Enums;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The wireless system page: the receiver and its settings, with the same rules as the wireless
	/// zones page, and the frequency letter of the Astra RIM New receiver.
	/// </summary>
	public class WirelessSystemViewModel : WirelesZonesViewModel
	{
		private static readonly List<string> _letters = new List<string> { "1", "2", "3", "4" };

		private readonly Lun11M3Configuration _configuration;

		public WirelessSystemViewModel(Lun11M3ConfigurationProxy model)
			: base(model)
		{
			_configuration = model.Configuration;
		}

		public bool IfAstraRimNew
		{
			get { return _configuration.WirelessZonesRecieverType == (byte)Resources.AstraRimNew; }
		}

		public List<string> FrequencyLetterList
		{
			get { return _letters; }
		}

		public string FrequencyLetter
		{
			get { return Lun11Lists.Name(_letters, _configuration.FrequencyLetter); }
			set { _configuration.FrequencyLetter = Lun11Lists.Code(_letters, value, _configuration.FrequencyLetter); }
		}
	}
}
