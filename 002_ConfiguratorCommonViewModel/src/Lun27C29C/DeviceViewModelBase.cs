using System.Collections.Generic;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// A Lun 27C or Lun 29C plug-in's workspace: its configuration (what its file holds) and the
    /// configuration as the panel's memory holds it, one block from MainBaseAddress.
    /// </summary>
    public abstract class DeviceViewModelBase : ConfigurationViewModel
    {
        public const int MainBaseAddress = 0x08070000;

        protected DeviceViewModelBase(string displayName, DeviceType id, object configuration) : base(displayName)
        {
            Id = id;
            Configuration = configuration;
        }

        public override object Configuration { get; protected set; }
        public override object ConfigurationProxy { get; protected set; } = new object();
        public override object ConfigurationAdditional { get; protected set; } = new object();
        public override object ConfigurationGroupPasswords { get; protected set; } = new object();

        public override IEnumerable<IConfigurationDto> Configurations()
        {
            return new List<IConfigurationDto>
            {
                new ConfigurationDto(ConfigurationImage.ToBytes(Configuration), MainBaseAddress, TypeConfigEnum.MainConfig)
            };
        }

        /// <summary>
        /// Reads the block at MainBaseAddress into the configuration in place, so the pages' view
        /// models show the new values; other blocks are not this panel's.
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
        /// The panel holds no keys.
        /// </summary>
        public override void LoadFromKeysConfigurationDto(IEnumerable<IConfigurationDto> configurations)
        {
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
