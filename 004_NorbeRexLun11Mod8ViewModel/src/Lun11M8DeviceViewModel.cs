/*
 * Registers the Lun 11 mod8 configuration as a single memory block and builds the page tree shown
 * for it. The constructor first adds the block, then casts the same object to Lun11M8Configuration
 * and passes it to every page view model. Because of this, all pages edit one shared configuration
 * instance, and the LAN/Wi-Fi and TK-17 pages also share the base's Operators. Update asks every
 * category node to refresh, and UpdateCategory runs it whatever its argument.
 */
using System.Collections.Generic;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod8.Model;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.Lun11Mod8.ViewModel
{
    /// <summary>
    /// The Lun 11 mod8 plug-in: its configuration, the panel's memory image of it (one block at
    /// address 0) and the category tree of its pages.
    /// </summary>
    public class Lun11M8DeviceViewModel : DeviceViewModelBase
    {
        const int BaseAddress = 0;

        readonly List<HierarchicalCommandViewModel> _categories;

        /// <summary>
        /// The plug-in scan's instance, holding the default configuration.
        /// </summary>
        public Lun11M8DeviceViewModel()
            : this(new Lun11M8Configuration(), null)
        {
        }

        /// <summary>
        /// configuration must be a Lun11M8Configuration; any other type makes the cast below throw
        /// after the block has already been added.
        /// </summary>
        public Lun11M8DeviceViewModel(object configuration, IConnectedDevice device)
            : base("Lun 11 mod8", DeviceType.Lun11M8, configuration)
        {
            AddBlock(BaseAddress, configuration);
            var c = (Lun11M8Configuration)configuration;
            // The list order is the order the pages appear in and the order Update refreshes them.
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

        public IEnumerable<HierarchicalCommandViewModel> Categories
        {
            get { return _categories; }
        }

        /// <summary>
        /// Refreshes every category, not only the one selected.
        /// </summary>
        public override void UpdateCategory(object param)
        {
            Update();
        }

        public override void Update()
        {
            // Each node's Update is called in the order the pages were listed.
            foreach (var category in _categories)
                category.Update();
        }
    }
}
