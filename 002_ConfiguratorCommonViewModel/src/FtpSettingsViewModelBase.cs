namespace Configurator.CommonViewModel
{
    /// <summary>
    /// The firmware update server page of a Lun 25 family panel, a Lun 27C or a Lun 29C.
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

        /// <summary>
        /// Set by name through DataChangeHelper.PortChange, which needs a ushort.
        /// </summary>
        public ushort Port
        {
            get => Ftp.Port;
            set => Ftp.Port = value;
        }
    }
}
