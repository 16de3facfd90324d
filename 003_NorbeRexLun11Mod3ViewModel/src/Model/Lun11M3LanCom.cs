/*
 * Holds the wired network settings with defaults: the module's own address, gateway, mask and two
 * DNS servers as text capped at 15 characters, two server address and port pairs, separate connect
 * and send retry counts, and its own address and port next to the video switch.
 */
using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// The LAN channel: the module's address (unless DHCP), servers, retries and image sending.
	/// </summary>
	public class Lun11M3LanCom
	{
		public bool Dhcp = true;
		[MaxLength(15)]
		public string SelfIP = "192.168.0.10";
		[MaxLength(15)]
		public string GateWay = "192.168.0.1";
		[MaxLength(15)]
		public string SubNetMask = "255.255.255.0";
		[MaxLength(15)]
		public string PrimaryDNS = "192.168.0.1";
		[MaxLength(15)]
		public string SecondaryDNS = "8.8.8.8";
		public byte CountConnectAttempts = 3;
		[MaxLength(32)]
		public string FirstIP = string.Empty;
		public ushort FirstPort = 5000;
		[MaxLength(32)]
		public string SecondIP = string.Empty;
		public ushort SecondPort = 5000;
		/// <summary>
		/// 4-255.
		/// </summary>
		public byte CountSendAttempts = 4;
		public byte ConfirmationTimeout = 30;
		public bool EnabledVideo;
		[MaxLength(32)]
		public string VideoIP = string.Empty;
		public ushort VideoPort = 5000;
	}
}
