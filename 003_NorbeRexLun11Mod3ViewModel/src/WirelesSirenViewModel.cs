/*
 * Presents one slot of the configuration's wireless siren arrays, reading and writing them at the
 * given index, so every siren row edits the same shared object. The identifier has two text forms
 * over one wid slot, the confirmation flags are inverted bits of shared masks, and the repeater
 * converts between a zone name and a stored index using FirstWirelessZone.
 */
using System.Collections.Generic;
using System.Globalization;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// A wireless siren: its identifier, as decimal text for a Crow receiver (NewWirelesSirenId) and
	/// hex text for the others (WirelesSirenId), its confirmations, repeater and groups.
	/// </summary>
	public class WirelesSirenViewModel : GroupsMaskViewModel
	{
		private readonly Lun11M3Configuration _configuration;
		private readonly Lun11M3WirelessSirens _sirens;
		private readonly int _index;

		public WirelesSirenViewModel(Lun11M3Configuration configuration, int index)
		{
			_configuration = configuration;
			_sirens = configuration.WirelessSirens;
			_index = index;
		}

		public int Number
		{
			get { return _index + 1; }
		}

		public string NumberTxt
		{
			get { return Number.ToString(CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// Each siren's groups are its own ushort slot, one bit per group.
		/// </summary>
		protected override ushort GroupsMask
		{
			get { return _sirens.groupsMask[_index]; }
			set { _sirens.groupsMask[_index] = value; }
		}

		public string WirelesSirenId
		{
			get { return Lun11Lists.HexId(_sirens.wid[_index]); }
			set { _sirens.wid[_index] = Lun11Lists.ParseHexId(value); }
		}

		public string NewWirelesSirenId
		{
			// uint.MaxValue means no identifier and shows as empty; e.g. 1234 shows as "1234".
			get { return _sirens.wid[_index] == uint.MaxValue ? string.Empty : _sirens.wid[_index].ToString(CultureInfo.InvariantCulture); }
			// The current identifier goes to ParseDecimalId along with the text.
			set { _sirens.wid[_index] = Lun11M3Lists.ParseDecimalId(value, _sirens.wid[_index]); }
		}

		/// <summary>
		/// A clear bit of armAckEnabled turns the key fob confirmation on.
		/// </summary>
		public bool OutsAsSirenKeyFobAck
		{
			get { return !Lun11Lists.Bit(_sirens.armAckEnabled, _index); }
			// The stored bit is the negation: checking the box clears bit _index, e.g. siren 3
			// (index 2) turns a mask of 0xFFFF into 0xFFFB.
			set { _sirens.armAckEnabled = Lun11Lists.SetBit(_sirens.armAckEnabled, _index, !value); }
		}

		public bool SirenConfirmAck
		{
			get { return !Lun11Lists.Bit(_sirens.sirenAck, _index); }
			// Same inverted rule on sirenAck; the all-ones default mask means both confirmations
			// start off.
			set { _sirens.sirenAck = Lun11Lists.SetBit(_sirens.sirenAck, _index, !value); }
		}

		public List<string> RepeaterZonesNumbers
		{
			get { return Lun11M3Lists.RepeaterNumbers(_configuration); }
		}

		public string RepeaterZoneNumber
		{
			get { return Lun11M3Lists.ZoneName(_sirens.repeater[_index], Lun11M3Configuration.FirstWirelessZone); }
			// FirstWirelessZone is the offset between the displayed zone and the stored wireless
			// zone index.
			set { _sirens.repeater[_index] = Lun11M3Lists.ZoneIndex(value, Lun11M3Configuration.FirstWirelessZone); }
		}
	}
}
