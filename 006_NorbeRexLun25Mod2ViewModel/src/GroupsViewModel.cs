/*
 * Builds one GroupViewModel per configured group, numbered from 1 in array order, all sharing the
 * configuration's lind bus settings. It passes them, together with that bus, to the common groups
 * page.
 */
using System.Linq;
using Configurator.CommonViewModel.Lun25;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 groups page.
    /// </summary>
    public class GroupsViewModel : GroupsViewModelBase<GroupViewModel>
    {
        public GroupsViewModel(Lun25M2Configuration configuration)
            : base(configuration.Groups.Select((group, i) => new GroupViewModel(group, i + 1, configuration.LindBus)), configuration.LindBus)
        {
        }
    }
}
