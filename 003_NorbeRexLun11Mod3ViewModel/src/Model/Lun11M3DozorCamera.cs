namespace NorbeRex.Lun11Mod3.Model
{
	/// <summary>
	/// The Dozor camera: Resolution and MemoryFrames are indices into the view model's lists,
	/// TimerDoPhoto the picture rate in seconds, PhotoAmount the pictures per event.
	/// </summary>
	public class Lun11M3DozorCamera
	{
		public bool Enable;
		public byte Resolution;
		public byte MemoryFrames;
		public byte TimerDoPhoto = 1;
		public byte PhotoAmount = 1;
		public CameraEventSettings cameraEventSettings = new CameraEventSettings();
	}
}
