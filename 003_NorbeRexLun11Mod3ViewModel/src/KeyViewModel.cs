using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// A user of a group: key as hex text (empty: none), code and forced code.
	/// </summary>
	public class KeyViewModel : ViewModelBase
	{
		private readonly Lun11M3Key _key;

		public KeyViewModel(Lun11M3Key key, int number)
		{
			_key = key;
			Number = number;
		}

		public int Number { get; }

		public string ButtonKey
		{
			get { return Lun11Lists.HexId(_key.ButtonKey); }
			set { _key.ButtonKey = Lun11Lists.ParseHexId(value); }
		}

		public string UserCode
		{
			get { return _key.UserCode; }
			set { _key.UserCode = value; }
		}

		public string ForceUserCode
		{
			get { return _key.ForceUserCode; }
			set { _key.ForceUserCode = value; }
		}
	}
}
