using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// The telephone line communicator. DialMode: 0 tone, 1 pulse; times in seconds.
	/// </summary>
	public class Lun11M3Tk17
	{
		public bool Enabled;
		public bool LineBusy = true;
		public bool Wait425 = true;
		public byte DialMode;
		[MaxLength(15)]
		public string FirstPCNOrlan = string.Empty;
		[MaxLength(15)]
		public string SecondPCNOrlan = string.Empty;
		public byte WaitPreDial = 3;
		public byte WaitHandshake = 30;
		public byte DialAttempt = 3;
		public byte KissOffAttempt = 3;
	}
}
