/*
 * Exposes a 16-bit group mask as sixteen bool properties, and for cameras adds an event byte and
 * four zone choices, reading and writing the underlying record on every access. Group n maps to
 * bit n-1 through GetGroup and SetGroup, and each derived class decides where the mask lives by
 * overriding GroupsMask. The camera class sends the mask, the event bits and the zones through a
 * Camera that a derived class picks. Its zone choices read "Not used" while Camera is null.
 */
using System.Collections.Generic;

namespace Configurator.CommonViewModel.Lun11
{
    /// <summary>
    /// A view model with a 16-group mask, shown as Group1 to Group16 (the pages' group tables
    /// read and write them by name).
    /// </summary>
    public abstract class Lun11GroupsMaskViewModel : ViewModelBase
    {
        /// <summary>
        /// Derived classes map this to the mask field of their own record; bit 0 backs Group1 and
        /// bit 15 backs Group16.
        /// </summary>
        protected abstract ushort GroupsMask { get; set; }

        /// <summary>
        /// Group n is bit n-1, so a mask of 0x0005 makes groups 1 and 3 read true and every other
        /// group false. The keys list also calls this to filter keys by group.
        /// </summary>
        protected internal bool GetGroup(int number)
        {
            return Lun11Lists.Bit(GroupsMask, number - 1);
        }

        /// <summary>
        /// The notification name is built from the number, so it reaches a bound control only while
        /// the properties keep the names Group1 to Group16.
        /// </summary>
        protected void SetGroup(int number, bool value)
        {
            GroupsMask = Lun11Lists.SetBit(GroupsMask, number - 1, value);
            OnPropertyChanged("Group" + number);
        }

        public bool Group1 { get { return GetGroup(1); } set { SetGroup(1, value); } }
        public bool Group2 { get { return GetGroup(2); } set { SetGroup(2, value); } }
        public bool Group3 { get { return GetGroup(3); } set { SetGroup(3, value); } }
        public bool Group4 { get { return GetGroup(4); } set { SetGroup(4, value); } }
        public bool Group5 { get { return GetGroup(5); } set { SetGroup(5, value); } }
        public bool Group6 { get { return GetGroup(6); } set { SetGroup(6, value); } }
        public bool Group7 { get { return GetGroup(7); } set { SetGroup(7, value); } }
        public bool Group8 { get { return GetGroup(8); } set { SetGroup(8, value); } }
        public bool Group9 { get { return GetGroup(9); } set { SetGroup(9, value); } }
        public bool Group10 { get { return GetGroup(10); } set { SetGroup(10, value); } }
        public bool Group11 { get { return GetGroup(11); } set { SetGroup(11, value); } }
        public bool Group12 { get { return GetGroup(12); } set { SetGroup(12, value); } }
        public bool Group13 { get { return GetGroup(13); } set { SetGroup(13, value); } }
        public bool Group14 { get { return GetGroup(14); } set { SetGroup(14, value); } }
        public bool Group15 { get { return GetGroup(15); } set { SetGroup(15, value); } }
        public bool Group16 { get { return GetGroup(16); } set { SetGroup(16, value); } }
    }

    /// <summary>
    /// What makes a camera take pictures: alarms in up to four zones and group events, for the
    /// groups of its mask. Camera is null while no camera is chosen; then every flag reads false
    /// and writes go nowhere.
    /// </summary>
    public abstract class Lun11CameraEventViewModel : Lun11GroupsMaskViewModel
    {
        protected abstract Lun11Camera Camera { get; }

        /// <summary>
        /// With no camera the mask reads 0, so all sixteen groups show unticked, and a write is
        /// dropped rather than kept for a later camera.
        /// </summary>
        protected override ushort GroupsMask
        {
            get { return Camera?.GroupsMask ?? 0; }
            set { if (Camera != null) Camera.GroupsMask = value; }
        }

        /// <summary>
        /// "Not used" and the zone numbers 1 to 192.
        /// </summary>
        public List<string> ZonesNumbers { get; } = Lun11Lists.NotUseAnd(1, 192);

        /// <summary>
        /// Bits 0 to 4 of Camera.Events back ZoneAlarm, GroupAlarm, GroupArmed, GroupOpen and
        /// GroupFire, in that order.
        /// </summary>
        bool GetEvent(int bit)
        {
            return Camera != null && Lun11Lists.Bit(Camera.Events, bit);
        }

        void SetEvent(int bit, bool value)
        {
            if (Camera != null)
                Camera.Events = Lun11Lists.SetBit(Camera.Events, bit, value);
        }

        /// <summary>
        /// Camera.Zones holds codes that index ZonesNumbers: 0 is "Not used" and n is zone n, so a
        /// stored 12 shows "12". With no camera the code is taken as 0.
        /// </summary>
        string GetZone(int index)
        {
            return Lun11Lists.Name(ZonesNumbers, Camera?.Zones[index] ?? 0);
        }

        /// <summary>
        /// Text that is not in ZonesNumbers keeps the stored code, because Code returns the current
        /// value for an unknown name.
        /// </summary>
        void SetZone(int index, string value)
        {
            if (Camera != null)
                Camera.Zones[index] = Lun11Lists.Code(ZonesNumbers, value, Camera.Zones[index]);
        }

        public bool ZoneAlarm { get { return GetEvent(0); } set { SetEvent(0, value); } }
        public bool GroupAlarm { get { return GetEvent(1); } set { SetEvent(1, value); } }
        public bool GroupArmed { get { return GetEvent(2); } set { SetEvent(2, value); } }
        public bool GroupOpen { get { return GetEvent(3); } set { SetEvent(3, value); } }
        public bool GroupFire { get { return GetEvent(4); } set { SetEvent(4, value); } }

        public string Zone1 { get { return GetZone(0); } set { SetZone(0, value); } }
        public string Zone2 { get { return GetZone(1); } set { SetZone(1, value); } }
        public string Zone3 { get { return GetZone(2); } set { SetZone(2, value); } }
        public string Zone4 { get { return GetZone(3); } set { SetZone(3, value); } }
    }
}
