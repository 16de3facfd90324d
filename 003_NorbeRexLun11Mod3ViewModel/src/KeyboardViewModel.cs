/*
 * Binds one keyboard of a configuration: eight option flags held as bits 0-7 of its Flags, and its
 * groups through GroupsMaskViewModel, backed by the keyboard's GroupsMask. IfGroupNEnable reads
 * the configuration's groups on every access, so the lock follows changes of group type. Number is
 * the index plus one.
 */
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// A keyboard's options and the groups it controls; IfGroupNEnable is false for a group not in
	/// use, which the page shows locked.
	/// </summary>
	public class KeyboardViewModel : GroupsMaskViewModel
	{
		private readonly Lun11M3Configuration _configuration;
		private readonly Lun11M3Keyboard _keyboard;

		public KeyboardViewModel(Lun11M3Configuration configuration, int index)
		{
			_configuration = configuration;
			// The keyboard object is fetched once; index must lie within configuration.Keyboards.
			_keyboard = configuration.Keyboards[index];
			Number = index + 1;
		}

		public int Number { get; }

		protected override ushort GroupsMask
		{
			// Group1..Group16 of the base edit this keyboard's mask through this property.
			get { return _keyboard.GroupsMask; }
			set { _keyboard.GroupsMask = value; }
		}

		public bool TamperEnable
		{
			get { return Lun11Lists.Bit(_keyboard.Flags, 0); }
			// Each flag is one bit of Flags, from TamperEnable at bit 0 to QuickArmDisable at bit
			// 7, so all eight bits 0-7 are taken.
			set { _keyboard.Flags = Lun11Lists.SetBit(_keyboard.Flags, 0, value); }
		}

		public bool KeyboardAlarmButtonEnable
		{
			get { return Lun11Lists.Bit(_keyboard.Flags, 1); }
			set { _keyboard.Flags = Lun11Lists.SetBit(_keyboard.Flags, 1, value); }
		}

		public bool KeyboardLoudAlarmBtnEnable
		{
			get { return Lun11Lists.Bit(_keyboard.Flags, 2); }
			set { _keyboard.Flags = Lun11Lists.SetBit(_keyboard.Flags, 2, value); }
		}

		public bool KeyboardFireButtonEnable
		{
			get { return Lun11Lists.Bit(_keyboard.Flags, 3); }
			set { _keyboard.Flags = Lun11Lists.SetBit(_keyboard.Flags, 3, value); }
		}

		public bool KeyboardMedBtnEnable
		{
			get { return Lun11Lists.Bit(_keyboard.Flags, 4); }
			set { _keyboard.Flags = Lun11Lists.SetBit(_keyboard.Flags, 4, value); }
		}

		public bool KeyboardSirenEnable
		{
			get { return Lun11Lists.Bit(_keyboard.Flags, 5); }
			set { _keyboard.Flags = Lun11Lists.SetBit(_keyboard.Flags, 5, value); }
		}

		public bool AlarmMemoryDisable
		{
			get { return Lun11Lists.Bit(_keyboard.Flags, 6); }
			set { _keyboard.Flags = Lun11Lists.SetBit(_keyboard.Flags, 6, value); }
		}

		public bool QuickArmDisable
		{
			get { return Lun11Lists.Bit(_keyboard.Flags, 7); }
			set { _keyboard.Flags = Lun11Lists.SetBit(_keyboard.Flags, 7, value); }
		}

		private bool IsGroupUsed(int group)
		{
			// Any non-zero group type counts as used; a locked group's bit in GroupsMask is not
			// cleared here, so a bit set earlier stays stored.
			return _configuration.Groups[group].GroupType != 0;
		}

		/// <summary>
		/// IfGroupN matches GroupN of the base, so IfGroup1Enable checks group index 0 and
		/// IfGroup16Enable needs at least sixteen groups.
		/// </summary>
		public bool IfGroup1Enable { get { return IsGroupUsed(0); } }
		public bool IfGroup2Enable { get { return IsGroupUsed(1); } }
		public bool IfGroup3Enable { get { return IsGroupUsed(2); } }
		public bool IfGroup4Enable { get { return IsGroupUsed(3); } }
		public bool IfGroup5Enable { get { return IsGroupUsed(4); } }
		public bool IfGroup6Enable { get { return IsGroupUsed(5); } }
		public bool IfGroup7Enable { get { return IsGroupUsed(6); } }
		public bool IfGroup8Enable { get { return IsGroupUsed(7); } }
		public bool IfGroup9Enable { get { return IsGroupUsed(8); } }
		public bool IfGroup10Enable { get { return IsGroupUsed(9); } }
		public bool IfGroup11Enable { get { return IsGroupUsed(10); } }
		public bool IfGroup12Enable { get { return IsGroupUsed(11); } }
		public bool IfGroup13Enable { get { return IsGroupUsed(12); } }
		public bool IfGroup14Enable { get { return IsGroupUsed(13); } }
		public bool IfGroup15Enable { get { return IsGroupUsed(14); } }
		public bool IfGroup16Enable { get { return IsGroupUsed(15); } }
	}
}
