/*
 * Builds an editable form for an FTP server name and port on the view model taken from the base
 * fragment. It fills the fields once, on the first resume, and writes each edit straight back to
 * that model.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Languages;
using NorbeRex.Lun25Mod2.ViewModel;
using System;

namespace Configurator.AndroidMobile
{
    class Lun25m2FtpSettingsFragment : BaseFragment
    {
        private FtpSettingsViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // The "resume" argument defaults to true when absent and is cleared next, so later
            // resumes return here instead of appending the same views again.
            if (!this.Arguments.GetBoolean("resume", true))
            {
                return;
            }
            this.Arguments.PutBoolean("resume", false);

            try
            {
                // The as cast yields null when the current view model is of another type, and then
                // nothing is updated or shown.
                model = currentViewModel as FtpSettingsViewModel;
                ul.Tag = "Lun25FtpSettingsFragment";

                if (model != null)
                {
                    model.Update();

                    LoadDataFromModel();
                }
            }
            catch(Exception)
            {

            }
        }

        protected override void LoadDataFromModel()
        {
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.ServerUpdateIp));

            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ServerName, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.ServerName = e.Text.ToString();
            }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Port));

            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.Port.ToString(), 0, InputTypes.ClassNumber, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                DataChangeHelper.PortChange(sender as EditText, model, "Port");
            }));

            base.LoadDataFromModel();
        }
    }
}
