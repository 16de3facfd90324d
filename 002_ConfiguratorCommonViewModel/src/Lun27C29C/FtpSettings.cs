namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// The server the firmware is updated from.
    /// </summary>
    public class FtpSettings
    {
        public string ServerName = string.Empty;
        public ushort Port = 21;
    }
}
