/*
 * Builds the Lun25 FTP-settings screen: on the first resume an FtpSettingsViewModel is fetched,
 * updated and shown as a server-name field and a port field. The server name is copied into the
 * model on every change with no check, while the port text goes to DataChangeHelper.PortChange.
 */
using Android.OS;
using Android.Text;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Languages;
using NorbeRex.Lun25.ViewModel;
using System;

namespace Configurator.AndroidMobile
{
    public class Lun25FtpSettingsFragment : BaseFragment
    {
        #region [Values]
        private FtpSettingsViewModel model;
        #endregion

        #region [Events]
        public override void OnResume()
        {
            base.OnResume();
            // The "resume" argument limits the build to the first resume, so views are not
            // appended twice.
            if (Arguments.GetBoolean("resume", true))
            {
                Arguments.PutBoolean("resume", false);

                try
                {
                    model = currentViewModel as FtpSettingsViewModel;
                    ul.Tag = nameof(Lun25FtpSettingsFragment);
                    if (model != null)
                    {
                        model.Update();
                        LoadDataFromModel();
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
        #endregion

        #region [Help members]
        protected override void LoadDataFromModel()
        {
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.ServerUpdateIp));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ServerName, 0, (sender, e) => { model.ServerName = e.Text.ToString(); }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Port));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.Port.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                // PortChange gets the EditText, the model and the string "Port" from nameof, which
                // stays in step if the property is renamed.
                DataChangeHelper.PortChange(sender as EditText, model, nameof(model.Port));
            }));

            base.LoadDataFromModel();
        }
        #endregion
    }
}
