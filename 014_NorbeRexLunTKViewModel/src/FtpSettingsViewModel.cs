/*
 * Exposes the configuration's remote update server name and port for binding, reading and writing
 * the LunTKConfiguration fields directly.
 */
using Configurator.CommonViewModel;
using NorbeRex.LunTK.Model;

namespace NorbeRex.LunTK.ViewModel
{
    /// <summary>
    /// The remote update server's address and port.
    /// </summary>
    public class FtpSettingsViewModel : DecoratorViewModelBase
    {
        public FtpSettingsViewModel(LunTKConfiguration model)
            : base(model)
        {
        }

        private LunTKConfiguration Config
        {
            get { return (LunTKConfiguration)_model; }
        }

        public string ServerName
        {
            get { return Config.FtpServer; }
            set { Config.FtpServer = value; }
        }

        /// <summary>
        /// The configuration starts this at 21, the usual FTP control port.
        /// </summary>
        public ushort Port
        {
            get { return Config.FtpPort; }
            set { Config.FtpPort = value; }
        }
    }
}
