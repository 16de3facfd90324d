using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// The second sensor on a wired zone's line (zone doubling): it shares that zone's line and
    /// can be set while that zone is in use.
    /// </summary>
    public class AddZoneViewModel : ZoneViewModelBase
    {
        private readonly ZoneSettings _mainZone;

        public AddZoneViewModel(ZoneSettings zone, ZoneSettings mainZone, int number) : base(zone, number)
        {
            _mainZone = mainZone;
        }

        public bool IsEnableZoneLine => _mainZone.Type != Choices.ZoneNotUsed;

        public override List<string> Lines => new List<string> { Line };

        public override string Line => Choices.LineTypes.ElementAtOrDefault(_mainZone.Line);
    }
}
