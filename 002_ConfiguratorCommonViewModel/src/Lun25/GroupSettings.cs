using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// One alarm group: delays in seconds, passwords of four digits and its options.
    /// </summary>
    public class GroupSettings
    {
        public bool Enabled;
        public ushort EntryDelay = 30;
        public ushort ExitDelay = 30;
        [MaxLength(4)]
        public string AdminPassword = "1234";
        [MaxLength(4)]
        public string FirePassword = "4321";
        public bool PermitDistanseOpen;
        public bool CommonArm;
        public bool UsePanicButton;
        public bool KeyProtectCopy;
    }
}
