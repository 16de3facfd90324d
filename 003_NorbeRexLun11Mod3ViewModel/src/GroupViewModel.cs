/*
 * Binds one group of a configuration and builds, once at construction, view models for its keys,
 * its phones and one master-group entry per group. Option flags are single bits of the group's
 * Flags, read and written through Lun11Lists.Bit and SetBit. Whether some options are enabled or
 * shown depends on the group's type or on the configuration's wireless receiver.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;
using NorbeRex.Lun11Mod3.Model.Enums;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// A group: type, delays, passwords, options, master groups, keys and phones.
	/// </summary>
	public class GroupViewModel : ViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;
		private readonly Lun11M3Group _group;

		public GroupViewModel(Lun11M3Configuration configuration, int index)
		{
			_configuration = configuration;
			_group = configuration.Groups[index];
			Number = index + 1;
			// Keys are numbered from 1 in their stored order.
			Keys = _group.Keys.Select((k, i) => new KeyViewModel(k, i + 1)).ToList();
			// Each phone view model gets the group's whole phone array together with its index.
			UserMobilePhone = Enumerable.Range(0, _group.Phones.Length).Select(i => new UserMobilePhoneViewModel(_group.Phones, i)).ToList();
			// One entry per group in the configuration, this group included; each entry is also
			// given this group's own index.
			MasterGroups = Enumerable.Range(0, configuration.Groups.Length).Select(i => new MasterGroupViewModel(_group, i, index)).ToList();
		}

		public int Number { get; }

		public List<KeyViewModel> Keys { get; }

		public List<UserMobilePhoneViewModel> UserMobilePhone { get; }

		public List<MasterGroupViewModel> MasterGroups { get; }

		public List<string> Types
		{
			get { return Lun11M3Lists.GroupTypes; }
		}

		public string Type
		{
			get { return Lun11Lists.Name(Types, _group.GroupType); }
			// Codes translate through Lun11M3Lists.GroupTypes, the same list Types exposes.
			set { _group.GroupType = Lun11Lists.Code(Types, value, _group.GroupType); }
		}

		/// <summary>
		/// Seconds, 0-300.
		/// </summary>
		public uint EntryDelay
		{
			get { return _group.EntryDelay; }
			// The cast keeps only the low 16 bits in the default unchecked context, so 65536 would
			// be stored as 0; the 0-300 range has to be held by the page, and ExitDelay is cast
			// the same way.
			set { _group.EntryDelay = (ushort)value; }
		}

		public uint ExitDelay
		{
			get { return _group.ExitDelay; }
			set { _group.ExitDelay = (ushort)value; }
		}

		public string AdminPassword
		{
			get { return _group.AdminPassword; }
			set { _group.AdminPassword = value; }
		}

		public string FirePassword
		{
			get { return _group.FirePassword; }
			set { _group.FirePassword = value; }
		}

		public bool PermitDistanseOpen
		{
			get { return Lun11Lists.Bit(_group.Flags, 0); }
			// Flags bits: 0 PermitDistanseOpen, 1 CommonArm, 2 ChecKeyProtectCopy, 3
			// UsePanicButton; each setter writes back the whole value with one bit changed.
			set { _group.Flags = Lun11Lists.SetBit(_group.Flags, 0, value); }
		}

		public bool CommonArm
		{
			get { return Lun11Lists.Bit(_group.Flags, 1); }
			set { _group.Flags = Lun11Lists.SetBit(_group.Flags, 1, value); }
		}

		/// <summary>
		/// A group in use that is no fire group can be armed with the others.
		/// </summary>
		public bool IsCommonArmEnabled
		{
			// Any type other than NotUsed and Fire enables common arming; when this turns false,
			// the stored CommonArm bit is left as it is.
			get { return _group.GroupType != (byte)GroupsType.NotUsed && _group.GroupType != (byte)GroupsType.Fire; }
		}

		public bool ChecKeyProtectCopy
		{
			get { return Lun11Lists.Bit(_group.Flags, 2); }
			set { _group.Flags = Lun11Lists.SetBit(_group.Flags, 2, value); }
		}

		/// <summary>
		/// Key fobs, whose copy protection this is, come with a wireless receiver.
		/// </summary>
		public bool IsVisibleEncryptCheckBox
		{
			// Any non-zero receiver type shows the option.
			get { return _configuration.WirelessZonesRecieverType != 0; }
		}

		public bool UsePanicButton
		{
			get { return Lun11Lists.Bit(_group.Flags, 3); }
			set { _group.Flags = Lun11Lists.SetBit(_group.Flags, 3, value); }
		}
	}
}
