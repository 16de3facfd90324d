/*
 * Exposes the telephone line communicator's settings by reading and writing the configuration's
 * Tk17 object directly, so no setter here raises change notification of its own. It also reads
 * AlternativeTesting from the whole configuration, and hands the configuration and operators to
 * the operator choice base.
 */
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The telephone line communicator. DTMFDial and PulseDial are the two radio buttons of the
	/// dial mode.
	/// </summary>
	public class TK17ViewModel : OperatorChoiceViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;
		private readonly Lun11M3Tk17 _tk17;

		public TK17ViewModel(Lun11M3Configuration configuration, ObservableCollection<OperatorViewModel> operators)
			: base(configuration, operators)
		{
			_configuration = configuration;
			_tk17 = configuration.Tk17;
		}

		public bool IsNotAlternativeTesting
		{
			get { return !_configuration.AlternativeTesting; }
		}

		public bool Enabled { get { return _tk17.Enabled; } set { _tk17.Enabled = value; } }
		public bool LineBusy { get { return _tk17.LineBusy; } set { _tk17.LineBusy = value; } }
		public bool Wait425 { get { return _tk17.Wait425; } set { _tk17.Wait425 = value; } }

		public bool DTMFDial
		{
			get { return _tk17.DialMode == 0; }
			// A false value is ignored: when the user picks the other radio button, this one is
			// unchecked afterwards and would otherwise overwrite the mode just set. E.g. picking
			// pulse stores 1, and tone's false leaves it at 1.
			set { if (value) _tk17.DialMode = 0; }
		}

		public bool PulseDial
		{
			// A DialMode other than 0 or 1 leaves both buttons unchecked.
			get { return _tk17.DialMode == 1; }
			set { if (value) _tk17.DialMode = 1; }
		}

		public string FirstPCNOrlan { get { return _tk17.FirstPCNOrlan; } set { _tk17.FirstPCNOrlan = value; } }
		public string SecondPCNOrlan { get { return _tk17.SecondPCNOrlan; } set { _tk17.SecondPCNOrlan = value; } }
		public byte WaitPreDial { get { return _tk17.WaitPreDial; } set { _tk17.WaitPreDial = value; } }
		public byte WaitHandshake { get { return _tk17.WaitHandshake; } set { _tk17.WaitHandshake = value; } }
		public byte DialAttempt { get { return _tk17.DialAttempt; } set { _tk17.DialAttempt = value; } }
		public byte KissOffAttempt { get { return _tk17.KissOffAttempt; } set { _tk17.KissOffAttempt = value; } }
	}
}
