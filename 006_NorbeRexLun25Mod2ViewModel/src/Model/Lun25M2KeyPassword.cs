using System.ComponentModel.DataAnnotations;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25Mod2.Model
{
    /// <summary>
    /// A Lun 25 mod2 user: key, codes, mobile phone, description and groups (a bit per group,
    /// bit 0 group 1).
    /// </summary>
    public class Lun25M2KeyPassword : KeySettings
    {
        [MaxLength(15)]
        public string MobilePhone = string.Empty;
        public byte Groups;
        [MaxLength(15)]
        public string TextUserDescription = string.Empty;
    }
}
