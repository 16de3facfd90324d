using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The groups' arming schedules; the page shows the one at SelectInd.
	/// </summary>
	public class StageGroupsViewModel : ViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;

		public StageGroupsViewModel(Lun11M3Configuration configuration)
		{
			_configuration = configuration;
			GroupsStage = configuration.Groups.Select((g, i) => new StageGroupViewModel(g, i)).ToList();
		}

		public List<StageGroupViewModel> GroupsStage { get; }

		public int SelectInd { get; set; }

		/// <summary>
		/// The warning the page shows in red: the schedule runs on the panel's clock, which no
		/// time synchronisation sets when it is off. Empty otherwise.
		/// </summary>
		public string IsSetTextStage
		{
			get { return _configuration.TimeSync == 0 ? Language.AddTimeSynchr + ": " + Language.BtNotUse : string.Empty; }
		}
	}
}
