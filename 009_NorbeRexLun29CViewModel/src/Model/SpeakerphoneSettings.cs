namespace NorbeRex.Lun29C.Model
{
    /// <summary>
    /// The speakerphone: its codec, the sound test and its attempts, and the sound level.
    /// </summary>
    public class SpeakerphoneSettings
    {
        public bool UseCodec;
        public bool SoundTest;
        public byte TestAttempts = 1;
        public bool TurnOnAutomatically;
        public byte SoundLevel = 4;
    }
}
