/*
 * Presents a category view model as a node in a tree of commands, with an optional read-only list
 * of child nodes and its own expanded, selected and enabled flags for binding. The node forwards
 * the category's Updated event as its own, turns the category's Refreshed event into a property
 * change, and passes Update calls through to the category.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;

namespace NorbeRex.Lun29C.ViewModel {
    public class HierarchicalCommandViewModel : ViewModelBase {
        private readonly ViewModelBase _viewModel;
        private readonly ReadOnlyCollection<HierarchicalCommandViewModel> _childCommands;
        private bool _isExpanded;
        private bool _isSelected;
        private bool _isEnabled;

        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel)
        : this(displayName, categoryViewModel, null) { }

        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel,
                                             IList<HierarchicalCommandViewModel> childCommands,
                                             bool IsExpanded = true)
        : base(displayName) {

            _viewModel = categoryViewModel;

            // Null children leave ChildCategories null rather than empty; otherwise the collection
            // wraps the caller's list, so later changes to that list show through.
            if (childCommands != null)
                _childCommands = new ReadOnlyCollection<HierarchicalCommandViewModel>(childCommands);

            // Without a category this returns before subscribing and before storing IsExpanded, so
            // such a node starts collapsed despite the true default.
            if (_viewModel == null)
                return;

            _viewModel.Updated += (sender, e) => OnUpdated();
            _viewModel.Refreshed += (sender, e) => OnRefreshed();

            _isExpanded = IsExpanded;
        }

        public ViewModelBase CategoryViewModel {
            get { return _viewModel; }
        }

        public override object Image {
            get { return (CategoryViewModel == null) ? null : CategoryViewModel.Image; }
        }

        public bool IsExpanded {
            get { return _isExpanded; }
            // Each of these setters raises PropertyChanged on every assignment, even when the
            // value is unchanged.
            set {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public bool IsSelected {
            get { return _isSelected; }
            set {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsEnabled {
            get { return _isEnabled; }
            set {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public ReadOnlyCollection<HierarchicalCommandViewModel> ChildCategories {
            get { return _childCommands; }
        }

        private void OnUpdated() {
            base.RaiseUpdated();
        }

        private void OnRefreshed() {
            // A null property name is the usual signal that every property may have changed.
            OnPropertyChanged(null);
        }

        public override void Update()
        {
            // A node without a category ignores Update.
            if (_viewModel != null)
                _viewModel.Update();
        }
    }
}
