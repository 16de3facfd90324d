/*
 * Shows a modal password dialog with one text field and Cancel and Apply buttons, and reports the
 * outcome to the host activity through the IConfigPassword interface it implements. The activity
 * is captured as the listener in OnAttach and released in OnDetach. The callback given at
 * construction is passed untouched to the listener on Apply. A dismissal not caused by a button,
 * such as the back key, is reported to the listener as a cancel.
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
using Java.Lang;

namespace Configurator.AndroidMobile.Fragments
{
    public class ConfigPasswordFragment : DialogFragment
    {
        public static string TAG = "ConfigPasswordFragment";
        IConfigPassword _listener;
        Action _callback;
        /// <summary>
        /// Set by either button handler just before Dismiss, so OnDismiss does not report a second
        /// cancel.
        /// </summary>
        bool IsBtnClickDismiss;
        /// <summary>
        /// Set true by the parameterless constructor, which Android calls when it re-creates a
        /// fragment after a configuration change or process restore; such an instance has no
        /// callback and closes itself in OnCreateView.
        /// </summary>
        bool isNeedDismiss;

        public ConfigPasswordFragment()
        {
            isNeedDismiss = true;
            return;
        }

        public ConfigPasswordFragment(Action callback)
        {
            _callback = callback;
            return;
        }


        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            try
            {
                // A host that does not implement IConfigPassword leaves _listener null, because
                // the failed cast is swallowed.
                _listener = (IConfigPassword)context;
            }
            catch (System.Exception)
            {
            }
        }

        public override void OnDetach()
        {
            base.OnDetach();
            _listener = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCanceledOnTouchOutside(false);

            var view = inflater.Inflate(Resource.Layout.config_password_layout, container, false);

            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            var configPassText = view.FindViewById<EditText>(Resource.Id.config_pass_text);
            var btnCancel = view.FindViewById<Button>(Resource.Id.config_pass_btn_cancel);
            var btnApply = view.FindViewById<Button>(Resource.Id.config_pass_btn_apply);


            configPassText.TextSize = (float)Settings.GetInstance().TextSize;

            configPassText.TextChanged += (sender, e) =>
            {
                ValidateHelper.ValidateLength(sender as EditText, 4);
            };

            btnCancel.Click += (a, b) => {
                _listener.OnCancelPasswordListener();
                IsBtnClickDismiss = true;
                Dismiss();
            };

            btnApply.Click += (a, b) =>
            {
                if (configPassText.Text.Length == 4)
                {


                    // Only exactly four characters reach the listener; when it returns false the
                    // dialog stays open for another try.
                    if (_listener.OnSetPasswordListener(configPassText.Text, _callback))
                    {
                        IsBtnClickDismiss = true;
                        Dismiss();
                    }
                }
            };

            return view;
        }


        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            if (!IsBtnClickDismiss && _listener != null)
            {
                _listener.OnCancelPasswordListener();
            }
        }
    }
}
