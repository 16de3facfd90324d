using Configurator.CommonViewModel;

namespace NorbeRex.Lun27C.ViewModel
{
    /// <summary>
    /// The Lun 27C remote update page.
    /// </summary>
    public class FtpSettingsViewModel : FtpSettingsViewModelBase
    {
        public FtpSettingsViewModel(FtpSettings ftp) : base(ftp)
        {
        }
    }
}
