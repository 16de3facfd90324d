using System.Collections.Generic;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun27C29C;
using Languages;
using NorbeRex.Lun29C.Model;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.Lun29C.ViewModel
{
    /// <summary>
    /// The Lun 29C plug-in: its configuration and the view models of its pages.
    /// </summary>
    public class Lun29CDeviceViewModel : DeviceViewModelBase
    {
        private readonly List<HierarchicalCommandViewModel> _categories;

        /// <summary>
        /// The plug-in scan's instance, with the default configuration.
        /// </summary>
        public Lun29CDeviceViewModel() : this(new Lun29CConfiguration(), null)
        {
        }

        /// <summary>
        /// A workspace over a configuration read from a file.
        /// </summary>
        public Lun29CDeviceViewModel(object configuration, IConnectedDevice device)
            : base("Lun 29C", DeviceType.Lun29C, configuration)
        {
            AddBlock(Choices.MainBaseAddress, configuration);
            var config = (Lun29CConfiguration)configuration;
            ConfigurationAdditional = config.Additional;
            // The part's nodes start disabled, and the tree opens no page of a disabled one.
            _categories = new List<HierarchicalCommandViewModel>
            {
                new HierarchicalCommandViewModel(Language.Basic, new CentralViewModel(config.Central, config.PhoneLine)) { IsEnabled = true },
                new HierarchicalCommandViewModel(Language.Network, new GprsViewModel(config.Gprs, Operators)) { IsEnabled = true },
                new HierarchicalCommandViewModel(Language.OwnOutputs, new OutsViewModel(config.Outs, config.OutExits, config.Central)) { IsEnabled = true },
                new HierarchicalCommandViewModel(Language.RemoteUpdate, new FtpSettingsViewModel(config.Ftp)) { IsEnabled = true },
                new HierarchicalCommandViewModel(Language.Additional, new AdditionalViewModel(config.Additional, config.Speakerphone)) { IsEnabled = true }
            };
        }

        /// <summary>
        /// One node per page ActivityViewModelDict gives this panel.
        /// </summary>
        public IEnumerable<HierarchicalCommandViewModel> Categories => _categories;
    }
}
