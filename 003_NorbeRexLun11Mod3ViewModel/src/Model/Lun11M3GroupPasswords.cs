/*
 * Holds one group's sixteen key identifiers, each preset to uint.MaxValue so a new instance has no
 * keys.
 */
namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// A group's keys (uint.MaxValue: none).
	/// </summary>
	public class Lun11M3GroupPasswords
	{
		public uint[] IButtonKeys = { uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue,
			uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue,
			uint.MaxValue, uint.MaxValue, uint.MaxValue };
	}
}
