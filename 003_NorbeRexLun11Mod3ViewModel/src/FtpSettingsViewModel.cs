/*
 * Reads and writes the remote update server's name and port directly on the configuration, with no
 * checks here; the port is a ushort, so only 0-65535 can be bound.
 */
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The remote update server.
	/// </summary>
	public class FtpSettingsViewModel : ViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;

		public FtpSettingsViewModel(Lun11M3Configuration configuration)
		{
			_configuration = configuration;
		}

		public string ServerName { get { return _configuration.FtpServer; } set { _configuration.FtpServer = value; } }
		public ushort Port { get { return _configuration.FtpPort; } set { _configuration.FtpPort = value; } }
	}
}
