using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// One device on the lind bus of a Lun 25 family panel. Keyboards (Lind-120, the embedded
    /// Lind-25) have buttons and a group; an address module has neither.
    /// </summary>
    public abstract class LindGroupViewModelBase<TZone> : DecoratorViewModelBase where TZone : ZoneViewModelBase
    {
        private readonly ObservableCollection<TZone> _zones;

        protected LindGroupViewModelBase(LindSettings lind, IEnumerable<TZone> zones) : base(lind)
        {
            _zones = new ObservableCollection<TZone>(zones);
        }

        protected LindSettings Lind => (LindSettings)_model;

        public bool Enabled
        {
            get => Lind.Enabled;
            set => Lind.Enabled = value;
        }

        /// <summary>
        /// Every lind's use box can be changed on these panels.
        /// </summary>
        public bool IsEnabledReader => true;

        public List<string> Types => Choices.LindTypes;

        public string Type
        {
            get => Types.ElementAtOrDefault(Lind.Type);
            set => Lind.Type = (byte)Types.IndexOf(value);
        }

        public List<string> Groups => Choices.Numbers(1, Choices.GroupCount);

        public string Group
        {
            get => Lind.Group.ToString();
            set => Lind.Group = byte.Parse(value);
        }

        /// <summary>
        /// True for a keyboard, which has the button and quick arming options.
        /// </summary>
        public bool cbKeyboard => Lind.Type != Choices.LindAddressModule;

        public bool TamperEnable
        {
            get => Lind.TamperEnable;
            set => Lind.TamperEnable = value;
        }

        public bool KeyboardAlarmButtonEnable
        {
            get => Lind.KeyboardAlarmButtonEnable;
            set => Lind.KeyboardAlarmButtonEnable = value;
        }

        public bool KeyboardLoudAlarmBtnEnable
        {
            get => Lind.KeyboardLoudAlarmBtnEnable;
            set => Lind.KeyboardLoudAlarmBtnEnable = value;
        }

        public bool KeyboardFireButtonEnable
        {
            get => Lind.KeyboardFireButtonEnable;
            set => Lind.KeyboardFireButtonEnable = value;
        }

        public bool KeyboardMedBtnEnable
        {
            get => Lind.KeyboardMedBtnEnable;
            set => Lind.KeyboardMedBtnEnable = value;
        }

        public bool QuickArmDisable
        {
            get => Lind.QuickArmDisable;
            set => Lind.QuickArmDisable = value;
        }

        /// <summary>
        /// The lind's zones; none while the lind is not in use.
        /// </summary>
        public ObservableCollection<TZone> Zones => Enabled ? _zones : new ObservableCollection<TZone>();
    }
}
