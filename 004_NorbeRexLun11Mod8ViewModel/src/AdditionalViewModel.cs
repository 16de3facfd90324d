using System.Collections.Generic;
using System.Globalization;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod8.Model;

namespace NorbeRex.Lun11Mod8.ViewModel
{
    /// <summary>
    /// Additional settings of the mod8: the secret key and the address bus type, besides the Lun 11
    /// ones.
    /// </summary>
    public class AdditionalViewModel : Lun11AdditionalViewModel
    {
        readonly Lun11M8Configuration _mod8;

        public AdditionalViewModel(Lun11M8Configuration configuration)
            : base(configuration)
        {
            _mod8 = configuration;
        }

        /// <summary>
        /// 16 hex digits; empty text is key 0.
        /// </summary>
        public string SecureKeySecret
        {
            get { return _mod8.SecureKeySecret == 0 ? string.Empty : _mod8.SecureKeySecret.ToString("X16"); }
            set { _mod8.SecureKeySecret = string.IsNullOrEmpty(value) ? 0 : ulong.Parse(value, NumberStyles.AllowHexSpecifier); }
        }

        /// <summary>
        /// Address bus types by stored code; extenders, keyboards and the vandal-proof reader need
        /// RS-485.
        /// </summary>
        public List<string> ModeMonRsList { get; } = new List<string> { "1-Wire", "RS-485" };

        public string ModeMonRs
        {
            get { return Lun11Lists.Name(ModeMonRsList, _mod8.BusType); }
            set { _mod8.BusType = Lun11Lists.Code(ModeMonRsList, value, _mod8.BusType); }
        }
    }
}
