/*
 * Stores two user settings, a firmware-update check flag and a text size, in Android's default
 * shared preferences through one lazily created instance. Each read queries the preferences, and
 * each write commits through an editor's Apply, which saves to disk in the background.
 */
using Android.Content;
using Android.Preferences;

namespace Configurator.AndroidMobile
{
    public class Settings
    {
        private static Settings _instance;
        private const string checkUpdateFirmwareKey = "checkUpdateFirmware";
        private const string textSizeKey = "textSize";

        private ISharedPreferences _prefs;

        public bool CheckUpdateFirmware
        {
            // Returns true until a value has been saved.
            get => _prefs.GetBoolean(checkUpdateFirmwareKey, true);
            set
            {
                ISharedPreferencesEditor editor = _prefs.Edit();
                editor.PutBoolean(checkUpdateFirmwareKey, value);
                editor.Apply();
            }
        }

        public int TextSize
        {
            // Falls back to 12 until a value has been saved.
            get => _prefs.GetInt(textSizeKey, 12);
            set
            {
                ISharedPreferencesEditor editor = _prefs.Edit();
                editor.PutInt(textSizeKey, value);
                editor.Apply();
            }
        }

        private Settings()
        {           
            // MainActivity.Context must already be set before the first GetInstance call, because
            // it is read here.
            _prefs = PreferenceManager.GetDefaultSharedPreferences(MainActivity.Context);
        }

        public static Settings GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Settings();
            }
            return _instance;
        }
    }
}
