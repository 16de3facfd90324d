namespace NorbeRex.Lun11Mod3.Model.Enums
{
	/// <summary>
	/// Group type, as Lun11M3Group.GroupType stores it.
	/// </summary>
	public enum GroupsType : byte
	{
		NotUsed = 0,
		Perimeter = 1,
		Internal = 2,
		Fire = 3,
		Hours24 = 4,
		Crow = 5
	}
}
