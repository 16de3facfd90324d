using System.Collections.Generic;
using System.Linq;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace Configurator.CommonViewModel
{
    /// <summary>
    /// A device plug-in's workspace: its configuration objects (the ones it has no use for are
    /// plain objects, as the file's serializer takes all four types) and the configuration as the
    /// panel's memory holds it, one block for each AddBlock.
    /// </summary>
    public abstract class DeviceViewModelBase : ConfigurationViewModel
    {
        private readonly List<KeyValuePair<int, object>> _blocks = new List<KeyValuePair<int, object>>();

        protected DeviceViewModelBase(string displayName, DeviceType id, object configuration) : base(displayName)
        {
            Id = id;
            Configuration = configuration;
        }

        public override object Configuration { get; protected set; }
        public override object ConfigurationProxy { get; protected set; } = new object();
        public override object ConfigurationAdditional { get; protected set; } = new object();
        public override object ConfigurationGroupPasswords { get; protected set; } = new object();

        /// <summary>
        /// The panel's memory holds block from baseAddress, laid out by ConfigurationImage.
        /// </summary>
        protected void AddBlock(int baseAddress, object block)
        {
            _blocks.Add(new KeyValuePair<int, object>(baseAddress, block));
        }

        public override IEnumerable<IConfigurationDto> Configurations()
        {
            return _blocks.Select(b => (IConfigurationDto)new ConfigurationDto(ConfigurationImage.ToBytes(b.Value), b.Key, TypeConfigEnum.MainConfig)).ToList();
        }

        /// <summary>
        /// Reads each block at its base address into its object in place, so the pages' view models
        /// keep their objects (other addresses are not this panel's), then Update() lets them read
        /// it again.
        /// </summary>
        public override void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations)
        {
            foreach (var dto in configurations)
            {
                foreach (var block in _blocks.Where(b => b.Key == dto.BaseAddress))
                    ConfigurationImage.FromBytes(dto.Buffer, block.Value);
            }
            Update();
        }

        public override void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations, LocalOperation operation)
        {
            LoadFromConfigurationDto(configurations);
        }

        /// <summary>
        /// Keys that a panel holds are in its blocks.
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
