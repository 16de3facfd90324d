using System.Globalization;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// A user's key and codes on a Lun 25 family panel.
    /// </summary>
    public abstract class KeyViewModelBase : DecoratorViewModelBase
    {
        protected KeyViewModelBase(KeySettings key, int number) : base(key)
        {
            Number = number;
        }

        private KeySettings Key => (KeySettings)_model;

        public int Number { get; }

        /// <summary>
        /// The key code as hex digits without padding ("FF"); empty for no key.
        /// </summary>
        public string ButtonKey
        {
            get => Key.ButtonKey == KeySettings.EmptyKey ? string.Empty : Key.ButtonKey.ToString("X");
            set => Key.ButtonKey = string.IsNullOrEmpty(value) ? KeySettings.EmptyKey : uint.Parse(value, NumberStyles.HexNumber);
        }

        public string UserCode
        {
            get => Key.UserCode;
            set => Key.UserCode = value;
        }

        public string ForceUserCode
        {
            get => Key.ForceUserCode;
            set => Key.ForceUserCode = value;
        }
    }
}
