/*
 * Turns one group's stages into StageViewModel rows, passing each stage's position as its day so
 * position 0 reads as Monday.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// A group's week of arming schedule, Monday first.
	/// </summary>
	public class StageGroupViewModel : ViewModelBase
	{
		public StageGroupViewModel(Lun11M3Group group, int index)
		{
			Number = index + 1;
			// The index overload of Select supplies the day; Number is the group index plus one.
			GroupStage = new ObservableCollection<StageViewModel>(group.Stages.Select((s, day) => new StageViewModel(s, day)));
		}

		public int Number { get; }

		public ObservableCollection<StageViewModel> GroupStage { get; }
	}
}
