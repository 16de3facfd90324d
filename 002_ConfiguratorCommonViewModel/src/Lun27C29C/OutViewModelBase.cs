/*
 * Binds one OutSettings record to its page, with the output's position given as Number. Type is
 * stored as a position in Choices.OutTypes, and the remote number travels as text. The groups are
 * a 16-bit mask that sixteen check properties read and write one bit at a time. Whether the group
 * checks are enabled depends on the stored type, but changing the type leaves the mask as it was.
 */
using System.Collections.Generic;
using System.Linq;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// One own output (PM1, PM2): its type, its number under remote control, its description and the
    /// groups it follows (Group1 to 16, found by name), which only a group output can choose.
    /// </summary>
    public abstract class OutViewModelBase : DecoratorViewModelBase
    {
        protected OutViewModelBase(OutSettings output, int number) : base(output)
        {
            Number = number;
        }

        protected OutSettings Out => (OutSettings)_model;

        public int Number { get; }

        public List<string> Types => Choices.OutTypes;

        public string Type
        {
            get => Types.ElementAtOrDefault(Out.Type);
            // IndexOf gives -1 for an unknown name, which the unchecked cast stores as 255; the
            // getter then yields null.
            set => Out.Type = (byte)Types.IndexOf(value);
        }

        public List<string> NumPmList => Choices.Numbers(1, Choices.RemoteOutCount);

        public string NumPm
        {
            get => Out.RemoteNumber.ToString();
            // byte.Parse throws on non-numeric text, and the value is not checked against the
            // range 1 to 16.
            set => Out.RemoteNumber = byte.Parse(value);
        }

        public string TextOut
        {
            get => Out.TextOut;
            set => Out.TextOut = value;
        }

        #region Groups

        /// <summary>
        /// True for types 2 to 5: group alarm, groups armed, groups fire and groups open. Not used
        /// (0) and remote control (1) disable the group checks.
        /// </summary>
        private bool IsGroupOut => Out.Type >= Choices.OutGroupAlarm && Out.Type <= Choices.OutGroupsOpen;

        private bool GetGroup(int bit)
        {
            return (Out.Groups & (1 << bit)) != 0;
        }

        private void SetGroup(int bit, bool value)
        {
            // Sets or clears one bit in int arithmetic and narrows the result back to ushort, e.g.
            // Groups 5 (bits 0 and 2) with bit 0 cleared gives 4. Bits 0 to 15 fit the field.
            Out.Groups = (ushort)(value ? Out.Groups | (1 << bit) : Out.Groups & ~(1 << bit));
        }

        /// <summary>
        /// GroupN is bit N-1, so Group16 uses the top bit of the ushort.
        /// </summary>
        public bool Group1 { get => GetGroup(0); set => SetGroup(0, value); }
        public bool Group2 { get => GetGroup(1); set => SetGroup(1, value); }
        public bool Group3 { get => GetGroup(2); set => SetGroup(2, value); }
        public bool Group4 { get => GetGroup(3); set => SetGroup(3, value); }
        public bool Group5 { get => GetGroup(4); set => SetGroup(4, value); }
        public bool Group6 { get => GetGroup(5); set => SetGroup(5, value); }
        public bool Group7 { get => GetGroup(6); set => SetGroup(6, value); }
        public bool Group8 { get => GetGroup(7); set => SetGroup(7, value); }
        public bool Group9 { get => GetGroup(8); set => SetGroup(8, value); }
        public bool Group10 { get => GetGroup(9); set => SetGroup(9, value); }
        public bool Group11 { get => GetGroup(10); set => SetGroup(10, value); }
        public bool Group12 { get => GetGroup(11); set => SetGroup(11, value); }
        public bool Group13 { get => GetGroup(12); set => SetGroup(12, value); }
        public bool Group14 { get => GetGroup(13); set => SetGroup(13, value); }
        public bool Group15 { get => GetGroup(14); set => SetGroup(14, value); }
        public bool Group16 { get => GetGroup(15); set => SetGroup(15, value); }

        public bool IsGroupCheck1 => IsGroupOut;
        public bool IsGroupCheck2 => IsGroupOut;
        public bool IsGroupCheck3 => IsGroupOut;
        public bool IsGroupCheck4 => IsGroupOut;
        public bool IsGroupCheck5 => IsGroupOut;
        public bool IsGroupCheck6 => IsGroupOut;
        public bool IsGroupCheck7 => IsGroupOut;
        public bool IsGroupCheck8 => IsGroupOut;
        public bool IsGroupCheck9 => IsGroupOut;
        public bool IsGroupCheck10 => IsGroupOut;
        public bool IsGroupCheck11 => IsGroupOut;
        public bool IsGroupCheck12 => IsGroupOut;
        public bool IsGroupCheck13 => IsGroupOut;
        public bool IsGroupCheck14 => IsGroupOut;
        public bool IsGroupCheck15 => IsGroupOut;
        public bool IsGroupCheck16 => IsGroupOut;

        #endregion
    }
}
