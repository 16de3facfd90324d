using System.Collections.Generic;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// An output: its type rules which of its settings apply (the zone of a zone repeater, the
	/// confirmations of a siren, the delays of a forbidden zones output, the groups of the others).
	/// </summary>
	public class OutViewModel : GroupsMaskViewModel
	{
		private readonly Lun11M3Out _out;

		public OutViewModel(Lun11M3Out output, int number, string extenderNumber = "")
		{
			_out = output;
			Number = number;
			ExtenderNumber = extenderNumber;
		}

		public int Number { get; }

		/// <summary>
		/// The extender the output is on, or "-" for the panel's own.
		/// </summary>
		public string ExtenderNumber { get; }

		protected override ushort GroupsMask
		{
			get { return _out.GroupsMask; }
			set { _out.GroupsMask = value; }
		}

		public List<string> Types
		{
			get { return Lun11Lists.OutTypes; }
		}

		public string Type
		{
			get { return Lun11Lists.Name(Types, _out.Type); }
			set { _out.Type = Lun11Lists.Code(Types, value, _out.Type); }
		}

		public List<string> ZonesNumbers
		{
			get { return Lun11M3Lists.PanelZoneNumbers; }
		}

		public string ZoneNumber
		{
			get { return Lun11M3Lists.ZoneName(_out.Zone, 1); }
			set { _out.Zone = Lun11M3Lists.ZoneIndex(value, 1); }
		}

		public bool IsZoneRepeater
		{
			get { return _out.Type == Lun11Lists.OutZoneRepeater; }
		}

		public bool OutsAsSirenKeyFobAck
		{
			get { return Lun11Lists.Bit(_out.Flags, 0); }
			set { _out.Flags = Lun11Lists.SetBit(_out.Flags, 0, value); }
		}

		public bool SirenConfirmAck
		{
			get { return Lun11Lists.Bit(_out.Flags, 1); }
			set { _out.Flags = Lun11Lists.SetBit(_out.Flags, 1, value); }
		}

		public bool OutsAsSirenKeyFobAckVisible
		{
			get { return _out.Type == Lun11M3Lists.OutSiren; }
		}

		public bool IsOutsForbiddenZones
		{
			get { return _out.Type == Lun11Lists.OutForbiddenZones; }
		}

		/// <summary>
		/// Seconds, 0-600.
		/// </summary>
		public ushort ExitDelayOuts
		{
			get { return _out.ExitDelay; }
			set { _out.ExitDelay = value; }
		}

		public ushort ExitTimeOuts
		{
			get { return _out.ExitTime; }
			set { _out.ExitTime = value; }
		}

		public string TextOut
		{
			get { return _out.Text; }
			set { _out.Text = value; }
		}

		public bool IsGroupCheckEnabled
		{
			get { return _out.Type != 0 && !IsZoneRepeater; }
		}
	}
}
