namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// The wireless receiver; ReceiverType is an index into Choices.ReceiverTypes, TestTimeout the
    /// minutes without a sign of life before a radio sensor counts as lost.
    /// </summary>
    public class WirelessSettings
    {
        public byte ReceiverType;
        public ushort TestTimeout;
        public byte FrequencyLetter;
        public bool SendInterferenceCode;
    }
}
