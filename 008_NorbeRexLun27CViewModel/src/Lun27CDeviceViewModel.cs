using System.Collections.Generic;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun27C29C;
using Languages;
using NorbeRex.Lun27C.Model;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.Lun27C.ViewModel
{
    /// <summary>
    /// The Lun 27C plug-in: its configuration and the view models of its pages.
    /// </summary>
    public class Lun27CDeviceViewModel : DeviceViewModelBase
    {
        private readonly List<HierarchicalCommandViewModel> _categories;

        /// <summary>
        /// The plug-in scan's instance, with the default configuration.
        /// </summary>
        public Lun27CDeviceViewModel() : this(new Lun27CConfiguration(), null)
        {
        }

        /// <summary>
        /// A workspace over a configuration read from a file.
        /// </summary>
        public Lun27CDeviceViewModel(object configuration, IConnectedDevice device)
            : base("Lun 27C", DeviceType.Lun27C, configuration)
        {
            AddBlock(Choices.MainBaseAddress, configuration);
            var config = (Lun27CConfiguration)configuration;
            ConfigurationAdditional = config.Additional;
            ConfigurationGroupPasswords = config.Passwords;
            _categories = new List<HierarchicalCommandViewModel>
            {
                new HierarchicalCommandViewModel(Language.Basic, new CentralViewModel(config.Central)),
                new HierarchicalCommandViewModel(Language.Password, new PasswordsViewModel(config.Passwords, config.Central)),
                new HierarchicalCommandViewModel(Language.Zones, new ZonesViewModel(config.Zones)),
                new HierarchicalCommandViewModel(Language.Network, new GprsViewModel(config.Gprs, Operators)),
                new HierarchicalCommandViewModel(Language.OwnOutputs, new OutsViewModel(config.Outs, config.Central)),
                new HierarchicalCommandViewModel(Language.RemoteUpdate, new FtpSettingsViewModel(config.Ftp)),
                new HierarchicalCommandViewModel(Language.Additional, new AdditionalViewModel(config.Additional))
            };
        }

        /// <summary>
        /// One node per page ActivityViewModelDict gives this panel.
        /// </summary>
        public IEnumerable<HierarchicalCommandViewModel> Categories => _categories;
    }
}
