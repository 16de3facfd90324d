using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25Mod2.Model
{
    /// <summary>
    /// The settings of a Lun 25 mod2 panel, as its configuration file and its memory keep them.
    /// </summary>
    public class Lun25M2Configuration
    {
        public const int KeyCount = 256;

        public Lun25M2Group[] Groups = Choices.NewArray<Lun25M2Group>(Choices.GroupCount);
        public Lun25M2KeyPassword[] KeysPasswords = Choices.NewArray<Lun25M2KeyPassword>(KeyCount);
        public ZoneSettings[] Zones = Choices.NewArray<ZoneSettings>(Choices.ZoneCount);
        /// <summary>
        /// The second sensor on each wired zone's line (zone doubling).
        /// </summary>
        public ZoneSettings[] AddZones = Choices.NewArray<ZoneSettings>(Choices.ZoneCount);
        public Lun25M2Wireless Wireless = new Lun25M2Wireless();
        public LindBusSettings LindBus = new LindBusSettings();
        public GprsSettings Gprs = new GprsSettings();
        public VoiceSettings Voice = new VoiceSettings();
        public WifiSettings Wifi = new WifiSettings();
        public FireSettings Fire = new FireSettings();
        public Lun25M2Out[] Outs = Choices.NewArray<Lun25M2Out>(Choices.OutCount);
        public FtpSettings Ftp = new FtpSettings();
        public Lun25M2Additional Additional = new Lun25M2Additional();

        public Lun25M2Configuration()
        {
            Groups[0].Enabled = true;
        }
    }
}
