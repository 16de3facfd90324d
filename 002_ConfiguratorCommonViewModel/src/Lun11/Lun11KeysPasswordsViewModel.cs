/*
 * Presents the key entries of a Lun11Configuration with their key identifier, codes and group
 * mask, in a list that can be narrowed to the keys of one group. Each Lun11KeyPasswordViewModel
 * reads and writes its Lun11Key on access. Lun11KeysPasswordsViewModel makes one per key through
 * createKey, which gets the 0-based key index, and rebuilds LstKeysPass from that fixed set
 * whenever SelectGroup changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Languages;

namespace Configurator.CommonViewModel.Lun11
{
    /// <summary>
    /// One key entry: the touch-memory key (hex text, empty when there is none), the user and
    /// duress codes and the groups it works for.
    /// </summary>
    public class Lun11KeyPasswordViewModel : Lun11GroupsMaskViewModel
    {
        readonly Lun11Key _key;

        public Lun11KeyPasswordViewModel(Lun11Key key, int number)
        {
            _key = key;
            Number = number;
        }

        public int Number { get; }

        protected override ushort GroupsMask
        {
            get { return _key.GroupsMask; }
            set { _key.GroupsMask = value; }
        }

        /// <summary>
        /// 0 and uint.MaxValue show as empty. Empty text stores uint.MaxValue, and other text is
        /// read as hex, so "1A2B" gives 0x1A2B; uint.Parse throws for text that is not hex.
        /// </summary>
        public string ButtonKey
        {
            get { return Lun11Lists.HexId(_key.ButtonKey); }
            set { _key.ButtonKey = Lun11Lists.ParseHexId(value); }
        }

        public string UserCode
        {
            get { return _key.UserCode; }
            set { _key.UserCode = value; }
        }

        public string ForceUserCode
        {
            get { return _key.ForceUserCode; }
            set { _key.ForceUserCode = value; }
        }
    }

    /// <summary>
    /// All key entries, or, once a group is chosen in SelectGroup, the entries of that group.
    /// </summary>
    public class Lun11KeysPasswordsViewModel<TKey> : ViewModelBase where TKey : Lun11KeyPasswordViewModel
    {
        readonly List<TKey> _all;

        public Lun11KeysPasswordsViewModel(Lun11Configuration configuration, Func<int, TKey> createKey)
        {
            // _all keeps every key view model, so filtering only changes which of these same
            // instances LstKeysPass holds.
            _all = Enumerable.Range(0, configuration.Keys.Length).Select(createKey).ToList();
            LstKeysPass = new ObservableCollection<TKey>(_all);
            SelectGroupsList = new List<string> { "All groups" };
            SelectGroupsList.AddRange(Enumerable.Range(1, Lun11Configuration.GroupCount).Select(n => n + " " + Language.Group));
            _selectGroup = SelectGroupsList[0];
        }

        public ObservableCollection<TKey> LstKeysPass { get; }

        public List<string> SelectGroupsList { get; }

        string _selectGroup;

        public string SelectGroup
        {
            get { return _selectGroup; }
            set
            {
                _selectGroup = value;
                // The list position is the group number, so the entry for group 3 gives 3 and
                // keeps the keys with mask bit 2 set. "All groups" gives 0 and unknown text gives
                // -1, and both show every key.
                int group = SelectGroupsList.IndexOf(value);
                LstKeysPass.Clear();
                foreach (var key in _all.Where(k => group <= 0 || k.GetGroup(group)))
                    LstKeysPass.Add(key);
            }
        }
    }
}
