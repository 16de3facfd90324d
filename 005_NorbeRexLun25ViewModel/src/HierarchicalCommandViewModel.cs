/*
 * A tree node that wraps a category view model, with optional read-only children and an expansion
 * flag. The wrapped model's Updated and Refreshed events are passed on from this node, and Update
 * calls are forwarded to the wrapped model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;

namespace NorbeRex.Lun25.ViewModel
{
    public class HierarchicalCommandViewModel : ViewModelBase
    {
        private readonly ViewModelBase _viewModel;
        private readonly ReadOnlyCollection<HierarchicalCommandViewModel> _childCommands;

        /// <summary>
        /// Builds a leaf: ChildCategories stays null and expansion is requested as true.
        /// </summary>
        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel) :
            this(displayName, categoryViewModel, null, true)
        {
        }

        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel,
            IList<HierarchicalCommandViewModel> childCommands, bool IsExpanded = true)
            : base(displayName)
        {
            _viewModel = categoryViewModel;
            if (childCommands != null)
                _childCommands = new ReadOnlyCollection<HierarchicalCommandViewModel>(childCommands);
            // With no category model, no events are hooked and _isExpanded keeps false, whatever
            // IsExpanded asked.
            if (null == _viewModel) return;
            _viewModel.Updated += (sender, e) => OnUpdated();
            _viewModel.Refreshed += (sender, e) => OnRefreshed();
            _isExpanded = IsExpanded;
        }

        public ViewModelBase CategoryViewModel
        {
            get { return _viewModel; }
        }

        public override object Image
        {
            get { return CategoryViewModel?.Image; }
        }

        private bool _isExpanded;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                    // Notifies even when the value is unchanged.
                    _isExpanded = value;
                    OnPropertyChanged(nameof(IsExpanded));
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
            // A null property name conventionally tells bindings that every property may have
            // changed.
            OnPropertyChanged(null);
        }

        public override void Update()
        {
            // Does nothing when there is no wrapped model.
            if (_viewModel != null) _viewModel.Update();
        }

        /// <summary>
        /// Changes raise no notification.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
