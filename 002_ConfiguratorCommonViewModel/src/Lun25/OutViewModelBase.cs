/*
 * Presents one output, mapping the stored Type byte to and from its name in Choices.OutTypes and
 * the Groups byte to one check box per group. The visibility and enablement flags are computed
 * from Type on each read, so they follow a type change without state of their own.
 */
using System.Collections.Generic;
using System.Linq;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// One output of a Lun 25 family panel. Group outputs name their groups, a zone output the
    /// zone it repeats, and only the group alarm (siren) output confirms key fobs.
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
            // ElementAtOrDefault gives null instead of throwing when the stored Type lies beyond
            // the list.
            get => Types.ElementAtOrDefault(Out.Type);
            // A name not in the list makes IndexOf return -1, which the byte cast turns into 255.
            set => Out.Type = (byte)Types.IndexOf(value);
        }

        public bool IsZoneRepeater => Out.Type == Choices.OutZone;

        public List<string> ZonesNumbers => Choices.Numbers(1, Choices.ZoneCount);

        public string ZoneNumber
        {
            get => Out.Zone.ToString();
            set => Out.Zone = byte.Parse(value);
        }

        /// <summary>
        /// Types 1 to 4 (group alarm, groups armed, groups fire, groups open) use the group boxes;
        /// remote control (5) and zone (6) do not.
        /// </summary>
        public bool IsGroupCheckEnabled => Out.Type >= Choices.OutGroupAlarm && Out.Type <= Choices.OutGroupsOpen;

        public bool Group1
        {
            get => GetGroup(0);
            set => SetGroup(0, value);
        }

        public bool Group2
        {
            get => GetGroup(1);
            set => SetGroup(1, value);
        }

        public bool OutsAsSirenKeyFobAck
        {
            get => Out.OutsAsSirenKeyFobAck;
            set => Out.OutsAsSirenKeyFobAck = value;
        }

        public bool OutsAsSirenKeyFobAckVisible => Out.Type == Choices.OutGroupAlarm;

        public string TextOut
        {
            get => Out.TextOut;
            set => Out.TextOut = value;
        }

        private bool GetGroup(int bit)
        {
            return (Out.Groups & (1 << bit)) != 0;
        }

        private void SetGroup(int bit, bool value)
        {
            // For example, Groups 0b01 with bit 1 set gives 0b11, and clearing bit 0 then gives
            // 0b10; the other bits are kept.
            Out.Groups = (byte)(value ? Out.Groups | (1 << bit) : Out.Groups & ~(1 << bit));
        }
    }
}
