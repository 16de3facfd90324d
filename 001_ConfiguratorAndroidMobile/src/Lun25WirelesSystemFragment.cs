/*
 * Builds a settings screen for a wireless-system view model: on resume it refreshes the model and
 * lays out a header row, then one row holding a receiver-type spinner, a numeric timeout field and
 * a frequency-letter spinner, then a checkbox. Each control writes straight back to the model from
 * its change handler. The receiver-type handler also reloads the timeout field and shows or hides
 * the frequency spinner through locals that the other cells assign later.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using Languages;
using System;
using NorbeRex.Lun25.ViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun25WirelesSystemFragment : BaseFragment
    {
        private WirelessSystemViewModel model;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();

            // A missing "resume" argument counts as true, so the screen is built on the first
            // resume; storing false stops later resumes from adding the same rows to ul again.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            try
            {
                // If currentViewModel is not a WirelessSystemViewModel the cast yields null and no
                // rows are built; an exception thrown while loading is caught here and ends
                // loading at that point.
                model = currentViewModel as WirelessSystemViewModel;
                ul.Tag = "Lun25WirelesSystemFragment";

                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }

            }
            catch (Exception){ }

        }

        protected override void LoadDataFromModel()
        {
            // These locals are declared before the handlers that capture them, so a handler sees
            // the view once its cell is created, and the null checks skip it until then.
            View timeoutLossConnEdit = null;
            View literaSpinner = null;
            View spinner;

            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 2.5f);

            //Тип передатчика     Таймаут потери связи с радиодатчиками и ПМ Астра РИМ   Литера/Частота ПМ Астра РИМ      

            headerRow.SetGravity(GravityFlags.CenterHorizontal);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.TransmitterType, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.TimeoutLossRadioSensor, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Frequency, 0.5f);

            ul.AddView(headerRow);

            LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 2.5f);

            row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesRecieverTypeList)
                , model.WirelesRecieverTypeList.IndexOf(model.ReciverType)
                , delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                    {
                        // The model is written only when the chosen position differs from the
                        // current type's index, so re-selecting the current type leaves
                        // ReciverType untouched.
                        if (e.Position != model.WirelesRecieverTypeList.IndexOf(model.ReciverType))
                            model.ReciverType = model.WirelesRecieverTypeList[e.Position];

                        // Reloads the field from TestTimeoutWrlsConnect so it shows what the model
                        // holds after the type change.
                        if (timeoutLossConnEdit != null)
                            ((EditText)timeoutLossConnEdit).Text = model.TestTimeoutWrlsConnect.ToString();

                        // The frequency-letter spinner is shown only while IfAstraRimNew is true,
                        // matching the initial visibility set below.
                        if (literaSpinner != null)
                            literaSpinner.Visibility = model.IfAstraRimNew ? ViewStates.Visible : ViewStates.Gone;
                    }
                , out spinner)
            );
            ((Spinner)spinner).LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            ((Spinner)spinner).SetGravity(GravityFlags.CenterHorizontal);

            // The field takes digits only, at most four characters.
            row.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.TestTimeoutWrlsConnect.ToString(), 1, InputTypes.ClassNumber, 4
                , delegate (object sender, TextChangedEventArgs e)
                {
                    int minVal = model.WirelesRecieverTypeList.IndexOf(model.ReciverType) == 0 ? 0 : 10; //Если выбрали — «со всеми приёмниками независимо от типа» — выбираем минимальные значения, если — «совместно с РИМ» — выбираем минимальные значения из верхних пределов для таймаута,
                    // When validation fails, the model keeps its previous timeout; for example,
                    // with a non-first receiver type selected, entering "5" is below the minimum
                    // of 10 and is not stored.
                    if (ValidateHelper.ValidateInterval(sender as View, minVal, HelperVariable.MAX_MINUTES_1439))
                    {
                        var timeOutValue = ConvertorHelper.StringToUInt(e.Text.ToString());
                        model.TestTimeoutWrlsConnect = ConvertorHelper.StringToUInt(e.Text.ToString());
                    }
                }
                , out timeoutLossConnEdit)
            );
            ((EditText)timeoutLossConnEdit).LayoutParameters = new TableRow.LayoutParams(200, ViewGroup.LayoutParams.WrapContent);
            ((EditText)timeoutLossConnEdit).Gravity = GravityFlags.CenterHorizontal;

            SpinnerAdapter spinnerAdapter = UIHelper.GetDefaultSpinnerAdapter(MainActivity.Context, model.FrequencyLetterList);

            // Unlike the other cells, this spinner is returned directly, so it is already assigned
            // when the receiver-type handler next runs.
            literaSpinner = UIHelper.CreateSpinnerCell(MainActivity.Context, 0.5f, spinnerAdapter, model.FrequencyLetterList.IndexOf(model.FrequencyLetter)
                , delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    // Same guard as the receiver-type spinner: only a changed position writes
                    // FrequencyLetter.
                    if (e.Position != model.FrequencyLetterList.IndexOf(model.FrequencyLetter))
                        model.FrequencyLetter = model.FrequencyLetterList[e.Position];
                }
            );

            literaSpinner.Visibility = model.IfAstraRimNew ? ViewStates.Visible : ViewStates.Gone;
            row.AddView(literaSpinner);

            ul.AddView(row);

            //Отправка кода интерференции
            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            // Each toggle copies the checked state straight into sendInterferenceCode.
            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.SendCodeInterference, model.sendInterferenceCode
                , delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    model.sendInterferenceCode = e.IsChecked;
                }
                , false)
            );

            // The base call comes after all rows have been added to ul.
            base.LoadDataFromModel();

        }
    }
}
