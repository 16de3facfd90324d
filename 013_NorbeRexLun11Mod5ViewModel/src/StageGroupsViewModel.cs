/*
 * Fills the shared Lun11 schedule classes with this module's types: the group list's factory makes
 * StageGroupViewModel, whose own factory makes StageViewModel from a stage and its day.
 */
using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod5.ViewModel
{
    /// <summary>
    /// The groups' weekly arming schedules.
    /// </summary>
    public class StageGroupsViewModel : Lun11StageGroupsViewModel<StageGroupViewModel>
    {
        public StageGroupsViewModel(Lun11Configuration configuration)
            : base(configuration, (group, number) => new StageGroupViewModel(group, number))
        {
        }
    }

    public class StageGroupViewModel : Lun11StageGroupViewModel<StageViewModel>
    {
        /// <summary>
        /// Groups get a number and stages a day, both passed on unchanged to the base.
        /// </summary>
        public StageGroupViewModel(Lun11Group group, int number)
            : base(group, number, (stage, day) => new StageViewModel(stage, day))
        {
        }
    }

    public class StageViewModel : Lun11StageViewModel
    {
        public StageViewModel(Lun11Stage stage, int day)
            : base(stage, day)
        {
        }
    }
}
