/*
 * Builds the wireless-system settings screen. On the first resume it takes the current view model
 * as a WirelessSystemViewModel, calls Update on it and lays out rows in ul. A header and one row
 * hold the receiver-type spinner, the radio-sensor loss timeout field and the frequency-letter
 * spinner. Below them come a separator, the interference-code checkbox and a status label. Every
 * control writes straight back to the model from its event handler. The receiver-type handler also
 * refreshes the timeout field, the label and the letter spinner through locals its closure
 * captures.
 */
using NorbeRex.Lun11Mod5.ViewModel;
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Languages;
using System.Linq.Expressions;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Configurator.AndroidMobile.Fragments;
using Android.Text;
using Android.Util;
using Android.Graphics.Drawables;
using Android.Graphics;
using Configurator.AndroidMobile.Adapters;
using Configurator.CommonViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun11m5WirelesSystemFragment : BaseFragment
    {
        /// <summary>
        /// Set on each first resume. It stays null when the current view model is of another type,
        /// and then no rows are built.
        /// </summary>
        WirelessSystemViewModel model;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();

            // The flag defaults to true, so the first resume builds the rows and then clears it.
            // Later resumes with the same arguments skip the build, so the rows are not added to
            // ul a second time.
            if (Arguments.GetBoolean("resume", true))
            {
                Arguments.PutBoolean("resume", false);
                try
                {
                    model = currentViewModel as WirelessSystemViewModel;
                    ul.Tag = "Lun11m5WirelesSystemFragment";

                    if (model != null)
                    {
                        // Update is called before the rows are built, so every control takes its
                        // initial value after it.
                        model.Update();
                        LoadDataFromModel();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void LoadDataFromModel()
        {
            // These are declared up front because the receiver-type handler captures them and
            // reads them only when it runs. The null checks there cover any call made before the
            // later lines assign them.
            View timeoutLossConnEdit = null;
            View usingSettingofRPULabel = null;
            View literaSpinner = null;

            // Row weight 2.5 is the sum of the cell weights 1 + 1 + 0.5, and the data row below
            // uses the same total.
            var header1 = UIHelper.CreateHeaderRow(MainActivity.Context, 2.5f);
            header1.SetGravity(GravityFlags.CenterHorizontal);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, header1, Language.TransmitterType, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header1, Language.TimeoutLossRadioSensor, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header1, Language.Frequency, 0.5f);

            ul.AddView(header1);

            var row1 = UIHelper.CreateRow(MainActivity.Context, 2.5f);
            row1.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesRecieverTypeList), model.WirelesRecieverTypeList.IndexOf(model.ReciverType),
                                                   (object sender, AdapterView.ItemSelectedEventArgs e) =>
                                                   {
                                                       // The model is written only when the picked index
                                                       // differs from the current type, so a selection
                                                       // event for the same item leaves it untouched.
                                                       if (e.Position != model.WirelesRecieverTypeList.IndexOf(model.ReciverType))
                                                           model.ReciverType = model.WirelesRecieverTypeList[e.Position];

                                                       // Re-reads the timeout from the model, so the field
                                                       // shows the value the model holds after the type
                                                       // change.
                                                       if (timeoutLossConnEdit != null)
                                                           (timeoutLossConnEdit as EditText).Text = model.TestTimeoutWrlsConnect.ToString();

                                                       if (usingSettingofRPULabel != null)
                                                           usingSettingofRPULabel.Visibility = model.IfAstraReciverType ? ViewStates.Visible : ViewStates.Gone;

                                                       // Visibility of the letter spinner follows
                                                       // IfAstraRimNew, the same rule applied when it is
                                                       // first created.
                                                       if (literaSpinner != null)
                                                           literaSpinner.Visibility = model.IfAstraRimNew ? ViewStates.Visible : ViewStates.Gone;
                                                   }, out View row11));
            row11.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            (row11 as Spinner).SetGravity(GravityFlags.CenterHorizontal);
            row1.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.TestTimeoutWrlsConnect.ToString(), 1, InputTypes.ClassNumber, 4,
                                              (object sender, TextChangedEventArgs e) =>
                                              {
                                                  // The first receiver type in the list allows a
                                                  // timeout from 0, every other type from 10. For
                                                  // example, with the second type selected an entry of
                                                  // 5 fails validation and the model keeps its old
                                                  // timeout.
                                                  int lowerTimeout = model.WirelesRecieverTypeList.IndexOf(model.ReciverType) == 0 ? 0 : 10;
                                                  if (ValidateHelper.ValidateInterval(sender as View, lowerTimeout, HelperVariable.MAX_MINUTES_1439))
                                                  {
                                                      uint time = ConvertorHelper.StringToUInt(e.Text.ToString());
                                                      model.TestTimeoutWrlsConnect = time;
                                                  }
                                              }, out timeoutLossConnEdit));
            // Gives the edit field a fixed width of 200 pixels with wrapped height instead of a
            // weight.
            timeoutLossConnEdit.LayoutParameters = new TableRow.LayoutParams(200, ViewGroup.LayoutParams.WrapContent);
            (timeoutLossConnEdit as EditText).Gravity = GravityFlags.CenterHorizontal;

            var literaSpinnerAdapter = UIHelper.GetDefaultSpinnerAdapter(MainActivity.Context, model.FrequencyLetterList);

            literaSpinner = UIHelper.CreateSpinnerCell(MainActivity.Context, 0.5f, literaSpinnerAdapter, model.FrequencyLetterList.IndexOf(model.FrequencyLetter),
                                                  (object sender, AdapterView.ItemSelectedEventArgs e) =>
                                                  {
                                                      if (e.Position != model.FrequencyLetterList.IndexOf(model.FrequencyLetter))
                                                          model.FrequencyLetter = model.FrequencyLetterList[e.Position];
                                                  });
            literaSpinner.Visibility = model.IfAstraRimNew ? ViewStates.Visible : ViewStates.Gone;
            row1.AddView(literaSpinner);

            ul.AddView(row1);

            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // The checkbox state is written to model.sendInterferenceCode on every change, with no
            // validation.
            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.SendCodeInterference, model.sendInterferenceCode,
                                     (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                                     {
                                         model.sendInterferenceCode = e.IsChecked;
                                     }));

            usingSettingofRPULabel = UIHelper.CreateDefaultText(MainActivity.Context, Language.DeviceUsesInAstraRI);
            // The label starts invisible. Only the receiver-type handler switches it to Visible or
            // Gone, according to IfAstraReciverType.
            usingSettingofRPULabel.Visibility = ViewStates.Invisible;
            (usingSettingofRPULabel as TextView).SetTextColor(Constants.MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(usingSettingofRPULabel);

            // Called last, after all rows are in ul.
            base.LoadDataFromModel();
        }
    }
}
