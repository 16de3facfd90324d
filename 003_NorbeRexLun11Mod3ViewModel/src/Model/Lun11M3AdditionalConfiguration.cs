namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// The key list of the keys and passwords view model, per group.
	/// </summary>
	public class Lun11M3AdditionalConfiguration
	{
		public Lun11M3GroupPasswords[] GroupPasswords = Lun11M3Configuration.New<Lun11M3GroupPasswords>(Lun11M3Configuration.GroupCount);
	}
}
