/*
 * Builds the Lun25 fire-settings screen from a FireViewModel and writes edits back into it.
 * OnResume casts currentViewModel, calls Update and builds the views only once, guarded by the
 * "resume" argument. LoadDataFromModel adds a linked pair of second-trigger checkboxes and three
 * timeout fields that are stored as bytes after an interval check.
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
    public class Lun25FireFragment : BaseFragment
    {
        #region [Values]
        /// <summary>
        /// Bounds for the three timeout fields; 0 to 255 is the range of a byte, matching the
        /// StringToByte conversion used to store them.
        /// </summary>
        private const int MIN_VALUE = 0;
        private const int MAX_VALUE = 255;
        private FireViewModel model;
        #endregion

        #region [Events]
        public override void OnResume()
        {
            base.OnResume();
            // The flag defaults to true, so only the first resume builds views; setting it false
            // prevents duplicate views on later resumes.
            if (Arguments.GetBoolean("resume", true))
            {
                Arguments.PutBoolean("resume", false);

                try
                {
                    model = currentViewModel as FireViewModel;
                    ul.Tag = nameof(Lun25FireFragment);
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
            // Created before the trigger checkbox so that checkbox's handler can capture it; it is
            // enabled only while DoubleAlarm is checked.
            var doubleFire2Cb = UIHelper.CreateCheckbox(MainActivity.Context, Language.DetectFire2, model.DetectFire2, (sender, e) => { model.DetectFire2 = e.IsChecked; });
            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.FireOnSecondTrigger, model.DoubleAlarm, (sender, e) =>
            {
                model.DoubleAlarm = e.IsChecked;
                doubleFire2Cb.Enabled = e.IsChecked;
            }));
            ul.AddView(doubleFire2Cb);
            // Sets the starting enabled state from the model; the handler above updates it on
            // later toggles.
            doubleFire2Cb.Enabled = model.DoubleAlarm;

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.DurationResetSensors + " ," + Language.Seconds));
            // The 3-character limit admits text up to 999, beyond a byte, so ResetTimeout is set
            // only after ValidateInterval accepts the text against MIN_VALUE and MAX_VALUE.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ResetTimeout.ToString(), 3, InputTypes.ClassNumber, (sender, e) =>
            {
                if (ValidateHelper.ValidateInterval(sender as EditText, Lun25FireFragment.MIN_VALUE, Lun25FireFragment.MAX_VALUE))
                {
                    model.ResetTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingTimeIsReady + " ," + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitTimeout.ToString(), 3, InputTypes.ClassNumber, (sender, e) =>
            {
                if (ValidateHelper.ValidateInterval(sender as EditText, Lun25FireFragment.MIN_VALUE, Lun25FireFragment.MAX_VALUE))
                {
                    model.WaitTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingTimeReTriggering + " ," + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitForSecondAlarmTimeout.ToString(), 3, InputTypes.ClassNumber, (sender, e) =>
            {
                if (ValidateHelper.ValidateInterval(sender as EditText, Lun25FireFragment.MIN_VALUE, Lun25FireFragment.MAX_VALUE))
                {
                    model.WaitForSecondAlarmTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));

            // Called after all views have been added to ul.
            base.LoadDataFromModel();
        }
        #endregion
    }
}
