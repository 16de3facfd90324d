/*
 * Lists configuration files ending in ".xlf" and reports the one tapped to the hosting activity
 * through ISelectFileListener. The tag given to the constructor chooses the source, default or
 * user configurations, and the saved state bundle keeps it across recreation. An empty or failed
 * listing shows the no-files text instead of the list.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Dictionary;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using System;
using System.Collections.Generic;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Configurator.AndroidMobile.Fragments
{
    public class SelectFileFragment : DialogFragment
    {
        /// <summary>
        /// Selects both the listing source and the name passed back. Any value other than the two
        /// handled ones gives an empty list.
        /// </summary>
        private string _tag;

        private ISelectFileListener _listener;

        private bool isNeedDismiss;

        public SelectFileFragment()
        {
            isNeedDismiss = true;
            // With ShowsDialog off, a recreated instance has no dialog, which is why OnCreateView
            // reaches the window through null checks.
            ShowsDialog = false;
        }

        public SelectFileFragment(string tag)
        {
            _tag = tag;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutString("SelectFileTag", _tag);
            base.OnSaveInstanceState(outState);
        }

        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);
            try
            {
                // A context that does not implement ISelectFileListener makes this cast throw. The
                // exception is swallowed and the listener stays null.
                _listener = (ISelectFileListener)context;
            }
            catch(Exception)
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
            base.OnCreateView(inflater, container, savedInstanceState);
            // When the fragment is recreated, the tag is restored from the bundle written by
            // OnSaveInstanceState.
            if (savedInstanceState != null)
            {
                _tag = savedInstanceState.GetString("SelectFileTag");
            }
            Dialog?.Window?.RequestFeature(WindowFeatures.NoTitle);
            var rootView = inflater.Inflate(Resource.Layout.filesList, container, false);

            var data = new List<string>();
            var configsList = rootView.FindViewById<ListView>(Resource.Id.configsList);
            var noFilesText = rootView.FindViewById<TextView>(Resource.Id.textView2);
            var okBtn = rootView.FindViewById<Button>(Resource.Id.CloseBtn);
            okBtn.Click += (object a, EventArgs b) =>
                        {
                            Dismiss();
                        };
            // A failed listing is swallowed and leaves data empty, which shows the no-files text.
            try
            {
                switch (_tag)
                {
                    case "SelectDefaultConfigFileDialog":
                        data = FileUtils.GetDefaultConfigList(".xlf");
                        break;
                    case "SelectUserConfigFileDialog":
                        data = FileUtils.GetUserConfigList(".xlf");
                        break;
                }
            }
            catch (Exception) { }

            if (data.Count > 0)
            {
                var adapter = new ArrayAdapter<String>(Activity, Resource.Layout.simple_list_item, data);
                configsList.Adapter = adapter;
                configsList.Visibility = ViewStates.Visible;
                noFilesText.Visibility = ViewStates.Gone;
            }
            else
            {
                configsList.Visibility = ViewStates.Gone;
                noFilesText.Visibility = ViewStates.Visible;
            }

            configsList.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
             {
                 try
                 {
                     switch (_tag)
                     {
                         case "SelectDefaultConfigFileDialog":
                             // A default configuration entry is a display name and is mapped to
                             // its file name before reporting; a user configuration entry is
                             // passed as listed.
                             _listener.OnSelectFile(_tag, DefaultFileConfigToName.GetFileNameByName(data[e.Position]));
                             break;
                         case "SelectUserConfigFileDialog":
                             _listener.OnSelectFile(_tag, data[e.Position]);
                             break;
                     }
                 }
                 catch (Exception) { }
                 // The dialog closes after any tap, even when reporting threw and the exception
                 // was swallowed.
                 Dismiss();
             };
            return rootView;
        }
        public override void OnDismiss(Android.Content.IDialogInterface dialog)
        {
            // Any exception from the base dismissal is swallowed, so dismissing does not throw out
            // of this method.
            try
            {
                base.OnDismiss(dialog);
            }
            catch(Exception)
            {
            }
        }
    }
}
