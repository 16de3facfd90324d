/*
 * Binds the Linds page. LindsViewModel creates one LindGroupViewModel per entry of the
 * configuration's Linds array, and each of these reads and writes its Lun11M5Lind and wraps that
 * Lind's zones as ZoneViewModels. Zone numbers continue past the panel, extender and keyboard
 * zones, so Lind zones never share a number with those. IsEnabled and BusEnabled both test BusType
 * == 1 on every read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using Languages;
using NorbeRex.Lun11Mod5.Model;

namespace NorbeRex.Lun11Mod5.ViewModel
{
    /// <summary>
    /// One Lind on the RS-485 bus. A Lind keyboard belongs to one group; an address module has
    /// zones instead.
    /// </summary>
    public class LindGroupViewModel : ViewModelBase
    {
        /// <summary>
        /// Code 2 matches the third entry of LindTypes, the address module, and HaveZones compares
        /// Type against it.
        /// </summary>
        public const int AddressModule = 2;

        static readonly List<string> LindTypes = new List<string> { "Lind-9", "Lind-11", Language.AddressModule };

        readonly Lun11M5Configuration _configuration;
        readonly Lun11M5Lind _lind;

        public LindGroupViewModel(Lun11M5Configuration configuration, int index)
        {
            _configuration = configuration;
            _lind = configuration.Linds[index];
            // Each Lind starts LindZoneCount (4) numbers after the one before it. Lind index 2
            // therefore starts 8 numbers after Lind index 0, and its zones take first to first +
            // 3.
            int first = Lun11Configuration.ZoneCount + Lun11Configuration.ExtenderCount * Lun11Configuration.ExtenderZoneCount
                + Lun11Configuration.KeyboardCount * Lun11Configuration.KeyboardZoneCount + index * Lun11M5Configuration.LindZoneCount + 1;
            Zones = _lind.Zones.Select((z, i) => new ZoneViewModel(z, first + i)).ToList();
        }

        public List<ZoneViewModel> Zones { get; }

        public bool IsEnabled
        {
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

        public List<string> Types { get { return LindTypes; } }

        public string Type
        {
            get { return Lun11Lists.Name(LindTypes, _lind.Type); }
            set { _lind.Type = Lun11Lists.Code(LindTypes, value, _lind.Type); }
        }

        public bool HaveZones
        {
            // Zones apply only to an enabled address module; any other type, or a disabled Lind,
            // hides them.
            get { return _lind.Enabled && _lind.Type == AddressModule; }
        }

        public List<string> Groups { get { return Lun11Lists.Numbers1To16; } }

        public string Group
        {
            get { return _lind.Group.ToString(CultureInfo.InvariantCulture); }
            // byte.Parse throws on text that is not a number from 0 to 255. The Groups list offers
            // only Lun11Lists.Numbers1To16.
            set { _lind.Group = byte.Parse(value, CultureInfo.InvariantCulture); }
        }

        public bool TamperEnableTan
        {
            get { return _lind.Tamper; }
            set { _lind.Tamper = value; }
        }
    }

    /// <summary>
    /// The Linds; they work only on the RS-485 bus.
    /// </summary>
    public class LindsViewModel : ViewModelBase
    {
        readonly Lun11M5Configuration _configuration;

        public LindsViewModel(Lun11M5Configuration configuration)
        {
            _configuration = configuration;
            Linds = new ObservableCollection<LindGroupViewModel>(
                Enumerable.Range(0, configuration.Linds.Length).Select(i => new LindGroupViewModel(configuration, i)));
        }

        public ObservableCollection<LindGroupViewModel> Linds { get; }

        public bool BusEnabled
        {
            get { return _configuration.BusType == 1; }
        }
    }
}
