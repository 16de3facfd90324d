using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// Whether a group (Number) is a master of the group being edited.
	/// </summary>
	public class MasterGroupViewModel : ViewModelBase
	{
		private readonly Lun11M3Group _group;
		private readonly int _index;
		private readonly int _ownIndex;

		public MasterGroupViewModel(Lun11M3Group group, int index, int ownIndex)
		{
			_group = group;
			_index = index;
			_ownIndex = ownIndex;
		}

		public int Number
		{
			get { return _index + 1; }
		}

		public bool Enabled
		{
			get { return Lun11Lists.Bit(_group.MasterGroups, _index); }
			set { _group.MasterGroups = Lun11Lists.SetBit(_group.MasterGroups, _index, value); }
		}

		/// <summary>
		/// False for the group itself, which cannot be its own master.
		/// </summary>
		public bool NotUsed
		{
			get { return _index != _ownIndex; }
		}
	}
}
