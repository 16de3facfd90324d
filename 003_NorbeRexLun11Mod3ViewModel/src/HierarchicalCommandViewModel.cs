/*
 * Wraps an optional inner view model as a node for tree display, holding an optional read-only
 * list of child nodes and an expansion flag. The constructor hooks the inner model's events:
 * Updated is raised again from this node, and Refreshed becomes a change notification for all
 * properties. Image and Update pass through to the inner model when one is present.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Configurator.CommonViewModel ;
using Languages;

using System.Collections;

namespace NorbeRex.Lun11Mod3.ViewModel
{
    // ViewModel class to encapsulate a ViewModelBase object and some hierarchical
    // friendly members.

    public class HierarchicalCommandViewModel : ViewModelBase
    {
        /// <summary>
        /// Optional; when null no events are hooked, Image returns null and Update does nothing.
        /// </summary>
        private readonly ViewModelBase _viewModel;
        /// <summary>
        /// Stays null, not empty, when no child list is given.
        /// </summary>
        private readonly ReadOnlyCollection<HierarchicalCommandViewModel> _childCommands;
        private bool _isExpanded;

        public HierarchicalCommandViewModel(
            string displayName,
            ViewModelBase categoryViewModel
            ) : this(displayName, categoryViewModel, null)
        {
        }

        public HierarchicalCommandViewModel(
            string displayName,
            ViewModelBase categoryViewModel,
            IList<HierarchicalCommandViewModel> childCommands,
            bool IsExpanded=true
        ) : base(displayName)
        {
            _viewModel = categoryViewModel;
            // ReadOnlyCollection wraps the caller's list rather than copying it, so later changes
            // to that list show through ChildCategories.
            if( childCommands != null)
                _childCommands = new ReadOnlyCollection<
                    HierarchicalCommandViewModel>(childCommands);

            // Nodes start expanded unless the caller passes false.
            _isExpanded=IsExpanded;

            // Subscribe to the categoryViewModel's Updated event
            // in order to notify our subscribers if the
            // categoryViewModel is updated

            if (_viewModel == null) return;
            _viewModel.Updated += delegate(Object sender, EventArgs e) {
                this.OnUpdated();
            };

            // Subscribe to the categoryViewModel's Refreshed event
            // in order to notify any Binding's if the
            // categoryViewModel is Refreshed

            _viewModel.Refreshed += delegate(Object sender, EventArgs e) {
                this.OnRefreshed();
            };
        }

        public ViewModelBase CategoryViewModel
        {
            get { return _viewModel; }
        }

        public override object Image
        {
            get  { return CategoryViewModel!=null?CategoryViewModel.Image:null ; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged("IsExpanded");
            }
        }

        public ReadOnlyCollection<HierarchicalCommandViewModel> ChildCategories
        {
            get { return _childCommands; }
        }

        // Raises the Updated event.
        void OnUpdated()
        {
            RaiseUpdated();
        }

        void OnRefreshed()
        {
            // Passes null as the property name, which by the INotifyPropertyChanged convention
            // tells bindings that every property may have changed.
            OnPropertyChanged(null);
        }
        public override void Update()
        {
            if (_viewModel!=null)
                _viewModel.Update();
        }

        /// <summary>
        /// Plain auto-property; setting it raises no change notification.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
