using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// One wired zone; Type and Line are indexes into Choices.ZoneTypes and Choices.LineTypes.
    /// </summary>
    public class ZoneSettings
    {
        public byte Type = Choices.ZoneIntrusion;
        public byte Line;
        public bool Silent;
        public bool ArmReadyBypass;
        public byte Group = 1;
        [MaxLength(20)]
        public string TextSms = string.Empty;
        public bool DoorBell;
    }
}
