/*
 * Wraps a category view model as a node in a navigation tree, with optional read-only child nodes.
 * Updates from the wrapped model are re-raised as this node's own, and refreshes re-announce its
 * properties. Calls to Update pass through to the wrapped model, and the node's Image comes from
 * it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;

namespace NorbeRex.Lun25Mod2_4G.ViewModel
{
    public class HierarchicalCommandViewModel : ViewModelBase
    {
        readonly ViewModelBase _viewModel;
        readonly ReadOnlyCollection<HierarchicalCommandViewModel> _childCommands;
        private bool _isExpanded;

        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel) : this(displayName, categoryViewModel, null, true) { }
        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel, IList<HierarchicalCommandViewModel> childCommands, bool IsExpanded = true) 
            : base(displayName)
        {
            _viewModel = categoryViewModel;
            // A null list leaves ChildCategories null rather than empty; otherwise the collection
            // wraps the caller's list.
            if (childCommands != null)
                _childCommands = new ReadOnlyCollection<HierarchicalCommandViewModel>(childCommands);

            // With no category view model, no handlers are attached and the node stays collapsed
            // whatever IsExpanded was passed.
            if (_viewModel == null)
                return;
            _viewModel.Updated += (sender, e) => OnUpdated();
            _viewModel.Refreshed += (sender, e) => OnRefreshed();
            _isExpanded = IsExpanded;
            
        }
        public bool IsSelected { get; set; }
        public ViewModelBase CategoryViewModel { get { return _viewModel; } }
        public override object Image { get { return CategoryViewModel != null ? CategoryViewModel.Image : null; } }
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public ReadOnlyCollection<HierarchicalCommandViewModel> ChildCategories { get { return _childCommands; } }


        void OnUpdated()
        {
            RaiseUpdated();
        }

        void OnRefreshed()
        {
            // A null property name tells bindings that every property may have changed.
            OnPropertyChanged((string)null);
        }

        public override void Update()
        {
            // Without a wrapped model this does nothing.
            if (_viewModel != null)
                _viewModel.Update();
        }

    }
}
