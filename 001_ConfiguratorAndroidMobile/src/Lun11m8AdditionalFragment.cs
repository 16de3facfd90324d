/*
 * Builds an Android settings screen for an AdditionalViewModel by appending checkboxes, edits,
 * spinners and a radio group to the fragment's layout ul, with each control writing user changes
 * straight back into the model. OnResume builds the screen once, guarded by the "resume" argument,
 * and refreshes the model before reading from it. Numeric and key fields are stored only after a
 * ValidateHelper check accepts them, so rejected text leaves the previous model value in place.
 * The time-sync radio choice shows or hides two containers, cmsLayout and sntpLayout. Changing the
 * bus type refreshes the model, the current configuration view model and the category tree.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using NorbeRex.Lun11Mod8.ViewModel;
using Languages;
using Configurator.CommonViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun11m8AdditionalFragment : BaseFragment
    {
        /// <summary>
        /// Set in OnResume from currentViewModel; it stays null when the view model is of another
        /// type, and then no controls are built.
        /// </summary>
        private AdditionalViewModel model;
        private const Int32 MIN_DURATION = 1;
        private const Int32 MAX_DURATION = 65535;
        /// <summary>
        /// Holds the CCP time zone spinner and is visible only while the CCP radio button is
        /// checked; sntpLayout plays the same role for the SNTP fields.
        /// </summary>
        private LinearLayout cmsLayout;
        private LinearLayout sntpLayout;

        public override void OnResume()
        {
            base.OnResume();

            // The flag defaults to true, so the first resume builds the screen; once it is stored
            // as false, later resumes return here and the controls are not appended to ul a second
            // time.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            try
            {
                model = currentViewModel as AdditionalViewModel;
                ul.Tag = "Lun11m8AdditionalFragment";

                if (model != null)
                {
                    // Update runs before LoadDataFromModel so every control is created from the
                    // values the model holds after the refresh.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Controls are appended to ul top to bottom in the order written here, and the base
        /// implementation runs last.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            View allowRemoteConfigView = UIHelper.CreateCheckbox(MainActivity.Context, Language.AllowRemoteConfig, model.EnableRemoteConfig,
                        (sender, e) => { model.EnableRemoteConfig = e.IsChecked; }, false);
            ((CheckBox)allowRemoteConfigView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(allowRemoteConfigView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.PasswordInstaller));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.MasterPassword, 4, InputTypes.ClassNumber,
                (sender, e) =>
                {	                                       
                    // The master password is stored only when the length check with 4 accepts the
                    // text; otherwise the model keeps its old value.
                    if (ValidateHelper.ValidateLengthWithEmpty(sender as EditText, 4))
                        model.MasterPassword = e.Text.ToString();
                }));

            View enableRemoteConfigUSBView = UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRemoteConfigUSB, model.EnableRemoteConfigUSB,
                    (sender, e) => { model.EnableRemoteConfigUSB = e.IsChecked; }, false);
            ((CheckBox)enableRemoteConfigUSBView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(enableRemoteConfigUSBView);

            View sendImageOnAlarmButtonView = UIHelper.CreateCheckbox(MainActivity.Context, Language.SendImageOnAlarmButton, model.SendImageOnAlarmButton,
                    (sender, e) => { model.SendImageOnAlarmButton = e.IsChecked; }, false);
            ((CheckBox)sendImageOnAlarmButtonView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(sendImageOnAlarmButtonView);


            View enableRemotePhoto = UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRemotePhoto, model.EnableRemotePhoto,
                    (sender, e) => { model.EnableRemotePhoto = e.IsChecked; }, false);
            ((CheckBox)enableRemotePhoto).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(enableRemotePhoto);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.KeySecret));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.SecureKeySecret, 16, InputTypes.ClassText,
                (sender, e) =>
                {
                    // Both checks must pass, and && skips the hex check whenever the length check
                    // with 16 fails.
                    if (ValidateHelper.ValidateLengthWithEmpty(sender as EditText, 16) && ValidateHelper.HexValueRuleUint64(sender as EditText))
                        model.SecureKeySecret = e.Text.ToString();
                }));

            var zonesDelayRow = UIHelper.CreateRow(MainActivity.Context, 4);
            zonesDelayRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ZonesDelayReactivation + ", " + Language.Seconds, 3));
            zonesDelayRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.ReactivateZonesDelay.ToString(), 1, InputTypes.ClassNumber, 3,
                (sender, e) =>
                {
                    // Values from 0 to 250 fit in a byte, so "30" becomes 30 through StringToByte;
                    // "300" fails the interval check and is never stored.
                    if (ValidateHelper.ValidateInterval(sender as EditText, 0, 250))
                        model.ReactivateZonesDelay = ConvertorHelper.StringToByte(e.Text.ToString());
                }));
            ul.AddView(zonesDelayRow);

            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // Declared before the checkbox so the checkbox callback can capture it; the edit is
            // assigned afterwards, and the null check covers any callback that runs before that.
            View alarmLimitEdit = null;
            var alarmLimitRow = UIHelper.CreateRow(MainActivity.Context, 3);
            alarmLimitRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.UseAlarmsLimit, model.UseAlarmLimit, 1,
                (sender, e) =>
                {
                    model.UseAlarmLimit = e.IsChecked;

                    if (alarmLimitEdit != null)
                        alarmLimitEdit.Enabled = e.IsChecked;
                }));

            var alarmLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            View text = UIHelper.CreateDefaultText(MainActivity.Context, Language.AlarmsNumber + ":");
            (text as TextView).Gravity = GravityFlags.Center;
            alarmLayout.AddView(text);
            alarmLimitEdit = UIHelper.CreateEdit(MainActivity.Context, model.AlarmNumber.ToString(), 3,
                (sender, e) =>
                {
                    // The alarm count must lie in 20..200 before it is converted to a ushort and
                    // stored.
                    if (ValidateHelper.ValidateInterval(sender as EditText, 20, 200))
                        model.AlarmNumber = ConvertorHelper.StringToUShort(e.Text.ToString());
                });
            // Sets the starting enabled state from the model, because the checkbox callback runs
            // only when the box changes.
            alarmLimitEdit.Enabled = model.UseAlarmLimit;
            alarmLayout.AddView(alarmLimitEdit);
            var alarmNumberCell = UIHelper.CreateCellLayout(MainActivity.Context, 1, alarmLayout);
            alarmLimitRow.AddView(alarmNumberCell);
            ul.AddView(alarmLimitRow);

            View busTypeLabel = UIHelper.CreateText(MainActivity.Context, Language.BusType + ":");
            (busTypeLabel as TextView).Gravity = GravityFlags.Left;
            ul.AddView(busTypeLabel);
            var busTypeAdapters = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.ModeMonRsList);
            ul.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, busTypeAdapters, model.ModeMonRsList.IndexOf(model.ModeMonRs),
                (sender, e) =>
                {
                    // Skips the update when the reported position already matches the model's
                    // current bus type, so reselecting the same item does not trigger a category
                    // refresh.
                    if (e.Position != model.ModeMonRsList.IndexOf(model.ModeMonRs))
                    {
                        model.ModeMonRs = model.ModeMonRsList[e.Position];

                        // The bus type can affect more than this screen, so the model, the
                        // configuration view model and the category tree are all refreshed.
                        RefreshCategory();
                    }
                }));

            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            CreateTimeSyncUI();

            base.LoadDataFromModel();
        }

        /// <summary>
        /// cmsLayout and sntpLayout are created first because the radio callbacks and the final
        /// visibility call both use them.
        /// </summary>
        private void CreateTimeSyncUI()
        {
            var timeHeaderRow = UIHelper.CreateRow(MainActivity.Context, 1);
            timeHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AddTimeSynchr, 1));
            ul.AddView(timeHeaderRow);

            cmsLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            sntpLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            var radios = new System.Collections.Generic.List<RadioButtonItem>();
            // "Not used" passes true as its third argument, while the CCP and SNTP buttons pass
            // model.EnableBtPcn and model.EnableBtSntp.
            radios.Add(new RadioButtonItem(Language.BtNotUse, model.BtNotUse, true, GravityFlags.Left,
                (sender, e) => 
                { 
                    model.BtNotUse = e.IsChecked;

                    // Only the newly checked button changes visibility; a button being unchecked
                    // just clears its own model flag.
                    if (e.IsChecked)
                        CheckTimeSyncVisibility(string.Empty);
                }));

            radios.Add(new RadioButtonItem(Language.CCP, model.BtPcn, model.EnableBtPcn, GravityFlags.Left,
                (sender, e) =>
                {
                    model.BtPcn = e.IsChecked;

                    if (e.IsChecked)
                        CheckTimeSyncVisibility(Language.CCP);
                }));

            // This literal must match the "SNTP" comparison in CheckTimeSyncVisibility, or the
            // SNTP fields would never be shown.
            radios.Add(new RadioButtonItem("SNTP", model.BtSntp, model.EnableBtSntp, GravityFlags.Left,
                (sender, e) =>
                {
                    model.BtSntp = e.IsChecked;

                    if (e.IsChecked)
                        CheckTimeSyncVisibility("SNTP");
                }));

            var radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, radios);
            (radioGroup as RadioGroup).SetGravity(GravityFlags.CenterHorizontal);
            ul.AddView(radioGroup);

            cmsLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeZoneOffsetCCP));
            var timeZoneAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);
            // Both this spinner and the SNTP one edit model.SyncTimeCorrection; this one stores
            // the selection without comparing it to the current index.
            cmsLayout.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, timeZoneAdapter,
                model.TimeZones.IndexOf(model.SyncTimeCorrection),
                (sender, e) => { model.SyncTimeCorrection = model.TimeZones[e.Position]; }));

            // A second adapter is built for the SNTP spinner instead of reusing the CCP one.
            var timeZoneAdapters = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);

            var sntpHeaderRow = UIHelper.CreateRow(MainActivity.Context, 3);
            sntpHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ServerSntpIp, 1));
            sntpHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1));
            sntpHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.TimeZoneToUTC + " ," + Language.Hours, 1));
            sntpLayout.AddView(sntpHeaderRow);

            var sntpBodyRow = UIHelper.CreateRow(MainActivity.Context, 3);
            sntpBodyRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SntpIp, 1, InputTypes.ClassText, 0,
                        (sender, e) => { model.SntpIp = e.Text.ToString(); }));
            sntpBodyRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.PortSntp.ToString(), 1, InputTypes.ClassNumber, 5,
                        (sender, e) => { DataChangeHelper.PortChange(sender as EditText, model, "PortSntp"); }));
            sntpBodyRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, timeZoneAdapters, model.TimeZones.IndexOf(model.SyncTimeCorrection),
                        (sender, e) =>
                        {
                            if (e.Position != model.TimeZones.IndexOf(model.SyncTimeCorrection))
                                model.SyncTimeCorrection = model.TimeZones[e.Position];
                        }));
            sntpLayout.AddView(sntpBodyRow);

            // Picks the starting panel from the model: BtPcn takes priority, then BtSntp,
            // otherwise neither panel is shown. For example, BtPcn false and BtSntp true passes
            // "SNTP" and shows only sntpLayout.
            CheckTimeSyncVisibility(model.BtPcn ? Language.CCP : (model.BtSntp ? "SNTP" : string.Empty));

            // Both containers are added below the radio group, and the hidden one is Gone, so it
            // takes up no space.
            ul.AddView(cmsLayout);
            ul.AddView(sntpLayout);
        }

        /// <summary>
        /// Updates the model, then the current configuration view model, and then redraws the
        /// category tree from that configuration view model through the main activity.
        /// </summary>
        private void RefreshCategory()
        {
            model.Update();
            Workspace.currentConfVM.Update();
            (MainActivity.Context as Interfaces.IMainControllerListener).RefreshCategoryTree(Workspace.currentConfVM);
        }

        /// <summary>
        /// Both panels are hidden first and at most one is shown again, so an empty string or any
        /// unmatched name leaves both hidden.
        /// </summary>
        private void CheckTimeSyncVisibility(string checkedBtnName)
        {
            cmsLayout.Visibility = ViewStates.Gone;
            sntpLayout.Visibility = ViewStates.Gone;

            if (checkedBtnName == Language.CCP)
                cmsLayout.Visibility = ViewStates.Visible;

            if (checkedBtnName == "SNTP")
                sntpLayout.Visibility = ViewStates.Visible;
        }
    }
}
