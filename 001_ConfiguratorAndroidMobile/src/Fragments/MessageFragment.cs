/*
 * Shows a list of text messages, one text view each, in a dialog without a title bar that closes
 * on its button.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using Dialog = Android.App.Dialog;

namespace Configurator.AndroidMobile.Fragments
{
    public class MessageFragment : DialogFragment
    {
        private Context _context;
        private List<string> _messages;

        private bool isNeedDismiss;

        /// <summary>
        /// A framework-recreated instance has no context or messages, so it is flagged to dismiss
        /// itself when its view is created.
        /// </summary>
        public MessageFragment()
        {
            isNeedDismiss = true;
        }

        public MessageFragment(Context context, List<string> messages)
        {
            _context = context;
            _messages = messages;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var rootView = inflater.Inflate(Resource.Layout.message, container, false);

            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            var messageLayuot = (LinearLayout)rootView.FindViewById(Resource.Id.linerLayout);
            var OkBtn = (Button)rootView.FindViewById(Resource.Id.CloseBtn);

            // Messages are added in list order, each built with the context passed to the
            // constructor.
            foreach(var msg in _messages)
                messageLayuot.AddView(Helpers.UIHelper.CreateDefaultText(_context,msg));

            OkBtn.Click += (object sender, System.EventArgs e) =>
            {
                Dismiss();
            };
            return rootView;
        }
    }
}
