using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun25Mod2.Model
{
    /// <summary>
    /// The voice channel: the monitoring station's numbers and the numbers that query the panel.
    /// </summary>
    public class VoiceSettings
    {
        public bool Enabled;
        [MaxLength(15)]
        public string FirstPCNOrlan = string.Empty;
        [MaxLength(15)]
        public string SecondPCNOrlan = string.Empty;
        public byte CountAttempts = 3;
        public byte AckTimeout = 30;
        [MaxLength(15)]
        public string FirstQueryOrlan = string.Empty;
        [MaxLength(15)]
        public string SecondQueryOrlan = string.Empty;
        public bool Roaming;
    }
}
