/*
 * Binds a FireViewModel to a fire detection mode spinner and a block of double-alarm settings: a
 * second-detection checkbox and three timeouts in seconds. The block is kept in a field so
 * DoubleAlarmVisibility can show it or remove it from the layout. That happens once after the
 * block is built and again each time the mode spinner stores a new FireMode. Timeout edits write
 * to the model only when their text passes ValidateInterval with the bounds 10 and 255.
 */
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;
using System;
using Configurator.AndroidMobile.Helpers;
namespace Configurator.AndroidMobile
{
    public class Lun11m5FireFragment : BaseFragment
    {
        /// <summary>
        /// These bounds are shared by all three timeout edits, and 255 is also the largest value a
        /// byte from StringToByte can hold.
        /// </summary>
        private const int MIN_VALUE = 10;
        private const int MAX_VALUE = 255;
        private FireViewModel model;
        /// <summary>
        /// Null until LoadDataFromModel creates it, which is why DoubleAlarmVisibility checks for
        /// null.
        /// </summary>
        private LinearLayout cbDoubleAlarmLayout;

        public override void OnResume()
        {
            base.OnResume();
            // Only the first resume builds the controls; "resume" is then set to false, so later
            // resumes return here.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);
            try
            {
                model = currentViewModel as FireViewModel;
                ul.Tag = "Lun11m5FireFragment";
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
            var row = UIHelper.CreateRow(MainActivity.Context, 2);
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.FireDetection, 1));
            // The spinner starts at FireMode's index in FireModeList and writes only when a
            // different position is reported. After storing the new mode, it re-applies the
            // block's visibility from model.DoubleAlarm, which is read after FireMode has been
            // written.
            row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.FireModeList),
                                                                    model.FireModeList.IndexOf(model.FireMode),
                                                                    new EventHandler<AdapterView.ItemSelectedEventArgs>(
                                                                        (sender, e) =>
                                                                        {
                                                                            if (e.Position != model.FireModeList.IndexOf(model.FireMode))
                                                                            {
                                                                                model.FireMode = model.FireModeList[e.Position];

                                                                                DoubleAlarmVisibility();
                                                                            }
                                                                        })));
            ul.AddView(row);
            
            // All double-alarm controls go into this one vertical layout, so a single Visibility
            // change shows or hides them together; 20 px of padding surrounds it on every side.
            cbDoubleAlarmLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Vertical);
            cbDoubleAlarmLayout.SetPadding(20, 20, 20, 20);
            cbDoubleAlarmLayout.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.DetectFire2,
                                                                model.DetectFire2,
                                                                new EventHandler<CompoundButton.CheckedChangeEventArgs>(
                                                                    (sender, e) =>
                                                                    {
                                                                        model.DetectFire2 = e.IsChecked;
                                                                    }), false));
            // Each label joins a description and the seconds unit with " ,", and each edit below a
            // label starts from the model's current value as text.
            cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.DurationResetSensors + " ," + Language.Seconds));
            cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ResetTimeout.ToString(), 3, Android.Text.InputTypes.ClassNumber,
                                                                   new EventHandler<TextChangedEventArgs>(
                                                                       (sender, e) =>
                                                                       {
                                                                           // ResetTimeout changes only when ValidateInterval
                                                                           // returns true for MIN_VALUE and MAX_VALUE;
                                                                           // otherwise it keeps its previous value while the
                                                                           // edit still shows the typed text.
                                                                           if (ValidateHelper.ValidateInterval(sender as EditText, MIN_VALUE, MAX_VALUE))
                                                                           {
                                                                               model.ResetTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                                                                           }
                                                                       })));

            cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingTimeIsReady + " ," + Language.Seconds));
            cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitTimeout.ToString(), 3, Android.Text.InputTypes.ClassNumber,
                                                                   new EventHandler<TextChangedEventArgs>(
                                                                       (sender, e) =>
                                                                       {
                                                                           // Uses the same bounds check as the reset timeout; a
                                                                           // rejected text leaves WaitTimeout unchanged.
                                                                           if (ValidateHelper.ValidateInterval(sender as EditText, MIN_VALUE, MAX_VALUE))
                                                                           {
                                                                               model.WaitTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                                                                           }
                                                                       })));

            cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingTimeReTriggering + " ," + Language.Seconds));
            cbDoubleAlarmLayout.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitForSecondAlarmTimeout.ToString(), 3, Android.Text.InputTypes.ClassNumber,
                                                                   new EventHandler<TextChangedEventArgs>(
                                                                       (sender, e) =>
                                                                       {
                                                                           // Uses the same bounds check again;
                                                                           // WaitForSecondAlarmTimeout changes only on accepted
                                                                           // text.
                                                                           if (ValidateHelper.ValidateInterval(sender as EditText, MIN_VALUE, MAX_VALUE))
                                                                           {
                                                                               model.WaitForSecondAlarmTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                                                                           }
                                                                       })));
            ul.AddView(cbDoubleAlarmLayout);
            // Applies the initial visibility once the block is attached, so a mode for which
            // DoubleAlarm is false starts with the block Gone.
            DoubleAlarmVisibility();
            base.LoadDataFromModel();
        }

        private void DoubleAlarmVisibility()
        {
            // Guards against calls that arrive before cbDoubleAlarmLayout exists. Unlike
            // Invisible, Gone frees the block's space, so no gap is left below the spinner.
            if (cbDoubleAlarmLayout != null)
            {
                cbDoubleAlarmLayout.Visibility = model.DoubleAlarm ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
