/*
 * A fragment shows the zones of a ZonesViewModel as a table with two column sets, Basic and
 * Additional, and a radio group switches between them. On the first resume the model is updated
 * and CreateUI places the radio group and a header container in mainNonScrolledLayout. Checking a
 * radio button clears the header and the ul row list, then rebuilds both for that set. Each row
 * control writes its edits straight back to its NewOwnZoneViewModel. Push times are edited in a
 * NumTimePickerFragment, whose result comes back through OnNumTimePickerResult.
 */
#region Using Directives

using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Model;
using Languages;
using Configurator.AndroidMobile.Fragments;
using System;
using System.Collections.Generic;
using NorbeRex.Lun11Mod3.ViewModel;
using NorbeRex.Lun11Mod3;

#endregion

namespace Configurator.AndroidMobile
{
	public class Lun11m3ZonesFragment : BaseFragment, INumTimePicker
    {
        /// <summary>
        /// Holds the column header row of the current column set. It is created in CreateUI and
        /// emptied by ClearLayouts, and the radio handlers check it for null before rebuilding.
        /// </summary>
        LinearLayout _headerLayout;
        /// <summary>
        /// Set from currentViewModel on resume. It stays null if that object is not a
        /// ZonesViewModel, and then no UI is built.
        /// </summary>
        ZonesViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // The "resume" argument defaults to true, so the first resume builds the screen. It is
            // set to false before building, so later resumes do not add a second radio group and
            // header to mainNonScrolledLayout.
            if (Arguments.GetBoolean("resume", true))
            {
                Arguments.PutBoolean("resume", false);
                try
                {
                    model = currentViewModel as ZonesViewModel;
                    ul.Tag = "Lun11m3ZonesFragment";
                    if (model != null)
                    {
                        // The model is refreshed from the device before the UI is built, so the
                        // controls start from current values. Any exception is logged and the
                        // first pass is tried again on the next resume.
                        model.Update();
                        LoadDataFromModel();
                    }
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Error("Lun11m3ZonesFragment", ex.ToString());
                    Arguments.PutBoolean("resume", true);
                }
            }
        }

        /// <summary>
        /// CreateUI runs before the base call, so the base implementation finds the radio group and
        /// header container already in place.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            CreateUI();
            base.LoadDataFromModel();
        }

        private void CreateUI()
        {
            // The header container stays empty until a radio button becomes checked.
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            // Create RadioGroup
            var radioButtonList = new List<RadioButtonItem>()
            {
                new RadioButtonItem(Language.Basic, true, true, GravityFlags.CenterVertical, (sender, e) =>
                {
                    // A radio switch raises this for the button losing the check as well as the
                    // one gaining it, and only the gaining one rebuilds. So a switch rebuilds the
                    // table once.
                    if (_headerLayout != null && e.IsChecked)
                    {
                        ClearLayouts();
                        CreateBaseHeader();
                        CreateBaseData();
                    }
                }),
                new RadioButtonItem(Language.Additional, false, true, GravityFlags.CenterVertical , (sender, e) =>
                    {
                        if (_headerLayout != null && e.IsChecked)
                        {
                            ClearLayouts();
                            CreateAdditionalHeader();
                            CreateAdditionalData();
                        }
                    }),
            };
            var radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, radioButtonList);
            (radioGroup as RadioGroup).SetGravity(GravityFlags.CenterHorizontal);
            radioGroup.SetBackgroundColor(Color.White);

            // The radio group sits above the header, and both stay in the non-scrolled layout
            // while the data rows go into ul.
            mainNonScrolledLayout.AddView(radioGroup);
            mainNonScrolledLayout.AddView(_headerLayout);
        }

        /// <summary>
        /// Both containers are emptied so rows and headers of the other column set do not pile up
        /// when switching.
        /// </summary>
        private void ClearLayouts()
        {
            _headerLayout.RemoveAllViews();
            ul.RemoveAllViews();
        }

        private void CreateBaseHeader()
        {
            // The cell weights 0.5+3+1+1+1.5+4+2 add up to 13, which is the value given here and
            // to each data row in CreateBaseData, so the columns line up.
            var rowHeader = UIHelper.CreateHeaderRow(MainActivity.Context, 13);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.ZoneType, 3f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.Quiet, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.Bypass, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.Group, 1.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.LineType, 4f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.QuickZone, 2f);
            _headerLayout.AddView(rowHeader);
        }

        private void CreateAdditionalHeader()
        {
            // The weights 0.5+2+2+4.5+2 add up to 11, matching the rows built in
            // CreateAdditionalData.
            var rowHeader = UIHelper.CreateHeaderRow(MainActivity.Context, 11);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.TimeToPush, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.TimeToBeep, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.ZoneDescription, 4.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowHeader, Language.DoorBell, 2f);
            _headerLayout.AddView(rowHeader);
        }

        private void CreateBaseData()
        {
            // One row is built per zone, with cells added in the same order as the header columns.
            foreach (NewOwnZoneViewModel zone in model.Zones)
            {
                var row = UIHelper.CreateRow(MainActivity.Context, 13);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f));

                // Both checkboxes are created before the type spinner so its handler can refresh
                // them. They are added to the row after the spinner, matching the Quiet and Bypass
                // column order.
                View bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, "", zone.ArmReadyBypass, (sender, e) =>
                {
                    zone.ArmReadyBypass = e.IsChecked;
                }, false);
                View silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, "", zone.Silent, (sender, e) =>
                {
                    zone.Silent = e.IsChecked;
                }, false);


                SpinnerAdapter adapterType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                SpinnerAdapter adapterLineType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);

                // The spinner starts at the index of the zone's current type. The handler writes
                // zone.Type only when the position differs, then re-reads the bypass, silent and
                // enable flags from the zone, so values the view model changes along with the type
                // are shown.
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, adapterType, zone.Types.IndexOf(zone.Type), (sender, e) =>
                {
                    if (e.Position != zone.Types.IndexOf(zone.Type))
                    {
                        zone.Type = zone.Types[e.Position];
                    }
                    bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                    (bypassCheckbox as CheckBox).Checked = zone.ArmReadyBypass;
                    (silentCheckbox as CheckBox).Checked = zone.Silent;
                    silentCheckbox.Enabled = zone.DisableGazDetect;
                    // The line-type list is reloaded from zone.Lines after a type change.
                    UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
                }, out View typeSpinner));
                typeSpinner.SetPadding(0, 0, 0, 0);

                silentCheckbox.Enabled = zone.DisableGazDetect;
                var silentLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, silentCheckbox);
                row.AddView(silentLayout);

                bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                LinearLayout bypassCheckboxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, bypassCheckbox);
                row.AddView(bypassCheckboxLayout);

                // Only values from 1 to 16 are stored. For example, "17" fails ValidateInterval
                // and leaves zone.Group unchanged. An accepted group reloads the type spinner from
                // zone.Types.
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1.5f, Android.Text.InputTypes.ClassNumber, 2, (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as View, 1, 16))
                    {
                        zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());
                        UIHelper.UpdateAdapter(adapterType, zone.Types);
                    }
                }));

                // Same pattern as the type spinner: zone.Line is written only when the chosen
                // position differs from the current one.
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4, adapterLineType, zone.Lines.IndexOf(zone.Line), (sender, e) =>
                {
                    if (e.Position != zone.Lines.IndexOf(zone.Line))
                    {
                        zone.Line = zone.Lines[e.Position];
                    }
                }, out View lineSpinner));
                lineSpinner.SetPadding(0, 0, 0, 0);

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, "", zone.QuickZoneDisable, 2, (sender, e) =>
                {
                    zone.QuickZoneDisable = e.IsChecked;
                }, out View quickZone));

                // Quick zone, like the silent checkbox, is enabled only when DisableGazDetect is
                // true.
                quickZone.Enabled = zone.DisableGazDetect;
                ul.AddView(row);
            }
        }

        private void CreateAdditionalData()
        {
            foreach (NewOwnZoneViewModel zone in model.Zones)
            {
                var row = UIHelper.CreateRow(MainActivity.Context, 11);

                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f));

                View timeToPushView;
                // A null or empty TimeToPush is displayed as "00:00:00".
                View timeToPushTextView = UIHelper.CreateTextCell(MainActivity.Context, string.IsNullOrEmpty(zone.TimeToPush) ? "00:00:00" : zone.TimeToPush, 2, out timeToPushView);

                timeToPushView.Focusable = true;
                timeToPushView.FocusableInTouchMode = true;

                timeToPushView.Touch += (sender, e) =>
                {
                    // Only the Down action opens the picker, so one touch shows one dialog rather
                    // than one per move or up event.
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        TimeSpan timeToPuch;
                        // A value that does not parse starts the picker at zero. For example,
                        // "00:01:30" opens at 1 minute 30 seconds.
                        if (!TimeSpan.TryParse(zone.TimeToPush, out timeToPuch))
                        {
                            timeToPuch = TimeSpan.Zero;
                        }
                        // OnNumTimePickerResult casts its sender to NewOwnZoneViewModel and its
                        // senderView to TextView, matching the zone and view handed over here.
                        var numTimePicker = new NumTimePickerFragment(zone, timeToPushView, timeToPuch);
                        numTimePicker.Show(FragmentManager, NumTimePickerFragment.TAG);
                    }
                };
                timeToPushView.Enabled = zone.DisableGazDetect;
                // Invisible rather than Gone keeps the cell's space in the row, so columns stay
                // aligned for zones where GrifZone is false.
                timeToPushView.Visibility = zone.GrifZone ? ViewStates.Visible : ViewStates.Invisible;

                row.AddView(timeToPushTextView);

                View timeToBEEP = UIHelper.CreateEditCell(MainActivity.Context, zone.TimeToBeep.ToString(), 2, Android.Text.InputTypes.ClassNumber, 300, (sender, e) =>
                {
                    // Only beep times from 1 to 300 are stored; other input leaves zone.TimeToBeep
                    // unchanged.
                    if (ValidateHelper.ValidateInterval(sender as View, 1, 300))
                    {
                        zone.TimeToBeep = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }
                }, out View timeToBeepEdit);
                (timeToBeepEdit as EditText).Visibility = zone.GrifZone ? ViewStates.Visible : ViewStates.Invisible;
                row.AddView(timeToBEEP);

                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 4.5f, Android.Text.InputTypes.ClassText, 15, (sender, e) =>
                {
                    // The description is stored only when ValidateCharacters accepts the text.
                    if (ValidateHelper.ValidateCharacters(sender as EditText))
                    {
                        zone.TextSms = e.Text.ToString();
                    }
                }, out View descView));
                descView.Enabled = zone.DisableGazDetect;

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, "", zone.DoorBell, 2, (sender, e) =>
                {
                    zone.DoorBell = e.IsChecked;
                }));

                ul.AddView(row);
            }
        }

        public void OnNumTimePickerResult(object sender, View senderView, TimeSpan timespan)
        {
            // Hours, minutes and seconds are padded to two digits. For example, 1 h 2 min 3 s
            // becomes "01:02:03".
            string strTime = $"{timespan.Hours:D2}:{timespan.Minutes:D2}:{timespan.Seconds:D2}";
            (senderView as TextView).Text = strTime;
            // The zone is found in model.Zones by Number, and the loop stops at the first match.
            foreach (NewOwnZoneViewModel item in model.Zones)
            {
                if (item.Number == (sender as NewOwnZoneViewModel).Number)
                {
                    item.TimeToPush = strTime;
                    break;
                }
            }
        }
    }
}
