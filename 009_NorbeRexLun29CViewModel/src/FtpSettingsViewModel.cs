using Configurator.CommonViewModel;

namespace NorbeRex.Lun29C.ViewModel
{
    /// <summary>
    /// The Lun 29C remote update page.
    /// </summary>
    public class FtpSettingsViewModel : FtpSettingsViewModelBase
    {
        public FtpSettingsViewModel(FtpSettings ftp) : base(ftp)
        {
        }
    }
}
