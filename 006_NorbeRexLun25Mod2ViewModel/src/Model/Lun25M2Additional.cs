using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25Mod2.Model
{
    /// <summary>
    /// The Lun 25 mod2 additional settings: siren control, the alarms limit and the speakerphone
    /// as well.
    /// </summary>
    public class Lun25M2Additional : AdditionalSettings
    {
        public bool CheckSirenCtrl;
        public bool SirenConfirmAck;
        public bool UseAlarmLimit;
        public ushort AlarmNumber = 20;
        public bool UseCodec;
        public bool TurnOnSpeakerphone;
        public byte SoundLevel = 4;
    }
}
