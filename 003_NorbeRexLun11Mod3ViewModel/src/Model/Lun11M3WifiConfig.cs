using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// The Wi-Fi module: Enable 0 is LAN mode; Uart is the connector it sits on (255: none).
	/// </summary>
	public class Lun11M3WifiConfig
	{
		public byte Enable;
		public byte Uart;
		[MaxLength(32)]
		public string Ssid = string.Empty;
		[MaxLength(32)]
		public string Password = string.Empty;
	}
}
