using Configurator.CommonViewModel;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// The Lun 25 firmware update server page.
    /// </summary>
    public class FtpSettingsViewModel : FtpSettingsViewModelBase
    {
        public FtpSettingsViewModel(FtpSettings ftp) : base(ftp)
        {
        }
    }
}
