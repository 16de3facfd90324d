using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod8.Model
{
    /// <summary>
    /// The Lun 11 mod8 configuration: the Lun 11 settings and the mod8's secret key.
    /// </summary>
    public class Lun11M8Configuration : Lun11Configuration
    {
        public ulong SecureKeySecret;
    }
}
