/*
 * Shows and edits the FTP server name and port held by FtpSettingsViewModel. OnResume refreshes
 * the model and builds the views only on the first resume for a given Arguments bundle, and each
 * edit writes back to the model as it happens.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using NorbeRex.Lun27C.ViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun27CFtpSettingsFragment : BaseFragment
    {
        FtpSettingsViewModel model; 

        public override void OnResume()
        {
            base.OnResume();
            // The "resume" flag defaults to true and is cleared right after, so later resumes skip
            // the refresh and do not add the fields a second time.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }

            Arguments.PutBoolean("resume", false);

            try
            {
                model = currentViewModel as FtpSettingsViewModel;
                ul.Tag = "FtpSettingsViewModel";
                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception)
            {

            }
        }

        protected override void LoadDataFromModel()
        {
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.ServerUpdateIp));
            // The server name is stored exactly as typed, with no conversion.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ServerName, 0,
                (sender, e) =>
                {
                    model.ServerName = e.Text.ToString();
                }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.Port));
            // Port is a non-string model value shown through ToString. Its edits are not assigned
            // directly: the EditText, the model and the property name are handed to
            // DataChangeHelper.PortChange, which updates the model.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.Port.ToString(), 0, Android.Text.InputTypes.ClassNumber,
                (sender, e) =>
                {
                    DataChangeHelper.PortChange(sender as EditText, model, nameof(model.Port));
                }));

            base.LoadDataFromModel();
        }
    }
}
