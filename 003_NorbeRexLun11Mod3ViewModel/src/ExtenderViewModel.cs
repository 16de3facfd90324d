/*
 * Shows one zone extender of a configuration: its enable flag, type and battery control, and its
 * zones numbered across the whole panel. The extender may be switched only while the
 * configuration's bus type is 1, which IsEnabled checks on every read.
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
	/// A zone extender; it works on the RS-485 bus only.
	/// </summary>
	public class ExtenderViewModel : ViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;
		private readonly Lun11M3Extender _extender;

		public ExtenderViewModel(Lun11M3Configuration configuration, int index)
		{
			_configuration = configuration;
			_extender = configuration.Extenders[index];
			Number = index + 1;
			// Extenders take consecutive zone blocks: with FirstExtenderZone F and
			// ExtenderZoneCount C, index 2 starts at F + 2C and its zone i gets number F + 2C + i.
			int first = Lun11M3Configuration.FirstExtenderZone + index * Lun11M3Configuration.ExtenderZoneCount;
			Zones = _extender.Zones.Select((z, i) => new ZoneViewModel(z, first + i)).ToList();
		}

		public int Number { get; }

		public List<ZoneViewModel> Zones { get; }

		public bool IsEnabled
		{
			get { return _configuration.BusType == 1; }
		}

		/// <summary>
		/// Why the extender cannot be enabled.
		/// </summary>
		public string Description
		{
			// The text always names 1-Wire, though IsEnabled is false for any bus type other than
			// 1.
			get { return Language.BusType + ": 1-Wire"; }
		}

		public bool Enabled
		{
			get { return _extender.Enabled; }
			set { _extender.Enabled = value; }
		}

		public List<string> Types
		{
			get { return Lun11Lists.ExtenderTypes; }
		}

		public string Type
		{
			get { return Lun11Lists.Name(Lun11Lists.ExtenderTypes, _extender.Type); }
			set { _extender.Type = Lun11Lists.Code(Lun11Lists.ExtenderTypes, value, _extender.Type); }
		}

		/// <summary>
		/// The H type, which has battery control.
		/// </summary>
		public bool H_Extender
		{
			// Type code 1 alone counts as the H type; the battery control option applies to it.
			get { return _extender.Type == 1; }
		}

		public bool ExtenderAKBControlEnable
		{
			get { return _extender.AkbControl; }
			set { _extender.AkbControl = value; }
		}
	}
}
