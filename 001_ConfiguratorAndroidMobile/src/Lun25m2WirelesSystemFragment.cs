/*
 * Builds the wireless-system settings screen from a WirelessSystemViewModel on the first resume.
 * It adds a header row, then a row with the receiver-type spinner, a timeout edit and a
 * frequency-letter spinner, then a separator and two checkboxes. Each control writes validated
 * values back to the model. The receiver-type handler also refreshes three views captured in
 * locals: the timeout text, the letter spinner's visibility from IfAstraRimNew, and the
 * energy-mode checkbox's visibility from LunAirEnergyModeDisable. Header and row weights total
 * 2.5, made up of 1 + 1 + 0.5.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun25Mod2.ViewModel;
using System;

namespace Configurator.AndroidMobile
{
    public class Lun25m2WirelesSystemFragment : BaseFragment
    {
        WirelessSystemViewModel model;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
            const string RESUME_KEY = "resume";
            // Defaults to true so the first resume builds the views. It is then cleared so later
            // resumes do not add them again.
            bool resume = Arguments.GetBoolean(RESUME_KEY, true);
            if (!resume)
                return;
            Arguments.PutBoolean(RESUME_KEY, false);
            try
            {
                // A view model of another type leaves model null, and the screen stays empty.
                model = currentViewModel as WirelessSystemViewModel;
                ul.Tag = "Lun25m2WirelesSystemFragment";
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
            // Declared null before the spinner so its handler can refer to them. The handler
            // checks each one for null in case it runs before they are assigned.
            View timeoutLossConnEdit = null;
            View literaSpinner = null;
            View lunAirEnergyMode = null;
            LinearLayout headersRow = UIHelper.CreateHeaderRow(MainActivity.Context, 2.5f);
            headersRow.SetGravity(GravityFlags.CenterHorizontal);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headersRow, Language.TransmitterType, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headersRow, Language.TimeoutLossRadioSensor, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headersRow, Language.Frequency, 0.5f);

            ul.AddView(headersRow);

            LinearLayout row1 = UIHelper.CreateRow(MainActivity.Context, 2.5f);

            row1.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1.0f, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesRecieverTypeList),
                model.WirelesRecieverTypeList.IndexOf(model.ReciverType),
                (object sender, AdapterView.ItemSelectedEventArgs e) =>
                {
                    // The type is stored only when the position differs from the current type's
                    // index. The dependent views below are refreshed on every selection.
                    if (e.Position != model.WirelesRecieverTypeList.IndexOf(model.ReciverType))
                    {
                        model.ReciverType = model.WirelesRecieverTypeList[e.Position];
                    }

                    if (timeoutLossConnEdit != null)
                        ((EditText)timeoutLossConnEdit).Text = model.TestTimeoutWrlsConnect.ToString();

                    if (literaSpinner != null)
                        literaSpinner.Visibility = model.IfAstraRimNew ? ViewStates.Visible : ViewStates.Gone;

                    if (lunAirEnergyMode != null)
                        lunAirEnergyMode.Visibility = model.LunAirEnergyModeDisable == "Visible" ? ViewStates.Visible : ViewStates.Invisible;
                },
                out View spinner));
            spinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            ((Spinner)spinner).SetGravity(GravityFlags.CenterHorizontal);

            row1.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.TestTimeoutWrlsConnect.ToString(), 1f, InputTypes.ClassNumber, 4,
                (object sender, TextChangedEventArgs e) => {
                    // The first receiver type allows a minimum of 0 and every other type a minimum
                    // of 10, both up to HelperVariable.MAX_MINUTES_1439. For example, entering 5
                    // with the type at index 2 is not stored, while 15 is.
                    int min = model.WirelesRecieverTypeList.IndexOf(model.ReciverType) == 0 ? 0 : 10;
                    if (ValidateHelper.ValidateInterval(sender as View, min, HelperVariable.MAX_MINUTES_1439))
                    {
                        // Converted with ConvertorHelper.StringToUInt only after the interval
                        // check passes.
                        model.TestTimeoutWrlsConnect = ConvertorHelper.StringToUInt(e.Text.ToString());
                    }

                },
                out timeoutLossConnEdit));

            // Fixed width of 200 pixels with wrap-content height.
            timeoutLossConnEdit.LayoutParameters = new TableRow.LayoutParams(200, ViewGroup.LayoutParams.WrapContent);
            ((TextView)timeoutLossConnEdit).Gravity = GravityFlags.CenterHorizontal;

            var litersSpinnerAdapter = UIHelper.GetDefaultSpinnerAdapter(MainActivity.Context, model.FrequencyLetterList);
            // This overload returns the spinner directly, so it can be assigned to the captured
            // local that the type handler updates.
            literaSpinner = UIHelper.CreateSpinnerCell(MainActivity.Context, 0.5f, litersSpinnerAdapter,
                model.FrequencyLetterList.IndexOf(model.FrequencyLetter),
                (object sender, AdapterView.ItemSelectedEventArgs e) =>
                {
                    // Re-selecting the current letter does not write to the model.
                    if (e.Position != model.FrequencyLetterList.IndexOf(model.FrequencyLetter))
                    {
                        model.FrequencyLetter = model.FrequencyLetterList[e.Position];
                    }
                });

            literaSpinner.Visibility = model.IfAstraRimNew ? ViewStates.Visible : ViewStates.Gone;

            row1.AddView(literaSpinner);

            ul.AddView(row1);
            //line
            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // Writes straight to model.sendInterferenceCode. The trailing false is passed
            // unchanged to CreateCheckbox.
            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.SendCodeInterference, model.sendInterferenceCode, (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                model.sendInterferenceCode = e.IsChecked;
            }, false));

            lunAirEnergyMode = UIHelper.CreateCheckbox(MainActivity.Context, Language.LunAirEnergy, model.LunAirEnergyMode, (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                model.LunAirEnergyMode = e.IsChecked;
            }, false);
            ul.AddView(lunAirEnergyMode);
            // Visible only when LunAirEnergyModeDisable equals the string "Visible". Any other
            // value hides it while keeping its space.
            lunAirEnergyMode.Visibility = model.LunAirEnergyModeDisable == "Visible" ? ViewStates.Visible : ViewStates.Invisible;
            base.LoadDataFromModel();
        }
    }
}
