using System.Collections.Generic;
using NorbeRex.Lun11Mod3.Model;
using NorbeRex.Lun11Mod3.ViewModel;

namespace NorbeRex.Lun11Mod3
{
	/// <summary>
	/// One of the panel's own zones, which may also be a gas detector.
	/// </summary>
	public class NewOwnZoneViewModel : ZoneViewModel
	{
		public NewOwnZoneViewModel(Lun11M3Zone zone, int number)
			: base(zone, number)
		{
		}

		public override List<string> Types
		{
			get { return Lun11M3Lists.OwnZoneTypes; }
		}

		/// <summary>
		/// False for a gas detector zone, whose silent, quick arming, push time and description
		/// the page locks.
		/// </summary>
		public bool DisableGazDetect
		{
			get { return Zone.Type != Lun11M3Lists.ZoneGas; }
		}
	}
}
