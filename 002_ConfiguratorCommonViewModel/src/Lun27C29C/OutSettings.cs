using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// One own output; Type is an index into Choices.OutTypes, RemoteNumber its number under remote
    /// control, Groups a bit per group (bit 0 group 1).
    /// </summary>
    public class OutSettings
    {
        public byte Type;
        public byte RemoteNumber;
        public ushort Groups;
        [MaxLength(15)]
        public string TextOut = string.Empty;
    }
}
