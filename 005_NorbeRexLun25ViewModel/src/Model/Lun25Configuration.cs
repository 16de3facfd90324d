/*
 * Gathers every Lun 25 panel setting into one object, with each section and array created along
 * with it. Page view models are handed these fields and edit them in place.
 */
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.Model
{
    /// <summary>
    /// The settings of a Lun 25 panel, as its configuration file and its memory keep them.
    /// </summary>
    public class Lun25Configuration
    {
        public Lun25Group[] Groups = Choices.NewArray<Lun25Group>(Choices.GroupCount);
        public ZoneSettings[] Zones = Choices.NewArray<ZoneSettings>(Choices.ZoneCount);
        public WirelessSettings Wireless = new WirelessSettings();
        public LindBusSettings LindBus = new LindBusSettings();
        public GprsSettings Gprs = new GprsSettings();
        public FireSettings Fire = new FireSettings();
        public OutSettings[] Outs = Choices.NewArray<OutSettings>(Choices.OutCount);
        public FtpSettings Ftp = new FtpSettings();
        public AdditionalSettings Additional = new AdditionalSettings();

        public Lun25Configuration()
        {
            // A new configuration starts with group 1 in use. The other groups keep whatever
            // default GroupSettings gives them.
            Groups[0].Enabled = true;
        }
    }
}
