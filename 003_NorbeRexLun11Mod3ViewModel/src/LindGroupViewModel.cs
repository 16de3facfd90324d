/*
 * Wraps one Lind entry of the configuration, chosen by its index, and builds view models for its
 * zones, numbered on from the Lind zone range. Type and Group turn stored codes into list text
 * through Lun11Lists. IsEnabled and HaveZones decide what the page shows.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using Languages;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// A device on the Lind line: an address module, which has zones, or a Lind-120 of a group; it
	/// works on the RS-485 bus only.
	/// </summary>
	public class LindGroupViewModel : ViewModelBase
	{
		private static readonly List<string> _types = new List<string> { Language.AddressModule, Language.Lind120 };

		private readonly Lun11M3Configuration _configuration;
		private readonly Lun11M3Lind _lind;

		public LindGroupViewModel(Lun11M3Configuration configuration, int index)
		{
			_configuration = configuration;
			_lind = configuration.Linds[index];
			// Panel number of this Lind's first zone is 89 + index * 7. Index 0 gives 89, and
			// index 7 gives 138, whose seven zones end at 144.
			int first = Lun11M3Configuration.FirstLindZone + index * Lun11M3Configuration.LindZoneCount;
			// Each zone view model gets its own panel number, first + i, in model order.
			Zones = _lind.Zones.Select((z, i) => new ZoneViewModel(z, first + i)).ToList();
		}

		public List<ZoneViewModel> Zones { get; }

		public bool IsEnabled
		{
			// Same test as LindsViewModel.BusEnabled: only bus type 1 enables the row.
			get { return _configuration.BusType == 1; }
		}

		public string Description
		{
			get { return Language.BusType + ": 1-Wire"; }
		}

		public bool Enabled
		{
			get { return _lind.Enabled; }
			set { _lind.Enabled = value; }
		}

		public List<string> Types
		{
			get { return _types; }
		}

		public string Type
		{
			get { return Lun11Lists.Name(_types, _lind.Type); }
			set { _lind.Type = Lun11Lists.Code(_types, value, _lind.Type); }
		}

		public List<string> Groups
		{
			get { return Lun11Lists.Numbers1To16; }
		}

		public string Group
		{
			get { return Lun11Lists.Name(Groups, _lind.Group); }
			set { _lind.Group = Lun11Lists.Code(Groups, value, _lind.Group); }
		}

		public bool TamperEnableTan
		{
			get { return _lind.TamperEnable; }
			set { _lind.TamperEnable = value; }
		}

		/// <summary>
		/// An enabled address module.
		/// </summary>
		public bool HaveZones
		{
			// Both conditions must hold. A disabled device with type 0, or an enabled device of
			// any other type code, shows no zones.
			get { return _lind.Enabled && _lind.Type == 0; }
		}
	}
}
