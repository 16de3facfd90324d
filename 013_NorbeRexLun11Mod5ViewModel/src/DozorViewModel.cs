/*
 * Binds the Dozor page and two camera pages to the configuration model. DozorViewModel and
 * DozorCameraViewModel read and write fields of one Lun11M5Configuration, and each works out
 * CrowDisable from its Wireless receiver on every read. The two camera view models derive from
 * Lun11CameraEventViewModel and give it their camera through the Camera override:
 * DozorCameraViewModel gives the configuration's DozorCamera, and CrowVideoViewModel gives the
 * camera passed to its constructor. Choice properties pair a list of display strings with
 * Lun11Lists.Name for reading and Lun11Lists.Code for writing. DozorCameraViewModel borrows
 * CrowVideoViewModel.Resolutions, so both pages offer the same picture sizes.
 */
using System.Collections.Generic;
using System.Globalization;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun11;
using Languages;
using NorbeRex.Lun11Mod5.Model;

namespace NorbeRex.Lun11Mod5.ViewModel
{
    /// <summary>
    /// Dozor; it cannot be turned on with a Crow receiver (CrowDisable).
    /// </summary>
    public class DozorViewModel : ViewModelBase
    {
        readonly Lun11M5Configuration _configuration;

        public DozorViewModel(Lun11M5Configuration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Computed on each read rather than stored, so it follows whatever receiver Wireless holds
        /// at that moment.
        /// </summary>
        public bool CrowDisable { get { return !Lun11Receiver.IsCrow(_configuration.Wireless); } }

        public bool Enabled { get { return _configuration.DozorEnabled; } set { _configuration.DozorEnabled = value; } }
    }

    /// <summary>
    /// Dozor's camera: picture size, frames kept in memory, picture rate and count (at most the
    /// frames in memory), and what makes it take pictures.
    /// </summary>
    public class DozorCameraViewModel : Lun11CameraEventViewModel
    {
        readonly Lun11M5Configuration _configuration;

        public DozorCameraViewModel(Lun11M5Configuration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Gives the base class the Dozor camera, so the event settings it handles act on
        /// DozorCamera.
        /// </summary>
        protected override Lun11Camera Camera { get { return _configuration.DozorCamera; } }

        public bool CrowDisable { get { return !Lun11Receiver.IsCrow(_configuration.Wireless); } }

        public bool Enabled { get { return _configuration.DozorCameraEnabled; } set { _configuration.DozorCameraEnabled = value; } }

        /// <summary>
        /// Returns the static list shared with CrowVideoViewModel; changing that list changes both
        /// pages.
        /// </summary>
        public List<string> Types { get { return CrowVideoViewModel.Resolutions; } }

        public string Resolution
        {
            get { return Lun11Lists.Name(Types, Camera.Resolution); }
            set { Camera.Resolution = Lun11Lists.Code(Types, value, Camera.Resolution); }
        }

        /// <summary>
        /// The model stores DozorMemoryStorage as an index into this list, so code 0 stands for 1
        /// frame and code 3 for 8 frames.
        /// </summary>
        public List<string> CameraMemoryStorageList { get; } = new List<string> { "1", "2", "4", "8", "16" };

        public string CameraMemoryStorage
        {
            get { return Lun11Lists.Name(CameraMemoryStorageList, _configuration.DozorMemoryStorage); }
            set { _configuration.DozorMemoryStorage = Lun11Lists.Code(CameraMemoryStorageList, value, _configuration.DozorMemoryStorage); }
        }

        /// <summary>
        /// Seconds between pictures, as the model field notes; a new configuration starts at 1.
        /// </summary>
        public byte TimerDoPhoto { get { return _configuration.DozorTimerDoPhoto; } set { _configuration.DozorTimerDoPhoto = value; } }

        public string PhotoAmount
        {
            get { return _configuration.DozorPhotoAmount.ToString(CultureInfo.InvariantCulture); }
            // byte.Parse with the invariant culture throws FormatException on text that is not a
            // whole number, and OverflowException outside 0 to 255.
            set { _configuration.DozorPhotoAmount = byte.Parse(value, CultureInfo.InvariantCulture); }
        }
    }

    /// <summary>
    /// A Crow camera's picture settings, which the camera reports (the page shows them read-only),
    /// and what makes it take pictures.
    /// </summary>
    public class CrowVideoViewModel : Lun11CameraEventViewModel
    {
        /// <summary>
        /// Public and static so DozorCameraViewModel can offer the same three sizes. Position 0 is
        /// 160x120 and position 2 is 640x480.
        /// </summary>
        public static readonly List<string> Resolutions = new List<string> { "160x120", "320x240", "640x480" };

        readonly Lun11Camera _camera;

        public CrowVideoViewModel(Lun11Camera camera)
        {
            _camera = camera;
        }

        /// <summary>
        /// Hands the base class the camera given to the constructor.
        /// </summary>
        protected override Lun11Camera Camera { get { return _camera; } }

        public bool Sharpness { get { return _camera.Sharpness; } set { _camera.Sharpness = value; } }
        public bool Contrast { get { return _camera.Contrast; } set { _camera.Contrast = value; } }
        public bool PetFilter { get { return _camera.PetFilter; } set { _camera.PetFilter = value; } }

        public List<string> Types { get { return Resolutions; } }

        public string Resolution
        {
            get { return Lun11Lists.Name(Resolutions, _camera.Resolution); }
            set { _camera.Resolution = Lun11Lists.Code(Resolutions, value, _camera.Resolution); }
        }

        public List<string> Rates { get; } = Lun11Lists.Range(1, 4);

        public string PictureRate
        {
            get { return Lun11Lists.Name(Rates, _camera.PictureRate); }
            set { _camera.PictureRate = Lun11Lists.Code(Rates, value, _camera.PictureRate); }
        }

        public List<string> Quality { get; } = new List<string> { Language.Low, Language.High };

        public string PicQuality
        {
            get { return Lun11Lists.Name(Quality, _camera.Quality); }
            set { _camera.Quality = Lun11Lists.Code(Quality, value, _camera.Quality); }
        }

        public List<string> PictureCounts { get; } = Lun11Lists.Range(1, 8);

        public string CountPicturesInSet
        {
            get { return Lun11Lists.Name(PictureCounts, _camera.PicturesInSet); }
            set { _camera.PicturesInSet = Lun11Lists.Code(PictureCounts, value, _camera.PicturesInSet); }
        }
    }
}
