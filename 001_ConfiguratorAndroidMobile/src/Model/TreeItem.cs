using NorbeRex.SharedResources.Enums;

namespace Configurator.AndroidMobile.Model
{
    /// <summary>
    /// The value of one node of the category tree: its text, and the device type, view model class
    /// name and hash that find its page (ActivityViewModelDict) and view model (BaseFragment).
    /// </summary>
    public class TreeItem : Java.Lang.Object
    {
        public string text;
        public int classHash;
        public string className;
        public DeviceType deviceType;
        public bool isEnabled;
    }
}
