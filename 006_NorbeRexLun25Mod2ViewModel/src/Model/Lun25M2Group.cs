using System.ComponentModel.DataAnnotations;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25Mod2.Model
{
    /// <summary>
    /// A Lun 25 mod2 group with its description.
    /// </summary>
    public class Lun25M2Group : GroupSettings
    {
        [MaxLength(20)]
        public string Description = string.Empty;
    }
}
