using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.LunTK.Model;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.LunTK.ViewModel
{
    /// <summary>
    /// The Lun TK plug-in: its configuration, the panel's memory block and the sections of its
    /// pages.
    /// </summary>
    public class LunTKDeviceViewModel : ConfigurationViewModel
    {
        /// <summary>
        /// Where the configuration block starts in the panel's memory.
        /// </summary>
        public const int BaseAddress = 0x08071000;

        private readonly LunTKConfiguration _configuration;
        private readonly List<HierarchicalCommandViewModel> _categories;

        #region Constructors

        /// <summary>
        /// The default configuration.
        /// </summary>
        public LunTKDeviceViewModel()
            : this(new LunTKConfiguration(), null)
        {
        }

        /// <summary>
        /// A configuration read from a file.
        /// </summary>
        public LunTKDeviceViewModel(object configuration, IConnectedDevice device)
            : base("Lun TK")
        {
            Id = DeviceType.LunTK;
            _configuration = (LunTKConfiguration)configuration;
            Configuration = _configuration;
            // The Lun TK has no proxy, additional block or group passwords; the serializer still
            // takes their types.
            ConfigurationProxy = new object();
            ConfigurationAdditional = new object();
            ConfigurationGroupPasswords = new object();

            _categories = new List<HierarchicalCommandViewModel>
            {
                new HierarchicalCommandViewModel(Language.Network, new GprsViewModel(_configuration, Operators)),
                new HierarchicalCommandViewModel(Language.RemoteUpdate, new FtpSettingsViewModel(_configuration)),
                new HierarchicalCommandViewModel(Language.Additional, new AdditionalViewModel(_configuration))
            };
        }

        #endregion

        #region Properties

        public override object Configuration { get; protected set; }
        public override object ConfigurationProxy { get; protected set; }
        public override object ConfigurationAdditional { get; protected set; }
        public override object ConfigurationGroupPasswords { get; protected set; }

        /// <summary>
        /// One node for each page.
        /// </summary>
        public IEnumerable<HierarchicalCommandViewModel> Categories
        {
            get { return _categories; }
        }

        #endregion

        #region Memory image

        public override IEnumerable<IConfigurationDto> Configurations()
        {
            return new List<IConfigurationDto>
            {
                new ConfigurationDto(ConfigurationImage.ToBytes(_configuration), BaseAddress, TypeConfigEnum.MainConfig)
            };
        }

        /// <summary>
        /// Reads the block into the configuration in place, so the view models show the new values.
        /// </summary>
        public override void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations)
        {
            var dto = configurations.FirstOrDefault(c => c.BaseAddress == BaseAddress);
            if (dto != null)
                ConfigurationImage.FromBytes(dto.Buffer, _configuration);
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

        public override void UpdateCategory(object param)
        {
            _currentCategory = param;
        }

        #endregion
    }
}
