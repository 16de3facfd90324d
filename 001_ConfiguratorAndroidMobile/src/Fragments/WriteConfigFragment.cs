/*
 * Confirmation dialog built from confirm_message_layout, showing the write_config_dialog_message
 * text. The listener is the host activity: it is taken in OnAttach when the activity implements
 * IWriteConfigListener and dropped in OnDetach. While no listener is attached, OK still sets the
 * operation but reports to nobody. Cancel only closes, and Workspace stays as it was.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using NorbeRex.SharedResources.Enums;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Configurator.AndroidMobile.Fragments
{
    /// <summary>
    /// Asks before the open configuration is written to the device; OK makes the next device
    /// operation a write and reports to IWriteConfigListener.
    /// </summary>
    public class WriteConfigFragment : DialogFragment
    {
        public static string TAG = "WriteConfigFragment";

        private IWriteConfigListener _listener;

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            _listener = context as IWriteConfigListener;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            // Cleared so that the dialog keeps no reference to an activity it is no longer
            // attached to.
            _listener = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.confirm_message_layout, container, false);

            var linLay = view.FindViewById<LinearLayout>(Resource.Id.linLayMsgs);
            var btnOk = view.FindViewById<Button>(Resource.Id.configMsg_btn_ok);
            var btnCancel = view.FindViewById<Button>(Resource.Id.configMsg_btn_cancel);

            linLay.AddView(UIHelper.CreateDefaultText(Activity, GetString(Resource.String.write_config_dialog_message)));

            btnOk.Click += (object sender, EventArgs e) =>
            {
                // Set before the listener is called, so the listener already sees Write as the
                // pending operation when it runs.
                Workspace.localOperation = LocalOperation.Write;
                _listener?.OnResultWriteConfigListener();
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
