/*
 * Exposes the voice channel's settings by reading and writing the configuration's Voice object
 * directly; the configuration and operators also go to the operator choice base.
 */
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The voice channel.
	/// </summary>
	public class VoiceViewModel : OperatorChoiceViewModelBase
	{
		private readonly Lun11M3Voice _voice;

		public VoiceViewModel(Lun11M3Configuration configuration, ObservableCollection<OperatorViewModel> operators)
			: base(configuration, operators)
		{
			// Taken once here; every property below reads and writes this same instance.
			_voice = configuration.Voice;
		}

		public bool Enabled { get { return _voice.Enabled; } set { _voice.Enabled = value; } }
		/// <summary>
		/// The number strings are capped at 15 characters in the model.
		/// </summary>
		public string FirstPCNOrlan { get { return _voice.FirstPCNOrlan; } set { _voice.FirstPCNOrlan = value; } }
		public string SecondPCNOrlan { get { return _voice.SecondPCNOrlan; } set { _voice.SecondPCNOrlan = value; } }
		/// <summary>
		/// A byte, so the count can be 0-255.
		/// </summary>
		public byte CountAttempts { get { return _voice.CountAttempts; } set { _voice.CountAttempts = value; } }
		public byte AckTimeout { get { return _voice.AckTimeout; } set { _voice.AckTimeout = value; } }
		public string FirstQueryOrlan { get { return _voice.FirstQueryOrlan; } set { _voice.FirstQueryOrlan = value; } }
		public string SecondQueryOrlan { get { return _voice.SecondQueryOrlan; } set { _voice.SecondQueryOrlan = value; } }
		public bool Roaming { get { return _voice.Roaming; } set { _voice.Roaming = value; } }
	}
}
