using System.Linq;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// One device on the lind bus; Type is an index into Choices.LindTypes, Group a group number.
    /// </summary>
    public class LindSettings
    {
        public bool Enabled;
        public byte Type;
        public byte Group = 1;
        public bool TamperEnable;
        public bool KeyboardAlarmButtonEnable;
        public bool KeyboardLoudAlarmBtnEnable;
        public bool KeyboardFireButtonEnable;
        public bool KeyboardMedBtnEnable;
        public bool QuickArmDisable;
        public ZoneSettings[] Zones = { new ZoneSettings(), new ZoneSettings() };
    }

    /// <summary>
    /// The lind bus: its sound and siren options and its devices.
    /// </summary>
    public class LindBusSettings
    {
        public const int LindCount = 4;

        public bool CheckLindNotifSound;
        public bool KeyboardSirenEnable;
        public LindSettings[] Linds = Choices.NewArray<LindSettings>(LindCount);

        /// <summary>
        /// True while any lind is in use; the pages then tell that the reader is the vandal-proof
        /// one and offer key copy protection.
        /// </summary>
        public bool BusEnabled => Linds.Any(l => l.Enabled);
    }
}
