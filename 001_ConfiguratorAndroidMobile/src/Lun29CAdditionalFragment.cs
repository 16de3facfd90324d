/*
 * Builds the additional-settings screen from an AdditionalViewModel, wiring checkboxes, text
 * edits, spinners and a radio group so that each change is written straight back to the model.
 * OnResume builds the screen once, guarded by a "resume" flag in Arguments: it casts the current
 * view model, refreshes it with Update, then calls LoadDataFromModel. LoadDataFromModel adds the
 * general options and the speakerphone section, then calls CreateTimeSyncUI, and finally the base
 * implementation. The time-sync section keeps its CCP and SNTP layouts in fields so that
 * CheckTimeSyncVisibility can show at most one of them as the radio selection changes.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Java.Interop;
using Languages;
using static NorbeRex.Lun29C.ViewModel.AdditionalViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun29CAdditionalFragment : BaseFragment
    {
        /// <summary>
        /// Kept as fields because the radio handlers call CheckTimeSyncVisibility after
        /// CreateTimeSyncUI has returned. Both must be assigned before the first call to
        /// CheckTimeSyncVisibility.
        /// </summary>
        private LinearLayout cmsLayout, sntpLayout;
        const int MIN_DURATION = 1;
        const int MAX_DURATION = 65535;
        /// <summary>
        /// Assigned in OnResume. LoadDataFromModel and every handler dereference it, so the UI is
        /// only built when the cast there succeeds.
        /// </summary>
        private NorbeRex.Lun29C.ViewModel.AdditionalViewModel model;

        #region FragmentMethods

        public override void OnResume()
        {
            base.OnResume();
            // A missing flag reads as true, so the first resume builds the UI. Later resumes
            // return here and do not add a second copy of every view.
            if (!Arguments.GetBoolean("resume", true))
                return;

            // The flag is cleared before building, so it stays cleared even if building throws
            // below.
            Arguments.PutBoolean("resume", false);

            try
            {
                // The as-cast yields null for any other view model type, and then nothing is
                // built. Any exception from Update or from building is swallowed, which can leave
                // the screen partly filled.
                model = currentViewModel as NorbeRex.Lun29C.ViewModel.AdditionalViewModel;
                ul.Tag = "Lun29CAdditionalFragment";
                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        #endregion

        protected override void LoadDataFromModel()
        {
            var remoteConfigCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.AllowRemoteConfig, model.EnableRemoteConfig,
                delegate (object sender, CompoundButton.CheckedChangeEventArgs e) 
                { 
                    model.EnableRemoteConfig = e.IsChecked; 
                },
                false);
            remoteConfigCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(remoteConfigCb);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.PasswordInstaller));

            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.MasterPassword, 4, InputTypes.ClassNumber,
                delegate (object sender, Android.Text.TextChangedEventArgs e )
                {
                    // The model is updated only when the validator accepts the text; otherwise
                    // MasterPassword keeps its previous value. The same 4 is passed to the edit
                    // factory and to the validator.
                    if (ValidateHelper.ValidateLengthWithEmpty(sender as EditText, 4))
                    {
                        model.MasterPassword = e.Text.ToString();
                    }
                }                
            ));
            var remoteConfigUsbCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRemoteConfigUSB, model.EnableRemoteConfigUSB,
                 delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.EnableRemoteConfigUSB = e.IsChecked; }, false);
            remoteConfigUsbCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(remoteConfigUsbCb);

            var gsmCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.GSMJammingDetected, model.GSMJammingDetEnable,
                 delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.GSMJammingDetEnable = e.IsChecked; }, false);
            gsmCb.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(gsmCb);

            #region Speakerphone

            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            var l5 = UIHelper.CreateRow(MainActivity.Context);
            (l5).AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Speakerphone));
            ul.AddView(l5);

            // These start as null so the codec handler below can refer to them before they are
            // created. Because the lambda captures the variables themselves, it sees the later
            // assignments. The null checks cover any call that arrives before that.
            View filterSpinner = null;
            View turnOnSpeakerphoneCb = null;
            View soundTestCb = null;
            View numTestAttemptsSpinner = null;

            var useCodecCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.CodecInitialization,
                model.UseCodec, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {
                    model.UseCodec = e.IsChecked;
                    // Codec initialization gates the sound level spinner, the speakerphone
                    // checkbox and the sound test checkbox. The test-attempts spinner is not among
                    // them.
                    if(filterSpinner != null)
                        filterSpinner.Enabled = model.UseCodec;
                    if (turnOnSpeakerphoneCb != null)
                        turnOnSpeakerphoneCb.Enabled = model.UseCodec;
                    if (soundTestCb != null)
                        soundTestCb.Enabled = model.UseCodec;
                }, false);
            ul.AddView(useCodecCb);

            soundTestCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.SoundTest,
                model.SoundTest, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    model.SoundTest = e.IsChecked;
                    // The attempts spinner's enabled state follows DeviceChecking == "Visible",
                    // not the SoundTest value. It is re-evaluated only after SoundTest has been
                    // written.
                    if (numTestAttemptsSpinner != null)
                        numTestAttemptsSpinner.Enabled = model.DeviceChecking == "Visible";
                }, false);
            ul.AddView(soundTestCb);
            soundTestCb.Enabled = model.UseCodec;

            var numTestAttemptsSpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.NumTestAttemptslList);

            LinearLayout numTestAttemptsSpinnerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            View numTestAttemptsSpinnerName = UIHelper.CreateDefaultText(MainActivity.Context, Language.NumberTestAttempts);
            numTestAttemptsSpinnerName.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            numTestAttemptsSpinnerLayout.AddView(numTestAttemptsSpinnerName);
            // The initial selection is the index of the current value. The handler writes only
            // when the position differs from that index. For example, with list [1,2,3] and
            // NumTestAttempts 2, position 1 is skipped and position 2 stores 3.
            numTestAttemptsSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, numTestAttemptsSpinnerAdapter,
                model.NumTestAttemptslList.IndexOf(model.NumTestAttempts), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    if (e.Position != model.NumTestAttemptslList.IndexOf(model.NumTestAttempts))
                    {
                        model.NumTestAttempts = model.NumTestAttemptslList[e.Position];
                    }
                });
            numTestAttemptsSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            // The spinner gets 15 of left padding and its row gets 50, which indents this row
            // under the sound test option.
            numTestAttemptsSpinner.SetPadding(15, 0, 0, 0);
            numTestAttemptsSpinner.Enabled = model.DeviceChecking == "Visible";
            numTestAttemptsSpinnerLayout.AddView(numTestAttemptsSpinner);
            numTestAttemptsSpinnerLayout.SetPadding(50, 0, 0, 0);
            ul.AddView(numTestAttemptsSpinnerLayout);

            turnOnSpeakerphoneCb = UIHelper.CreateCheckbox(MainActivity.Context, Language.TurnOnSpeakerphoneAutomatically,
                model.TurnOnSpeakerphone, delegate (object sender, CompoundButton.CheckedChangeEventArgs e){ model.TurnOnSpeakerphone = e.IsChecked; }, false);
            ul.AddView(turnOnSpeakerphoneCb);
            turnOnSpeakerphoneCb.Enabled = model.UseCodec;

            var filterSpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.SoundLevelList);

            LinearLayout filterSpinnerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            View filterSpinnerName = UIHelper.CreateDefaultText(MainActivity.Context, Language.SoundLevel);
            filterSpinnerName.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            filterSpinnerLayout.AddView(filterSpinnerName);
            // Same pattern as the attempts spinner: re-selecting the index of the current
            // SoundLevelCount does not write the model.
            filterSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, filterSpinnerAdapter,
                model.SoundLevelList.IndexOf(model.SoundLevelCount), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    if (e.Position != model.SoundLevelList.IndexOf(model.SoundLevelCount))
                    {
                        model.SoundLevelCount = model.SoundLevelList[e.Position];
                    }
                });
            filterSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            filterSpinner.SetPadding(15, 0, 0, 0);
            filterSpinner.Enabled = model.UseCodec;
            filterSpinnerLayout.AddView(filterSpinner);
            ul.AddView(filterSpinnerLayout);

            #endregion

            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // The time-sync section is added after the separator, and base.LoadDataFromModel runs
            // only after every view has been added.
            CreateTimeSyncUI();

            base.LoadDataFromModel();
        }

        private void CreateTimeSyncUI()
        {
            var l6 = UIHelper.CreateRow(MainActivity.Context);
            (l6).AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AddTimeSynchr));
            ul.AddView(l6);

            cmsLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            sntpLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            // Each handler writes its own flag on both check and uncheck. Only the newly checked
            // button calls CheckTimeSyncVisibility, so a switch updates visibility once. The third
            // argument is true for the first item, and model.EnableBtPcn or model.EnableBtSntp for
            // the other two.
            var typeSynchrRadio = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>() {
                new RadioButtonItem(Language.BtNotUse, model.BtNotUse, true,Android.Views.GravityFlags.Left, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    model.BtNotUse = e.IsChecked;
                    if (e.IsChecked)
                        CheckTimeSyncVisibility(string.Empty);
                }),
                new RadioButtonItem(Language.CCP, model.BtPcn, model.EnableBtPcn, Android.Views.GravityFlags.Left, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    model.BtPcn = e.IsChecked;
                    if (e.IsChecked)
                        CheckTimeSyncVisibility(Language.CCP);
                }),
                new RadioButtonItem("SNTP", model.BtSntp, model.EnableBtSntp, Android.Views.GravityFlags.Left, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    model.BtSntp = e.IsChecked;
                    if (e.IsChecked)
                        CheckTimeSyncVisibility("SNTP");
                })
            });
            (typeSynchrRadio as RadioGroup).SetGravity(Android.Views.GravityFlags.CenterHorizontal);
            ul.AddView(typeSynchrRadio);

            cmsLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeZoneOffsetCCP));
            var cmsSpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);
            // This spinner and the SNTP one both read and write SyncTimeCorrection. This one has
            // no same-index check, so every selection event writes the value.
            cmsLayout.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, cmsSpinnerAdapter,
                model.TimeZones.IndexOf(model.SyncTimeCorrection), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    model.SyncTimeCorrection = model.TimeZones[e.Position];
                }));

            // A separate adapter is created for the second spinner over the same TimeZones list.
            var sntpSpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);
            // The header has three cells, matching the IP, port and time-zone cells of the row
            // built below.
            var sntpTimeZoneHeader = UIHelper.CreateRow(MainActivity.Context, 3f);
            (sntpTimeZoneHeader).AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ServerSntpIp));
            (sntpTimeZoneHeader).AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port));
            (sntpTimeZoneHeader).AddView(UIHelper.CreateTextCell(MainActivity.Context, $"{Language.TimeZoneToUTC} ,{Language.Hours}"));
            sntpLayout.AddView(sntpTimeZoneHeader);

            var sntpTimeZoneRow = UIHelper.CreateRow(MainActivity.Context, 3f);
            (sntpTimeZoneRow).AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SntpIp, 1, InputTypes.ClassText, 0,
                delegate (object sender, Android.Text.TextChangedEventArgs e) { model.SntpIp = e.Text.ToString(); }));
            (sntpTimeZoneRow).AddView(UIHelper.CreateEditCell(MainActivity.Context, model.PortSntp.ToString(), 1, InputTypes.ClassNumber, 5,
                delegate (object sender, Android.Text.TextChangedEventArgs e)
                {
                    // Port handling is delegated to DataChangeHelper, which is given the edit, the
                    // model and the property name rather than a parsed value.
                    DataChangeHelper.PortChange(sender as EditText, model, nameof(model.PortSntp));
                }));
            (sntpTimeZoneRow).AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, sntpSpinnerAdapter,
                model.TimeZones.IndexOf(model.SyncTimeCorrection), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    if (e.Position != model.TimeZones.IndexOf(model.SyncTimeCorrection))
                    {
                        model.SyncTimeCorrection = model.TimeZones[e.Position];
                    }
                }));
            sntpLayout.AddView(sntpTimeZoneRow);

            // Sets the starting visibility from the stored flags, and BtPcn wins over BtSntp. For
            // example, BtPcn false and BtSntp true shows the SNTP layout, while both false passes
            // an empty string and hides both layouts.
            CheckTimeSyncVisibility(model.BtPcn ? Language.CCP : (model.BtSntp ? "SNTP" : string.Empty));

            // The two layouts are added after the radio group, so the visible one appears beneath
            // it.
            ul.AddView(cmsLayout);
            ul.AddView(sntpLayout);
        }

        private void CheckTimeSyncVisibility(string checkedBtnName)
        {
            // Both layouts are hidden first, then at most one is shown. Any name other than
            // Language.CCP or "SNTP", including the empty string, leaves both hidden.
            cmsLayout.Visibility = ViewStates.Gone;
            sntpLayout.Visibility = ViewStates.Gone;

            if (checkedBtnName == Language.CCP)
                cmsLayout.Visibility = ViewStates.Visible;
            if (checkedBtnName == "SNTP")
                sntpLayout.Visibility = ViewStates.Visible;
        }
    }
}
