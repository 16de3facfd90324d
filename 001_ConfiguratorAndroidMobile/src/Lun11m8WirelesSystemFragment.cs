/*
 * Builds the wireless-system settings screen from a WirelessSystemViewModel. On the first resume
 * it refreshes the model and lays out a header, then a row with a receiver-type spinner, a timeout
 * edit and a frequency-letter spinner, then a checkbox and an info label. The receiver-type
 * handler reaches the timeout edit, the label and the letter spinner through locals that are
 * assigned only later in the same method. Edits write straight into the model once they pass
 * validation.
 */
using System;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun11Mod8.ViewModel;
using Languages;
using Configurator.CommonViewModel;

namespace Configurator.AndroidMobile
{
	public class Lun11m8WirelesSystemFragment : BaseFragment
	{
		WirelessSystemViewModel model;

		public override void OnCreate(Bundle savedInstanceState)
		{
		    base.OnCreate(savedInstanceState);
		}

	    public override void OnResume()
	    {
            base.OnResume();

	        // The flag defaults to true, so the first resume builds the screen. Setting it to
	        // false keeps later resumes from adding a second copy of the views to ul.
	        if (!Arguments.GetBoolean("resume", true))
	            return;

	        Arguments.PutBoolean("resume", false);

            try
            {
                // If currentViewModel is not a WirelessSystemViewModel, model stays null and no
                // views are built.
                model = currentViewModel as WirelessSystemViewModel;
                ul.Tag = nameof(Lun11m8WirelesSystemFragment);
                if (model != null)
	            {
	                model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception ex)
            {                
            }
        }

	    protected override void LoadDataFromModel()
	    {
	        // These start as null so the receiver-type handler, which is created before these
	        // views exist, can capture them. The handler checks each one for null in case it runs
	        // before they are assigned further down.
	        View timeoutLossConnEdit = null;
	        View usingSettingofRPULabel = null;
	        View literaSpinner = null;

	        // The weight sum of 2.5 equals the cell weights 1 + 1 + 0.5, so the header columns
	        // line up with the data row, which uses the same total.
	        var header = UIHelper.CreateHeaderRow(MainActivity.Context, 2.5F);
	        header.SetGravity(GravityFlags.CenterHorizontal);
	        UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.TransmitterType, 1);
	        UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.TimeoutLossRadioSensor, 1);
	        UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.Frequency, 0.5F);
            ul.AddView(header);

	        var row = UIHelper.CreateRow(MainActivity.Context, 2.5F);

	        // Создание выбора Тип Рпу+
	        row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1F, 
	            UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesRecieverTypeList),
	            model.WirelesRecieverTypeList.IndexOf(model.ReciverType),
	            (sender, e) =>
	            {
	                // The model is written only when the selection really differs, so re-reporting
	                // the current item does not reassign it. The dependent views are then
	                // refreshed from the model: the timeout text is re-read, the label follows
	                // IfAstraReciverType and the letter spinner follows IfAstraRimNew.
	                if (e.Position != model.WirelesRecieverTypeList.IndexOf(model.ReciverType))
	                    model.ReciverType = model.WirelesRecieverTypeList[e.Position];

	                if (timeoutLossConnEdit != null)
	                    ((EditText) timeoutLossConnEdit).Text = model.TestTimeoutWrlsConnect.ToString();

	                if (usingSettingofRPULabel != null)
	                    usingSettingofRPULabel.Visibility = model.IfAstraReciverType
	                        ? ViewStates.Visible
	                        : ViewStates.Gone;

	                if (literaSpinner != null)
	                    literaSpinner.Visibility = model.IfAstraRimNew ? ViewStates.Visible : ViewStates.Gone;
	            }, out View spinner));
            spinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
	        (spinner as Spinner).SetGravity(GravityFlags.CenterHorizontal);

	        // Заполнение задержки потери связи источника тревог по радиоканалу  
	        row.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.TestTimeoutWrlsConnect.ToString(),
	            1, InputTypes.ClassNumber, 4, (sender, e) =>
	            {
	                // The lower bound depends on the receiver type's position in the list. The
	                // first entry allows 0, and any other entry needs at least 10, with the upper
	                // bound at MAX_MINUTES_1439. For example, with the type at index 2, typing 5
	                // fails validation and the model keeps its old value.
	                byte min = (byte) (model.WirelesRecieverTypeList.IndexOf(model.ReciverType) == 0 ? 0 : 10);
	                if (ValidateHelper.ValidateInterval(sender as View, min, HelperVariable.MAX_MINUTES_1439))
	                {
	                    var val = ConvertorHelper.StringToUInt(e.Text.ToString());
	                    model.TestTimeoutWrlsConnect = ConvertorHelper.StringToUInt(e.Text.ToString());
	                }
	            }, out timeoutLossConnEdit));
	        // The edit gets a fixed width of 200 instead of the wrap-content default given to the
	        // spinner.
	        timeoutLossConnEdit.LayoutParameters = new TableRow.LayoutParams(200, ViewGroup.LayoutParams.WrapContent);
	        (timeoutLossConnEdit as EditText).Gravity = GravityFlags.CenterHorizontal;

	        // выбор диапазона - частотная литера (только для 4 пульта)
	        SpinnerAdapter freqLetterAdapter = UIHelper.GetDefaultSpinnerAdapter(MainActivity.Context,
	            model.FrequencyLetterList);
	        literaSpinner = UIHelper.CreateSpinnerCell(MainActivity.Context, 0.5F, freqLetterAdapter, 
	            model.FrequencyLetterList.IndexOf(model.FrequencyLetter), (sender, e) =>
	        {
	            if (e.Position != model.FrequencyLetterList.IndexOf(model.FrequencyLetter))
	                model.FrequencyLetter = model.FrequencyLetterList[e.Position];
	        });
	        // The initial visibility uses the same IfAstraRimNew rule as the receiver-type
	        // handler, so the spinner starts in the right state.
	        literaSpinner.Visibility = model.IfAstraRimNew ? ViewStates.Visible : ViewStates.Gone;
	        row.AddView(literaSpinner);

            ul.AddView(row);
	        ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

	        // Разрешить подачу кодов тампера и незбуждения шлейфа
	        ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.SendCodeInterference,
	            model.sendInterferenceCode,
	            (sender, e) => model.sendInterferenceCode = e.IsChecked));

	        // Используются настройки РПУ Астра -РИ 
	        usingSettingofRPULabel = UIHelper.CreateDefaultText(MainActivity.Context, Language.DeviceUsesInAstraRI);
	        // The label starts Invisible, which keeps its space, and it is not tied to
	        // IfAstraReciverType until the receiver-type handler runs and switches it between
	        // Visible and Gone.
	        usingSettingofRPULabel.Visibility = ViewStates.Invisible;
            (usingSettingofRPULabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(usingSettingofRPULabel);

	        // The base call comes after all rows have been added to ul.
	        base.LoadDataFromModel();
	    }
	}
}
