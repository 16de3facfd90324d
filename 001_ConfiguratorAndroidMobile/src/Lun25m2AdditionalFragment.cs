/*
 * Builds the additional-settings page for the Lun25m2 device: each control is created from the
 * current AdditionalViewModel value and writes user changes straight back to that model. OnResume
 * fetches and refreshes the model once, then LoadDataFromModel adds every control to the shared
 * container `ul` in display order. Several controls depend on each other: checkboxes enable or
 * hide related inputs, and the time-sync radio buttons switch between the CMS and SNTP panels. The
 * two panel fields are shared between LoadDataFromModel and CheckTimeSyncVisibility, so they must
 * be created before any radio callback or the final visibility call runs.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Languages;
using NorbeRex.Lun25Mod2.Model;
using NorbeRex.Lun25Mod2.ViewModel;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using System;
using System.Collections.Generic;

namespace Configurator.AndroidMobile
{
    class Lun25m2AdditionalFragment : BaseFragment
    {
        /// <summary>
        /// Lower bound for the fire and security siren duration fields; their upper bound is the
        /// literal 325 used in the validators.
        /// </summary>
        private const int MIN_DURATION = 1;
        private const int MAX_DURATION = 65535;
        /// <summary>
        /// Panel holding the time-zone spinner shown when the CCP time-sync option is selected;
        /// shown and hidden only through CheckTimeSyncVisibility.
        /// </summary>
        private LinearLayout cmsLayout;
        /// <summary>
        /// Panel holding the SNTP server, port and time-zone inputs; shown and hidden only through
        /// CheckTimeSyncVisibility.
        /// </summary>
        private LinearLayout sntpLayout;
        private AdditionalViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // The "resume" argument defaults to true when absent, so the page is built on the
            // first resume; clearing it afterwards stops later resumes from adding a second copy
            // of every control to `ul`.
            if (!Arguments.GetBoolean("resume", true)) return;
            Arguments.PutBoolean("resume", false);

                try
                {
                    // `as` yields null when the current view model is of another type; in that
                    // case nothing is loaded and the page stays empty.
                    model = currentViewModel as AdditionalViewModel;
                    ul.Tag = "Lun25m2AdditionalFragment";

                    if (model != null)
                    {
                        // Refreshes the model before LoadDataFromModel reads its properties, so
                        // the controls start from current values.
                        model.Update();
                        LoadDataFromModel();
                    }
                }
                catch (Exception)
                {
                }
        }


        protected override void LoadDataFromModel()
        {
            var remoteConfigCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.AllowRemoteConfig, model.EnableRemoteConfig,
                (sender, e) =>
                {
                    model.EnableRemoteConfig = e.IsChecked;
                },false);
            remoteConfigCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(remoteConfigCb);


            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.PasswordInstaller));
            // Numeric input limited to 4 characters; the model is only written when the helper
            // accepts the text, so rejected input leaves the previous password in place.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.MasterPassword, 4, InputTypes.ClassNumber,
                (sender, e) =>
                {
                    if (ValidateHelper.ValidateLengthWithEmpty(sender as EditText, 4))
                    {
                        model.MasterPassword = e.Text.ToString();
                    }
                }));

            var remoteConfigRs232Cb = UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRemoteConfigRs232, model.EnableRemoteConfigUSB,
                (sender, e) =>
                {
                    model.EnableRemoteConfigUSB = e.IsChecked;
                },false);
            remoteConfigRs232Cb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(remoteConfigRs232Cb);


            // Two-column header row whose cells line up with the two edit cells of the next row.
            var durationTextRow = UIHelper.CreateRow(MainActivity.Context, 2);
            durationTextRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.DurationFireSiren + ", " + Language.Seconds, 1));
            durationTextRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.DurationSecSiren + ", " + Language.Seconds, 1));
            ul.AddView(durationTextRow);

            var durationEditRow = UIHelper.CreateRow(MainActivity.Context, 2);
            durationEditRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FireTimeout.ToString(), 1, InputTypes.ClassNumber, 5,
               (sender, e) =>
                {
                    // Accepts MIN_DURATION through 325 seconds; for example "30" is stored as 30,
                    // while "400" fails and the model keeps its old value. Text passing the check
                    // is converted to ushort.
                    if (ValidateHelper.ValidateInterval(sender as EditText, MIN_DURATION, 325))
                    {
                        model.FireTimeout = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }
                }));
            durationEditRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecureTimeout.ToString(), 1, InputTypes.ClassNumber, 5,
               (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as EditText, MIN_DURATION, 325))
                    {
                        model.SecureTimeout = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }
                }));
            ul.AddView(durationEditRow);

            // Three equal-weight cells; CreateCheckboxCell returns the inner checkbox through
            // `out` so its text colour can be set after the cell is built.
            LinearLayout tamperRow = UIHelper.CreateRow(MainActivity.Context, 3);
            View tamperCb;
            tamperRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                Language.TamperTurnOff,
                model.TurnOffTamper, 1, (sender, e) =>
                {
                    model.TurnOffTamper = e.IsChecked;
                }, out tamperCb));
            (tamperCb as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            View siren;
            tamperRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.ConfirmKeychainLine, model.EnableMainSiren, 1,
                (sender, e) =>
                {
                    model.EnableMainSiren = e.IsChecked;
                }, out siren));
            (siren as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            View buzzer;
            tamperRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.BuiltBuzzer, model.EnableBuiltBuzzer, 1,
                (sender, e) =>
                {
                    model.EnableBuiltBuzzer = e.IsChecked;
                }, out buzzer));
            (buzzer as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            ul.AddView(tamperRow);

            View sirenControlCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.SirenControl_Lun25m2, model.CheckSirenCtrl,
                (sender, e) =>
                {
                    model.CheckSirenCtrl = e.IsChecked;
                },false);
            ul.AddView(sirenControlCb);
            (sirenControlCb as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            View sirenConfirmationCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.SirenConfirmationAdd, model.SirenConfirmAck,
                (sender, e) =>
                {
                    model.SirenConfirmAck = e.IsChecked;
                },false);
            ul.AddView(sirenConfirmationCb);
            (sirenConfirmationCb as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            // Created before the GSM jamming checkbox so that checkbox's handler can capture it
            // and toggle its visibility; it is added to the page only afterwards, so it appears
            // below.
            View gsmJammingSirenCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.JammingSiren, model.DisableJammingSiren,
                (sender, e) =>
                {
                    model.DisableJammingSiren = e.IsChecked;
                },false);


            View gsmJammingCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.GSMJammingDetected, model.GSMJammingDetEnable,
                (sender, e) =>
                {
                    model.GSMJammingDetEnable = e.IsChecked;
                    gsmJammingSirenCb.Visibility = e.IsChecked ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

                },false);
            (gsmJammingCb as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(gsmJammingCb);
            // Initial visibility mirrors the stored flag, because the handler above only runs when
            // the user changes the checkbox.
            gsmJammingSirenCb.Visibility = (model.GSMJammingDetEnable) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            (gsmJammingSirenCb as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(gsmJammingSirenCb);




            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.KeySecret));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.SecureKeySecret, 16, InputTypes.ClassText,
                (sender, e) =>
                {
                    // Both checks must pass: at most 16 characters and the hex rule; otherwise the
                    // stored key is left unchanged.
                    if ((ValidateHelper.ValidateLengthWithEmpty(sender as EditText, 16)) && (ValidateHelper.HexValueRuleUint64(sender as EditText)))
                    {
                        model.SecureKeySecret = e.Text.ToString();
                    }
                }));

            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // Declared as null before the checkbox so the handler can capture it; the null check
            // inside the handler covers a call that arrives before the edit is assigned below.
            View alarmLimitEdit = null;
            LinearLayout alarmLimitRow = UIHelper.CreateRow(MainActivity.Context, 3);
            alarmLimitRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.UseAlarmsLimit, model.UseAlarmLimit, 1,
                (sender, e) =>
                {
                    model.UseAlarmLimit = e.IsChecked;
                    if (alarmLimitEdit != null)
                    {
                        alarmLimitEdit.Enabled = e.IsChecked;
                    }
                }));
            LinearLayout editLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            View label = UIHelper.CreateDefaultText(MainActivity.Context, Language.AlarmsNumber + ":");
            (label as TextView).Gravity = Android.Views.GravityFlags.Center;
            editLayout.AddView(label);
            alarmLimitEdit = UIHelper.CreateEdit(MainActivity.Context, model.AlarmNumber.ToString(), 3,
                (sender, e) =>
                {
                    // Alarm count is accepted only between 20 and 200 and stored as ushort.
                    if (ValidateHelper.ValidateInterval(sender as EditText, 20, 200))
                    {
                        model.AlarmNumber = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }
                });
            // Starts enabled only when the alarm limit is on; afterwards the checkbox handler
            // keeps it in step.
            alarmLimitEdit.Enabled = model.UseAlarmLimit;
            editLayout.AddView(alarmLimitEdit);

            LinearLayout alarmLimitLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, editLayout);

            alarmLimitRow.AddView(alarmLimitLayout);
            ul.AddView(alarmLimitRow);

            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            LinearLayout speakerphoneTextRow = UIHelper.CreateRow(MainActivity.Context, 1);
            speakerphoneTextRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Speakerphone, 1));
            ul.AddView(speakerphoneTextRow);

            // Captured by the codec checkbox handler before the spinner exists, hence the null
            // guard there; its enabled state always follows model.UseCodec.
            View filterSpinner = null;

            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.CodecInitialization, model.UseCodec, (sender, e) =>
            {
                model.UseCodec = e.IsChecked;
                if (filterSpinner != null)
                {
                    filterSpinner.Enabled = model.UseCodec;
                }
            },false));

            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.TurnOnSpeakerphoneAutomatically, model.TurnOnSpeakerphone, (sender, e) =>
            {
                model.TurnOnSpeakerphone = e.IsChecked;
            },false));
            var volumeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.SoundLevelList);
            LinearLayout volumeLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            View label3 = UIHelper.CreateDefaultText(MainActivity.Context, Language.SoundLevel);
            label3.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            volumeLayout.AddView(label3);

            // The initial selection is the list index of the stored sound level.
            filterSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, volumeAdapter,
                model.SoundLevelList.IndexOf(model.SoundLevelCount), (sender, e) =>
                {
                    // Writes only when the chosen position differs from the stored level's index,
                    // so reselecting the current item does not reassign the model.
                    if (e.Position != model.SoundLevelList.IndexOf(model.SoundLevelCount))
                    {
                        model.SoundLevelCount = model.SoundLevelList[e.Position];
                    }

                });
            filterSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            filterSpinner.SetPadding(15, 0, 0, 0);
            filterSpinner.Enabled = model.UseCodec;
            volumeLayout.AddView(filterSpinner);

            ul.AddView(volumeLayout);

            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            LinearLayout timeSyncRow = UIHelper.CreateRow(MainActivity.Context, 1);
            timeSyncRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AddTimeSynchr, 1));
            ul.AddView(timeSyncRow);

            var sergardTimeCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.SpecifyTimeEvents, model.SurGardTime, (sender, e) =>
            {
                model.SurGardTime = e.IsChecked;
            },false);

            // This checkbox is added in every case, but it is shown only when the model reports
            // the option as visible.
            sergardTimeCb.Visibility = model.IsVisibileSurGardTime ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            ul.AddView(sergardTimeCb);


            cmsLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            sntpLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);


            // Three options. For the first item the third argument is the literal true; for the
            // other two it is taken from model.EnableBtPcn and model.EnableBtSntp. Each handler
            // stores IsChecked, so the previously selected button writes false when deselected.
            // Only the newly checked button calls CheckTimeSyncVisibility, passing the same label
            // string that CheckTimeSyncVisibility compares against.
            View timeSyncGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<Model.RadioButtonItem>
            {
                new Model.RadioButtonItem(Language.BtNotUse, model.BtNotUse, true, GravityFlags.Left,
                    (sender, e) =>
                    {
                        model.BtNotUse = e.IsChecked;
                        if (e.IsChecked)
                        {
                            CheckTimeSyncVisibility(String.Empty);
                        }
                    }),
                new Model.RadioButtonItem(Language.CCP, model.BtPcn, model.EnableBtPcn, GravityFlags.Left,
                    (sender, e) =>
                    {
                        model.BtPcn = e.IsChecked;
                        if (e.IsChecked)
                        {
                            CheckTimeSyncVisibility(Language.CCP);
                        }
                    }),
                new Model.RadioButtonItem("SNTP", model.BtSntp, model.EnableBtSntp, GravityFlags.Left,
                    (sender, e) =>
                    {
                        model.BtSntp = e.IsChecked;
                        if (e.IsChecked)
                        {
                            CheckTimeSyncVisibility("SNTP");
                        }
                    })
            });
            (timeSyncGroup as RadioGroup).SetGravity(GravityFlags.Center);
            ul.AddView(timeSyncGroup);

            cmsLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeZoneOffsetCCP));

            var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);

            // The CMS time-zone spinner and the SNTP time-zone spinner below are both bound to
            // SyncTimeCorrection. This one writes on every selection event, while the SNTP one
            // writes only when the position actually changes.
            cmsLayout.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter, model.TimeZones.IndexOf(model.SyncTimeCorrection), (sender, e) =>
            {
                model.SyncTimeCorrection = model.TimeZones[e.Position];
            }));

            sntpLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.ServerSntpIp));
            sntpLayout.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.SntpIp, 0, InputTypes.ClassText,
                (sender, e) =>
                {
                    model.SntpIp = e.Text.ToString();
                }));
            sntpLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Port));
            sntpLayout.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.PortSntp.ToString(), 5, InputTypes.ClassNumber,
                (sender, e) =>
                {
                    // The port is handed to the helper together with the property name "PortSntp",
                    // and the helper applies the edit to the model.
                    DataChangeHelper.PortChange(sender as EditText, model, "PortSntp");
                }));
            sntpLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeZoneToUTC + " ," + Language.Hours));

            var timeOffsetAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);

            sntpLayout.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, timeOffsetAdapter, model.TimeZones.IndexOf(model.SyncTimeCorrection), (sender, e) =>
            {
                if (e.Position != model.TimeZones.IndexOf(model.SyncTimeCorrection))
                {
                    model.SyncTimeCorrection = model.TimeZones[e.Position];
                }
            }));

            // Sets the starting panel from stored flags; BtPcn is checked first, so it wins when
            // both it and BtSntp are set. If neither is set, the empty string hides both panels.
            // This must run after both panels are filled and before they are added.
            CheckTimeSyncVisibility(model.BtPcn ? Language.CCP : model.BtSntp ? "SNTP" : String.Empty);

            ul.AddView(cmsLayout);
            ul.AddView(sntpLayout);

            // The base call runs last, after every control has been added to `ul`.
            base.LoadDataFromModel();
        }

        /// <summary>
        /// Hides both panels, then shows at most one, chosen by an exact string match: Language.CCP
        /// shows cmsLayout, "SNTP" shows sntpLayout, and any other value, such as String.Empty,
        /// leaves both hidden.
        /// </summary>
        private void CheckTimeSyncVisibility(string checkedBtnName)
        {
            cmsLayout.Visibility = Android.Views.ViewStates.Gone;
            sntpLayout.Visibility = Android.Views.ViewStates.Gone;

            if (checkedBtnName == Language.CCP)
            {
                cmsLayout.Visibility = Android.Views.ViewStates.Visible;
            }

            if (checkedBtnName == "SNTP")
            {
                sntpLayout.Visibility = Android.Views.ViewStates.Visible;
            }
        }
    }


}
