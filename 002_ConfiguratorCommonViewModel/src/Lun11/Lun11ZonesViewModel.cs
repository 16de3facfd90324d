/*
 * Wraps a Lun11Configuration's zones, extenders and keyboards in view models that read and write
 * the configuration's objects directly, with no copies kept. Coded values, such as zone, line and
 * extender types, are turned into display names and back through Lun11Lists, and option flags are
 * single bits of an Options field. The collection view models build one child per configuration
 * slot through factories the caller passes in, so derived zone and keyboard types can be used.
 * Each child gets a 1-based display number: panel zones first, then extender zones, then keyboard
 * zones, in one running sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Languages;

namespace Configurator.CommonViewModel.Lun11
{
    /// <summary>
    /// One zone (of the panel, an extender, a keyboard or a Lind). The type decides what else the
    /// zone may have: only entry/exit and instant zones may be bypassed, fire zones and unused
    /// zones are never silent, and only a grif zone has push and beep times.
    /// </summary>
    public class Lun11ZoneViewModel : ViewModelBase
    {
        protected readonly Lun11Zone _zone;

        public Lun11ZoneViewModel(Lun11Zone zone, int number)
        {
            _zone = zone;
            Number = number;
        }

        public int Number { get; }

        /// <summary>
        /// Offers only the first ZoneRepeater entries of ZoneTypes; derived zones may override this
        /// to offer another list.
        /// </summary>
        public virtual List<string> Types { get; } = Lun11Lists.ZoneTypes.Take(Lun11Lists.ZoneRepeater).ToList();

        public string Type
        {
            get { return Lun11Lists.Name(Lun11Lists.ZoneTypes, _zone.Type); }
            set
            {
                // The type is stored before the two checks because IsEnabledSilent and
                // IsArmReadyBypass read the new type. For example, changing a zone to fire clears
                // a set Silent bit, and leaving entry/exit or instant clears ArmReadyBypass, so
                // the options never hold a flag the type forbids.
                _zone.Type = Lun11Lists.Code(Lun11Lists.ZoneTypes, value, _zone.Type);
                if (!IsEnabledSilent)
                    Silent = false;
                if (!IsArmReadyBypass)
                    ArmReadyBypass = false;
            }
        }

        public bool IsArmReadyBypass
        {
            // Only entry/exit and instant zones may use the arm-ready bypass; every other type
            // makes this false.
            get { return _zone.Type == Lun11Lists.ZoneEntryExit || _zone.Type == Lun11Lists.ZoneInstant; }
        }

        public bool IsEnabledSilent
        {
            // Type 0 is the unused zone; it and both fire types cannot be silent.
            get { return _zone.Type != 0 && _zone.Type != Lun11Lists.ZoneFire && _zone.Type != Lun11Lists.ZoneFireSecondAlarm; }
        }

        public bool GrifZone
        {
            get { return _zone.Type == Lun11Lists.ZoneGrif; }
        }

        public bool Silent
        {
            // Bits 0 to 3 of Options hold Silent, ArmReadyBypass, QuickZoneDisable and DoorBell;
            // other bits are left as they are.
            get { return Lun11Lists.Bit(_zone.Options, 0); }
            set { _zone.Options = Lun11Lists.SetBit(_zone.Options, 0, value); }
        }

        public bool ArmReadyBypass
        {
            get { return Lun11Lists.Bit(_zone.Options, 1); }
            set { _zone.Options = Lun11Lists.SetBit(_zone.Options, 1, value); }
        }

        public bool QuickZoneDisable
        {
            get { return Lun11Lists.Bit(_zone.Options, 2); }
            set { _zone.Options = Lun11Lists.SetBit(_zone.Options, 2, value); }
        }

        public bool DoorBell
        {
            get { return Lun11Lists.Bit(_zone.Options, 3); }
            set { _zone.Options = Lun11Lists.SetBit(_zone.Options, 3, value); }
        }

        /// <summary>
        /// Group number 1 to 16.
        /// </summary>
        public byte Group
        {
            get { return _zone.Group; }
            set { _zone.Group = value; }
        }

        public List<string> Lines { get { return Lun11Lists.LineTypes; } }

        public string Line
        {
            get { return Lun11Lists.Name(Lun11Lists.LineTypes, _zone.Line); }
            set { _zone.Line = Lun11Lists.Code(Lun11Lists.LineTypes, value, _zone.Line); }
        }

        /// <summary>
        /// "HH:mm:ss"; text that is no time leaves the stored time.
        /// </summary>
        public string TimeToPush
        {
            // The stored value is a count of seconds: 90 is shown as "00:01:30".
            get { return TimeSpan.FromSeconds(_zone.TimeToPush).ToString(@"hh\:mm\:ss"); }
            set
            {
                if (TimeSpan.TryParse(value, out TimeSpan time))
                    _zone.TimeToPush = (uint)time.TotalSeconds;
            }
        }

        public ushort TimeToBeep
        {
            get { return _zone.TimeToBeep; }
            set { _zone.TimeToBeep = value; }
        }

        public string TextSms
        {
            get { return _zone.Text; }
            set { _zone.Text = value; }
        }
    }

    /// <summary>
    /// The panel's own zones.
    /// </summary>
    public class Lun11ZonesViewModel<TZone> : ViewModelBase where TZone : Lun11ZoneViewModel
    {
        public Lun11ZonesViewModel(Lun11Configuration configuration, Func<Lun11Zone, int, TZone> createZone)
        {
            // Zone numbers follow the position in configuration.Zones, starting at 1.
            Zones = new ObservableCollection<TZone>(configuration.Zones.Select((z, i) => createZone(z, i + 1)));
        }

        public ObservableCollection<TZone> Zones { get; }
    }

    /// <summary>
    /// An extender on the RS-485 bus with its zones; it can be enabled only while the bus is
    /// RS-485.
    /// </summary>
    public class Lun11ExtenderViewModel<TZone> : ViewModelBase where TZone : Lun11ZoneViewModel
    {
        readonly Lun11Configuration _configuration;
        readonly Lun11Extender _extender;

        public Lun11ExtenderViewModel(Lun11Configuration configuration, int index, Func<Lun11Zone, int, TZone> createZone)
        {
            _configuration = configuration;
            _extender = configuration.Extenders[index];
            Number = index + 1;
            // Extender zones are numbered after all panel zones: extender index 1 starts at
            // ZoneCount + ExtenderZoneCount + 1, and its zones run on from there by position.
            int first = Lun11Configuration.ZoneCount + index * Lun11Configuration.ExtenderZoneCount + 1;
            Zones = _extender.Zones.Select((z, i) => createZone(z, first + i)).ToList();
        }

        public int Number { get; }

        public List<TZone> Zones { get; }

        public bool IsEnabled
        {
            // Only bus type 1 allows the extender to be enabled.
            get { return _configuration.BusType == 1; }
        }

        public string Description
        {
            // A fixed text built from the localized BusType label; it does not change with the
            // configuration.
            get { return Language.BusType + ": 1-Wire"; }
        }

        public bool Enabled
        {
            get { return _extender.Enabled; }
            set { _extender.Enabled = value; }
        }

        public List<string> Types { get { return Lun11Lists.ExtenderTypes; } }

        public string Type
        {
            get { return Lun11Lists.Name(Lun11Lists.ExtenderTypes, _extender.Type); }
            set { _extender.Type = Lun11Lists.Code(Lun11Lists.ExtenderTypes, value, _extender.Type); }
        }

        /// <summary>
        /// Only an H extender has battery control.
        /// </summary>
        public bool H_Extender
        {
            // Extender type code 1 is the H extender.
            get { return _extender.Type == 1; }
        }

        public bool ExtenderAKBControlEnable
        {
            get { return _extender.BatteryControl; }
            set { _extender.BatteryControl = value; }
        }
    }

    public class Lun11ExtendersViewModel<TExtender> : ViewModelBase
    {
        public Lun11ExtendersViewModel(Lun11Configuration configuration, Func<int, TExtender> createExtender)
        {
            // One extender view model is built for each index from 0 to Extenders.Length - 1; the
            // factory gets the index because the extender view model looks its extender up by
            // index.
            Extenders = new ObservableCollection<TExtender>(Enumerable.Range(0, configuration.Extenders.Length).Select(createExtender));
        }

        public ObservableCollection<TExtender> Extenders { get; }
    }

    /// <summary>
    /// A keyboard's own zone.
    /// </summary>
    public class Lun11KeyboardZoneViewModel : Lun11ZoneViewModel
    {
        public Lun11KeyboardZoneViewModel(Lun11Zone zone, int number, int keyboardNumber)
            : base(zone, number)
        {
            // 1-based number of the keyboard the zone belongs to; Lun11KeyboardsViewModel hides
            // the zone when this exceeds the keyboard count.
            KeyboardNumber = keyboardNumber;
        }

        public int KeyboardNumber { get; }
    }

    /// <summary>
    /// A keyboard: its buttons and options, and the groups it controls; a group that is not used
    /// cannot be chosen (IfGroupNEnable).
    /// </summary>
    public class Lun11KeyboardViewModel : Lun11GroupsMaskViewModel
    {
        readonly Lun11Configuration _configuration;
        readonly Lun11Keyboard _keyboard;

        public Lun11KeyboardViewModel(Lun11Configuration configuration, int index)
        {
            _configuration = configuration;
            _keyboard = configuration.Keyboards.Items[index];
            Number = index + 1;
        }

        public int Number { get; }

        protected override ushort GroupsMask
        {
            get { return _keyboard.GroupsMask; }
            set { _keyboard.GroupsMask = value; }
        }

        bool GetOption(int bit) { return Lun11Lists.Bit(_keyboard.Options, bit); }

        void SetOption(int bit, bool value) { _keyboard.Options = Lun11Lists.SetBit(_keyboard.Options, bit, value); }

        /// <summary>
        /// Bits 0 to 7 of the keyboard's Options hold these eight flags, in the order listed.
        /// </summary>
        public bool TamperEnable { get { return GetOption(0); } set { SetOption(0, value); } }
        public bool KeyboardAlarmButtonEnable { get { return GetOption(1); } set { SetOption(1, value); } }
        public bool KeyboardLoudAlarmBtnEnable { get { return GetOption(2); } set { SetOption(2, value); } }
        public bool KeyboardFireButtonEnable { get { return GetOption(3); } set { SetOption(3, value); } }
        public bool KeyboardMedBtnEnable { get { return GetOption(4); } set { SetOption(4, value); } }
        public bool KeyboardSirenEnable { get { return GetOption(5); } set { SetOption(5, value); } }
        public bool AlarmMemoryDisable { get { return GetOption(6); } set { SetOption(6, value); } }
        public bool QuickArmDisable { get { return GetOption(7); } set { SetOption(7, value); } }

        /// <summary>
        /// Takes a 1-based group number, so group 1 is Groups[0]; a group counts as used when its
        /// type is not 0.
        /// </summary>
        bool IsGroupUsed(int number) { return _configuration.Groups[number - 1].Type != 0; }

        public bool IfGroup1Enable { get { return IsGroupUsed(1); } }
        public bool IfGroup2Enable { get { return IsGroupUsed(2); } }
        public bool IfGroup3Enable { get { return IsGroupUsed(3); } }
        public bool IfGroup4Enable { get { return IsGroupUsed(4); } }
        public bool IfGroup5Enable { get { return IsGroupUsed(5); } }
        public bool IfGroup6Enable { get { return IsGroupUsed(6); } }
        public bool IfGroup7Enable { get { return IsGroupUsed(7); } }
        public bool IfGroup8Enable { get { return IsGroupUsed(8); } }
        public bool IfGroup9Enable { get { return IsGroupUsed(9); } }
        public bool IfGroup10Enable { get { return IsGroupUsed(10); } }
        public bool IfGroup11Enable { get { return IsGroupUsed(11); } }
        public bool IfGroup12Enable { get { return IsGroupUsed(12); } }
        public bool IfGroup13Enable { get { return IsGroupUsed(13); } }
        public bool IfGroup14Enable { get { return IsGroupUsed(14); } }
        public bool IfGroup15Enable { get { return IsGroupUsed(15); } }
        public bool IfGroup16Enable { get { return IsGroupUsed(16); } }
    }

    /// <summary>
    /// The keyboards in use (KeyboardsCount of them) and their zones. With Lind-120 keyboards at
    /// most four can be used; turning the option on cuts a larger count to four.
    /// </summary>
    public class Lun11KeyboardsViewModel<TKeyboard, TZone> : ViewModelBase
        where TKeyboard : Lun11KeyboardViewModel
        where TZone : Lun11KeyboardZoneViewModel
    {
        public const int Lind120Max = 4;

        readonly Lun11Keyboards _keyboards;
        /// <summary>
        /// Holds a view model for every keyboard slot, not just those in use, so that raising the
        /// count later shows keyboards that already exist.
        /// </summary>
        readonly List<TKeyboard> _all;
        readonly List<TZone> _allZones;

        public Lun11KeyboardsViewModel(Lun11Configuration configuration, Func<int, TKeyboard> createKeyboard, Func<Lun11Zone, int, int, TZone> createZone)
        {
            _keyboards = configuration.Keyboards;
            _all = Enumerable.Range(0, _keyboards.Items.Length).Select(createKeyboard).ToList();
            // Keyboard zones are numbered after the panel zones and every extender's zones.
            int first = Lun11Configuration.ZoneCount + Lun11Configuration.ExtenderCount * Lun11Configuration.ExtenderZoneCount + 1;
            _allZones = _keyboards.Items
                .SelectMany((k, ki) => k.Zones.Select((z, zi) => createZone(z, first + ki * k.Zones.Length + zi, ki + 1)))
                .ToList();
        }

        public List<string> KeyboardsNumbers
        {
            // With Lind-120 keyboards the choices are capped at Lind120Max instead of the number
            // of keyboard slots.
            get { return Lun11Lists.Range(0, _keyboards.Lind120 ? Lind120Max : _keyboards.Items.Length); }
        }

        public string KeyboardsCount
        {
            get { return _keyboards.Count.ToString(); }
            // byte.Parse throws on text that is not a number from 0 to 255.
            set { _keyboards.Count = byte.Parse(value); }
        }

        public bool CheckLind120
        {
            get { return _keyboards.Lind120; }
            set
            {
                _keyboards.Lind120 = value;
                // Only turning the option on changes the count: a count of 6 becomes 4. Turning it
                // off leaves the count at 4.
                if (value && _keyboards.Count > Lind120Max)
                    _keyboards.Count = Lind120Max;
            }
        }

        public bool CheckLindNotifSound
        {
            get { return _keyboards.NotificationSound; }
            set { _keyboards.NotificationSound = value; }
        }

        public IEnumerable<TKeyboard> Keyboards
        {
            // Evaluated each time it is read, so it always follows the current Count.
            get { return _all.Take(_keyboards.Count); }
        }

        public IEnumerable<TZone> Zones
        {
            // A count of 2 keeps the zones of keyboards 1 and 2; a count of 0 keeps none.
            get { return _allZones.Where(z => z.KeyboardNumber <= _keyboards.Count); }
        }
    }
}
