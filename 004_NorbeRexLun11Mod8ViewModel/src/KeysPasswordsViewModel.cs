/*
 * Builds the keys page from the configuration's Keys array. The base calls the factory with an
 * index, and that entry is shown with number index + 1, so Keys[0] appears as key 1.
 */
using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod8.ViewModel
{
    /// <summary>
    /// Keys and user codes.
    /// </summary>
    public class KeysPasswordsViewModel : Lun11KeysPasswordsViewModel<KeyPasswordViewModel>
    {
        public KeysPasswordsViewModel(Lun11Configuration configuration)
            : base(configuration, index => new KeyPasswordViewModel(configuration.Keys[index], index + 1))
        {
        }
    }

    public class KeyPasswordViewModel : Lun11KeyPasswordViewModel
    {
        public KeyPasswordViewModel(Lun11Key key, int number)
            : base(key, number)
        {
        }
    }
}
