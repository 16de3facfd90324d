namespace NorbeRex.Lun29C.Model
{
    /// <summary>
    /// The telephone line a control panel dials the communicator on; Mode is an index into
    /// CentralViewModel's list of modes. Delays are in seconds, the test period in minutes.
    /// </summary>
    public class PhoneLineSettings
    {
        public byte Mode;
        public byte HandshakeDelay = 1;
        public byte WaitingDialing;
        public ushort DialTestTimeout = 60;
        public bool Switch24v;
        public bool SwitchTest;
    }
}
