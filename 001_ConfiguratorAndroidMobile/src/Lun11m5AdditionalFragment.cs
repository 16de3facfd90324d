/*
 * Fills the container ul with the unit's extra options once per fragment instance, after
 * refreshing the view model on the first resume. Each control takes its starting value from a
 * model property, and its change handler writes the new value back. Some handlers also change
 * other controls. The GSM jamming checkbox shows or hides the siren option, the alarm limit
 * checkbox enables the alarm count edit, and the time sync radio buttons pick which of two option
 * panels is visible. The two panel fields are shared by CreateTimeSyncUI and
 * CheckTimeSyncVisibility, so the panels must exist before any visibility call.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using NorbeRex.Lun11Mod5.ViewModel;
using System;
using System.Collections.Generic;
using Android.Text;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Screen for the unit's extra options. All controls are built in code into ul and write
    /// straight back to AdditionalViewModel as the user edits them.
    /// </summary>
    public class Lun11m5AdditionalFragment : BaseFragment
    {
        const int MIN_DURATION = 1;
        const int MAX_DURATION = UInt16.MaxValue;

        /// <summary>
        /// Option panels for the two time sync modes. CreateTimeSyncUI creates them and
        /// CheckTimeSyncVisibility toggles them, so they stay null until CreateTimeSyncUI has run.
        /// </summary>
        LinearLayout cmsLayout;
        LinearLayout sntpLayout;

        /// <summary>
        /// Set in OnResume. If the current view model is not an AdditionalViewModel it stays null
        /// and no controls are built.
        /// </summary>
        AdditionalViewModel model;

        public override void OnResume()
        {
            // fix many times onResume in nested fragments issue
            base.OnResume();
            // OnResume can run many times for nested fragments, and each load adds views to ul
            // again. A missing "resume" flag counts as true, so only the first call gets past this
            // check.
            if (!Arguments.GetBoolean("resume", true))
                return;

            // Storing false in Arguments makes every later OnResume on this fragment return early.
            Arguments.PutBoolean("resume", false);
            // end of fix


            try
            {
                // The as cast gives null instead of throwing when currentViewModel is some other
                // type, and the null check below covers that case.
                model = currentViewModel as AdditionalViewModel;
                ul.Tag = "Lun11m5AdditionalFragment";

                if (model != null)
                {
                    // Update is called before any control reads the model, so the starting values
                    // come from the refreshed model.
                    model.Update();

                    // загрузка данных из модели
                    LoadDataFromModel();
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Controls appear on screen in the order they are added to ul. Every handler writes
        /// straight into the model, so there is no separate save step in this method.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            // Позволить удаленную конфигурацию и конфигурирование через звонок
            var cbAllowRemote = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.AllowRemoteConfig, ((AdditionalViewModel)model).EnableRemoteConfig,
            (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                ((AdditionalViewModel)model).EnableRemoteConfig = e.IsChecked;
            });

            cbAllowRemote.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(cbAllowRemote);

            // Пароль установщика
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.PasswordInstaller));
            // The handler stores the text only when ValidateLengthWithEmpty accepts it with the
            // length 4. A rejected entry leaves MasterPassword at its last accepted value.
            var installerPassword = UIHelper.CreateDefaultEdit(MainActivity.Context,
                ((AdditionalViewModel)model).MasterPassword, 4, InputTypes.ClassNumber, (object sender, TextChangedEventArgs e) =>
            {
                if (ValidateHelper.ValidateLengthWithEmpty((EditText)sender, 4))
                    ((AdditionalViewModel)model).MasterPassword = e.Text.ToString();
                });
            ul.AddView(installerPassword);

            // Включить конфигурирование через кабель mini-USB
            var cbUsbRemote = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.EnableRemoteConfigUSB, ((AdditionalViewModel)model).EnableRemoteConfigUSB,
            (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                ((AdditionalViewModel)model).EnableRemoteConfigUSB = e.IsChecked;
            });
            cbUsbRemote.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(cbUsbRemote);

            // Uses model without a cast. The field is already typed as AdditionalViewModel, so
            // this reaches the same object as the cast calls around it.
            var cbPhotoOnAlarmBtn = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.SendImageOnAlarmButton, model.SendImageOnAlarmButton, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.SendImageOnAlarmButton = e.IsChecked;
            });
            cbPhotoOnAlarmBtn.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(cbPhotoOnAlarmBtn);

            var cbRemotePhoto = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.EnableRemotePhoto, ((AdditionalViewModel)model).EnableRemotePhoto,
            (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                ((AdditionalViewModel)model).EnableRemotePhoto = e.IsChecked;
            });
            cbRemotePhoto.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(cbRemotePhoto);

            // Created before the jamming checkbox so that checkbox's handler can capture sirenCb.
            // It is added to ul only after the jamming checkbox, so it shows below it.
            var sirenCb = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.JammingSiren, ((AdditionalViewModel)model).DisableJammingSiren,
                (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                { ((AdditionalViewModel)model).DisableJammingSiren = e.IsChecked; });

            var cbJammingGSM = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.GSMJammingDetected, ((AdditionalViewModel)model).GSMJammingDetEnable,
            (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                ((AdditionalViewModel)model).GSMJammingDetEnable = e.IsChecked;

                // Hiding the siren option does not reset DisableJammingSiren, so the stored flag
                // keeps its value while the option is hidden.
                sirenCb.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
            });
            cbJammingGSM.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(cbJammingGSM);
            // Sets the starting visibility from the stored jamming flag, so an unchecked detector
            // shows no siren option.
            sirenCb.Visibility = ((AdditionalViewModel)model).GSMJammingDetEnable ? ViewStates.Visible : ViewStates.Gone;
            sirenCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(sirenCb);

            var rlReactivationDelay = UIHelper.CreateRow(MainActivity.Context, 4);
            rlReactivationDelay.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.ZonesDelayReactivation + ", " + Languages.Language.Seconds, 3));
            rlReactivationDelay.AddView(UIHelper.CreateEditCell(MainActivity.Context,
                ((AdditionalViewModel)model).ReactivateZonesDelay.ToString(), 1, InputTypes.ClassNumber, 3, delegate (object sender, TextChangedEventArgs e)
                {
                    // ReactivateZonesDelay is written only when ValidateInterval accepts the text
                    // against the bounds 0 and 250. Both bounds fit in a byte (0 to 255), so
                    // StringToByte gets a value it can hold.
                    if (ValidateHelper.ValidateInterval((View)sender, 0, 250))
                        ((AdditionalViewModel)model).ReactivateZonesDelay = ConvertorHelper.StringToByte(e.Text.ToString());
                }));
            ul.AddView(rlReactivationDelay);
            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // Число сохраняемых тревог
            View alarmLimitEdit = null;
            var rlMaxAlarms = UIHelper.CreateRow(MainActivity.Context, 3);
            rlMaxAlarms.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Languages.Language.UseAlarmsLimit, ((AdditionalViewModel)model).UseAlarmLimit, 1,
                                (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                                {
                                    ((AdditionalViewModel)model).UseAlarmLimit = e.IsChecked;

                                    // alarmLimitEdit is declared before this handler so the lambda
                                    // can capture it, but it is assigned only further down. The
                                    // null check covers a change event that arrives before that
                                    // assignment.
                                    if (alarmLimitEdit != null)
                                        alarmLimitEdit.Enabled = e.IsChecked;
                                }));

            var numLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Vertical);
            var txtAlarmNumber = UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.AlarmsNumber + ":");
            ((TextView)txtAlarmNumber).Gravity = GravityFlags.Center;
            numLayout.AddView(txtAlarmNumber);

            alarmLimitEdit = UIHelper.CreateEdit(MainActivity.Context, ((AdditionalViewModel)model).AlarmNumber.ToString(), 3, (object sender, TextChangedEventArgs e) =>
                {
                    // AlarmNumber is stored only when the text passes ValidateInterval with the
                    // bounds 20 and 200. These fit well inside the ushort range that
                    // StringToUShort returns.
                    if (ValidateHelper.ValidateInterval((View)sender, 20, 200))
                        ((AdditionalViewModel)model).AlarmNumber = ConvertorHelper.StringToUShort(e.Text.ToString());
                });
            // The count edit starts enabled only when UseAlarmLimit is already set, which matches
            // what the checkbox handler does on later changes.
            alarmLimitEdit.Enabled = ((AdditionalViewModel)model).UseAlarmLimit;
            numLayout.AddView(alarmLimitEdit);
            var limitCell = UIHelper.CreateCellLayout(MainActivity.Context, 1, numLayout);
            rlMaxAlarms.AddView(limitCell);
            ul.AddView(rlMaxAlarms);
            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // The time sync block is built last so its two option layouts sit at the bottom of
            // ul.
            CreateTimeSyncUI();

            // The base call runs after all controls have been added to ul.
            base.LoadDataFromModel();
        }
        //Синхронизация времени
        private void CreateTimeSyncUI()
        {
            var btTitle = UIHelper.CreateRow(MainActivity.Context, 1);
            btTitle.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.AddTimeSynchr));
            ul.AddView(btTitle);
            // Both panels are created here, before the radio handlers and the call to
            // CheckTimeSyncVisibility below, because both of those set the panels' Visibility.
            cmsLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Vertical);
            sntpLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Vertical);

            var buttonItems = new List<RadioButtonItem>();
            // Each radio handler stores its own flag on every change, including when it is
            // unchecked. Only the handler that becomes checked calls CheckTimeSyncVisibility, so
            // one switch updates the panels once.
            buttonItems.Add(new RadioButtonItem(Languages.Language.BtNotUse, model.BtNotUse, true, GravityFlags.Left, delegate (Object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.BtNotUse = e.IsChecked;
                if (e.IsChecked)
                    CheckTimeSyncVisibility(string.Empty);
            }));
            // Passes Languages.Language.CCP, the same string CheckTimeSyncVisibility compares
            // against, so this button shows cmsLayout.
            buttonItems.Add(new RadioButtonItem(Languages.Language.CCP, model.BtPcn, model.EnableBtPcn, GravityFlags.Left, delegate (Object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.BtPcn = e.IsChecked;
                if (e.IsChecked)
                    CheckTimeSyncVisibility(Languages.Language.CCP);
            }));
            buttonItems.Add(new RadioButtonItem("SNTP", model.BtSntp, model.EnableBtSntp, GravityFlags.Left, delegate (Object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.BtSntp = e.IsChecked;
                if (e.IsChecked)
                    CheckTimeSyncVisibility("SNTP");
            }));
            var radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Android.Widget.Orientation.Horizontal, buttonItems);
            ((RadioGroup)radioGroup).SetGravity(GravityFlags.CenterHorizontal);
            ul.AddView(radioGroup);

            cmsLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.TimeZoneOffsetCCP));

            // This spinner and the SNTP spinner are both built from model.TimeZones and both write
            // SyncTimeCorrection. The two modes therefore share one offset value.
            var adapterTZ = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);

            cmsLayout.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, adapterTZ, model.TimeZones.IndexOf(model.SyncTimeCorrection),
            (object sender, AdapterView.ItemSelectedEventArgs e) =>
            {
                // e.Position indexes straight into TimeZones because the adapter was built from
                // that same list.
                model.SyncTimeCorrection = model.TimeZones[e.Position];
            }));

            //SNTP settings

            var adapterSNTP = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);

            var rlSntpHeader = UIHelper.CreateRow(MainActivity.Context, 3);
            rlSntpHeader.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.ServerSntpIp));
            rlSntpHeader.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Port));
            rlSntpHeader.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.TimeZoneToUTC + " ," + Languages.Language.Hours));
            sntpLayout.AddView(rlSntpHeader);
            var rlSntpBody = UIHelper.CreateRow(MainActivity.Context, 3);
            rlSntpBody.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SntpIp, 1, InputTypes.ClassText, 0, delegate (Object sender, TextChangedEventArgs e)
            {
                model.SntpIp = e.Text.ToString();
            }));
            rlSntpBody.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.PortSntp.ToString(), 1, InputTypes.ClassNumber, 5, delegate (Object sender, TextChangedEventArgs e)
            {
                // Parsing and storing the port is left to DataChangeHelper.PortChange, which is
                // given the model and the property name PortSntp.
                DataChangeHelper.PortChange(sender as EditText, model, "PortSntp");
            }));

            rlSntpBody.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterSNTP, model.TimeZones.IndexOf(model.SyncTimeCorrection),
            (object sender, AdapterView.ItemSelectedEventArgs e) =>
            {
                // Writes only when the selected position differs from the index of the stored
                // offset, so picking the value already held leaves the model as it is.
                if (e.Position != (model.TimeZones.IndexOf(model.SyncTimeCorrection)))
                    model.SyncTimeCorrection = model.TimeZones[e.Position];
            }));
            sntpLayout.AddView(rlSntpBody);

            // At load, BtPcn wins over BtSntp. For example, with BtPcn false and BtSntp true the
            // call gets "SNTP" and only sntpLayout shows. With neither set it gets an empty string
            // and both panels stay hidden.
            CheckTimeSyncVisibility(model.BtPcn ? Languages.Language.CCP : (model.BtSntp ? "SNTP" : string.Empty));

            // The panels are added after the radio group, so the selected mode's options appear
            // below the buttons.
            ul.AddView(cmsLayout);
            ul.AddView(sntpLayout);
        }

        /// <summary>
        /// Hides both panels, then shows the one whose name matches. The == here compares string
        /// contents. Any other value, including the empty string passed for BtNotUse, leaves both
        /// panels hidden.
        /// </summary>
        private void CheckTimeSyncVisibility(string checkedBtnName)
        {
            cmsLayout.Visibility = ViewStates.Gone;
            sntpLayout.Visibility = ViewStates.Gone;
            if (checkedBtnName == Languages.Language.CCP)
                cmsLayout.Visibility = ViewStates.Visible;
            if (checkedBtnName == "SNTP")
                sntpLayout.Visibility = ViewStates.Visible;
        }
    }
}
