using System.ComponentModel.DataAnnotations;
using Configurator.CommonViewModel.Lun27C29C;

namespace NorbeRex.Lun27C.Model
{
    /// <summary>
    /// The communicator's own zones and the group they form, with its SMS text.
    /// </summary>
    public class ZonesSettings
    {
        public const int ZoneCount = 4;

        public byte Group = 1;
        [MaxLength(20)]
        public string GroupSmsText = string.Empty;
        public ZoneSettings[] Zones = Choices.NewArray<ZoneSettings>(ZoneCount);
    }
}
