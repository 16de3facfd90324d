using System.ComponentModel.DataAnnotations;

namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// A user's key (uint.MaxValue: none), code and forced (duress) code.
	/// </summary>
	public class Lun11M3Key
	{
		public uint ButtonKey = uint.MaxValue;
		[MaxLength(4)]
		public string UserCode = string.Empty;
		[MaxLength(4)]
		public string ForceUserCode = string.Empty;
	}
}
