using System.Collections.Generic;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun25Mod2.Model;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The Lun 25 mod2 plug-in: its configuration, the view models of its pages and the
    /// configuration as the panel's memory holds it.
    /// </summary>
    public class Lun25M2DeviceViewModel : DeviceViewModelBase
    {
        /// <summary>
        /// The panel keeps the whole configuration in one block from this address.
        /// </summary>
        public const int MainBaseAddress = 0;

        private readonly List<HierarchicalCommandViewModel> _categories;

        /// <summary>
        /// The plug-in scan's instance, with the default configuration.
        /// </summary>
        public Lun25M2DeviceViewModel() : this(new Lun25M2Configuration(), null)
        {
        }

        /// <summary>
        /// A workspace over a configuration read from a file.
        /// </summary>
        public Lun25M2DeviceViewModel(object configuration, IConnectedDevice device) : base("Lun 25 mod2", DeviceType.Lun25M2, configuration)
        {
            AddBlock(MainBaseAddress, configuration);
            var config = (Lun25M2Configuration)configuration;
            ConfigurationAdditional = config.Additional;
            _categories = new List<HierarchicalCommandViewModel>
            {
                new HierarchicalCommandViewModel("Groups", new GroupsViewModel(config)),
                new HierarchicalCommandViewModel("Keys and passwords", new KeysPasswordsViewModel(config)),
                new HierarchicalCommandViewModel(Language.Zones, new ZonesViewModel(config)),
                new HierarchicalCommandViewModel("Wireless system", new WirelessSystemViewModel(config.Wireless)),
                new HierarchicalCommandViewModel("Wireless sirens", new WirelesSirensViewModel(config.Wireless)),
                new HierarchicalCommandViewModel("Wireless outputs", new WirelessOutputsViewModel(config.Wireless)),
                new HierarchicalCommandViewModel("Linds", new LindsViewModel(config.LindBus)),
                new HierarchicalCommandViewModel("GPRS", new GprsViewModel(config.Gprs, Operators)),
                new HierarchicalCommandViewModel("Voice", new VoiceViewModel(config.Voice, Operators)),
                new HierarchicalCommandViewModel("Wi-Fi", new WifiViewModel(config.Wifi, Operators)),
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
