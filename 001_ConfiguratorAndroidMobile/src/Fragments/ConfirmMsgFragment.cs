/*
 * Shows a confirmation dialog listing message lines and hands an arbitrary data object back to the
 * activity when the user confirms. The context passed to the constructor doubles as the listener
 * and must implement IConfirmMessageListener, or the cast there throws. Cancel only closes the
 * dialog, so the listener hears about confirmation but never about refusal.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using NorbeRex.SharedResources;
using SimpleTimer;
using System;
using System.Collections.Generic;

namespace Configurator.AndroidMobile.Fragments
{
    public class ConfirmMsgFragment : DialogFragment
    {
        public static String TAG = "ConfirmMsgFragment";
        Context _context;
        List<string> _messages;
        IConfirmMessageListener _listener;
        object _data;
        /// <summary>
        /// True only for the parameterless constructor, which Android uses when it re-creates the
        /// fragment; such an instance has no messages or listener and closes itself in
        /// OnCreateView.
        /// </summary>
        bool isNeedDismiss;

        public ConfirmMsgFragment()
        {
            isNeedDismiss = true;
            return;
        }

        public ConfirmMsgFragment(Context context, List<string> messages, object data = null)
        {
            _context = context;
            _messages = messages;
            _data = data;
            _listener = (IConfirmMessageListener)context;
            return;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCanceledOnTouchOutside(false);

            var view = inflater.Inflate(Resource.Layout.confirm_message_layout, container, false);

            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            var linLay = view.FindViewById<LinearLayout>(Resource.Id.linLayMsgs);
            var btnOk = view.FindViewById<Button>(Resource.Id.configMsg_btn_ok);
            var btnCancel = view.FindViewById<Button>(Resource.Id.configMsg_btn_cancel);

            // Each message becomes its own text view, added in list order.
            foreach (var message in _messages)
            {
                linLay.AddView(UIHelper.CreateDefaultText(_context, message));
            }
            btnOk.Click += (a, b) => {
                _listener.onConfirmDialog(_data);
                Dismiss();
            };
            btnCancel.Click += (a, b) => {
                Dismiss();
            };

            return view;
        }
    }
}
