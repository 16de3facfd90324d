using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Interfaces;
using Languages;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Configurator.AndroidMobile.Fragments
{
    /// <summary>
    /// Asks for a file name and reports it to ISetNameListener together with the tag the dialog
    /// was made with.
    /// </summary>
    public class SetNameFragment : DialogFragment
    {
        private string _tag;

        private ISetNameListener _listener;

        private bool isNeedDismiss;

        /// <summary>
        /// Android calls this on recreation; the tag is gone then, so the dialog closes itself.
        /// </summary>
        public SetNameFragment()
        {
            isNeedDismiss = true;
        }

        public SetNameFragment(string tag)
        {
            _tag = tag;
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            _listener = context as ISetNameListener;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            _listener = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.set_name_layout, container, false);

            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            var nameText = view.FindViewById<EditText>(Resource.Id.set_name_text);
            var btnOk = view.FindViewById<Button>(Resource.Id.set_name_btn_ok);
            var btnCancel = view.FindViewById<Button>(Resource.Id.set_name_btn_cancel);

            nameText.TextSize = Settings.GetInstance().TextSize;

            btnOk.Click += (object sender, EventArgs e) =>
            {
                // A tap with no name is ignored and the dialog stays open; a name that can't be a
                // file's name is refused in the field.
                if (string.IsNullOrWhiteSpace(nameText.Text))
                {
                    return;
                }
                if (nameText.Text.Trim().IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                {
                    nameText.Error = Language.InvalidCharacters;
                    return;
                }
                _listener?.OnSetNameListener(_tag, nameText.Text.Trim());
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
