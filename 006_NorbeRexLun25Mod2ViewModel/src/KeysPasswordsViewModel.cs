using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;
using Languages;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 users page: all users, or the users of the group chosen.
    /// </summary>
    public class KeysPasswordsViewModel : ViewModelBase
    {
        private readonly List<KeyPasswordViewModel> _keysPasswords;

        public KeysPasswordsViewModel(Lun25M2Configuration configuration)
        {
            _keysPasswords = configuration.KeysPasswords
                .Select((key, i) => new KeyPasswordViewModel(key, i + 1, configuration.Groups)).ToList();
            SelectGroupsList = new[] { "All groups" }
                .Concat(Choices.Numbers(1, Choices.GroupCount).Select(n => n + " " + Language.Group)).ToList();
            SelectGroup = SelectGroupsList[0];
        }

        /// <summary>
        /// Index 0 stands for all groups, index n for group n.
        /// </summary>
        public List<string> SelectGroupsList { get; }

        public string SelectGroup { get; set; }

        public List<KeyPasswordViewModel> LstKeysPass
        {
            get
            {
                int group = SelectGroupsList.IndexOf(SelectGroup);
                return group <= 0 ? _keysPasswords : _keysPasswords.Where(k => k.IsInGroup(group)).ToList();
            }
        }
    }
}
