namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// What the view models are built on: the configuration being edited and a snapshot of it,
	/// which their change flags compare against.
	/// </summary>
	public abstract class BaseLun11M3ConfigurationProxy
	{
		/// <summary>
		/// The snapshot, a proxy of the same type.
		/// </summary>
		public abstract BaseLun11M3ConfigurationProxy GetOriginalLunConfigurationProxy();

		/// <summary>
		/// Takes the snapshot of the configuration, the wireless sections included.
		/// </summary>
		public abstract void CloneWireless();

		/// <summary>
		/// Takes the snapshot of the key list.
		/// </summary>
		public abstract void CloneKeysPasswords();
	}
}
