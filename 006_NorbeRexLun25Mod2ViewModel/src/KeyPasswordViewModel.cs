/*
 * Shows one mod2 user and edits its Lun25M2KeyPassword in place, keeping group membership as bits
 * of the user's Groups byte. The configuration's groups array is held so that the enable flags of
 * groups 1 and 2 can be read from it.
 */
using Configurator.CommonViewModel.Lun25;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// One Lun 25 mod2 user. A user can be put into a group only while that group is in use.
    /// </summary>
    public class KeyPasswordViewModel : KeyViewModelBase
    {
        private readonly GroupSettings[] _groups;

        public KeyPasswordViewModel(Lun25M2KeyPassword key, int number, GroupSettings[] groups) : base(key, number)
        {
            _groups = groups;
        }

        private Lun25M2KeyPassword Key => (Lun25M2KeyPassword)_model;

        public string MobilePhone
        {
            get => Key.MobilePhone;
            set => Key.MobilePhone = value;
        }

        public string TextUserDescription
        {
            get => Key.TextUserDescription;
            set => Key.TextUserDescription = value;
        }

        public bool Group1
        {
            get => IsInGroup(1);
            set => SetGroup(1, value);
        }

        public bool Group2
        {
            get => IsInGroup(2);
            set => SetGroup(2, value);
        }

        public bool IfGroup1Enable => _groups[0].Enabled;

        public bool IfGroup2Enable => _groups[1].Enabled;

        public bool IsInGroup(int group)
        {
            // Group n is bit n-1, so Groups = 2 tests true for group 2 only, and Groups = 3 tests
            // true for both.
            return (Key.Groups & (1 << (group - 1))) != 0;
        }

        private void SetGroup(int group, bool value)
        {
            // Sets or clears only that group's bit, leaving the others alone: clearing group 1 on
            // Groups = 3 leaves 2. The result is cast back to a byte.
            Key.Groups = (byte)(value ? Key.Groups | (1 << (group - 1)) : Key.Groups & ~(1 << (group - 1)));
        }
    }
}
