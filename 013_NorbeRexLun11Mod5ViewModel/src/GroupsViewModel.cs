/*
 * Gives the shared Lun11 groups classes their mod5 factories, one GroupViewModel per group number
 * and one MasterGroupViewModel per pair of own and master group numbers, and names each GroupType
 * code.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod5.Model.Enums;

namespace NorbeRex.Lun11Mod5.ViewModel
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

        /// <summary>
        /// The group types' names.
        /// </summary>
        public static Dictionary<GroupType, string> GroupTypes { get; } =
            Lun11Lists.GroupTypes.Select((name, code) => (name, code)).ToDictionary(t => (GroupType)t.code, t => t.name);
    }

    public class GroupViewModel : Lun11GroupViewModel<MasterGroupViewModel>
    {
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
