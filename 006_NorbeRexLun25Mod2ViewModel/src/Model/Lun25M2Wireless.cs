using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25Mod2.Model
{
    /// <summary>
    /// The Lun 25 mod2 wireless system with its sirens and outputs; a count says how many of them
    /// are in use.
    /// </summary>
    public class Lun25M2Wireless : WirelessSettings
    {
        public const int SirenCount = 8;
        public const int OutputCount = 8;

        public bool LunAirEnergyMode;
        public byte SirensCount;
        public WirelessSirenSettings[] Sirens = Choices.NewArray<WirelessSirenSettings>(SirenCount);
        public byte OutputsCount;
        public WirelessOutputSettings[] Outputs = Choices.NewArray<WirelessOutputSettings>(OutputCount);
    }

    /// <summary>
    /// A wireless siren: its radio identifier, confirmations and repeater zone.
    /// </summary>
    public class WirelessSirenSettings
    {
        public uint Id;
        public bool OutsAsSirenKeyFobAck;
        public bool SirenConfirmAck;
        public byte RepeaterZone;
    }
}
