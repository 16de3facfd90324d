/*
 * Builds an FTP settings form from the current view model: a server-name field and a numeric port
 * field, each preceded by a label. Every edit's change handler writes back into the model
 * immediately. OnResume builds the form only on the first resume, after refreshing the model, and
 * then lets the base class finish.
 */
using System;
using Android.Content;
using Android.Text;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun11m3FtpSettingsFragment : BaseFragment
    {
        private FtpSettingsViewModel model;

        /// <summary>
        /// Builds the form once: the "resume" argument is missing or true the first time, then set
        /// to false, so later resumes return early instead of appending a second copy of the views
        /// to ul.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (Arguments.GetBoolean("resume", true) == false)
                return;

            Arguments.PutBoolean("resume", false);

            try
            {
                // The as-cast gives null when the current view model is some other type, and in
                // that case no views are built.
                model = currentViewModel as FtpSettingsViewModel;
                ul.Tag = "Lun11m3FtpSettingsFragment";
                
                if (model != null)
                {
                    // The model is refreshed before LoadDataFromModel reads its values into the
                    // new widgets.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Requires a non-null model, which OnResume checks, and adds views to ul in on-screen
        /// order.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            ul.SetPadding(20, 20, 20, 20);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.ServerUpdateIp));
            ul.AddView
                (UIHelper.CreateDefaultEdit
                    (
                        MainActivity.Context,
                        model.ServerName,
                        0,
                        delegate (object sender, Android.Text.TextChangedEventArgs e)
                        {
                            // The server name is stored as typed, with no validation.
                            model.ServerName = e.Text.ToString();
                        }
                    )
                );
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Port));
            ul.AddView
                (UIHelper.CreateDefaultEdit
                    (
                        MainActivity.Context,
                        model.Port.ToString(),
                        0,
                        InputTypes.ClassNumber,
                        delegate (object sender, Android.Text.TextChangedEventArgs e)
                        {
                            // The edit, the model and the property name "Port" are handed to
                            // DataChangeHelper.PortChange, which does the storing.
                            DataChangeHelper.PortChange(sender as Android.Widget.EditText, model, "Port");
                        }
                    )
                );

            // The base implementation runs only after all of this fragment's views are in ul.
            base.LoadDataFromModel();
        }
    }
}
