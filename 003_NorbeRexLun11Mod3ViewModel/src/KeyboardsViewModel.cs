using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The keyboards in use (the first KeyboardsCount) and their zones. With the Lind-120 on the
	/// line, at most half of the keyboards can be used.
	/// </summary>
	public class KeyboardsViewModel : ViewModelBase
	{
		private readonly Lun11M3Configuration _configuration;
		private readonly List<KeyboardViewModel> _keyboards;

		public KeyboardsViewModel(Lun11M3Configuration configuration)
		{
			_configuration = configuration;
			_keyboards = Enumerable.Range(0, configuration.Keyboards.Length).Select(i => new KeyboardViewModel(configuration, i)).ToList();
		}

		private int MaxCount
		{
			get { return _configuration.Lind120 ? Lun11M3Configuration.KeyboardCount / 2 : Lun11M3Configuration.KeyboardCount; }
		}

		public List<string> KeyboardsNumbers
		{
			get { return Lun11Lists.Range(0, MaxCount); }
		}

		public string KeyboardsCount
		{
			get { return _configuration.KeyboardsCount.ToString(CultureInfo.InvariantCulture); }
			set { _configuration.KeyboardsCount = byte.Parse(value, CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// Turning the Lind-120 on cuts the keyboard count to what is left.
		/// </summary>
		public bool CheckLind120
		{
			get { return _configuration.Lind120; }
			set
			{
				_configuration.Lind120 = value;
				if (_configuration.KeyboardsCount > MaxCount)
					_configuration.KeyboardsCount = (byte)MaxCount;
			}
		}

		public bool CheckLindNotifSound
		{
			get { return _configuration.LindNotificationSound; }
			set { _configuration.LindNotificationSound = value; }
		}

		public IEnumerable<KeyboardViewModel> Keyboards
		{
			get { return _keyboards.Take(_configuration.KeyboardsCount); }
		}

		/// <summary>
		/// The zones of the keyboards in use.
		/// </summary>
		public List<ZoneViewModel> Zones
		{
			get
			{
				var zones = new List<ZoneViewModel>();
				for (int k = 0; k < _configuration.KeyboardsCount; k++)
				{
					for (int z = 0; z < Lun11M3Configuration.KeyboardZoneCount; z++)
					{
						int number = Lun11M3Configuration.FirstKeyboardZone + k * Lun11M3Configuration.KeyboardZoneCount + z;
						zones.Add(new ZoneViewModel(_configuration.Keyboards[k].Zones[z], number, k + 1));
					}
				}
				return zones;
			}
		}
	}
}
