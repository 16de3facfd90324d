/*
 * Builds a settings form from an AdditionalViewModel. On the first resume it refreshes the model
 * and appends rows of checkboxes, edits and spinners to the inherited container ul. Every
 * control's handler writes the user's change straight back into the model. The form runs top to
 * bottom through general flags and the installer password, alarm buttons with optional CID codes
 * and message texts, hold time, sound and vibration notifications, and time synchronisation. Time
 * synchronisation keeps two sub-layouts in fields, and its radio buttons call
 * CheckTimeSyncVisibility so that only the block for the chosen method shows.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Languages;
using NorbeRex.LunTK.ViewModel;
using System;

namespace Configurator.AndroidMobile
{
    public class LunTKAdditionalFragment : BaseFragment
    {
        /// <summary>
        /// Containers for the CCP and SNTP settings blocks. They are created in CreateTimeSyncUI
        /// and shown or hidden by CheckTimeSyncVisibility, so they must exist before any radio
        /// handler calls it.
        /// </summary>
        private LinearLayout cmsLayout, sntpLayout;
        /// <summary>
        /// Set from currentViewModel on resume. It is null when the current view model is of
        /// another type, and then no controls are built.
        /// </summary>
        private AdditionalViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // The "resume" flag in the arguments bundle defaults to true, so the form is built on
            // the first resume only. It is then set to false and later resumes return here, which
            // keeps the rows from being appended to ul a second time.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            try
            {

                model = currentViewModel as AdditionalViewModel;
                ul.Tag = "LunTKAdditionalFragment";

                if (model != null)
                {
                    // Update runs before any control is created so each one starts from the
                    // refreshed model values.
                    model.Update();

                    LoadDataFromModel();
                }
            }
            catch (Exception) { }
        }

        #region Загружаем данные из View модели
        /// <summary>
        /// Appends every section to ul in display order, then calls the base version last so it
        /// runs after this fragment's rows exist. It reads model throughout, so it relies on the
        /// null check in OnResume.
        /// </summary>
        protected override void LoadDataFromModel()
        {

            #region Настройки
            // Each checkbox in this block writes its IsChecked value to the matching model flag as
            // soon as it changes.
            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.AllowRemoteConfig, model.EnableRemoteConfig, (s, e) => model.EnableRemoteConfig = e.IsChecked, true)
             );

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.PasswordInstaller));

            // The edit accepts at most four digits. The model keeps its previous password unless
            // ValidateLengthWithEmpty accepts the text for length 4, so a value the validator
            // rejects is never stored.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.MasterPassword, 4, Android.Text.InputTypes.ClassNumber, (s, e) =>
            {
                if (ValidateHelper.ValidateLengthWithEmpty(s as Android.Widget.EditText, 4))
                    model.MasterPassword = e.Text.ToString();
            }));

            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRemoteConfigUSB, model.EnableRemoteConfigUSB, (s, e) => model.EnableRemoteConfigUSB = e.IsChecked, true)
            );

            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.SleepMode, model.EnableSleepMode, (s, e) => model.EnableSleepMode = e.IsChecked, true)
            );

            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.EnablePowerControl, model.EnablePowerControl, (s, e) => model.EnablePowerControl = e.IsChecked, true)
            );

            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableAkbControl, model.EnableAkbControl, (s, e) => model.EnableAkbControl = e.IsChecked, true)
            );
            #endregion

            #region Поля тревог
            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // The CID column appears only when HeightCodeCid is not "0". Row weight matches the
            // count of 0.5 cells: visible gives three cells and 1.5, hidden gives two cells and 1.
            var v = model.HeightCodeCid == "0" ? ViewStates.Gone : ViewStates.Visible;
            var weight = v == ViewStates.Visible ? 1.5f : 1;
            // These stay null when the CID column is hidden, and the reset button checks them
            // before writing back.
            View internalCodeCid = null;
            View externalCodeCid = null;

            var rowH = UIHelper.CreateRow(MainActivity.Context, weight);

            // The empty header cell sits over the button-name column.
            rowH.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

            if (v == ViewStates.Visible)
                rowH.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.CodeCID, 0.5f));

            rowH.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Description, 0.5f));
            ul.AddView(rowH);

            var rowInt = UIHelper.CreateRow(MainActivity.Context, weight);
            rowInt.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.BuiltInAlarmBtn, 0.5f, out View viewBuiltInAlarmBtn));
            (viewBuiltInAlarmBtn as TextView).Gravity = GravityFlags.Left;
            // A 50-pixel left padding indents the built-in button name under the empty header
            // cell.
            viewBuiltInAlarmBtn.SetPadding(50, 0, 0, 0);

            if (v == ViewStates.Visible)
                rowInt.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.InternalCodeCid.ToString(), 0.5f, Android.Text.InputTypes.ClassText, 20,
                    (s, e) =>
                    {
                        // Only values from 100 to 999 reach the model; for example "42" or "1000"
                        // leave InternalCodeCid unchanged. Accepted text is converted with
                        // StringToUShort.
                        if (ValidateHelper.ValidateInterval(s as EditText, 100, 999))
                            model.InternalCodeCid = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }, out internalCodeCid));

            rowInt.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.TextSms00, 0.5f, Android.Text.InputTypes.ClassText, 20, (s, e) => model.TextSms00 = e.Text.ToString()));
            ul.AddView(rowInt);

            var rowExt = UIHelper.CreateRow(MainActivity.Context, weight);
            // The external button row starts with a checkbox cell that toggles EnableExtrnBtn,
            // where the built-in row has plain text.
            rowExt.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.ExtrnAlarmBtn, model.EnableExtrnBtn, 0.5f, (s, e) => model.EnableExtrnBtn = e.IsChecked));

            if (v == ViewStates.Visible)
                rowExt.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.ExternalCodeCid.ToString(), 0.5f, Android.Text.InputTypes.ClassText, 20,
                    (s, e) =>
                    {
                        // The same 100 to 999 rule as the internal code, applied to
                        // ExternalCodeCid.
                        if (ValidateHelper.ValidateInterval(s as EditText, 100, 999))
                            model.ExternalCodeCid = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }, out externalCodeCid));

            rowExt.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.TextSms01, 0.5f, Android.Text.InputTypes.ClassText, 20, (s, e) => model.TextSms01 = e.Text.ToString()));
            ul.AddView(rowExt);

            // The reset row is added only when the model reports the exact string "Visible".
            if (model.VisibleResetCid == "Visible")
            {
                var rowreset = UIHelper.CreateRow(MainActivity.Context, 1);
                var reset = UIHelper.CreateButton(MainActivity.Context, ConvertorHelper.RplaceHideSymbolsToSpace(Language.ReseCodeCid),
                    (o, e) =>
                    {
                        if (model.ResetCidCommand.CanExecute(null))
                        {
                            model.ResetCidCommand.Execute(null);

                            // The command changes the model's codes, but the edits were filled
                            // only once at build time, so the new values are copied in here. This
                            // step is skipped when the CID column was hidden and the edits were
                            // never created.
                            if (internalCodeCid != null && externalCodeCid != null)
                            {
                                (internalCodeCid as EditText).Text = model.InternalCodeCid.ToString();
                                (externalCodeCid as EditText).Text = model.ExternalCodeCid.ToString();
                            }
                        }
                    });

                rowreset.SetGravity(GravityFlags.CenterHorizontal);
                rowreset.AddView(reset);
                ul.AddView(rowreset);
            }
            #endregion

            #region Кнопка тревоги
            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            var rowHoldTime = UIHelper.CreateRow(MainActivity.Context, 1f);
            // Line breaks in the localized caption are removed so it fits one cell of the row.
            rowHoldTime.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.TimeHold.Replace("\n", string.Empty), 0.8f));

            var adapterHold = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.HoldTimeList);
            // If TimesHold is not in HoldTimeList, IndexOf gives -1 as the initial position. Any
            // later selection then differs from -1 and is stored.
            rowHoldTime.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 0.2f, adapterHold, model.HoldTimeList.IndexOf(model.TimesHold), (sender, e) =>
            {
                // The spinner also reports its initial selection. Comparing with the index of the
                // current value keeps that event, or re-picking the same entry, from rewriting
                // TimesHold.
                if (e.Position != model.HoldTimeList.IndexOf(model.TimesHold))
                    model.TimesHold = model.HoldTimeList[e.Position];
            }));

            ul.AddView(rowHoldTime);
            #endregion

            #region Настройки звуковой нотификации
            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            // Three equal columns. The two rows below place the sound and vibration checkboxes
            // under the matching headers: alarm button, code delivery and low battery.
            var rowsSoundTexs = UIHelper.CreateRow(MainActivity.Context, 3);
            rowsSoundTexs.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AlertButtonNotification, 1));
            rowsSoundTexs.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.DeliveryNotificationCms, 1));
            rowsSoundTexs.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.LowBatteryWarning, 1));
            ul.AddView(rowsSoundTexs);

            var rowsSoundEnable = UIHelper.CreateRow(MainActivity.Context, 3);
            rowsSoundEnable.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.Sound, model.EnableKeySound, 1, (s, e) => model.EnableKeySound = e.IsChecked));
            rowsSoundEnable.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.Sound, model.EnableCodeNotifSound, 1, (s, e) => model.EnableCodeNotifSound = e.IsChecked));
            rowsSoundEnable.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.Sound, model.EnableAkbSound, 1, (s, e) => model.EnableAkbSound = e.IsChecked));
            ul.AddView(rowsSoundEnable);
            #endregion

            #region Настройки вибро нотификации
            var rowsVibroEnable = UIHelper.CreateRow(MainActivity.Context, 3);
            rowsVibroEnable.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.Vibration, model.EnableKeyVibration, 1, (s, e) => model.EnableKeyVibration = e.IsChecked));
            rowsVibroEnable.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.Vibration, model.EnableCodeNotifVibration, 1, (s, e) => model.EnableCodeNotifVibration = e.IsChecked));
            rowsVibroEnable.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.Vibration, model.EnableAkbVibration, 1, (s, e) => model.EnableAkbVibration = e.IsChecked));
            ul.AddView(rowsVibroEnable);
            #endregion

            ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            CreateTimeSyncUI();

            // Runs after all of this fragment's rows, including the time-sync section, have been
            // appended.
            base.LoadDataFromModel();
        }
        #endregion

        #region Создаем ui времясинхронизации
        /// <summary>
        /// Builds the time-sync section: an optional SurGard checkbox, the three-way radio group,
        /// then the CCP and SNTP blocks. The blocks are appended below the group but created first,
        /// so the radio handlers and the initial visibility call can reach them.
        /// </summary>
        private void CreateTimeSyncUI()
        {
            ul.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, Language.AddTimeSynchr));

            // The event-time checkbox is shown only when the model allows it.
            if (model.IsVisibileSurGardTime)
            {
                var check = UIHelper.CreateCheckbox(MainActivity.Context, Language.SpecifyTimeEvents, model.SurGardTime, (s, e) => model.SurGardTime = e.IsChecked, false);
                ul.AddView(check);
            }

            cmsLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            sntpLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            #region CreateRadioGroup

            var rbList = new System.Collections.Generic.List<RadioButtonItem>();

            // "Not used" is also preselected when none of the three model flags is set, so at
            // least one option starts checked.
            rbList.Add(new RadioButtonItem(Language.BtNotUse, model.BtNotUse || (!model.BtNotUse && !model.BtPcn && !model.BtSntp), true, GravityFlags.Left, (s, e) =>
            {
                // Each handler stores IsChecked, so an uncheck notification clears its flag as
                // well. Only a check changes which block is visible, and "not used" passes the
                // empty string so both blocks hide.
                model.BtNotUse = e.IsChecked;
                if (e.IsChecked)
                    CheckTimeSyncVisibility(string.Empty);
            }));

            rbList.Add(new RadioButtonItem(Language.CCP, model.BtPcn, model.EnableBtPcn, GravityFlags.Left, (s, e) =>
            {
                model.BtPcn = e.IsChecked;
                if (e.IsChecked)
                    CheckTimeSyncVisibility(Language.CCP);
            }));

            rbList.Add(new RadioButtonItem("SNTP", model.BtSntp, model.EnableBtSntp, GravityFlags.Left, (s, e) =>
            {
                model.BtSntp = e.IsChecked;
                if (e.IsChecked)
                    CheckTimeSyncVisibility("SNTP");
            }));

            var group = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, rbList);

            (group as RadioGroup).SetGravity(GravityFlags.CenterHorizontal);
            ul.AddView(group);
            #endregion

            // The CCP block holds only a time-zone offset spinner bound to SyncTimeCorrection.
            cmsLayout.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeZoneOffsetCCP));

            var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);
            cmsLayout.AddView(UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter, model.TimeZones.IndexOf(model.SyncTimeCorrection),
                            (sender, e) => model.SyncTimeCorrection = model.TimeZones[e.Position]));

            // A second adapter over the same TimeZones list serves the SNTP spinner. Both spinners
            // read and write SyncTimeCorrection, so the last choice made in either is what the
            // model keeps.
            var adapterSyntpCorrection = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TimeZones);

            var rowSnpt = UIHelper.CreateRow(MainActivity.Context, 3);
            rowSnpt.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ServerSntpIp, 1));
            rowSnpt.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1));
            rowSnpt.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.TimeZoneToUTC + " ," + Language.Hours, 1));
            sntpLayout.AddView(rowSnpt);

            var rowEditSnpt = UIHelper.CreateRow(MainActivity.Context, 3);
            rowEditSnpt.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SntpIp, 1, Android.Text.InputTypes.ClassText, 0, (s, e) => model.SntpIp = e.Text.ToString()));
            // The port edit takes digits only, up to five. Each change is passed to
            // DataChangeHelper.PortChange under the property name "PortSntp".
            rowEditSnpt.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.PortSntp.ToString(), 1, Android.Text.InputTypes.ClassNumber, 5,
                (s, e) => DataChangeHelper.PortChange(s as EditText, model, "PortSntp")));
            rowEditSnpt.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterSyntpCorrection,
                model.TimeZones.IndexOf(model.SyncTimeCorrection),
                (sender, e) =>
                {
                    // The same guard as the hold-time spinner: neither the initial selection nor a
                    // repeat of the current entry writes to the model.
                    if (e.Position != model.TimeZones.IndexOf(model.SyncTimeCorrection))
                        model.SyncTimeCorrection = model.TimeZones[e.Position];
                }));
            sntpLayout.AddView(rowEditSnpt);

            // The summer-time controls go into sntpLayout, so they show and hide with the SNTP
            // block.
            CreateSummerTimeLayout();

            // Sets the starting visibility from the model. CCP wins when both BtPcn and BtSntp are
            // set, and when neither is set both blocks stay hidden.
            CheckTimeSyncVisibility(model.BtPcn ? Language.CCP : (model.BtSntp) ? "SNTP" : string.Empty);

            // Both blocks are added after the radio group so they appear below it.
            ul.AddView(cmsLayout);
            ul.AddView(sntpLayout);
        }

        /// <summary>
        /// Adds the daylight-saving block to sntpLayout: an enable checkbox, then start and end
        /// rows that each pick hour, week, day and month from model lists. Column weights sum to 5
        /// in every row: captions are 1 + 0.75 + 2.25 + 1, and data rows are 1 + 0.75 + 1 + 1.25 +
        /// 1. The Day caption at 2.25 therefore spans the week (1) and day (1.25) spinners.
        /// </summary>
        private void CreateSummerTimeLayout()
        {
            sntpLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            sntpLayout.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, Language.SummerTime));

            var check = UIHelper.CreateCheckbox(MainActivity.Context, Language.Activate, model.EnableDst, (s, e) => model.EnableDst = e.IsChecked, false);
            sntpLayout.AddView(check);

            var rowCaption = UIHelper.CreateRow(MainActivity.Context, 5);
            rowCaption.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 1));
            rowCaption.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Time, 0.75f));
            rowCaption.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Day, 2.25f));
            rowCaption.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Month, 1));
            sntpLayout.AddView(rowCaption);

            var rowStart = UIHelper.CreateRow(MainActivity.Context, 5);
            rowStart.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.StartTime, 1));
            rowStart.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 0.75f, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.HourStartList),
                            model.HourStartList.IndexOf(model.HourStartSelect),
                            (sender, e) =>
                            {
                                // Every spinner in the start and end rows uses the same guard. Its
                                // handler writes only when the picked position differs from the
                                // index of the current selection, so the first event for an
                                // already selected entry does nothing.
                                if (e.Position != model.HourStartList.IndexOf(model.HourStartSelect))
                                    model.HourStartSelect = model.HourStartList[e.Position];
                            }));
            rowStart.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WeekStartList),
                            model.WeekStartList.IndexOf(model.WeekStartSelect),
                            (sender, e) =>
                            {
                                if (e.Position != model.WeekStartList.IndexOf(model.WeekStartSelect))
                                    model.WeekStartSelect = model.WeekStartList[e.Position];
                            }));
            rowStart.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1.25f, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.DayStartList),
                            model.DayStartList.IndexOf(model.DayStartSelect),
                            (sender, e) =>
                            {
                                if (e.Position != model.DayStartList.IndexOf(model.DayStartSelect))
                                    model.DayStartSelect = model.DayStartList[e.Position];

                            }));
            rowStart.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.MonthStartList),
                            model.MonthStartList.IndexOf(model.MonthStartSelect),
                            (sender, e) =>
                            {
                                if (e.Position != model.MonthStartList.IndexOf(model.MonthStartSelect))
                                    model.MonthStartSelect = model.MonthStartList[e.Position];
                            }));
            sntpLayout.AddView(rowStart);

            // The end row mirrors the start row's cells and weights, bound to the End lists and
            // selections.
            var rowEnd = UIHelper.CreateRow(MainActivity.Context, 5);
            rowEnd.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.EndTime, 1));
            rowEnd.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 0.75f, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.HourEndList),
                            model.HourEndList.IndexOf(model.HourEndSelect),
                            (sender, e) =>
                            {
                                if (e.Position != model.HourEndList.IndexOf(model.HourEndSelect))
                                    model.HourEndSelect = model.HourEndList[e.Position];
                            }));
            rowEnd.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WeekEndList),
                            model.WeekEndList.IndexOf(model.WeekEndSelect),
                            (sender, e) =>
                            {
                                if (e.Position != model.WeekEndList.IndexOf(model.WeekEndSelect))
                                    model.WeekEndSelect = model.WeekEndList[e.Position];
                            }));
            rowEnd.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1.25f, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.DayEndList),
                             model.DayEndList.IndexOf(model.DayEndSelect),
                             (sender, e) =>
                             {
                                 if (e.Position != model.DayEndList.IndexOf(model.DayEndSelect))
                                     model.DayEndSelect = model.DayEndList[e.Position];
                             }));
            rowEnd.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.MonthEndList),
                             model.MonthEndList.IndexOf(model.MonthEndSelect),
                             (sender, e) =>
                             {
                                 if (e.Position != model.MonthEndList.IndexOf(model.MonthEndSelect))
                                     model.MonthEndSelect = model.MonthEndList[e.Position];
                             }));
            sntpLayout.AddView(rowEnd);
        }
        #endregion

        #region Отображаем блок настроек выбранного способа времясинхронизации
        /// <summary>
        /// Hides both blocks first, then shows at most one. Language.CCP shows the CCP block,
        /// "SNTP" shows the SNTP block, and any other name, including the empty string, leaves both
        /// hidden. The name is compared by value against the same strings the radio handlers pass.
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
        #endregion
    }
}
