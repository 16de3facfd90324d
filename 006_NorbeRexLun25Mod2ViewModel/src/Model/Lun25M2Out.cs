using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25Mod2.Model
{
    /// <summary>
    /// A Lun 25 mod2 output: siren confirmation and exit delay and time in seconds as well.
    /// </summary>
    public class Lun25M2Out : OutSettings
    {
        public bool SirenConfirmAck;
        public ushort ExitDelayOuts;
        public ushort ExitTimeOuts;
    }

    /// <summary>
    /// A wireless output: its radio identifier and the repeater zone it is heard through.
    /// </summary>
    public class WirelessOutputSettings : Lun25M2Out
    {
        public uint Id;
        public byte RepeaterZone;
    }
}
