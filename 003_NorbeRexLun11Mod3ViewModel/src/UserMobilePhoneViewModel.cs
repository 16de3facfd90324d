/*
 * Binds one entry of a group's phone array by index; Number shows the index plus one.
 */
using Configurator.CommonViewModel;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// One of a group's mobile phone numbers.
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

		public int Number
		{
			get { return _index + 1; }
		}

		public string MobilePhone
		{
			get { return _phones[_index]; }
			// The array is held by reference, so the write lands in the group's own array.
			set { _phones[_index] = value; }
		}
	}
}
