/*
 * Exposes the remote update server's name and port, reading and writing Config on every access so
 * that edits land in the shared proxy; the model's default port is 21.
 */
namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// The remote update server's address and port.
    /// </summary>
    public class FtpSettingsViewModel : Lun29C4GViewModelBase
    {
        public FtpSettingsViewModel(BaseLun29C4GConfigurationProxy model)
            : base(model)
        {
        }

        public string ServerName
        {
            get { return Config.FtpServer; }
            set { Config.FtpServer = value; }
        }

        public ushort Port
        {
            get { return Config.FtpPort; }
            set { Config.FtpPort = value; }
        }
    }
}
