/*
 * Builds an Android settings screen that shows an AdditionalViewModel as checkboxes, numeric
 * edits, a radio group and spinners, and writes each change straight back into the model from the
 * control's event handler. OnResume builds the screen once per arguments bundle by updating the
 * model and calling LoadDataFromModel. LoadDataFromModel adds the general options in order and
 * then calls CreateTimeSyncUI. CreateTimeSyncUI fills two layout fields that
 * CheckTimeSyncVisibility later shows or hides according to the chosen time synchronisation
 * source.
 */
namespace Configurator.AndroidMobile;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Plugin.Clipboard;
using NorbeRex.Lun11Mod3.ViewModel;
using System;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using System.Collections.Generic;
using Configurator.AndroidMobile.Model;
using Languages;
using Android.Content.PM;
using NorbeRex.Lun11Mod3;

public class Lun11m3AdditionalFragment : BaseFragment
{
	/// <summary>
	/// Holds the CCP time zone spinner; created in CreateTimeSyncUI and shown only while the CCP
	/// option is selected.
	/// </summary>
	LinearLayout cmsLayout;
	/// <summary>
	/// Holds the SNTP server, port and time zone rows; shown only while the SNTP option is
	/// selected.
	/// </summary>
	LinearLayout sntpLayout;
	const int MIN_DURATION = 1;
	const int MAX_DURATION = 65535;
	AdditionalViewModel model;
    public override void OnResume()
    {
        base.OnResume();
        // The "resume" flag defaults to true when absent, so the first resume builds the UI.
        // Setting it to false stops later resumes with the same Arguments from adding the controls
        // a second time.
        if (!Arguments.GetBoolean("resume", true)) return;
        Arguments.PutBoolean("resume", false);
        // Any exception during the update or UI build is caught and dropped, so a failure leaves a
        // partly built or empty screen without stopping the app.
        try
        {
            model = currentViewModel as AdditionalViewModel;
			ul.Tag = "Lun11m3AdditionalFragment";
			// If the view model is not an AdditionalViewModel, the cast gives null and no controls
			// are added.
			if (model != null)
			{
				model.Update();
				LoadDataFromModel();
			}
        }
        catch (Exception e) { }
    }
	protected  override void LoadDataFromModel()
	{
		var remoteConfigCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.AllowRemoteConfig, model.EnableRemoteConfig, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {model.EnableRemoteConfig = e.IsChecked;});
		remoteConfigCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
		ul.AddView(remoteConfigCb);

		ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.PasswordInstaller));
		// The edit allows at most 4 digits. The model keeps the previous password whenever
		// ValidateLengthWithEmpty rejects the text for length 4.
		ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.MasterPassword, 4,InputTypes.ClassNumber, delegate (object sender, TextChangedEventArgs e)
		{
			if (ValidateHelper.ValidateLengthWithEmpty(sender as EditText, 4))
				model.MasterPassword = e.Text.ToString();
		}));

		var remoteConfigUsbCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRemoteConfigUSB, model.EnableRemoteConfigUSB, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.EnableRemoteConfigUSB = e.IsChecked; });
		remoteConfigUsbCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
		ul.AddView(remoteConfigUsbCb);

		var sendImageOnAlarmCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.SendImageOnAlarmButton, model.SendImageOnAlarmButton, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.SendImageOnAlarmButton = e.IsChecked; });
		sendImageOnAlarmCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
		ul.AddView(sendImageOnAlarmCb);

		var remotePhotoCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRemotePhoto, model.EnableRemotePhoto, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.EnableRemotePhoto = e.IsChecked; });
		remotePhotoCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
		ul.AddView(remotePhotoCb);

		// The siren checkbox is created first so that the jamming checkbox handler below can
		// capture it and toggle its visibility.
		var gsmJammingSirenCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.JammingSiren, model.DisableJammingSiren, delegate(object sender, CompoundButton.CheckedChangeEventArgs e) { model.DisableJammingSiren = e.IsChecked; } );
		  var gsmJammingCb=UIHelper.CreateCheckbox(MainActivity.Context, Language.GSMJammingDetected, model.GSMJammingDetEnable, delegate(object sender, CompoundButton.CheckedChangeEventArgs e) {
					model.GSMJammingDetEnable = e.IsChecked;
					gsmJammingSirenCb.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
				});
		(gsmJammingCb as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
		ul.AddView(gsmJammingCb);

		// Sets the siren checkbox's initial visibility from the stored jamming flag, because the
		// handler only runs on later changes.
		gsmJammingSirenCb.Visibility = model.GSMJammingDetEnable ? ViewStates.Visible : ViewStates.Gone;
		gsmJammingSirenCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
		ul.AddView(gsmJammingSirenCb);
		
		LinearLayout row4 = UIHelper.CreateRow(MainActivity.Context, 4);
		row4.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ZonesDelayReactivation + ", " + Language.Seconds, 3f));
		row4.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.ReactivateZonesDelay.ToString(), 1f, InputTypes.ClassNumber, 3,  delegate (object sender, TextChangedEventArgs e)
		{
			// Accepts 0 to 250, so the value fits in the byte that StringToByte produces; a
			// 3-character limit allows "250" but not "1000".
			if (ValidateHelper.ValidateInterval(sender as EditText, 0, 250))
				model.ReactivateZonesDelay = ConvertorHelper.StringToByte(e.Text.ToString());
		}));
	
		ul.AddView(row4);
		ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

		// Declared as null before the checkbox so its handler can capture the variable. The edit
		// is only assigned further down, and the null check in the handler covers a checked change
		// that fires before then.
		View alarmLimitEdit = null;
		LinearLayout row5 = UIHelper.CreateRow(MainActivity.Context, 3);
        row5.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.UseAlarmsLimit, model.UseAlarmLimit, 1f, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            model.UseAlarmLimit = e.IsChecked;
            if (alarmLimitEdit != null) alarmLimitEdit.Enabled = e.IsChecked;
        }));
        LinearLayout alarmLimitLayout = UIHelper.CreateLayout(MainActivity.Context);
        var text = UIHelper.CreateDefaultText(MainActivity.Context, Language.AlarmsNumber + ":");
        (text as TextView).Gravity = GravityFlags.Center;
        alarmLimitLayout.AddView(text);
        alarmLimitEdit = UIHelper.CreateEdit(MainActivity.Context, model.AlarmNumber.ToString(), 3, delegate (object sender, TextChangedEventArgs e)
        {
            // The alarm count is stored only when it lies between 20 and 200. Text such as "5"
            // leaves the previous model value unchanged.
            if (ValidateHelper.ValidateInterval(sender as EditText, 20, 200))
                model.AlarmNumber = ConvertorHelper.StringToUShort(e.Text.ToString());
        });
        // The edit starts enabled or disabled to match the stored limit flag and follows the
        // checkbox after that.
        alarmLimitEdit.Enabled = model.UseAlarmLimit;
        alarmLimitLayout.AddView(alarmLimitEdit);
        LinearLayout alarmLimitCell = UIHelper.CreateCellLayout(MainActivity.Context, 1, alarmLimitLayout);
        row5.AddView(alarmLimitCell);
        ul.AddView(row5);
        ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
        CreateTimeSyncUI();
        // The base implementation runs after all controls have been added to ul.
        base.LoadDataFromModel();
	}

	void CreateTimeSyncUI()
	{
		LinearLayout row9 = UIHelper.CreateRow(MainActivity.Context, 1);
		row9.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AddTimeSynchr, 1f));
		ul.AddView(row9);

		cmsLayout = UIHelper.CreateLayout(MainActivity.Context);
		sntpLayout = UIHelper.CreateLayout(MainActivity.Context);

		// Each option's handler records its checked state in the model and, when that option
		// becomes checked, passes its label to CheckTimeSyncVisibility. The "do not use" option
		// passes an empty string, which hides both panels. Its third argument is true, while the
		// CCP and SNTP options take model.EnableBtPcn and model.EnableBtSntp.
		var radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>()
		{
			new RadioButtonItem(Language.BtNotUse, model.BtNotUse, true, GravityFlags.Left, delegate(object sender, CompoundButton.CheckedChangeEventArgs e) {
				model.BtNotUse = e.IsChecked;
				if (e.IsChecked)
					CheckTimeSyncVisibility(string.Empty);
			}),

			new RadioButtonItem(Language.CCP, model.BtPcn, model.EnableBtPcn, GravityFlags.Left, delegate(object sender, CompoundButton.CheckedChangeEventArgs e) {
				model.BtPcn = e.IsChecked;
				if (e.IsChecked)
					CheckTimeSyncVisibility(Language.CCP);
			}),

			new RadioButtonItem("SNTP", model.BtSntp, model.EnableBtSntp, GravityFlags.Left, delegate(object sender, CompoundButton.CheckedChangeEventArgs e) {
				model.BtSntp = e.IsChecked;
				if (e.IsChecked)
					CheckTimeSyncVisibility("SNTP");
			}),
		});

		(radioGroup as RadioGroup).SetGravity(GravityFlags.CenterHorizontal);
		ul.AddView(radioGroup);

		cmsLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeZoneOffsetCCP));
		var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);
		// The initial selection is the index of SyncTimeCorrection in TimeZones, and a selection
		// writes the chosen list entry back into the model.
		cmsLayout.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter, model.TimeZones.IndexOf(model.SyncTimeCorrection), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
		{
			model.SyncTimeCorrection = model.TimeZones[e.Position];
		}));

		// A second adapter over the same TimeZones list is built for the SNTP spinner, so the two
		// spinners each have their own adapter while both edit SyncTimeCorrection.
		var adapter2 = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);

		var row10 = UIHelper.CreateRow(MainActivity.Context, 3);
		row10.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ServerSntpIp, 1f));
		row10.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1f));
		row10.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.TimeZoneToUTC + " ," + Language.Hours, 1f));
		sntpLayout.AddView(row10);

		var row11 = UIHelper.CreateRow(MainActivity.Context, 3);
		row11.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SntpIp, 1f, InputTypes.ClassText, 0, delegate (object sender, TextChangedEventArgs e) { model.SntpIp = e.Text.ToString(); }));
		// Port text handling goes to DataChangeHelper.PortChange, which gets the edit, the model
		// and the property name "PortSntp".
		row11.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.PortSntp.ToString(), 1f, InputTypes.ClassNumber, 5, delegate (object sender, TextChangedEventArgs e) { DataChangeHelper.PortChange(sender as EditText, model, nameof(model.PortSntp)); }));
		row11.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, adapter2, model.TimeZones.IndexOf(model.SyncTimeCorrection), delegate(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// The model is written only when the selection differs from the index of the current
			// SyncTimeCorrection, so a selection of the entry already stored changes nothing.
			if (e.Position != model.TimeZones.IndexOf(model.SyncTimeCorrection))
				model.SyncTimeCorrection = model.TimeZones[e.Position];
		}));
		sntpLayout.AddView(row11);

		// The starting panel comes from the stored flags. CCP takes precedence if both BtPcn and
		// BtSntp are true, and neither flag gives an empty string, which hides both panels.
		CheckTimeSyncVisibility(model.BtPcn ? Language.CCP : (model.BtSntp ? "SNTP" : string.Empty));
		ul.AddView(cmsLayout);
		ul.AddView(sntpLayout);
	}

	/// <summary>
	/// Works by matching labels. Both panels are hidden first, then at most one is shown:
	/// Language.CCP shows cmsLayout, "SNTP" shows sntpLayout, and any other string leaves both
	/// hidden. Both layout fields must already be created, as CreateTimeSyncUI does before its
	/// first call here.
	/// </summary>
	void CheckTimeSyncVisibility(string checkedBtnName)
	{
		cmsLayout.Visibility = ViewStates.Gone;
		sntpLayout.Visibility = ViewStates.Gone;
		if (checkedBtnName == Language.CCP)
			cmsLayout.Visibility = ViewStates.Visible;
		if (checkedBtnName == "SNTP")
			sntpLayout.Visibility = ViewStates.Visible;
	}
}
