using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// The groups page of a Lun 25 family panel, over its device's group rows.
    /// </summary>
    public abstract class GroupsViewModelBase<TGroup> : ViewModelBase where TGroup : GroupViewModelBase
    {
        private readonly LindBusSettings _bus;

        protected GroupsViewModelBase(IEnumerable<TGroup> groups, LindBusSettings bus)
        {
            Groups = new ObservableCollection<TGroup>(groups);
            _bus = bus;
        }

        public ObservableCollection<TGroup> Groups { get; }

        public bool BusEnabled => _bus.BusEnabled;
    }
}
