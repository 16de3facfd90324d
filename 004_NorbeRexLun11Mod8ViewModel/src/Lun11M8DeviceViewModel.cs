using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod8.Model;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.Lun11Mod8.ViewModel
{
    /// <summary>
    /// The Lun 11 mod8 plug-in: its configuration, the panel's memory image of it (one block at
    /// address 0) and the category tree of its pages.
    /// </summary>
    public class Lun11M8DeviceViewModel : ConfigurationViewModel
    {
        const int BaseAddress = 0;

        Lun11M8Configuration _configuration;
        readonly List<HierarchicalCommandViewModel> _categories;

        /// <summary>
        /// The plug-in scan's instance, holding the default configuration.
        /// </summary>
        public Lun11M8DeviceViewModel()
            : this(new Lun11M8Configuration(), null)
        {
        }

        public Lun11M8DeviceViewModel(object configuration, IConnectedDevice device)
            : base("Lun 11 mod8")
        {
            Id = DeviceType.Lun11M8;
            _configuration = (Lun11M8Configuration)configuration;
            ConfigurationProxy = new object();
            ConfigurationAdditional = new object();
            ConfigurationGroupPasswords = new object();
            var c = _configuration;
            _categories = new List<HierarchicalCommandViewModel>
            {
                new HierarchicalCommandViewModel("Groups", new GroupsViewModel(c)),
                new HierarchicalCommandViewModel("Arming schedule", new StageGroupsViewModel(c)),
                new HierarchicalCommandViewModel("Keys and codes", new KeysPasswordsViewModel(c)),
                new HierarchicalCommandViewModel("Extenders", new ExtendersViewModel(c)),
                new HierarchicalCommandViewModel(Language.Zones, new ZonesViewModel(c)),
                new HierarchicalCommandViewModel("Wireless system", new WirelessSystemViewModel(c)),
                new HierarchicalCommandViewModel("Wireless zones", new WirelesZonesViewModel(c)),
                new HierarchicalCommandViewModel("Wireless sirens", new WirelesSirensViewModel(c)),
                new HierarchicalCommandViewModel("Wireless outputs", new WirelessOutputsViewModel(c)),
                new HierarchicalCommandViewModel("Keyboards", new KeyboardsViewModel(c)),
                new HierarchicalCommandViewModel("LAN/Wi-Fi", new LanComViewModel(c, Operators)),
                new HierarchicalCommandViewModel("TK-17", new Tk17ViewModel(c, Operators)),
                new HierarchicalCommandViewModel("MRV-8", new Mrv8ViewModel(c)),
                new HierarchicalCommandViewModel(Language.RemoteUpdate, new FtpSettingsViewModel(c)),
                new HierarchicalCommandViewModel(Language.Additional, new AdditionalViewModel(c))
            };
        }

        public override object Configuration
        {
            get { return _configuration; }
            protected set { _configuration = (Lun11M8Configuration)value; }
        }

        public override object ConfigurationProxy { get; protected set; }
        public override object ConfigurationAdditional { get; protected set; }
        public override object ConfigurationGroupPasswords { get; protected set; }

        public IEnumerable<HierarchicalCommandViewModel> Categories
        {
            get { return _categories; }
        }

        public override IEnumerable<IConfigurationDto> Configurations()
        {
            return new List<IConfigurationDto>
            {
                new ConfigurationDto(ConfigurationImage.ToBytes(_configuration), BaseAddress, TypeConfigEnum.MainConfig)
            };
        }

        /// <summary>
        /// Reads the memory image into the configuration and shows it on the pages.
        /// </summary>
        public override void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations)
        {
            ConfigurationImage.FromBytes(configurations.First().Buffer, _configuration);
            Update();
        }

        public override void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations, LocalOperation operation)
        {
            LoadFromConfigurationDto(configurations);
        }

        /// <summary>
        /// The keys are part of the one memory block.
        /// </summary>
        public override void LoadFromKeysConfigurationDto(IEnumerable<IConfigurationDto> configurations)
        {
            LoadFromConfigurationDto(configurations);
        }

        public override void UpdateCategory(object param)
        {
            Update();
        }

        public override void Update()
        {
            foreach (var category in _categories)
                category.Update();
        }
    }
}
