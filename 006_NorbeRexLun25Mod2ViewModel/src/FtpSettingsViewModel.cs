using Configurator.CommonViewModel;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 firmware update server page.
    /// </summary>
    public class FtpSettingsViewModel : FtpSettingsViewModelBase
    {
        public FtpSettingsViewModel(FtpSettings ftp) : base(ftp)
        {
        }
    }
}
