using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun27C.Model
{
    /// <summary>
    /// One own zone; Type and Line are indexes into ZoneViewModel's lists.
    /// </summary>
    public class ZoneSettings
    {
        public byte Type;
        public byte Line;
        [MaxLength(15)]
        public string TextSms = string.Empty;
    }
}
