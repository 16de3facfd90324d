using System.Collections.Generic;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun25.Model;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// The Lun 25 plug-in: its configuration, the view models of its pages and the configuration
    /// as the panel's memory holds it.
    /// </summary>
    public class Lun25DeviceViewModel : DeviceViewModelBase
    {
        /// <summary>
        /// The panel keeps the whole configuration in one block from this address.
        /// </summary>
        public const int MainBaseAddress = 0;

        private readonly List<HierarchicalCommandViewModel> _categories;

        /// <summary>
        /// The plug-in scan's instance, with the default configuration.
        /// </summary>
        public Lun25DeviceViewModel() : this(new Lun25Configuration(), null)
        {
        }

        /// <summary>
        /// A workspace over a configuration read from a file.
        /// </summary>
        public Lun25DeviceViewModel(object configuration, IConnectedDevice device) : base("Lun 25", DeviceType.Lun25, configuration)
        {
            AddBlock(MainBaseAddress, configuration);
            var config = (Lun25Configuration)configuration;
            ConfigurationAdditional = config.Additional;
            _categories = new List<HierarchicalCommandViewModel>
            {
                new HierarchicalCommandViewModel("Groups", new GroupsViewModel(config)),
                new HierarchicalCommandViewModel(Language.Zones, new ZonesViewModel(config.Zones)),
                new HierarchicalCommandViewModel("Wireless system", new WirelessSystemViewModel(config.Wireless)),
                new HierarchicalCommandViewModel("Linds", new LindsViewModel(config.LindBus)),
                new HierarchicalCommandViewModel("GPRS", new GprsViewModel(config.Gprs, Operators)),
                new HierarchicalCommandViewModel(Language.FireDetection, new FireViewModel(config.Fire)),
                new HierarchicalCommandViewModel(Language.ControlPanelOutputs, new OutsViewModel(config.Outs)),
                new HierarchicalCommandViewModel(Language.RemoteUpdate, new FtpSettingsViewModel(config.Ftp)),
                new HierarchicalCommandViewModel(Language.Additional, new AdditionalViewModel(config.Additional, config.Gprs))
            };
        }

        /// <summary>
        /// One node per page ActivityViewModelDict gives this panel.
        /// </summary>
        public IEnumerable<HierarchicalCommandViewModel> Categories => _categories;
    }
}
