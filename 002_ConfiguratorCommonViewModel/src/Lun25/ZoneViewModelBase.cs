using System.Collections.Generic;
using System.Linq;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// One zone of a Lun 25 family panel. Only intrusion and instant zones can be bypassed; a fire
    /// zone is never silent and takes a normally open line only.
    /// </summary>
    public abstract class ZoneViewModelBase : DecoratorViewModelBase
    {
        protected ZoneViewModelBase(ZoneSettings zone, int number) : base(zone)
        {
            Number = number;
        }

        protected ZoneSettings Zone => (ZoneSettings)_model;

        public int Number { get; }

        public List<string> Types => Choices.ZoneTypes;

        /// <summary>
        /// Setting the type drops what the new type does not allow: bypass, silence, the line.
        /// </summary>
        public string Type
        {
            get => Types.ElementAtOrDefault(Zone.Type);
            set
            {
                Zone.Type = (byte)Types.IndexOf(value);
                if (!IsArmReadyBypass)
                    Zone.ArmReadyBypass = false;
                if (Zone.Type == Choices.ZoneFire)
                    Zone.Silent = false;
                if (!Lines.Contains(Line))
                    Line = Lines[0];
            }
        }

        public bool IsArmReadyBypass => Zone.Type == Choices.ZoneIntrusion || Zone.Type == Choices.ZoneInstant;

        public virtual List<string> Lines => Zone.Type == Choices.ZoneFire
            ? Choices.LineTypes.Take(1).ToList()
            : Choices.LineTypes;

        public virtual string Line
        {
            get => Choices.LineTypes.ElementAtOrDefault(Zone.Line);
            set => Zone.Line = (byte)Choices.LineTypes.IndexOf(value);
        }

        public bool Silent
        {
            get => Zone.Silent;
            set => Zone.Silent = value;
        }

        public bool ArmReadyBypass
        {
            get => Zone.ArmReadyBypass;
            set => Zone.ArmReadyBypass = value;
        }

        /// <summary>
        /// The group number; the pages take 1 or 2.
        /// </summary>
        public byte Group
        {
            get => Zone.Group;
            set => Zone.Group = value;
        }

        public string TextSms
        {
            get => Zone.TextSms;
            set => Zone.TextSms = value;
        }

        public bool DoorBell
        {
            get => Zone.DoorBell;
            set => Zone.DoorBell = value;
        }
    }
}
