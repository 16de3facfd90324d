/*
 * Extends the base group with its keys and phones, both built once when the group is created.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel.Lun25;
using NorbeRex.Lun25.Model;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// A Lun 25 group with its keys and mobile phones.
    /// </summary>
    public class GroupViewModel : GroupViewModelBase
    {
        public GroupViewModel(Lun25Group group, int number, LindBusSettings bus) : base(group, number, bus)
        {
            // Keys are numbered from 1 by position, so the first key is key 1.
            Keys = group.Keys.Select((key, i) => new KeyViewModel(key, i + 1)).ToList();
            // Each phone view model gets the whole Phones collection and its index rather than the
            // single entry.
            UserMobilePhone = group.Phones.Select((phone, i) => new UserMobilePhoneViewModel(group.Phones, i)).ToList();
        }

        public List<KeyViewModel> Keys { get; }

        public List<UserMobilePhoneViewModel> UserMobilePhone { get; }
    }
}
