/*
 * Gives subclasses sixteen bindable group checkboxes backed by one 16-bit mask that they supply
 * through GroupsMask. GroupN reads or writes bit N-1, so Group1 is bit 0 and Group16 is bit 15.
 * Each write reads the mask, changes one bit with Lun11Lists.SetBit and writes the whole mask back
 * through the subclass.
 */
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// Base of the view models whose groups the pages show as Group1..Group16 (found by name):
	/// one bit of GroupsMask each.
	/// </summary>
	public abstract class GroupsMaskViewModel : ViewModelBase
	{
		/// <summary>
		/// The subclass decides where the mask lives, such as a keyboard's or the camera's group
		/// mask; its getter and setter must address the same stored value, or changes will be lost.
		/// </summary>
		protected abstract ushort GroupsMask { get; set; }

		private bool GetGroup(int group)
		{
			return Lun11Lists.Bit(GroupsMask, group);
		}

		private void SetGroup(int group, bool value)
		{
			// Read, change one bit, write back: setting Group2 on a mask of 0x0005 sets bit 1 and
			// gives 0x0007, keeping groups 1 and 3.
			GroupsMask = Lun11Lists.SetBit(GroupsMask, group, value);
		}

		public bool Group1 { get { return GetGroup(0); } set { SetGroup(0, value); } }
		public bool Group2 { get { return GetGroup(1); } set { SetGroup(1, value); } }
		public bool Group3 { get { return GetGroup(2); } set { SetGroup(2, value); } }
		public bool Group4 { get { return GetGroup(3); } set { SetGroup(3, value); } }
		public bool Group5 { get { return GetGroup(4); } set { SetGroup(4, value); } }
		public bool Group6 { get { return GetGroup(5); } set { SetGroup(5, value); } }
		public bool Group7 { get { return GetGroup(6); } set { SetGroup(6, value); } }
		public bool Group8 { get { return GetGroup(7); } set { SetGroup(7, value); } }
		public bool Group9 { get { return GetGroup(8); } set { SetGroup(8, value); } }
		public bool Group10 { get { return GetGroup(9); } set { SetGroup(9, value); } }
		public bool Group11 { get { return GetGroup(10); } set { SetGroup(10, value); } }
		public bool Group12 { get { return GetGroup(11); } set { SetGroup(11, value); } }
		public bool Group13 { get { return GetGroup(12); } set { SetGroup(12, value); } }
		public bool Group14 { get { return GetGroup(13); } set { SetGroup(13, value); } }
		public bool Group15 { get { return GetGroup(14); } set { SetGroup(14, value); } }
		public bool Group16 { get { return GetGroup(15); } set { SetGroup(15, value); } }
	}
}
