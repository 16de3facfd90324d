/*
 * Provides a node of the category tree. It wraps an optional page view model, optional child
 * nodes, and expansion and selection state. When a page is given, the node raises its own Updated
 * event whenever the page's Updated fires, and turns the page's Refreshed event into a change
 * notice for all properties. Update and Image pass through to the page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;

namespace NorbeRex.Lun11Mod5.ViewModel
{
    public class HierarchicalCommandViewModel : ViewModelBase
    {
        private readonly ViewModelBase _viewModel;
        private readonly ReadOnlyCollection<HierarchicalCommandViewModel> _childCommands;
        private bool _isExpanded;

        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel)
            : this(displayName, categoryViewModel, null, true)
        {
        }

        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel, IList<HierarchicalCommandViewModel> childCommands, bool IsExpanded = true)
            : base(displayName)
        {
            _viewModel = categoryViewModel;
            // A null list leaves ChildCategories null rather than empty.
            if (childCommands != null)
                _childCommands = new ReadOnlyCollection<HierarchicalCommandViewModel>(childCommands);

            // A node without a page has no events to subscribe to.
            if (_viewModel == null)
                return;

            _viewModel.Updated += (sender, e) => OnUpdated();
            _viewModel.Refreshed += (sender, e) => OnRefreshed();

            _isExpanded = IsExpanded;
        }

        public ViewModelBase CategoryViewModel { get { return _viewModel; } }

        public override object Image
        {
            get { return CategoryViewModel != null ? CategoryViewModel.Image : null; }
        }
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnPropertyChanged(@"IsExpanded");
            }
        }

        public ReadOnlyCollection<HierarchicalCommandViewModel> ChildCategories
        {
            get { return _childCommands; }
        }

        private void OnUpdated()
        {
            RaiseUpdated();
        }

        private void OnRefreshed()
        {
            // A null property name is the INotifyPropertyChanged convention for every property
            // having changed, so bound views read all values again.
            OnPropertyChanged(null);
        }

        public override void Update()
        {
            if (_viewModel != null)
                _viewModel.Update();
        }

        /// <summary>
        /// Unlike IsExpanded, this property raises no change notice.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
