using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    ///<summary> Node class for display in hierarchical panel.
    ///</summary>
    public class HierarchicalCommandViewModel : ViewModelBase
    {
        #region Construction and Initialisation

        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel) : this(displayName, categoryViewModel, null) { ; }

        public HierarchicalCommandViewModel(string displayName, ViewModelBase categoryViewModel, IList<HierarchicalCommandViewModel> childCommands, bool IsExpanded = true) : base(displayName)
        {
            _viewModel = categoryViewModel;

            // Convert IList<T> to read-only collection (nb no build-in way to do this).
            if (childCommands != null)
                _childCommands = new ReadOnlyCollection<HierarchicalCommandViewModel>(childCommands);

            // Without a linked view model the node subscribes to nothing and returns before
            // _isExpanded is set, so it starts collapsed whatever IsExpanded says.
            if (_viewModel == null)
                return;

            // These handlers let the linked view model's events keep a reference to this node for
            // as long as that view model lives.
            _viewModel.Updated += (sender, e) => OnUpdated();
            _viewModel.Refreshed += (sender, e) => OnRefreshed();

            _isExpanded = IsExpanded;
        }
        #endregion

        /// <summary>Associated View Model
        /// </summary>
        public ViewModelBase CategoryViewModel { get { return _viewModel; } }

        /// <summary>Icon representation of node used in UI
        /// </summary>
        public override object Image
        {
            get
            {
                return (CategoryViewModel == null) ? null : CategoryViewModel.Image;
            }
        }

        /// <summary>Flag for expanded branches in Hierarchy panel
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        /// <summary>To allow a multilevel collection
        /// </summary>
        public ReadOnlyCollection<HierarchicalCommandViewModel> ChildCategories
        {
            get
            {
                // This is null, not empty, for a node built without children.
                return _childCommands;
            }
        }

        private void OnUpdated()
        {
            RaiseUpdated();
        }

        private void OnRefreshed()
        {
            // Passing null or empty string indicates that all properties have changed
            OnPropertyChanged(null);
        }

        public override void Update()
        {
            if (_viewModel != null)
                _viewModel.Update();
        }

        #region Fields
        private readonly ViewModelBase _viewModel;
        /// <summary>
        /// The collection wraps the caller's list without copying it, so later changes to that list
        /// show through. It stays null when no children are given.
        /// </summary>
        private readonly ReadOnlyCollection<HierarchicalCommandViewModel> _childCommands;
        private bool _isExpanded;

        ///<summary>Flag for highlighted branches in Hierarchy panel
        ///</summary>
        public bool IsSelected { get; set; }
        #endregion
    }
}
