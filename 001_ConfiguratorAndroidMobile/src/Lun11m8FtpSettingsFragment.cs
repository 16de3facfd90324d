/*
 * Builds the FTP settings screen. On the first resume it refreshes the FtpSettingsViewModel and
 * appends a server name edit and a port edit to ul, each writing changes back to the model.
 */
using System;
using Android.Text;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun11Mod8.ViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun11m8FtpSettingsFragment : BaseFragment
    {
        private FtpSettingsViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // After the first pass stores false, later resumes return here so the two fields are
            // not added again.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            try
            {
                model = currentViewModel as FtpSettingsViewModel;
                ul.Tag = "Lun11m8FtpSettingsFragment";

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
            // Pads the layout by 20 on every side before the fields are added.
            ul.SetPadding(20, 20, 20, 20);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.ServerUpdateIp));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ServerName, 0,
                        (sender, e) => { model.ServerName = e.Text.ToString(); }));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.Port));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.Port.ToString(), 0, InputTypes.ClassNumber,
                        (sender, e) => { DataChangeHelper.PortChange(sender as EditText, model, "Port"); }));

            base.LoadDataFromModel();
        }
    }
}
