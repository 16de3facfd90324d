using System.Collections.Generic;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun25.Model;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// The Lun 25 plug-in: its configuration, the view models of its pages and the configuration
    /// as the panel's memory holds it.
    /// </summary>
    public class Lun25DeviceViewModel : ConfigurationViewModel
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
        public Lun25DeviceViewModel(object configuration, IConnectedDevice device) : base("Lun 25")
        {
            var config = (Lun25Configuration)configuration;
            Id = DeviceType.Lun25;
            Configuration = config;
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

        public override object Configuration { get; protected set; }
        public override object ConfigurationProxy { get; protected set; } = new object();
        public override object ConfigurationAdditional { get; protected set; }
        public override object ConfigurationGroupPasswords { get; protected set; } = new object();

        public override IEnumerable<IConfigurationDto> Configurations()
        {
            return new List<IConfigurationDto>
            {
                new ConfigurationDto(ConfigurationImage.ToBytes(Configuration), MainBaseAddress, TypeConfigEnum.MainConfig)
            };
        }

        /// <summary>
        /// Reads the block at MainBaseAddress into the configuration in place, so the pages'
        /// view models show the new values; other blocks are not this panel's.
        /// </summary>
        public override void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations)
        {
            foreach (var configuration in configurations)
            {
                if (configuration.BaseAddress == MainBaseAddress)
                    ConfigurationImage.FromBytes(configuration.Buffer, Configuration);
            }
        }

        public override void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations, LocalOperation operation)
        {
            LoadFromConfigurationDto(configurations);
        }

        /// <summary>
        /// The keys are part of the one block.
        /// </summary>
        public override void LoadFromKeysConfigurationDto(IEnumerable<IConfigurationDto> configurations)
        {
            LoadFromConfigurationDto(configurations);
        }

        /// <summary>
        /// Keeps the category the user chose.
        /// </summary>
        public override void UpdateCategory(object param)
        {
            _currentCategory = param;
        }
    }
}
