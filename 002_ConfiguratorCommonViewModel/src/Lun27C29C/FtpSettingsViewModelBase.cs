namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// The remote update page.
    /// </summary>
    public abstract class FtpSettingsViewModelBase : DecoratorViewModelBase
    {
        protected FtpSettingsViewModelBase(FtpSettings ftp) : base(ftp)
        {
        }

        private FtpSettings Ftp => (FtpSettings)_model;

        public string ServerName
        {
            get => Ftp.ServerName;
            set => Ftp.ServerName = value;
        }

        public ushort Port
        {
            get => Ftp.Port;
            set => Ftp.Port = value;
        }
    }
}
