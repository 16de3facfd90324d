/*
 * Builds the view models for the group pages and the weekly schedule page over a
 * Lun11Configuration; each one works on the group or stage it was given and reads or writes its
 * fields on every get and set. Lun11GroupsViewModel calls createGroup with the numbers 1 to N.
 * Each Lun11GroupViewModel calls createMaster(own number, n) for every group, itself included.
 * Lun11StageGroupsViewModel calls createGroup(group, 1-based number), and its stage groups call
 * createStage(stage, 0-based day). Shown numbers start at 1 while the configuration arrays start
 * at 0, hence the recurring number - 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Languages;

namespace Configurator.CommonViewModel.Lun11
{
    /// <summary>
    /// One group as a master candidate of another; a group cannot be its own master, and a group
    /// that is not used cannot be a master.
    /// </summary>
    public class Lun11MasterGroupViewModel : ViewModelBase
    {
        readonly Lun11Configuration _configuration;
        readonly Lun11Group _group;
        readonly int _ownNumber;

        /// <summary>
        /// ownNumber is the group whose MasterMask is edited and number is the candidate. Both
        /// start at 1, so own number 3 reads Groups[2].
        /// </summary>
        public Lun11MasterGroupViewModel(Lun11Configuration configuration, int ownNumber, int number)
        {
            _configuration = configuration;
            _group = configuration.Groups[ownNumber - 1];
            _ownNumber = ownNumber;
            Number = number;
        }

        public int Number { get; }

        /// <summary>
        /// Uses bit Number-1 of the owning group's mask: making groups 1 and 2 masters of group 3
        /// gives a MasterMask of 0b11.
        /// </summary>
        public bool Enabled
        {
            get { return Lun11Lists.Bit(_group.MasterMask, Number - 1); }
            set { _group.MasterMask = Lun11Lists.SetBit(_group.MasterMask, Number - 1, value); }
        }

        /// <summary>
        /// True when the group may be chosen as a master.
        /// </summary>
        public bool NotUsed
        {
            // Type 0 is the "not used" entry of GroupTypes. The check looks up the candidate's
            // type, not the type of the owning group.
            get { return Number != _ownNumber && _configuration.Groups[Number - 1].Type != 0; }
        }
    }

    /// <summary>
    /// One group: type, delays, codes and options. Only perimeter and fire groups have master
    /// groups, common arming needs a master, and auto arming is for perimeter and internal groups.
    /// </summary>
    public class Lun11GroupViewModel<TMaster> : ViewModelBase where TMaster : Lun11MasterGroupViewModel
    {
        readonly Lun11Group _group;

        /// <summary>
        /// MasterGroups holds one entry per configured group, this group's own number included;
        /// that entry stays unselectable through NotUsed.
        /// </summary>
        public Lun11GroupViewModel(Lun11Configuration configuration, int number, Func<int, int, TMaster> createMaster)
        {
            _group = configuration.Groups[number - 1];
            Number = number;
            MasterGroups = Enumerable.Range(1, configuration.Groups.Length).Select(n => createMaster(number, n)).ToList();
        }

        public int Number { get; }

        public List<TMaster> MasterGroups { get; }

        public List<string> Types { get { return Lun11Lists.GroupTypes; } }

        /// <summary>
        /// The type is stored as its index in GroupTypes. A name missing from the list leaves the
        /// code unchanged, and a code past the list reads as empty text.
        /// </summary>
        public string Type
        {
            get { return Lun11Lists.Name(Lun11Lists.GroupTypes, _group.Type); }
            set { _group.Type = Lun11Lists.Code(Lun11Lists.GroupTypes, value, _group.Type); }
        }

        /// <summary>
        /// The cast keeps only the low 16 bits, so 70000 would store 4464; ExitDelay works the same
        /// way.
        /// </summary>
        public uint EntryDelay
        {
            get { return _group.EntryDelay; }
            set { _group.EntryDelay = (ushort)value; }
        }

        public uint ExitDelay
        {
            get { return _group.ExitDelay; }
            set { _group.ExitDelay = (ushort)value; }
        }

        public string AdminPassword
        {
            get { return _group.AdminPassword; }
            set { _group.AdminPassword = value; }
        }

        public string FirePassword
        {
            get { return _group.FirePassword; }
            set { _group.FirePassword = value; }
        }

        /// <summary>
        /// Options bits 0 to 4 back PermitDistanseOpen, CommonArm, ChecKeyProtectCopy, ChecAutoArm
        /// and UsePanicButton, in that order.
        /// </summary>
        bool GetOption(int bit) { return Lun11Lists.Bit(_group.Options, bit); }

        void SetOption(int bit, bool value) { _group.Options = Lun11Lists.SetBit(_group.Options, bit, value); }

        public bool PermitDistanseOpen { get { return GetOption(0); } set { SetOption(0, value); } }
        public bool CommonArm { get { return GetOption(1); } set { SetOption(1, value); } }
        public bool ChecKeyProtectCopy { get { return GetOption(2); } set { SetOption(2, value); } }
        public bool ChecAutoArm { get { return GetOption(3); } set { SetOption(3, value); } }
        public bool UsePanicButton { get { return GetOption(4); } set { SetOption(4, value); } }

        /// <summary>
        /// Common arming can be offered only once at least one master bit is set in MasterMask.
        /// </summary>
        public bool IsCommonArmEnabled
        {
            get { return _group.MasterMask != 0; }
        }

        public bool IsVisibleEncryptCheckBox
        {
            get { return _group.Type != 0; }
        }

        /// <summary>
        /// Code 2 is "Internal" in GroupTypes, so this is true for perimeter and internal groups.
        /// </summary>
        public bool IsGroupOrAnd
        {
            get { return _group.Type == Lun11Lists.GroupPerimeter || _group.Type == 2; }
        }

        /// <summary>
        /// Mirrors ChecAutoArm so the auto-arming fields follow that box.
        /// </summary>
        public bool EnableAutoArming
        {
            get { return ChecAutoArm; }
        }

        public ushort DelayArming
        {
            get { return _group.DelayArming; }
            set { _group.DelayArming = value; }
        }

        public ushort AlarmTimeout
        {
            get { return _group.AlarmTimeout; }
            set { _group.AlarmTimeout = value; }
        }
    }

    public class Lun11GroupsViewModel<TGroup> : ViewModelBase
    {
        readonly Lun11Configuration _configuration;

        /// <summary>
        /// createGroup gets the 1-based group number, once for each entry of configuration.Groups.
        /// </summary>
        public Lun11GroupsViewModel(Lun11Configuration configuration, Func<int, TGroup> createGroup)
        {
            _configuration = configuration;
            Groups = new ObservableCollection<TGroup>(Enumerable.Range(1, configuration.Groups.Length).Select(createGroup));
        }

        public ObservableCollection<TGroup> Groups { get; }

        /// <summary>
        /// The RS-485 bus takes the vandal-proof reader.
        /// </summary>
        public bool BusEnabled
        {
            get { return _configuration.BusType == 1; }
        }
    }

    /// <summary>
    /// One day of a group's schedule. The page's boxes turn arming, arming at home and disarming
    /// by schedule on; a time can be set only while its box is on.
    /// </summary>
    public class Lun11StageViewModel : ViewModelBase
    {
        readonly Lun11Stage _stage;

        /// <summary>
        /// day is the stage's 0-based position in the group's Stages. DayNames starts on Sunday, so
        /// day 0 gives DayNames[1] and day 6 wraps round to DayNames[0].
        /// </summary>
        public Lun11StageViewModel(Lun11Stage stage, int day)
        {
            _stage = stage;
            // Monday first.
            DaysWeek = CultureInfo.CurrentCulture.DateTimeFormat.DayNames[(day + 1) % 7];
        }

        public string DaysWeek { get; }

        public string ArmTime
        {
            get { return _stage.ArmTime; }
            set { _stage.ArmTime = value; }
        }

        public string DisTime
        {
            get { return _stage.DisarmTime; }
            set { _stage.DisarmTime = value; }
        }

        public bool ArmScheduleDisable
        {
            get { return _stage.ArmSchedule; }
            set { _stage.ArmSchedule = value; }
        }

        public bool AtHomeArmScheduleDisable
        {
            get { return _stage.AtHomeArmSchedule; }
            set { _stage.AtHomeArmSchedule = value; }
        }

        public bool DisarmScheduleDisable
        {
            get { return _stage.DisarmSchedule; }
            set { _stage.DisarmSchedule = value; }
        }

        /// <summary>
        /// Both flags repeat a schedule box so that the matching time field is enabled only while
        /// that box is on.
        /// </summary>
        public bool IsChangedArmScheduleByDayDisable
        {
            get { return ArmScheduleDisable; }
        }

        public bool IsChangedDisarmScheduleByDayDisable
        {
            get { return DisarmScheduleDisable; }
        }
    }

    public class Lun11StageGroupViewModel<TStage> : ViewModelBase
    {
        /// <summary>
        /// The Select overload with an index passes each stage's 0-based position as the day.
        /// </summary>
        public Lun11StageGroupViewModel(Lun11Group group, int number, Func<Lun11Stage, int, TStage> createStage)
        {
            Number = number;
            GroupStage = new ObservableCollection<TStage>(group.Stages.Select(createStage));
        }

        public int Number { get; }

        public ObservableCollection<TStage> GroupStage { get; }
    }

    /// <summary>
    /// The weekly schedules of all groups; SelectInd is the group the page shows.
    /// </summary>
    public class Lun11StageGroupsViewModel<TStageGroup> : ViewModelBase
    {
        readonly Lun11Configuration _configuration;

        public Lun11StageGroupsViewModel(Lun11Configuration configuration, Func<Lun11Group, int, TStageGroup> createGroup)
        {
            _configuration = configuration;
            // Each group is numbered from 1 here, and createGroup also gets the group record
            // itself.
            GroupsStage = new ObservableCollection<TStageGroup>(configuration.Groups.Select((g, i) => createGroup(g, i + 1)));
        }

        public ObservableCollection<TStageGroup> GroupsStage { get; }

        public int SelectInd { get; set; }

        /// <summary>
        /// A warning while the panel's clock is not synchronised, which schedules rely on; empty
        /// otherwise.
        /// </summary>
        public string IsSetTextStage
        {
            // TimeSync 0 means synchronisation is off; the warning joins two localized strings.
            get { return _configuration.TimeSync == 0 ? Language.AddTimeSynchr + ": " + Language.BtNotUse : string.Empty; }
        }
    }
}
