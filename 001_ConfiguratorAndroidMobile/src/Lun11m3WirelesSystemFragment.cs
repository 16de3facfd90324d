/*
 * Builds the wireless-system settings screen for a WirelessSystemViewModel and binds each control
 * both ways to it. OnResume builds once per Arguments bundle: it refreshes the model and calls
 * LoadDataFromModel, which adds to ul a header row, a data row (receiver type, timeout and
 * frequency-letter controls), an interference checkbox and a note label, and then calls the base
 * class. The receiver-type handler shares three captured views with the rest of LoadDataFromModel.
 * After each type change it updates them, so the timeout text and the visibility of the label and
 * the letter spinner follow the model.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Model;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;
using static Android.Widget.RadioGroup;
using System;
using Configurator.CommonViewModel;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// The screen's rows live in the base class's ul layout. model is set in OnResume and read by
    /// every handler built in LoadDataFromModel.
    /// </summary>
    public class Lun11m3WirelesSystemFragment : BaseFragment
    {
        WirelessSystemViewModel model;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override void OnResume()
        {
            base.OnResume();

            // The resume flag defaults to true when absent, so the first resume builds the screen.
            // It is then set to false, so later resumes return here and do not add a second copy
            // of the rows to ul.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);
            try
            {
                // currentViewModel comes from the base class. If it is not a
                // WirelessSystemViewModel, the cast yields null and nothing is built.
                model = currentViewModel as WirelessSystemViewModel;

                ul.Tag = "Lun11m3WirelesSystemFragment";

                if (model != null)
                {
                    // Update runs before LoadDataFromModel, so the controls are filled from the
                    // refreshed values.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception ex)
            {
                // A failure during the build is logged under the class name. The resume flag is
                // already false, so the next resume does not retry the build.
                Android.Util.Log.Error("Lun11m3WirelesSystemFragment", ex.ToString());
            }
        }
        protected override void LoadDataFromModel()
        {
            // These three views are assigned further down but are captured by the receiver-type
            // handler, which may run before they exist. That is why the handler tests each one for
            // null.
            View timeoutLossConnEdit = null;
            View usingSettingofRPULabel = null;
            View literaSpinner = null;

            // The header and data rows both use a weight sum of 2.5, and the data cells below use
            // 1, 1 and 0.5.
            var systemHeaderRow = UIHelper.CreateHeaderRow(MainActivity.Context, 2.5f);
            systemHeaderRow.SetGravity(GravityFlags.CenterHorizontal);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, systemHeaderRow, Languages.Language.TransmitterType);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, systemHeaderRow, Languages.Language.TimeoutLossRadioSensor);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, systemHeaderRow, Languages.Language.Frequency, 0.5f);
            ul.AddView(systemHeaderRow);

            var systemDataRow = UIHelper.CreateRow(MainActivity.Context, 2.5f);
            View receiverTypeSpinner;
            systemDataRow.AddView(
                UIHelper.CreateSpinnerCell(MainActivity.Context, 1f,
                    UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesRecieverTypeList),
                    model.WirelesRecieverTypeList.IndexOf(model.ReciverType), (s, e) =>
                    {
                        // The type is written only when the picked index differs from the current
                        // one, so a selection event for the entry already chosen leaves the model
                        // untouched. The refreshes below run in either case.
                        if (e.Position != model.WirelesRecieverTypeList.IndexOf(model.ReciverType))
                        {
                            model.ReciverType = model.WirelesRecieverTypeList[e.Position];
                        }

                        // The timeout is reread from the model after a type change, so the field
                        // shows whatever value the model now holds.
                        if (timeoutLossConnEdit != null)
                        {
                            (timeoutLossConnEdit as EditText).Text = model.TestTimeoutWrlsConnect.ToString();
                        }

                        if (usingSettingofRPULabel != null)
                        {
                            // Gone removes the view and frees its space. The note label shows only
                            // when IfAstraReciverType is true, and the letter spinner only when
                            // IfAstraRimNew is true.
                            usingSettingofRPULabel.Visibility = model.IfAstraReciverType ? ViewStates.Visible : ViewStates.Gone;
                        }

                        if(literaSpinner != null)
                        {
                            literaSpinner.Visibility = model.IfAstraRimNew ? ViewStates.Visible : ViewStates.Gone;
                        }
                    }, out receiverTypeSpinner));
            receiverTypeSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;

            (receiverTypeSpinner as Spinner).SetGravity(GravityFlags.CenterHorizontal);

            systemDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.TestTimeoutWrlsConnect.ToString()
                                                                        , 1, Android.Text.InputTypes.ClassNumber, 4,
                                                                        (s, e) =>
                                                                        {
                                                                            // The lower bound depends on the receiver type: 0
                                                                            // when the first entry of WirelesRecieverTypeList is
                                                                            // selected, otherwise 10. The upper bound is
                                                                            // MAX_MINUTES_1439. For example, with the second
                                                                            // type chosen, typing 5 fails validation and the
                                                                            // model keeps its old value, while 15 is stored.
                                                                            int minValue = model.WirelesRecieverTypeList.IndexOf(model.ReciverType) == 0 ? 0 : 10;
                                                                            if (ValidateHelper.ValidateInterval(s as View, minValue, HelperVariable.MAX_MINUTES_1439))
                                                                            {
                                                                                var res = ConvertorHelper.StringToUInt(e.Text.ToString());
                                                                                // Only a value that passed the interval check
                                                                                // reaches the model, parsed as an unsigned integer.
                                                                                // The field accepts numbers only, up to 4
                                                                                // characters.
                                                                                model.TestTimeoutWrlsConnect = ConvertorHelper.StringToUInt(e.Text.ToString());
                                                                            }
                                                                        }, out timeoutLossConnEdit));
            (timeoutLossConnEdit as EditText).LayoutParameters = new TableRow.LayoutParams(200, LinearLayout.LayoutParams.WrapContent);
            (timeoutLossConnEdit as TextView).Gravity = GravityFlags.CenterHorizontal;
            var frequancyLetteradapter = UIHelper.GetDefaultSpinnerAdapter(MainActivity.Context, model.FrequencyLetterList);
            literaSpinner = UIHelper.CreateSpinnerCell(MainActivity.Context, 0.5f,
                                                             frequancyLetteradapter,
                                                             model.FrequencyLetterList.IndexOf(model.FrequencyLetter), (s, e) =>
                                                             {
                                                                 if (e.Position != model.FrequencyLetterList.IndexOf(model.FrequencyLetter))
                                                                 {
                                                                     model.FrequencyLetter = model.FrequencyLetterList[e.Position];
                                                                 }
                                                             });
            // The initial visibility follows IfAstraRimNew. The receiver-type handler updates it
            // after each type change.
            literaSpinner.Visibility = model.IfAstraRimNew ? ViewStates.Visible : ViewStates.Gone;
            systemDataRow.AddView(literaSpinner);

            ul.AddView(systemDataRow);
            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context,
                            Languages.Language.SendCodeInterference, model.sendInterferenceCode,
                            (s, e) =>
                            {
                                // The flag is written straight to the model on each change, with
                                // no validation.
                                model.sendInterferenceCode = e.IsChecked;
                            }, false));

            usingSettingofRPULabel = UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.DeviceUsesInAstraRI);
            // The label starts Invisible, which keeps its space, until the receiver-type handler
            // sets it to Visible or Gone.
            usingSettingofRPULabel.Visibility = ViewStates.Invisible;
            (usingSettingofRPULabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(usingSettingofRPULabel);

            // The base class is called last, after all rows have been added to ul.
            base.LoadDataFromModel();
        }
    }
}
