/*
 * Wraps a category view model as a node in a command tree, exposing its image, expansion state and
 * an optional read-only list of child nodes. The constructor hooks the wrapped model's events:
 * Updated is re-raised, Refreshed is treated as a change of every bound property, and Update calls
 * are passed down to the model.
 */
using Configurator.CommonViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NorbeRex.Lun27C.ViewModel
{
    public class HierarchicalCommandViewModel : ViewModelBase
    {
        private readonly ViewModelBase _viewModel;
        private readonly ReadOnlyCollection<HierarchicalCommandViewModel> _childCommands;
        private bool _isExpanded;

        /// <summary>
        /// Creates an Hierarchical view model.
        /// </summary>
        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel)
            : this(displayName, categoryViewModel, null, true)
        {
        }

        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel,
            IList<HierarchicalCommandViewModel> childCommands, bool IsExpanded = true)
            : base(displayName)
        {
            _viewModel = categoryViewModel;

            // Without a children list, ChildCategories returns null rather than an empty
            // collection, so callers must allow for null; the given list is wrapped, not copied,
            // so later changes to it show through.
            if (childCommands != null)
                _childCommands = new ReadOnlyCollection<HierarchicalCommandViewModel>(childCommands);

            // With no category model the constructor stops here, so no events are hooked and
            // IsExpanded stays false even when true was passed.
            if (_viewModel == null)
                return;

            _viewModel.Updated += (sender, e) => OnUpdated();
            _viewModel.Refreshed += (sender, e) => OnRefreshed();
            _isExpanded = IsExpanded;
        }

        /// <summary>
        /// Returns the category view model that this command represents.
        /// </summary>
        public ViewModelBase CategoryViewModel
        {
            get { return _viewModel; }
        }

        public override object Image
        {
            get { return (CategoryViewModel == null) ? null : CategoryViewModel.Image; }
        }

        /// <summary>
        /// Returns true if this item is currently expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                // Notification is raised on every set, even when the value is unchanged.
                OnPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Returns the collection of child commands.
        /// </summary>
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
            // Passing null instead of a property name asks bindings to re-read every property,
            // Image included.
            OnPropertyChanged(null);
        }

        public override void Update()
        {
            if (_viewModel != null)
                _viewModel.Update();
        }

        /// <summary>
        /// Unlike IsExpanded, setting this raises no change notification.
        /// </summary>
        public bool IsSelected { get; set; }

    }
}
