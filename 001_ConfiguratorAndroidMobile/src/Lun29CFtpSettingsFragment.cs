/*
 * Shows the Lun29C network software-update settings. On first resume it takes the
 * FtpSettingsViewModel, updates it and adds a server address field and a port field to ul, each
 * writing back to the model as the user types.
 */
using Android.Text;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Languages;
using NorbeRex.Lun29C.ViewModel;
using System;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Вкладка "Обновление ПО по сети" Lun29C.
    /// </summary>
    public class Lun29CFtpSettingsFragment : BaseFragment
    {
        #region Fields

        /// <summary>
        /// Модель вкладки.
        /// </summary>
        private FtpSettingsViewModel model;

        #endregion

        #region Methods

        public override void OnResume()
        {
            base.OnResume();

            // The resume flag lets the controls be added only on the first resume; later resumes
            // return at once.
            if (!Arguments.GetBoolean(resume, true))
                return;
            Arguments.PutBoolean(resume, false);

            try
            {
                // If the current view model is not an FtpSettingsViewModel, model stays null and
                // nothing is added.
                model = currentViewModel as FtpSettingsViewModel;
                ul.Tag = nameof(FtpSettingsViewModel);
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

        /// <summary>
        /// Отображает данные из модели вкладки.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            #region Ftp Server

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.ServerUpdateIp));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ServerName, 0, (s, e) =>
            {
                // The server name is stored as typed, with no format check in this fragment.
                model.ServerName = e.Text.ToString();
            }));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Port));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.Port.ToString(), 0, InputTypes.ClassNumber,
                (s, e) =>
                {
                    // Parsing and storing the port are left to DataChangeHelper.PortChange, which
                    // receives the field, the model and the property name.
                    DataChangeHelper.PortChange(s as EditText, model, nameof(model.Port));
                }));

            #endregion

            base.LoadDataFromModel();
        }

        #endregion
    }
}
