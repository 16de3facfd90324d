namespace NorbeRex.Lun11Mod3.Model.Enums
{
	/// <summary>
	/// Wireless receiver type; 0 means no receiver.
	/// </summary>
	public enum WirelesRecieverTypeEnum : byte
	{
		Unused = 0
	}
}
