using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun27C29C;

namespace NorbeRex.Lun27C.Model
{
    /// <summary>
    /// A Lun 27C's settings, as its file and its memory hold them.
    /// </summary>
    public class Lun27CConfiguration
    {
        public CentralSettings Central = new CentralSettings();
        public PasswordsSettings Passwords = new PasswordsSettings();
        public ZonesSettings Zones = new ZonesSettings();
        public GprsSettings Gprs = new GprsSettings();
        public OutsSettings Outs = new OutsSettings();
        public FtpSettings Ftp = new FtpSettings();
        public AdditionalSettings Additional = new AdditionalSettings();
    }
}
