using System.Collections.Generic;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun29C_4G.Model.Consts;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// The Lun 29C-4G plug-in: its configuration (a Lun29C4GConfigurationProxy, which is also what
    /// its file holds), the panel's two memory blocks, and the sections of its pages.
    /// </summary>
    public class Lun29C4GDeviceViewModel : DeviceViewModelBase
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
            : base("Lun 29C-4G", DeviceType.Lun29C_4G, configuration)
        {
            _proxy = (Lun29C4GConfigurationProxy)configuration;
            ConfigurationProxy = _proxy;
            AddBlock(Lun29C4GConsts.MainBaseAddress, _proxy.Configuration);
            AddBlock(Lun29C4GConsts.AdditionalBaseAddress, _proxy.ConfigurationAdditional);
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

        /// <summary>
        /// One node for each page.
        /// </summary>
        public IEnumerable<HierarchicalCommandViewModel> Categories
        {
            get { return _categories; }
        }

        #endregion
    }
}
