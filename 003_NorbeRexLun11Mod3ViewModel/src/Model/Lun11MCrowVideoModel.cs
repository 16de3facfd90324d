namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// A Crow camera: StateMode bit 0 is active, bits 1-6 the wireless zone index it is linked to
	/// (above 47: none).
	/// </summary>
	public class Lun11MCrowVideoModel
	{
		public byte StateMode = 0x7E;
		public CameraEventSettings cameraEventSettings = new CameraEventSettings();
	}
}
