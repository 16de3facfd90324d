/*
 * Binds the fire detection block of a configuration: the mode picked by text from two localized
 * entries, the second detector flag and three timeouts, all read and written on the
 * configuration's fire object.
 */
using System.Collections.Generic;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using Languages;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// Fire detection; the sensor reset and waiting times apply to the double alarm mode.
	/// </summary>
	public class FireViewModel : ViewModelBase
	{
		/// <summary>
		/// Static, so the texts are read from Language once, when the class is first used; a later
		/// language switch does not change them.
		/// </summary>
		private static readonly List<string> _modes = new List<string> { Language.FireDetection, Language.FireOnSecondTrigger };

		private readonly Lun11M3Fire _fire;

		public FireViewModel(Lun11M3Configuration configuration)
		{
			_fire = configuration.Fire;
		}

		public List<string> FireModeList
		{
			get { return _modes; }
		}

		public string FireMode
		{
			get { return Lun11Lists.Name(_modes, _fire.Mode); }
			set { _fire.Mode = Lun11Lists.Code(_modes, value, _fire.Mode); }
		}

		public bool DoubleAlarm
		{
			// Mode 1 alone counts as the double alarm mode.
			get { return _fire.Mode == 1; }
		}

		public bool DetectFire2 { get { return _fire.DetectFire2; } set { _fire.DetectFire2 = value; } }

		/// <summary>
		/// Seconds, 10-255.
		/// </summary>
		public byte ResetTimeout { get { return _fire.ResetTimeout; } set { _fire.ResetTimeout = value; } }
		public byte WaitTimeout { get { return _fire.WaitTimeout; } set { _fire.WaitTimeout = value; } }
		public byte WaitForSecondAlarmTimeout { get { return _fire.WaitForSecondAlarmTimeout; } set { _fire.WaitForSecondAlarmTimeout = value; } }
	}
}
