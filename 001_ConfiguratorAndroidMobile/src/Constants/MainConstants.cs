/*
 * App-wide constants: dialog tags, a permission request code, a visibility key, a log tag, folder
 * names, an FTP port range and UI colors.
 */
using Android.Graphics;

namespace Configurator.AndroidMobile.Constants
{
    public static class MainConstants
    {
        public const string SELECT_DEFAULT_CONFIG_FILE_DIALOG_TAG = "SelectDefaultConfigFileDialog";
        public const string SELECT_USER_CONFIG_FILE_DIALOG_TAG = "SelectUserConfigFileDialog";

        public const int REQUEST_PERMISSION = 10025;

        public const string VISIBLE_KEY = "Visible";

        /// <summary>
        /// Unlike the const values above, this and the following values are static fields that can
        /// be reassigned.
        /// </summary>
        public static string APP_MAIN_TAG = "Configurator.MobileApp";

        public static string APP_FOLDER = "ConfiguratorLun11";
        /// <summary>
        /// MainController opens default configurations from this asset folder as Defaults/&lt;asset
        /// name&gt;.
        /// </summary>
        public static string DEVICE_DEFAULT_CONFIG_FOLDER = "Defaults";
        public static string DEVICE_SCHEMAS_FOLDER = "Schemas";
        public static string DEVICE_USER_CONFIG_FOLDER = "UserConfig";
        /// <summary>
        /// CheckLfu lists this asset folder to find firmware files.
        /// </summary>
        public static string LFU_FOLDER = "DevicesLfu";
        public static string DEVICE_DLL_FOLDER = "Devices";

        public static int MIN_FTP_PORT_VALUE = 10;
        public static int MAX_FTP_PORT_VALUE = 99999;

        //colors
        public static Android.Graphics.Color TITLE_TEXT_COLOR = Android.Graphics.Color.ParseColor("#2286c3");
        /// <summary>
        /// Each color is parsed from its hex string once, when MainConstants is first used; a
        /// malformed string would make ParseColor throw during that static initialization.
        /// </summary>
        public static Android.Graphics.Color BLACK_COLOR = Android.Graphics.Color.ParseColor("#000000");
        public static Android.Graphics.Color WHITE_COLOR = Android.Graphics.Color.ParseColor("#ffffff");
        public static Android.Graphics.Color RED_TEXT_COLOR = Android.Graphics.Color.ParseColor("#ff3333");
        public static Android.Graphics.Color BUTTON_TEXT_COLOR = Android.Graphics.Color.ParseColor("#5bd3ff");
        public static Android.Graphics.Color BUTTON_SELECT_TEXT_COLOR = Android.Graphics.Color.ParseColor("#0187b7");
    }
}
