/*
 * Holds the mobile data channel's settings as public fields with defaults: two server address and
 * port pairs, the access point login, a separate login used for updates, and a third address and
 * port next to the video switch. The MaxLength attributes mark a 32-character limit, and every
 * string starts empty rather than null.
 */
using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// The mobile data channel. NetworkType: 0 VPN, 1 Internet.
	/// </summary>
	public class Lun11M3Gprs
	{
		public bool Enabled;
		[MaxLength(32)]
		public string FirstIP = string.Empty;
		/// <summary>
		/// Each port defaults to 5000; as a ushort it can hold 0-65535.
		/// </summary>
		public ushort FirstPort = 5000;
		[MaxLength(32)]
		public string SecondIP = string.Empty;
		public ushort SecondPort = 5000;
		public byte NetworkType;
		[MaxLength(32)]
		public string APN = string.Empty;
		[MaxLength(32)]
		public string UserName = string.Empty;
		[MaxLength(32)]
		public string Password = string.Empty;
		public byte CountAttempts = 3;
		public byte ConfirmationTimeout = 30;
		public bool Roaming;
		[MaxLength(32)]
		public string UpdateApn = string.Empty;
		[MaxLength(32)]
		public string UpdateUserName = string.Empty;
		[MaxLength(32)]
		public string UpdatePassword = string.Empty;
		public bool EnabledVideo;
		[MaxLength(32)]
		public string ThirdIP = string.Empty;
		public ushort ThirdPort = 5000;
		public bool SendTestWhenSessionStarted;
	}
}
