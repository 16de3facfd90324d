/*
 * Binds the mobile data channel block of a configuration, with operator presets supplied through
 * OperatorChoiceViewModelBase. Three server addresses and ports, the network type, access
 * settings, retry, roaming, update access and video flags map straight onto the configuration's
 * Gprs object. Ports are edited as text and parsed by Lun11M3Lists.Port, which also receives the
 * current port. The network type chosen here also decides whether AdditionalViewModel offers SNTP
 * time sync.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The mobile data channel. NetworkType (VPN) and NetworkType2 (Internet) are the two radio
	/// buttons of one setting; ports are text, checked by the page.
	/// </summary>
	public class GprsViewModel : OperatorChoiceViewModelBase
	{
		private readonly Lun11M3Gprs _gprs;

		public GprsViewModel(Lun11M3Configuration configuration, ObservableCollection<OperatorViewModel> operators)
			: base(configuration, operators)
		{
			_gprs = configuration.Gprs;
		}

		public bool Enabled { get { return _gprs.Enabled; } set { _gprs.Enabled = value; } }
		public string FirstIP { get { return _gprs.FirstIP; } set { _gprs.FirstIP = value; } }
		public string SecondIP { get { return _gprs.SecondIP; } set { _gprs.SecondIP = value; } }
		public string ThirdIP { get { return _gprs.ThirdIP; } set { _gprs.ThirdIP = value; } }

		public string FirstPort
		{
			get { return _gprs.FirstPort.ToString(CultureInfo.InvariantCulture); }
			// The typed text and the current port both go to Lun11M3Lists.Port, whose result
			// replaces the port; SecondPort and ThirdPort work the same way.
			set { _gprs.FirstPort = Lun11M3Lists.Port(value, _gprs.FirstPort); }
		}

		public string SecondPort
		{
			get { return _gprs.SecondPort.ToString(CultureInfo.InvariantCulture); }
			set { _gprs.SecondPort = Lun11M3Lists.Port(value, _gprs.SecondPort); }
		}

		public string ThirdPort
		{
			get { return _gprs.ThirdPort.ToString(CultureInfo.InvariantCulture); }
			set { _gprs.ThirdPort = Lun11M3Lists.Port(value, _gprs.ThirdPort); }
		}

		/// <summary>
		/// VPN; setting false leaves the choice to the other button.
		/// </summary>
		public bool NetworkType
		{
			get { return _gprs.NetworkType == 0; }
			set { if (value) _gprs.NetworkType = 0; }
		}

		/// <summary>
		/// Internet.
		/// </summary>
		public bool NetworkType2
		{
			get { return _gprs.NetworkType == 1; }
			// Like NetworkType, false is ignored; a stored value other than 0 or 1 shows neither
			// button checked.
			set { if (value) _gprs.NetworkType = 1; }
		}

		public string APN { get { return _gprs.APN; } set { _gprs.APN = value; } }
		public string UserName { get { return _gprs.UserName; } set { _gprs.UserName = value; } }
		public string Password { get { return _gprs.Password; } set { _gprs.Password = value; } }
		/// <summary>
		/// Retry count and confirmation timeout are stored exactly as bound, with no range checks
		/// here.
		/// </summary>
		public byte CountAttempts { get { return _gprs.CountAttempts; } set { _gprs.CountAttempts = value; } }
		public byte ConfirmationTimeout { get { return _gprs.ConfirmationTimeout; } set { _gprs.ConfirmationTimeout = value; } }
		public bool GPRSRoaming { get { return _gprs.Roaming; } set { _gprs.Roaming = value; } }
		public string UpdateApn { get { return _gprs.UpdateApn; } set { _gprs.UpdateApn = value; } }
		public string UpdateUserName { get { return _gprs.UpdateUserName; } set { _gprs.UpdateUserName = value; } }
		public string UpdatePassword { get { return _gprs.UpdatePassword; } set { _gprs.UpdatePassword = value; } }
		public bool EnabledVideo { get { return _gprs.EnabledVideo; } set { _gprs.EnabledVideo = value; } }
		public bool SendTestWhenSessionStarted { get { return _gprs.SendTestWhenSessionStarted; } set { _gprs.SendTestWhenSessionStarted = value; } }
	}
}
