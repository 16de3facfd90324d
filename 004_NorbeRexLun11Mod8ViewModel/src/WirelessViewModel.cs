/*
 * Binds the Lun 11 wireless base classes to this namespace: the receiver page plus three list
 * pages for zones, sirens and outputs. Each list page gives its base a factory that takes an
 * index. Each factory captures the configuration, so every item view model wraps the same
 * configuration as its page. None of the classes adds members of its own.
 */
using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod8.ViewModel
{
    /// <summary>
    /// The wireless receiver.
    /// </summary>
    public class WirelessSystemViewModel : Lun11WirelessSystemViewModel
    {
        public WirelessSystemViewModel(Lun11Configuration configuration)
            : base(configuration)
        {
        }
    }

    public class WirelesZonesViewModel : Lun11WirelesZonesViewModel<WirelesZoneViewModel>
    {
        /// <summary>
        /// The base decides which indexes to create; this factory only builds the item.
        /// </summary>
        public WirelesZonesViewModel(Lun11Configuration configuration)
            : base(configuration, index => new WirelesZoneViewModel(configuration, index))
        {
        }
    }

    public class WirelesZoneViewModel : Lun11WirelesZoneViewModel
    {
        public WirelesZoneViewModel(Lun11Configuration configuration, int index)
            : base(configuration, index)
        {
        }
    }

    public class WirelesSirensViewModel : Lun11WirelesSirensViewModel<WirelesSirenViewModel>
    {
        public WirelesSirensViewModel(Lun11Configuration configuration)
            : base(configuration, index => new WirelesSirenViewModel(configuration, index))
        {
        }
    }

    public class WirelesSirenViewModel : Lun11WirelesSirenViewModel
    {
        public WirelesSirenViewModel(Lun11Configuration configuration, int index)
            : base(configuration, index)
        {
        }
    }

    public class WirelessOutputsViewModel : Lun11WirelessOutputsViewModel<WirelessOutputViewModel>
    {
        public WirelessOutputsViewModel(Lun11Configuration configuration)
            : base(configuration, index => new WirelessOutputViewModel(configuration, index))
        {
        }
    }

    /// <summary>
    /// Item view models take the configuration and an index rather than the entry itself, which
    /// leaves the base to look up the entry.
    /// </summary>
    public class WirelessOutputViewModel : Lun11WirelessOutputViewModel
    {
        public WirelessOutputViewModel(Lun11Configuration configuration, int index)
            : base(configuration, index)
        {
        }
    }
}
