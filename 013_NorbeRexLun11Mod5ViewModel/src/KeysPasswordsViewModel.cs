/*
 * Builds the keys page from a Lun11M5Configuration, creating one KeyPasswordViewModel for each
 * index the base asks for.
 */
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod5.Model;

namespace NorbeRex.Lun11Mod5.ViewModel
{
    /// <summary>
    /// Keys and user codes.
    /// </summary>
    public class KeysPasswordsViewModel : Lun11KeysPasswordsViewModel<KeyPasswordViewModel>
    {
        public KeysPasswordsViewModel(Lun11M5Configuration configuration)
            : base(configuration, index => new KeyPasswordViewModel(configuration, index))
        {
        }
    }

    /// <summary>
    /// A key entry with the mobile phone of its user.
    /// </summary>
    public class KeyPasswordViewModel : Lun11KeyPasswordViewModel
    {
        readonly Lun11M5Configuration _configuration;
        readonly int _index;

        public KeyPasswordViewModel(Lun11M5Configuration configuration, int index)
            : base(configuration.Keys[index], index + 1)
        {
            _configuration = configuration;
            _index = index;
        }

        public string MobilePhone
        {
            // Keys and KeyPhones share one index, so key 1's phone is KeyPhones[0]. The model's
            // constructor starts each entry as an empty string.
            get { return _configuration.KeyPhones[_index]; }
            set { _configuration.KeyPhones[_index] = value; }
        }
    }
}
