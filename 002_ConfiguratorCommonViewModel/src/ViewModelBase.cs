using System;
using System.ComponentModel;

namespace Configurator.CommonViewModel
{
    /// <summary>
    /// Base of every view model: a display name, an image, change notification, and the Updated and
    /// Refreshed events that a parent (a category node) relays.
    /// </summary>
    [Serializable()]
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        protected ViewModelBase()
        {
        }

        protected ViewModelBase(string displayName)
        {
            DisplayName = displayName;
        }

        public virtual string DisplayName { get; set; }
        public virtual object Image { get; set; }
        public bool IsUndo { get; set; }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        [field: NonSerialized]
        public event EventHandler Updated;
        [field: NonSerialized]
        public event EventHandler Refreshed;

        /// <summary>
        /// Reads the model again; a view model with nothing to read leaves it empty.
        /// </summary>
        public virtual void Update()
        {
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaiseUpdated()
        {
            Updated?.Invoke(this, EventArgs.Empty);
        }

        protected void RaiseRefreshed()
        {
            Refreshed?.Invoke(this, EventArgs.Empty);
        }
    }
}
