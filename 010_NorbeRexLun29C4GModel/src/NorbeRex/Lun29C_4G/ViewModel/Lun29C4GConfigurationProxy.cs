using NorbeRex.Lun29C_4G.Model;

namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// The Lun 29C-4G configuration as its file holds it: the main and the additional memory block.
    /// </summary>
    public class Lun29C4GConfigurationProxy : BaseLun29C4GConfigurationProxy
    {
        public Lun29C4GConfiguration Configuration = new Lun29C4GConfiguration();
        public Lun29C4GConfigurationAdditional ConfigurationAdditional = new Lun29C4GConfigurationAdditional();
    }
}
