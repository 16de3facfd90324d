using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel
{
    /// <summary>
    /// The firmware update server.
    /// </summary>
    public class FtpSettings
    {
        [MaxLength(32)]
        public string ServerName = string.Empty;
        public ushort Port = 21;
    }
}
