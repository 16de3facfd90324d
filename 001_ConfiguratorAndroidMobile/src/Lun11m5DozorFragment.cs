/*
 * Binds a DozorViewModel to a screen that holds a single enable checkbox; the screen is built once
 * on the first resume, after which the base LoadDataFromModel runs.
 */
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;
using System;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
namespace Configurator.AndroidMobile
{
    public class Lun11m5DozorFragment : BaseFragment
    {
        private DozorViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // Because "resume" defaults to true and is then set to false, only the first resume
            // builds the checkbox; later resumes return without adding it again.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);
            try
            {
                model = currentViewModel as DozorViewModel;
                ul.Tag = "Lun11m5DozorFragment";
                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception e)
            {

            }
        }

        protected override void LoadDataFromModel()
        {
            var cbEnable = UIHelper.CreateCheckbox(MainActivity.Context, Language.Enable,
                                                    model.Enabled,
                                                    new EventHandler<CompoundButton.CheckedChangeEventArgs>(
                                                        (sender, e) =>
                                                        {
                                                            model.Enabled = e.IsChecked;
                                                        }), false);
            // The checkbox accepts input only while model.CrowDisable is true; its handler copies
            // each toggle into model.Enabled.
            cbEnable.Enabled = model.CrowDisable;
            cbEnable.SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            ul.AddView(cbEnable);

            base.LoadDataFromModel();
        }
    }
}
