/*
 * Builds the additional-settings page: checkboxes and an installer-password field bound to an
 * AdditionalViewModel, then a time-sync section. That section is a three-option radio group above
 * two panels, one for CMS and one for SNTP. The panels are stored in fields so that
 * CheckTimeSyncVisibility can show at most one of them, both when the page is built and whenever a
 * radio button becomes checked. Every control writes its change directly into the model, and the
 * page is built only once per "resume" flag, as in the other fragments.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Languages;
using NorbeRex.Lun27C.ViewModel;
using static Android.Widget.RadioGroup;

namespace Configurator.AndroidMobile
{
	public class Lun27CAdditionalFragment : BaseFragment
	{
		/// <summary>
		/// These panels are created in CreateTimeSyncUI before any radio callback or visibility
		/// call can reach them.
		/// </summary>
		LinearLayout cmsLayout;
		LinearLayout sntpLayout;

		const int MIN_DURATION = 1;
		const int MAX_DURATION = 65535;

		private AdditionalViewModel model;

		public override void OnResume()
		{
			base.OnResume();

			// Clearing the flag before building keeps a repeated resume from appending the same
			// controls to ul again.
			if (!Arguments.GetBoolean("resume", true)) return;

			Arguments.PutBoolean("resume", false);

			try
			{
				model = currentViewModel as AdditionalViewModel;

				ul.Tag = "Lun27CAdditionalFragment";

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

		/// <summary>
		/// Creates and loads data into controls.
		/// </summary>
		protected override void LoadDataFromModel()
		{
			var remoteConfigCheck = UIHelper.CreateCheckbox(MainActivity.Context, Language.AllowRemoteConfig, model.EnableRemoteConfig, (sender, e) =>
			{
				model.EnableRemoteConfig = e.IsChecked;
			}, false);
			remoteConfigCheck.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
			ul.AddView(remoteConfigCheck);


			ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.PasswordInstaller));
			ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.MasterPassword, 4, InputTypes.ClassNumber, (sender, e) =>
			{
				// The password is stored only when ValidateLengthWithEmpty accepts it for length
				// 4; otherwise MasterPassword keeps its previous value.
				if (ValidateHelper.ValidateLengthWithEmpty(sender as EditText, 4))
				{
					model.MasterPassword = e.Text.ToString();
				}
			}));


			var remoteConfigUsbCheck = UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRemoteConfigUSB, model.EnableRemoteConfigUSB, (sender, e) =>
			{
				model.EnableRemoteConfigUSB = e.IsChecked;
			}, false);
			remoteConfigUsbCheck.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
			ul.AddView(remoteConfigUsbCheck);


			var gsmJammingDetCheck = UIHelper.CreateCheckbox(MainActivity.Context, Language.GSMJammingDetected, model.GSMJammingDetEnable, (sender, e) =>
			{
				model.GSMJammingDetEnable = e.IsChecked;
			}, false);
			gsmJammingDetCheck.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
			ul.AddView(gsmJammingDetCheck);

			ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

			CreateTimeSyncUI();

			base.LoadDataFromModel();
		}

		void CreateTimeSyncUI()
		{
			LinearLayout containerT = UIHelper.CreateRow(MainActivity.Context, 1);
			containerT.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AddTimeSynchr, 1));
			ul.AddView(containerT);

			cmsLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
			sntpLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

			// The first option is always enabled, while CCP and SNTP are enabled only when the
			// model's EnableBtPcn and EnableBtSntp allow them. Each handler writes its own flag,
			// and only the newly checked button changes which panel is shown.
			var radioBtnItems = new System.Collections.Generic.List<RadioButtonItem>
			{
				new RadioButtonItem(Language.BtNotUse, model.BtNotUse, true, GravityFlags.Left, (sender, e) =>
				{
					model.BtNotUse = e.IsChecked;
					if (e.IsChecked)
					{
						// An empty name matches neither panel, so choosing "not used" hides both.
						CheckTimeSyncVisibility(string.Empty);
					}
				}),
				new RadioButtonItem(Language.CCP, model.BtPcn, model.EnableBtPcn, GravityFlags.Left, (sender, e) =>
				{
					model.BtPcn = e.IsChecked;
					if (e.IsChecked)
					{
						CheckTimeSyncVisibility(Language.CCP);
					}
				}),
				new RadioButtonItem("SNTP", model.BtSntp, model.EnableBtSntp, GravityFlags.Left, (sender, e) =>
				{
					model.BtSntp = e.IsChecked;
					if (e.IsChecked)
					{
						CheckTimeSyncVisibility("SNTP");
					}
				})
			};

			var radio = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, radioBtnItems);
			(radio as RadioGroup).SetGravity(GravityFlags.CenterHorizontal);

			ul.AddView(radio);

			//CMS
			cmsLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeZoneOffsetCCP));

			SpinnerAdapter syncTimeCorrAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);
			// This spinner and the SNTP one below both write SyncTimeCorrection and both start at
			// its index in TimeZones. Each uses its own adapter over the same list.
			cmsLayout.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, syncTimeCorrAdapter, model.TimeZones.IndexOf(model.SyncTimeCorrection),
				(sender, e) =>
				{
					model.SyncTimeCorrection = model.TimeZones[e.Position];
				}));

			//SNTP
			SpinnerAdapter syncTimeZoneAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);

			// Header and detail rows both use weight sum 3 with three cells of weight 1, so the
			// IP, port and time-zone columns line up.
			LinearLayout containerHeader = UIHelper.CreateRow(MainActivity.Context, 3);

			containerHeader.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ServerSntpIp, 1));
			containerHeader.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1));
			containerHeader.AddView(UIHelper.CreateTextCell(
				MainActivity.Context, Language.TimeZoneToUTC + " ," + Language.Hours, 1));

			sntpLayout.AddView(containerHeader);

			LinearLayout containerDetails = UIHelper.CreateRow(MainActivity.Context, 3);

			containerDetails.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SntpIp, 1, InputTypes.ClassText, 0,
				(sender, e) =>
				{
					model.SntpIp = e.Text.ToString();
				}));
			containerDetails.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.PortSntp.ToString(), 1, InputTypes.ClassNumber, 5,
				(sender, e) =>
				{
					// Port parsing and storing are delegated to DataChangeHelper, which is given
					// the property name "PortSntp".
					DataChangeHelper.PortChange(sender as EditText, model, "PortSntp");
				}));
			containerDetails.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, syncTimeZoneAdapter, model.TimeZones.IndexOf(model.SyncTimeCorrection), (sender, e) =>
			{

				// Unlike the CMS spinner, this one writes only when the selection differs from the
				// current SyncTimeCorrection.
				if (e.Position != model.TimeZones.IndexOf(model.SyncTimeCorrection))
					model.SyncTimeCorrection = model.TimeZones[e.Position];
			}));

			sntpLayout.AddView(containerDetails);

			// CCP takes precedence if both flags are set. For example, BtPcn false and BtSntp true
			// gives "SNTP", which shows only the SNTP panel, and both false gives an empty name,
			// which hides both.
			string checkedBtnName = model.BtPcn ? Language.CCP : (model.BtSntp ? "SNTP" : string.Empty);
			CheckTimeSyncVisibility(checkedBtnName);

			// The panels are added after the radio group so they appear below it, and their
			// visibility is already set before they are attached.
			ul.AddView(cmsLayout);
			ul.AddView(sntpLayout);
		}

		/// <summary>
		/// Hides both panels first, then shows at most one by matching the name against
		/// Language.CCP or the literal "SNTP"; any other name leaves both hidden.
		/// </summary>
		void CheckTimeSyncVisibility(string checkedBtnName)
		{
			cmsLayout.Visibility = ViewStates.Gone;
			sntpLayout.Visibility = ViewStates.Gone;

			if (checkedBtnName == Language.CCP)
			{
				cmsLayout.Visibility = ViewStates.Visible;
			}

			if (checkedBtnName == "SNTP")
			{
				sntpLayout.Visibility = ViewStates.Visible;
			}
		}
	}
}
