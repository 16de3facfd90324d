using System.Linq;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun27C.Model;

namespace NorbeRex.CommonModel.CustomObjects
{
    /// <summary>
    /// One code and its user's phone number; NumberStr is the user's number, or the name of the
    /// monitoring centre's or the duress code, which have no phone.
    /// </summary>
    public class PassGroupsViewModel : DecoratorViewModelBase
    {
        public PassGroupsViewModel(UserCodeSettings code, string numberStr) : base(code)
        {
            NumberStr = numberStr;
        }

        private UserCodeSettings Code => (UserCodeSettings)_model;

        public string NumberStr { get; }

        public string UserPass
        {
            get => Code.Code;
            set => Code.Code = value;
        }

        public string MobilePhone
        {
            get => Code.Phone;
            set => Code.Phone = value;
        }

        /// <summary>
        /// The error of a property, null when it has none: a code is empty (unused) or up to six
        /// digits.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(UserPass) && !UserPass.All(char.IsDigit))
                    return Language.InvalidCharactersAllowedNum;
                if (columnName == nameof(UserPass) && UserPass.Length > 6)
                    return string.Format(Language.MaximumNumberCharactersRange, 0, 6);
                return null;
            }
        }
    }
}
