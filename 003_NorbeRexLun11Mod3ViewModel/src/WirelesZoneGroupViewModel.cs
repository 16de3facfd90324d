using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using Languages;
using NorbeRex.Lun11Mod3.Model;
using NorbeRex.Lun11Mod3.Model.Enums;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Extensions;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// One wireless zone row. The types a receiver does not support are not offered (RC-60 only on
	/// receiver 8, the radio repeater only on the LunR family, the keyboard zone only on Crow). The
	/// terminal of a zone (Ajax MRR-101) is another wireless zone; a zone that serves as one shows
	/// the terminal description and has no terminal of its own.
	/// </summary>
	public class WirelesZoneGroupViewModel : DecoratorViewModelBase
	{
		private static readonly List<string> _sensivities = new List<string> { Languages.Language.Low, "Normal", Languages.Language.High };

		private readonly int _index;

		public WirelesZoneGroupViewModel(BaseLun11M3ConfigurationProxy model, int index)
			: base(model)
		{
			_index = index;
		}

		/// <summary>
		/// Raised with the zone index when the terminal changes, since other rows depend on it.
		/// </summary>
		public event EventHandler<GenericEventArgs<int>> EventTerminalChanged;

		/// <summary>
		/// Raised with the zone index when the identifier changes.
		/// </summary>
		public event EventHandler<GenericEventArgs<int>> EventVerifyId;

		private Lun11M3Configuration Configuration
		{
			get { return ((Lun11M3ConfigurationProxy)_model).Configuration; }
		}

		private Lun11M3WirelessZone Zone
		{
			get { return Configuration.WirelessZones[_index]; }
		}

		private byte TypeCode
		{
			get { return (byte)(Zone.ZoneTypeAndSilentAndKeyFob & 0x0F); }
		}

		/// <summary>
		/// Row number, one-based.
		/// </summary>
		public int Number
		{
			get { return _index + 1; }
		}

		/// <summary>
		/// The panel zone number.
		/// </summary>
		public string NumberTxt
		{
			get { return Lun11M3Lists.ZoneName((byte)_index, Lun11M3Configuration.FirstWirelessZone); }
		}

		public List<string> Types
		{
			get
			{
				byte receiver = Configuration.WirelessZonesRecieverType;
				bool lunR = receiver == (byte)Resources.Lun14v5 || receiver == (byte)Resources.Pro4kOhrDuo || receiver == (byte)Resources.PironR2;
				return Lun11M3Lists.WirelessZoneTypes
					.Where(t => (t.Key != Lun11M3Lists.WirelessRc60 || receiver == 8)
						&& (t.Key != Lun11M3Lists.WirelessRepeater || lunR)
						&& (t.Key != Lun11M3Lists.WirelessKeyboard || receiver == (byte)Resources.Crow))
					.Select(t => t.Value).ToList();
			}
		}

		/// <summary>
		/// A type without bypass clears the bypass, a type without silent alarm clears silent.
		/// </summary>
		public string Type
		{
			get
			{
				string type;
				return Lun11M3Lists.WirelessZoneTypes.TryGetValue(TypeCode, out type) ? type : string.Empty;
			}
			set
			{
				if (!Lun11M3Lists.WirelessZoneTypes.ContainsValue(value))
					return;
				Zone.ZoneTypeAndSilentAndKeyFob = (byte)((Zone.ZoneTypeAndSilentAndKeyFob & 0xF0) | Lun11M3Lists.WirelessZoneTypes.KeyByValue(value));
				if (!IsArmReadyBypass)
					ArmReadyBypass = false;
				if (!IsEnabledSilent)
					Silent = false;
			}
		}

		public bool Silent
		{
			get { return (Zone.ZoneTypeAndSilentAndKeyFob & 0x10) != 0; }
			set { Zone.ZoneTypeAndSilentAndKeyFob = Lun11Lists.SetBit(Zone.ZoneTypeAndSilentAndKeyFob, 4, value); }
		}

		/// <summary>
		/// Fire zones and unused zones sound always.
		/// </summary>
		public bool IsEnabledSilent
		{
			get
			{
				byte type = TypeCode;
				return type != Lun11M3Lists.WirelessFire && type != Lun11M3Lists.WirelessFireSecondAlarm && type != Lun11M3Lists.WirelessNotUsed;
			}
		}

		public bool ArmReadyBypass
		{
			get { return Lun11Lists.Bit(Zone.Flags, 0); }
			set { Zone.Flags = Lun11Lists.SetBit(Zone.Flags, 0, value); }
		}

		/// <summary>
		/// Only entry/exit and instant zones may be bypassed when arming.
		/// </summary>
		public bool IsArmReadyBypass
		{
			get { return TypeCode == Lun11M3Lists.ZoneEntryExit || TypeCode == Lun11M3Lists.ZoneInstant; }
		}

		public bool DoorBell
		{
			get { return Lun11Lists.Bit(Zone.Flags, 1); }
			set { Zone.Flags = Lun11Lists.SetBit(Zone.Flags, 1, value); }
		}

		/// <summary>
		/// One-based group number.
		/// </summary>
		public byte Group
		{
			get { return (byte)(Zone.Group + 1); }
			set { Zone.Group = (byte)(value - 1); }
		}

		public string TextSms
		{
			get { return Zone.TextSms; }
			set { Zone.TextSms = value; }
		}

		/// <summary>
		/// Identifier as hex text (empty: none).
		/// </summary>
		public string WirelesZoneID
		{
			get { return Lun11Lists.HexId(Zone.SensorId); }
			set
			{
				Zone.SensorId = Lun11Lists.ParseHexId(value);
				EventVerifyId?.Invoke(this, new GenericEventArgs<int>(_index));
			}
		}

		/// <summary>
		/// Identifier of a Crow sensor, as decimal text (empty: none).
		/// </summary>
		public string NewWirelesZoneID
		{
			get { return Zone.SensorId == uint.MaxValue ? string.Empty : Zone.SensorId.ToString(CultureInfo.InvariantCulture); }
			set
			{
				Zone.SensorId = Lun11M3Lists.ParseDecimalId(value, Zone.SensorId);
				EventVerifyId?.Invoke(this, new GenericEventArgs<int>(_index));
			}
		}

		public List<string> RepeaterZonesNumbers
		{
			get { return Lun11M3Lists.RepeaterNumbers(Configuration); }
		}

		public string RepeaterZoneNumber
		{
			get { return Lun11M3Lists.ZoneName(Zone.Repeater, Lun11M3Configuration.FirstWirelessZone); }
			set { Zone.Repeater = Lun11M3Lists.ZoneIndex(value, Lun11M3Configuration.FirstWirelessZone); }
		}

		/// <summary>
		/// A zone in use that is no repeater itself can go through one.
		/// </summary>
		public bool IsRepeaterEnabled
		{
			get { return TypeCode != Lun11M3Lists.WirelessRepeater && TypeCode != Lun11M3Lists.WirelessNotUsed; }
		}

		/// <summary>
		/// "Not used" and the other wireless zones.
		/// </summary>
		public List<string> TerminalZonesNumbers
		{
			get
			{
				var list = new List<string> { Languages.Language.NotUse };
				for (byte i = 0; i < Configuration.WirelessZones.Length; i++)
				{
					if (i != _index)
						list.Add(Lun11M3Lists.ZoneName(i, Lun11M3Configuration.FirstWirelessZone));
				}
				return list;
			}
		}

		public string TerminalZoneNumber
		{
			get { return Lun11M3Lists.ZoneName(Zone.Terminal, Lun11M3Configuration.FirstWirelessZone); }
			set
			{
				Zone.Terminal = Lun11M3Lists.ZoneIndex(value, Lun11M3Configuration.FirstWirelessZone);
				EventTerminalChanged?.Invoke(this, new GenericEventArgs<int>(_index));
			}
		}

		/// <summary>
		/// Another zone's terminal is this zone.
		/// </summary>
		public bool TerminalDescription
		{
			get { return Configuration.WirelessZones.Where((z, i) => i != _index && Lun11M3Lists.IsWirelessZoneInUse(Configuration, i)).Any(z => z.Terminal == _index); }
		}

		public bool IsTerminalEnabled
		{
			get { return !TerminalDescription && TypeCode != Lun11M3Lists.WirelessNotUsed; }
		}

		/// <summary>
		/// Normally open (false) or closed (true) terminal contact.
		/// </summary>
		public bool Inverse
		{
			get { return Lun11Lists.Bit(Zone.Flags, 2); }
			set { Zone.Flags = Lun11Lists.SetBit(Zone.Flags, 2, value); }
		}

		public bool IsInverseEnabled
		{
			get { return Zone.Terminal != byte.MaxValue; }
		}

		public List<string> SensivityList
		{
			get { return _sensivities; }
		}

		public string Sensivity
		{
			get { return Lun11Lists.Name(_sensivities, Zone.Sensivity); }
			set { Zone.Sensivity = Lun11Lists.Code(_sensivities, value, Zone.Sensivity); }
		}
	}
}
