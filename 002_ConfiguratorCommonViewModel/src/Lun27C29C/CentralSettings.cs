using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// The control panel the communicator works with and the SMS texts of its groups and zones;
    /// PanelType is an index into the device's list of panel types.
    /// </summary>
    public class CentralSettings
    {
        public byte PanelType;
        [MaxLength(20)]
        public string ObjectNameSms = string.Empty;
        public bool StartDisarm;
        public byte UsedGroups = 1;
        [MaxLength(20)]
        public string[] GroupSmsTexts = Choices.Texts(Choices.GroupCount);
        [MaxLength(20)]
        public string[] ZoneSmsTexts = Choices.Texts(Choices.ZoneCount);
    }
}
