using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// The voice channel: monitoring station numbers, retries and remote control numbers.
	/// </summary>
	public class Lun11M3Voice
	{
		public bool Enabled;
		[MaxLength(15)]
		public string FirstPCNOrlan = string.Empty;
		[MaxLength(15)]
		public string SecondPCNOrlan = string.Empty;
		public byte CountAttempts = 3;
		public byte AckTimeout = 30;
		[MaxLength(15)]
		public string FirstQueryOrlan = string.Empty;
		[MaxLength(15)]
		public string SecondQueryOrlan = string.Empty;
		public bool Roaming;
	}
}
