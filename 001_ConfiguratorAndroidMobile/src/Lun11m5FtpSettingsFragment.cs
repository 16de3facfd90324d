/*
 * Shows an editable server address and port from an FtpSettingsViewModel, and writes each edit
 * straight back to the model. OnResume refreshes the model with Update and then builds the views,
 * but only on the first resume for these Arguments.
 */
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Widget;
using NorbeRex.Lun11Mod5.ViewModel;
using System;
using Android.Views;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Languages;
using Configurator.CommonViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun11m5FtpSettingsFragment : BaseFragment
    {
        FtpSettingsViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // The "resume" flag counts as true when absent. It is cleared before loading so that
            // later resumes skip LoadDataFromModel, which would otherwise add a second copy of the
            // views to ul.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            try
            {
                // If currentViewModel is not an FtpSettingsViewModel, model stays null and no
                // fields are built, though ul still gets its tag.
                model = currentViewModel as FtpSettingsViewModel;
                ul.Tag = "Lun11m5FtpSettingsFragment";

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
            ul.SetPadding(20, 20, 20, 20);


            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.ServerUpdateIp));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ServerName, 0, (s, e) =>
            {
                // The raw text goes into ServerName on every change, with no checking here.
                model.ServerName = e.Text.ToString();
            }));


            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Port));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.Port.ToString(), 0, InputTypes.ClassNumber, (s, e) =>
            {
                // Checking and storing the port is left to DataChangeHelper.PortChange, which is
                // given the edit box, the model and the property name.
                DataChangeHelper.PortChange(s as EditText, model, nameof(model.Port));
            }));


            base.LoadDataFromModel();
        }
    }
}
