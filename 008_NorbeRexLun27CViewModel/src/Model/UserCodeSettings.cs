using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun27C.Model
{
    /// <summary>
    /// A code of up to six digits and the phone number of its user.
    /// </summary>
    public class UserCodeSettings
    {
        [MaxLength(6)]
        public string Code = string.Empty;
        [MaxLength(15)]
        public string Phone = string.Empty;
    }
}
