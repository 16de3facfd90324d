/*
 * Plugs nested factories into the Lun 11 group base classes. The page creates a GroupViewModel for
 * each number, and each group creates a MasterGroupViewModel for each (own, master) number pair
 * the base passes.
 */
using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod8.ViewModel
{
    /// <summary>
    /// The groups page.
    /// </summary>
    public class GroupsViewModel : Lun11GroupsViewModel<GroupViewModel>
    {
        public GroupsViewModel(Lun11Configuration configuration)
            : base(configuration, number => new GroupViewModel(configuration, number))
        {
        }
    }

    public class GroupViewModel : Lun11GroupViewModel<MasterGroupViewModel>
    {
        /// <summary>
        /// The lambda captures configuration, so every master-group entry reads the same
        /// configuration as its group.
        /// </summary>
        public GroupViewModel(Lun11Configuration configuration, int number)
            : base(configuration, number, (own, master) => new MasterGroupViewModel(configuration, own, master))
        {
        }
    }

    public class MasterGroupViewModel : Lun11MasterGroupViewModel
    {
        public MasterGroupViewModel(Lun11Configuration configuration, int ownNumber, int number)
            : base(configuration, ownNumber, number)
        {
        }
    }
}
