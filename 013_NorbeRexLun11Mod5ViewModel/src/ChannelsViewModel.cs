/*
 * Declares the mod5's LAN/Wi-Fi, telephone line and remote update view models as thin subclasses
 * of the shared Lun11 ones. Each passes the configuration, and for the two channels the shared
 * operator list, straight to its base constructor, and adds no members.
 */
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod5.ViewModel
{
    /// <summary>
    /// The LAN/Wi-Fi channel.
    /// </summary>
    public class LanComViewModel : Lun11LanComViewModel
    {
        public LanComViewModel(Lun11Configuration configuration, ObservableCollection<OperatorViewModel> operators)
            : base(configuration, operators)
        {
        }
    }

    /// <summary>
    /// The telephone line channel.
    /// </summary>
    public class Tk17ViewModel : Lun11Tk17ViewModel
    {
        public Tk17ViewModel(Lun11Configuration configuration, ObservableCollection<OperatorViewModel> operators)
            : base(configuration, operators)
        {
        }
    }

    public class FtpSettingsViewModel : Lun11FtpSettingsViewModel
    {
        public FtpSettingsViewModel(Lun11Configuration configuration)
            : base(configuration)
        {
        }
    }
}
