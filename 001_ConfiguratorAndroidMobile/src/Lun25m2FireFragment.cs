/*
 * Builds the fire-detection settings page of the Lun25m2 device from a FireViewModel, writing each
 * change back to the model. OnResume loads it once using the "resume" argument, refreshes the
 * model, and then builds the controls. The three timeout fields accept 0–255 seconds and are
 * stored as bytes.
 */
using Android.OS;
using Android.Text;
using Android.Widget;
using Languages;
using NorbeRex.Lun25Mod2.Model;
using NorbeRex.Lun25Mod2.ViewModel;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using System;

namespace Configurator.AndroidMobile
{
    class Lun25m2FireFragment : BaseFragment
    {
        /// <summary>
        /// The 0–255 range matches the byte conversion used when storing the timeouts.
        /// </summary>
        const int MIN_VALUE = 0;
        const int MAX_VALUE = 255;
        private FireViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // Defaults to true, so only the first resume builds the page; clearing the flag below
            // stops duplicate controls from being added on later resumes.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);
            try
            {
                // Null when the current view model is not a FireViewModel, in which case no
                // controls are built.
                model = currentViewModel as FireViewModel;
                ul.Tag = "Lun25m2FireFragment";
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
            // Created before the second-trigger checkbox so that checkbox's handler can enable or
            // disable it; it is added after it and starts enabled only if DoubleAlarm is set.
            var doubleFire2Cb = UIHelper.CreateCheckbox(MainActivity.Context, Language.DetectFire2, model.DetectFire2, (sender, e) =>
            {
                model.DetectFire2 = e.IsChecked;
            },false);
            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.FireOnSecondTrigger, model.DoubleAlarm, (sender, e) =>
            {
                model.DoubleAlarm = e.IsChecked;
                doubleFire2Cb.Enabled = e.IsChecked;
            },false));
            ul.AddView(doubleFire2Cb);
            doubleFire2Cb.Enabled = model.DoubleAlarm;

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.DurationResetSensors + " ," + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ResetTimeout.ToString(), 3, InputTypes.ClassNumber,
                (sender, e) =>
                {
                    // For example "10" is stored as byte 10, while "300" fails validation and
                    // leaves the old value.
                    if (ValidateHelper.ValidateInterval(sender as EditText, MIN_VALUE, MAX_VALUE))
                    {
                        model.ResetTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                    }
                }));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingTimeIsReady + " ," + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitTimeout.ToString(), 3, InputTypes.ClassNumber,
                (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as EditText, MIN_VALUE, MAX_VALUE))
                    {
                        model.WaitTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                    }
                }));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingTimeReTriggering + " ," + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitForSecondAlarmTimeout.ToString(), 3, InputTypes.ClassNumber,
                (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as EditText, MIN_VALUE, MAX_VALUE))
                    {
                        model.WaitForSecondAlarmTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                    }
                }));


            base.LoadDataFromModel();
        }
    }
}
