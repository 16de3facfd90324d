/*
 * Binds one entry of the configuration's WirelessOuts array to the page. The base OutViewModel
 * gets that same entry with a one-based number. The properties here read and write the entry's Id
 * and Repeater fields directly. The repeater list and the enable flag are worked out from the
 * whole configuration on every get.
 */
using System.Collections.Generic;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// A wireless output: an output with its hex identifier and the repeater it goes through.
	/// </summary>
	public class WirelessOutputViewModel : OutViewModel
	{
		private readonly Lun11M3Configuration _configuration;
		private readonly Lun11M3WirelessOut _out;

		public WirelessOutputViewModel(Lun11M3Configuration configuration, int index)
			: base(configuration.WirelessOuts[index], index + 1)
		{
			_configuration = configuration;
			_out = configuration.WirelessOuts[index];
		}

		public string WirelessOutputId
		{
			get { return Lun11Lists.HexId(_out.Id); }
			set { _out.Id = Lun11Lists.ParseHexId(value); }
		}

		public List<string> RepeaterZonesNumberList
		{
			get { return Lun11M3Lists.RepeaterNumbers(_configuration); }
		}

		public string RepeaterZoneNumber
		{
			// Getter and setter both pass FirstWirelessZone, so the stored Repeater and the shown
			// zone name are converted against the same first wireless zone.
			get { return Lun11M3Lists.ZoneName(_out.Repeater, Lun11M3Configuration.FirstWirelessZone); }
			set { _out.Repeater = Lun11M3Lists.ZoneIndex(value, Lun11M3Configuration.FirstWirelessZone); }
		}

		public bool IsRepeaterEnabled
		{
			get { return Lun11M3Lists.HasRepeaters(_configuration); }
		}
	}
}
