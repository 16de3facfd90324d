/*
 * Builds the Lun25 additional-settings screen from an AdditionalViewModel and writes each user
 * edit straight back into that model. OnResume fetches currentViewModel, calls Update on it and
 * then LoadDataFromModel, which appends checkboxes, edit fields, rows, a radio group and two
 * spinners to ul. Edits reach the model through per-view handlers. Most of those handlers are
 * guarded by ValidateHelper checks, so text they reject leaves the model value unchanged. The
 * time-sync radio group drives CheckTimeSyncVisibility, which shows at most one of the CCP and
 * SNTP panels; both panel fields must be created before any call to it.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Languages;
using NorbeRex.Lun25.ViewModel;
using System;
using System.Collections.Generic;

namespace Configurator.AndroidMobile
{
    public class Lun25AdditionalFragment : BaseFragment
    {
        #region [Values]
        /// <summary>
        /// Lower bound passed to ValidateInterval for both siren durations; the upper bound used
        /// there is the literal 325.
        /// </summary>
        private const int MIN_DURATION = 1;
        private const int MAX_DURATION = 65535;
        private AdditionalViewModel model;
        /// <summary>
        /// Panels for the CCP and SNTP time-sync settings; they are created in LoadDataFromModel
        /// and are null until it runs, so CheckTimeSyncVisibility must not be called before then.
        /// </summary>
        private LinearLayout cmsLayout, sntpLayout;
        #endregion

        #region [Events]
        public override void OnResume()
        {
            base.OnResume();
            // The "resume" flag defaults to true when absent, so the first resume builds the
            // screen; storing false keeps later resumes from running LoadDataFromModel again and
            // appending a second copy of every view to ul.
            if (Arguments.GetBoolean("resume", true))
            {
                Arguments.PutBoolean("resume", false);

                // Any exception thrown while building is caught and ignored, so a failure part-way
                // leaves whatever views were already added.
                try
                {
                    // With the `as` cast, a view model of another type gives null and nothing is
                    // built, though ul is still tagged.
                    model = currentViewModel as AdditionalViewModel;
                    ul.Tag = nameof(Lun25AdditionalFragment);
                    if (model != null)
                    {
                        // Update runs first so that the initial view values are read after it.
                        model.Update();
                        LoadDataFromModel();
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
        #endregion

        #region [Help members]
        protected override void LoadDataFromModel()
        {
            // Each checkbox starts from its current model value, and its handler copies the new
            // checked state back into the same property.
            var remoteConfigCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.AllowRemoteConfig, model.EnableRemoteConfig, (sender, e) => { model.EnableRemoteConfig = e.IsChecked; });
            remoteConfigCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(remoteConfigCb);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.PasswordInstaller));
            // MasterPassword is written only when ValidateLengthWithEmpty accepts the text with
            // limit 4; otherwise the model keeps its previous value.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.MasterPassword, 4, InputTypes.ClassNumber, (sender, e) =>
            {
                if (ValidateHelper.ValidateLengthWithEmpty(sender as EditText, 4))
                {
                    model.MasterPassword = e.Text.ToString();
                }
            }));

            var remoteConfigRs232Cb = UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRemoteConfigRs232, model.EnableRemoteConfigUSB, (sender, e) => { model.EnableRemoteConfigUSB = e.IsChecked; });
            remoteConfigRs232Cb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(remoteConfigRs232Cb);

            // Header row whose two cells sit above the two edit cells in row2.
            var row1 = UIHelper.CreateRow(MainActivity.Context, 2f);
            row1.AddView(UIHelper.CreateTextCell(MainActivity.Context, String.Concat(Language.DurationFireSiren, $", {Language.Seconds}"), 1));
            row1.AddView(UIHelper.CreateTextCell(MainActivity.Context, String.Concat(Language.DurationSecSiren, $", {Language.Seconds}"), 1));
            ul.AddView(row1);

            var row2 = UIHelper.CreateRow(MainActivity.Context, 2f);

            row2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FireTimeout.ToString(), 1, InputTypes.ClassNumber, 5, (sender, e) =>
            {
                // The text must pass ValidateInterval with bounds MIN_DURATION and 325 before
                // StringToUShort converts it; otherwise FireTimeout is not written.
                if (ValidateHelper.ValidateInterval(sender as EditText, Lun25AdditionalFragment.MIN_DURATION, 325))
                {
                    model.FireTimeout = ConvertorHelper.StringToUShort(e.Text.ToString());
                }
            }));
            row2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecureTimeout.ToString(), 1, InputTypes.ClassNumber, 5, (sender, e) =>
            {
                // Same bounds and conversion as the fire duration, applied to SecureTimeout.
                if (ValidateHelper.ValidateInterval(sender as EditText, Lun25AdditionalFragment.MIN_DURATION, 325))
                {
                    model.SecureTimeout = ConvertorHelper.StringToUShort(e.Text.ToString());
                }
            }));
            ul.AddView(row2);


            var tamperTurnOffCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.TamperTurnOff, model.TurnOffTamper, (sender, e) => { model.TurnOffTamper = e.IsChecked; });
            tamperTurnOffCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(tamperTurnOffCb);
            // The ConfirmKeychainLine checkbox reads and writes model.EnableMainSiren.
            var confirmKeychainLineCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.ConfirmKeychainLine, model.EnableMainSiren, (sender, e) => { model.EnableMainSiren = e.IsChecked; });
            confirmKeychainLineCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(confirmKeychainLineCb);

            // Created before the detection checkbox so that checkbox's handler can capture it and
            // show it only while GSM jamming detection is checked.
            var gsmJammingSirenCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.JammingSiren, model.DisableJammingSiren, (sender, e) => { model.DisableJammingSiren = e.IsChecked; });
            var gsmJammingDetEnableCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.GSMJammingDetected, model.GSMJammingDetEnable, (sender, e) =>
            {
                model.GSMJammingDetEnable = e.IsChecked;
                gsmJammingSirenCb.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
            });
            gsmJammingDetEnableCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(gsmJammingDetEnableCb);
            // Sets the starting visibility from the model; the handler above applies the same rule
            // when the box is toggled.
            gsmJammingSirenCb.Visibility = model.GSMJammingDetEnable ? ViewStates.Visible : ViewStates.Gone;
            gsmJammingSirenCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(gsmJammingSirenCb);

            var builtBuzzerCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.BuiltBuzzer, model.EnableBuiltBuzzer, (sender, e) => { model.EnableBuiltBuzzer = e.IsChecked; });
            builtBuzzerCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(builtBuzzerCb);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.KeySecret));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.SecureKeySecret, 16, InputTypes.ClassText, (sender, e) =>
            {
                // Both checks must pass, the 16-character length rule and HexValueRuleUint64; if
                // either fails, SecureKeySecret keeps its old value.
                if (ValidateHelper.ValidateLengthWithEmpty(sender as EditText, 16) && ValidateHelper.HexValueRuleUint64(sender as EditText))
                {
                    model.SecureKeySecret = e.Text.ToString();
                }
            }));

            var row3 = UIHelper.CreateRow(MainActivity.Context, 1f);
            row3.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AddTimeSynchr, 1f));
            ul.AddView(row3);
            var spuTimeEventsEnableCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.SpecifyTimeEvents, model.SurGardTime, (sender, e) => { model.SurGardTime = e.IsChecked; });
            // Shown only when model.IsVisibileSurGardTime is true; visibility is set once here and
            // not changed later.
            spuTimeEventsEnableCb.Visibility = model.IsVisibileSurGardTime ? ViewStates.Visible : ViewStates.Gone;
            ul.AddView(spuTimeEventsEnableCb);


            // Both panels are created before the radio group because its handlers call
            // CheckTimeSyncVisibility, which sets their Visibility.
            cmsLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            sntpLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            // Each option writes its own flag (BtNotUse, BtPcn or BtSntp) and switches panels only
            // when it becomes checked. The third argument is true for the first option and
            // model.EnableBtPcn or model.EnableBtSntp for the others.
            ul.AddView(UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>()
            {
                new RadioButtonItem(Language.BtNotUse, model.BtNotUse, true, GravityFlags.Left, (sender, e) => {
                    model.BtNotUse = e.IsChecked;
                    if (e.IsChecked)
                    {
                        // An empty name matches neither panel, so both stay hidden.
                        CheckTimeSyncVisibility(string.Empty);
                    }
                }),
                new RadioButtonItem(Language.CCP, model.BtPcn, model.EnableBtPcn, GravityFlags.Left, (sender, e)=>
                {
                    model.BtPcn = e.IsChecked;
                    if (e.IsChecked)
                    {
                        CheckTimeSyncVisibility(Language.CCP);
                    }
                }),
                new RadioButtonItem("SNTP", model.BtSntp, model.EnableBtSntp, GravityFlags.Left, (sender, e)=>{
                    model.BtSntp = e.IsChecked;
                    if (e.IsChecked)
                    {
                        CheckTimeSyncVisibility("SNTP");
                    }
                })
            }));

            cmsLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeZoneOffsetCCP));
            // The spinner starts at the index of model.SyncTimeCorrection in model.TimeZones, and
            // IndexOf gives -1 if that value is absent; a selection writes the entry at the chosen
            // position back.
            var ccpSpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);
            cmsLayout.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, ccpSpinnerAdapter, model.TimeZones.IndexOf(model.SyncTimeCorrection)
                , (sender, e) => { model.SyncTimeCorrection = model.TimeZones[e.Position]; }));


            sntpLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.ServerSntpIp));
            sntpLayout.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.SntpIp, 0, InputTypes.ClassText, (sender, e) =>
                {
                    model.SntpIp = e.Text.ToString();
                }));
            sntpLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Port));
            sntpLayout.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.PortSntp.ToString(), 5, InputTypes.ClassNumber, (sender, e) =>
            {
                // Parsing and storing the port is left to PortChange, which gets the EditText, the
                // model and the property name "PortSntp".
                DataChangeHelper.PortChange(sender as EditText, model, nameof(model.PortSntp));
            }));

            sntpLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeZoneToUTC + " ," + Language.Hours));
            var sntpSpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);
            // Edits the same model.SyncTimeCorrection as the CCP spinner; the handler writes only
            // when the chosen position differs from the current value's index.
            sntpLayout.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, sntpSpinnerAdapter, model.TimeZones.IndexOf(model.SyncTimeCorrection)
                , (sender, e) => { if (e.Position != model.TimeZones.IndexOf(model.SyncTimeCorrection)) { model.SyncTimeCorrection = model.TimeZones[e.Position]; } }));

            // Sets the starting panel from the model. BtPcn takes priority over BtSntp, so if both
            // are true the CCP panel shows; if neither is true, both panels stay hidden.
            if (model.BtPcn)
            {
                CheckTimeSyncVisibility(Language.CCP);
            }
            else
            {
                if (model.BtSntp)
                {
                    CheckTimeSyncVisibility("SNTP");
                }
                else
                {
                    CheckTimeSyncVisibility(string.Empty);
                }
            }

            // The panels are added after the radio group, so whichever one is visible appears
            // beneath it.
            ul.AddView(cmsLayout);
            ul.AddView(sntpLayout);

            // The base call runs only after all views have been added to ul.
            base.LoadDataFromModel();
        }

        /// <summary>
        /// Hides both panels, then shows the one whose name matches: Language.CCP shows cmsLayout
        /// and "SNTP" shows sntpLayout. Any other string, for example string.Empty, leaves both
        /// hidden. Callers pass the same strings used as the radio button labels.
        /// </summary>
        private void CheckTimeSyncVisibility(string checkedBtnName)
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
        #endregion
    }
}
