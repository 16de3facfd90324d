using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace NorbeRex.Lun29C_4G.Model
{
    /// <summary>
    /// The additional configuration block (Lun29C4GConsts.AdditionalBaseAddress): the texts the
    /// panel sends by SMS.
    /// </summary>
    public class Lun29C4GConfigurationAdditional
    {
        [MaxLength(20)]
        public string[] GroupTexts = { "", "", "", "", "", "", "", "" };
        [MaxLength(20)]
        public string[] ZoneTexts = Enumerable.Repeat(string.Empty, 64).ToArray();
        /// <summary>
        /// One text for each event that TextsSmsViewModel lists, in its order.
        /// </summary>
        [MaxLength(20)]
        public string[] SmsTexts = { "Armed", "Disarmed", "Alarm", "Fire", "Tamper", "GSM jamming", "Low battery", "High temperature" };
    }
}
