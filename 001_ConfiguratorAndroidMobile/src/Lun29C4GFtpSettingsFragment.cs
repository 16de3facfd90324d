/*
 * Builds the FTP settings screen for the Lun29C 4G device: a server-name field and a port field
 * whose handlers write straight into the FtpSettingsViewModel. OnResume refreshes the model with
 * Update and builds the views only on the first resume, guarded by the "resume" argument so that
 * later resumes do not add duplicate views.
 */
using Android.OS;
using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun29C_4G.ViewModel;
using System;

namespace Configurator.AndroidMobile
{

    public class Lun29C4GFtpSettingsFragment : BaseFragment
    {
        private FtpSettingsViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // The flag is cleared before the cast, so a model of another type leaves the screen
            // empty and later resumes do not retry.
            if (!Arguments.GetBoolean("resume", true))
                return;
            Arguments.PutBoolean("resume", false);
            try
            {
                model = currentViewModel as FtpSettingsViewModel;
                ul.Tag = "29C4GFtpSettingsViewModel";
                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception) { }
        }

        protected override void LoadDataFromModel()
        {
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.ServerUpdateIp));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ServerName, 0,
                                                    (sender, e) =>
                                                    {
                                                        model.ServerName = e.Text.ToString();
                                                    }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.Port));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.Port.ToString(), 0, Android.Text.InputTypes.ClassNumber,
                (sender, e) =>
                {
                    // The port goes through PortChange with the property name as a string literal,
                    // which the compiler does not check against the model's Port property.
                    DataChangeHelper.PortChange((sender as Android.Widget.EditText), model, "Port");
                }));

            base.LoadDataFromModel();
        }
    }
}
