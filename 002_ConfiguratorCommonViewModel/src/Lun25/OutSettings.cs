using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// One output; Type is an index into Choices.OutTypes, Zone the zone it repeats, Groups a bit
    /// per group (bit 0 group 1).
    /// </summary>
    public class OutSettings
    {
        public byte Type;
        public byte Zone = 1;
        public byte Groups;
        public bool OutsAsSirenKeyFobAck;
        [MaxLength(15)]
        public string TextOut = string.Empty;
    }
}
