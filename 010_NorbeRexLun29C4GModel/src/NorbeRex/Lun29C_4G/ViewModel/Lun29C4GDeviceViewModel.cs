using System.Collections.Generic;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun29C_4G.Model.Consts;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// The Lun 29C-4G plug-in: its configuration (a Lun29C4GConfigurationProxy, which is also what
    /// its file holds), the panel's two memory blocks, and the sections of its pages.
    /// </summary>
    public class Lun29C4GDeviceViewModel : ConfigurationViewModel
    {
        private readonly Lun29C4GConfigurationProxy _proxy;
        private readonly List<HierarchicalCommandViewModel> _categories;

        #region Constructors

        /// <summary>
        /// The default configuration.
        /// </summary>
        public Lun29C4GDeviceViewModel()
            : this(new Lun29C4GConfigurationProxy(), null)
        {
        }

        /// <summary>
        /// A configuration read from a file.
        /// </summary>
        public Lun29C4GDeviceViewModel(object configuration, IConnectedDevice device)
            : base("Lun 29C-4G")
        {
            Id = DeviceType.Lun29C_4G;
            _proxy = (Lun29C4GConfigurationProxy)configuration;
            Configuration = _proxy;
            ConfigurationProxy = _proxy;
            ConfigurationAdditional = _proxy.ConfigurationAdditional;
            ConfigurationGroupPasswords = _proxy.Configuration.GroupPasswords;

            _categories = new List<HierarchicalCommandViewModel>
            {
                new HierarchicalCommandViewModel(Language.CCP, new CentralViewModel(_proxy)),
                new HierarchicalCommandViewModel(Language.Password, new PasswordsViewModel(_proxy)),
                new HierarchicalCommandViewModel(Language.Network, new GprsViewModel(_proxy, Operators)),
                new HierarchicalCommandViewModel(Language.RemoteUpdate, new FtpSettingsViewModel(_proxy)),
                new HierarchicalCommandViewModel(Language.SmsText, new TextsSmsViewModel(_proxy)),
                new HierarchicalCommandViewModel(Language.Additional, new AdditionalViewModel(_proxy))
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
                new ConfigurationDto(ConfigurationImage.ToBytes(_proxy.Configuration), Lun29C4GConsts.MainBaseAddress, TypeConfigEnum.MainConfig),
                new ConfigurationDto(ConfigurationImage.ToBytes(_proxy.ConfigurationAdditional), Lun29C4GConsts.AdditionalBaseAddress, TypeConfigEnum.MainConfig)
            };
        }

        /// <summary>
        /// Reads each block into the configuration in place, so the view models show the new
        /// values.
        /// </summary>
        public override void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations)
        {
            foreach (var dto in configurations)
            {
                if (dto.BaseAddress == Lun29C4GConsts.MainBaseAddress)
                    ConfigurationImage.FromBytes(dto.Buffer, _proxy.Configuration);
                else if (dto.BaseAddress == Lun29C4GConsts.AdditionalBaseAddress)
                    ConfigurationImage.FromBytes(dto.Buffer, _proxy.ConfigurationAdditional);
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

        public override void UpdateCategory(object param)
        {
            _currentCategory = param;
        }

        #endregion
    }
}
