/*
 * Exposes one slot of a group's phone array. Reads and writes go straight to phones[index], so the
 * caller's array itself changes, and Number shows that index counted from 1.
 */
using Configurator.CommonViewModel;

namespace NorbeRex.Lun25.ViewModel
{
    /// <summary>
    /// One of a Lun 25 group's mobile phone numbers.
    /// </summary>
    public class UserMobilePhoneViewModel : ViewModelBase
    {
        private readonly string[] _phones;
        private readonly int _index;

        public UserMobilePhoneViewModel(string[] phones, int index)
        {
            _phones = phones;
            _index = index;
        }

        public int Number => _index + 1;

        public string MobilePhone
        {
            get => _phones[_index];
            set => _phones[_index] = value;
        }
    }
}
