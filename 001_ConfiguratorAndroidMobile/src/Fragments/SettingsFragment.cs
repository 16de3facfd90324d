/*
 * Builds the settings dialog from settings_layout. The check box and the text size spinner start
 * at the values Settings holds now. OK writes both back to Settings and closes, and Cancel closes
 * without writing. The TextSizes list is the only link between a stored number and a spinner row,
 * so both directions go through it by text.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Configurator.AndroidMobile.Fragments
{
    /// <summary>
    /// The app's settings: the firmware file check and the text size. OK stores them in Settings;
    /// screens made afterwards follow them.
    /// </summary>
    public class SettingsFragment : DialogFragment
    {
        public static string TAG = "SettingsFragment";

        /// <summary>
        /// The sizes as the spinner shows them. A stored size is found here by its text, and a
        /// chosen row is turned back into a number with int.Parse, so every entry must be an
        /// integer string.
        /// </summary>
        private static readonly List<string> TextSizes = new List<string> { "10", "12", "14", "16", "18", "20" };

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.settings_layout, container, false);

            var checkUpdateFirmware = view.FindViewById<CheckBox>(Resource.Id.settings_check_update_firmware);
            var textSize = view.FindViewById<Spinner>(Resource.Id.settings_text_size);
            var btnOk = view.FindViewById<Button>(Resource.Id.settings_btn_ok);
            var btnCancel = view.FindViewById<Button>(Resource.Id.settings_btn_cancel);

            checkUpdateFirmware.Checked = Settings.GetInstance().CheckUpdateFirmware;
            textSize.Adapter = UIHelper.GetDefaultSpinnerAdapter(Activity, TextSizes);
            // For example, a stored size of 14 becomes "14", which is row 2.
            textSize.SetSelection(TextSizes.IndexOf(Settings.GetInstance().TextSize.ToString()));

            btnOk.Click += (object sender, EventArgs e) =>
            {
                Settings.GetInstance().CheckUpdateFirmware = checkUpdateFirmware.Checked;
                // The row index picks the string back out of TextSizes, so row 4 stores 18.
                Settings.GetInstance().TextSize = int.Parse(TextSizes[textSize.SelectedItemPosition]);
                Dismiss();
            };
            btnCancel.Click += (object sender, EventArgs e) =>
            {
                Dismiss();
            };

            return view;
        }
    }
}
