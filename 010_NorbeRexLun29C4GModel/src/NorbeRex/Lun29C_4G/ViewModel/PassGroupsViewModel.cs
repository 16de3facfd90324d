using System.Linq;
using Languages;

namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// One group's user code.
    /// </summary>
    public class PassGroupsViewModel : Lun29C4GViewModelBase
    {
        private readonly int _index;

        public PassGroupsViewModel(BaseLun29C4GConfigurationProxy model, int index)
            : base(model)
        {
            _index = index;
        }

        public string NumberStr
        {
            get { return (_index + 1).ToString(); }
        }

        public string UserPass
        {
            get { return Config.GroupPasswords.UserPasswords[_index]; }
            set { Config.GroupPasswords.UserPasswords[_index] = value; }
        }

        /// <summary>
        /// The error of a property's value, empty when there is none: a user code holds digits
        /// only.
        /// </summary>
        public string this[string columnName]
        {
            get { return columnName == "UserPass" && !UserPass.All(char.IsDigit) ? Language.InvalidCharactersAllowedNum : string.Empty; }
        }
    }
}
