/*
 * Binds the fire detection page to the configuration's Fire settings. Each property reads or
 * writes one field of that object, and DoubleAlarm is derived from Mode.
 */
using System.Collections.Generic;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using Languages;
using NorbeRex.Lun11Mod5.Model;

namespace NorbeRex.Lun11Mod5.ViewModel
{
    /// <summary>
    /// Fire detection; the sensor reset and waiting times apply only to detection on the second
    /// trigger (DoubleAlarm).
    /// </summary>
    public class FireViewModel : ViewModelBase
    {
        readonly Lun11M5Fire _fire;

        public FireViewModel(Lun11M5Configuration configuration)
        {
            // Keeps the Fire object, not the configuration, so assigning a new Lun11M5Fire to the
            // configuration later would not reach this view model.
            _fire = configuration.Fire;
        }

        /// <summary>
        /// Order matters here. DoubleAlarm tests Mode == 1, which the model documents as fire on
        /// second trigger, so FireOnSecondTrigger must stay the second entry.
        /// </summary>
        public List<string> FireModeList { get; } = new List<string> { "Standard", Language.FireOnSecondTrigger };

        public string FireMode
        {
            get { return Lun11Lists.Name(FireModeList, _fire.Mode); }
            set { _fire.Mode = Lun11Lists.Code(FireModeList, value, _fire.Mode); }
        }

        public bool DoubleAlarm
        {
            // Derived from Mode on every read. For example, Mode 0 gives false and Mode 1 gives
            // true.
            get { return _fire.Mode == 1; }
        }

        public bool DetectFire2 { get { return _fire.DetectFire2; } set { _fire.DetectFire2 = value; } }
        public byte ResetTimeout { get { return _fire.ResetTimeout; } set { _fire.ResetTimeout = value; } }
        public byte WaitTimeout { get { return _fire.WaitTimeout; } set { _fire.WaitTimeout = value; } }
        public byte WaitForSecondAlarmTimeout { get { return _fire.WaitForSecondAlarmTimeout; } set { _fire.WaitForSecondAlarmTimeout = value; } }
    }
}
