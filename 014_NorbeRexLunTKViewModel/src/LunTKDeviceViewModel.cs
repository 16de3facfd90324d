using System.Collections.Generic;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.LunTK.Model;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.LunTK.ViewModel
{
    /// <summary>
    /// The Lun TK plug-in: its configuration, the panel's memory block and the sections of its
    /// pages.
    /// </summary>
    public class LunTKDeviceViewModel : DeviceViewModelBase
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
            : base("Lun TK", DeviceType.LunTK, configuration)
        {
            _configuration = (LunTKConfiguration)configuration;
            AddBlock(BaseAddress, _configuration);

            _categories = new List<HierarchicalCommandViewModel>
            {
                new HierarchicalCommandViewModel(Language.Network, new GprsViewModel(_configuration, Operators)),
                new HierarchicalCommandViewModel(Language.RemoteUpdate, new FtpSettingsViewModel(_configuration)),
                new HierarchicalCommandViewModel(Language.Additional, new AdditionalViewModel(_configuration))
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
