/*
 * Shows the zones of a ZonesViewModel as an editable table, with a radio group that switches
 * between a basic and an additional set of columns. OnResume loads the model, and CreateUI then
 * puts the radio group and a header container into mainNonScrolledLayout. Checking a radio button
 * empties the header and the row list (ul) and rebuilds both for the chosen set. Each row's
 * widgets write their changes straight back into the zone object they were built from. Push time
 * is chosen in a NumTimePickerFragment, and OnNumTimePickerResult stores the chosen time on the
 * zone with the same number.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Model;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun11m5ZonesFragment : BaseFragment, INumTimePicker
    {
        /// <summary>
        /// Holds the header row of the set now shown. It stays null until CreateUI runs, and the
        /// radio handlers check for that.
        /// </summary>
        private LinearLayout _headerLayout;
        private ZonesViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // A missing "resume" flag counts as true, so the first resume builds the screen.
            // Clearing the flag makes later resumes return early instead of adding a second radio
            // group and header.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);
            try
            {
                // If currentViewModel is not a ZonesViewModel, model is null and nothing is built.
                model = currentViewModel as ZonesViewModel;
                ul.Tag = "Lun11m5ZonesFragment";
                if (model != null)
                {
                    // The model is refreshed before the rows are created, so the widgets start
                    // from its current values.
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
            CreateUI();
            base.LoadDataFromModel();
        }

        void CreateUI()
        {
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            // Switching buttons raises a change on both: one is unchecked and one is checked. Each
            // handler acts only on the newly checked button, so the table is rebuilt once per
            // switch.
            var radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>()
            {
                new RadioButtonItem(Language.Basic, true, true,  GravityFlags.CenterVertical,  (sender, e) =>
                {
                    if (_headerLayout == null || !e.IsChecked)
                        return;

                    // The old header and rows must go first, or the new set would be stacked under
                    // the previous one.
                    ClearLayouts();
                    CreateBaseHeader();
                    CreateBaseData();
                }),
                new RadioButtonItem(Language.Additional, false, true,  GravityFlags.CenterVertical,   (sender, e) =>
                {
                    if (_headerLayout == null || !e.IsChecked)
                        return;

                    ClearLayouts();
                    CreateAdditionalHeader();
                    CreateAdditionalData();
                })
            });
            ((LinearLayout)radioGroup).SetGravity(GravityFlags.CenterHorizontal);
            radioGroup.SetBackgroundColor(Android.Graphics.Color.White);
            mainNonScrolledLayout.AddView(radioGroup);
            mainNonScrolledLayout.AddView(_headerLayout);
        }

        private void ClearLayouts()
        {
            _headerLayout.RemoveAllViews();
            ul.RemoveAllViews();
        }

        void CreateBaseHeader()
        {
            // The header weights add up to the row total: 0.5+3+1+1+1.5+4+2 = 13. The column order
            // here must match the order in which CreateBaseData adds cells.
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 13);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ZoneType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Quiet, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Bypass, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Group, 1.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.LineType, 4);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.QuickZone, 2);
            _headerLayout.AddView(headerRow);
        }

        void CreateAdditionalHeader()
        {
            // Weights sum to 11: 0.5+2+2+4.5+2.
            LinearLayout headerRow1 = UIHelper.CreateHeaderRow(MainActivity.Context, 11);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow1, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow1, Language.TimeToPush, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow1, Language.TimeToBeep, 2.0f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow1, Language.ZoneDescription, 4.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow1, Language.DoorBell, 2);
            _headerLayout.AddView(headerRow1);
        }

        void CreateBaseData()
        {
            foreach (OwnZoneViewModel zone in model.Zones)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 13);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f));
                // Both checkboxes are created before the type spinner so that its handler can
                // update them. They are added to the row later, after the type cell, to keep the
                // header's column order.
                View bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty,  zone.ArmReadyBypass, (sender, e) => { zone.ArmReadyBypass = e.IsChecked; });
                View silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty,  zone.Silent, (sender, e) => { zone.Silent = e.IsChecked; });

                SpinnerAdapter adapterType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                SpinnerAdapter adapterLineType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);

                // A new type is written only when the selection differs from the current one. The
                // bypass and silent checkboxes and the line list are then read again from the
                // zone, so any values the zone derives from its type are shown.
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, adapterType, zone.Types.IndexOf(zone.Type), (sender, e) =>
                {
                    if (e.Position != zone.Types.IndexOf(zone.Type))
                    {
                        zone.Type = zone.Types[e.Position];
                    }
                    bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                    (bypassCheckbox as CheckBox).Checked = zone.ArmReadyBypass;
                    (silentCheckbox as CheckBox).Checked = zone.Silent;
                    silentCheckbox.Enabled = zone.IsEnabledSilent;
                    UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
                }, out View spTypeView));
                spTypeView.SetPadding(0, 0, 0, 0);

                LinearLayout silentLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, silentCheckbox);
                row.AddView(silentLayout);
                silentCheckbox.Enabled = zone.IsEnabledSilent;

                bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                LinearLayout bypassLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, bypassCheckbox);
                row.AddView(bypassLayout);

                // Only values from 1 to 16 are stored, as a byte. For example, "7" is saved, while
                // "17" is rejected and zone.Group stays as it was. After a valid change the type
                // list is reloaded from zone.Types.
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1.5f, Android.Text.InputTypes.ClassNumber,   2, (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as View, 1, 16))
                    {
                        zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());
                        UIHelper.UpdateAdapter(adapterType, zone.Types);
                    }
                }));

                // As with the type spinner, the zone's Line changes only when a different list
                // position is picked.
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4, adapterLineType, zone.Lines.IndexOf(zone.Line), (sender, e) =>
                {
                    if (e.Position != zone.Lines.IndexOf(zone.Line))
                    {
                        zone.Line = zone.Lines[e.Position];
                    }
                }, out View lineTypeView));
                lineTypeView.SetPadding(0,0, 0, 0);

                View checkboxQuickZone = UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.QuickZoneDisable, 2, (sender, e) => {
                    zone.QuickZoneDisable = e.IsChecked;
                });

                row.AddView(checkboxQuickZone);

                ul.AddView(row);
            }
        }

        void CreateAdditionalData()
        {
            foreach (OwnZoneViewModel zone in model.Zones)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 11);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f));
                View timeToPushView;
                // An empty TimeToPush is shown as "00:00:00", but the zone's own value stays empty
                // until a time is picked.
                var timeToPush = UIHelper.CreateTextCell(MainActivity.Context, string.IsNullOrEmpty(zone.TimeToPush) ? "00:00:00" : zone.TimeToPush, 2, out timeToPushView);
                timeToPushView.Focusable = true;
                timeToPushView.FocusableInTouchMode = true;
                timeToPushView.Touch += (sender, e) =>
                {
                    // The picker opens on touch-down. An unparsable or empty stored time starts it
                    // at zero, while "00:01:30" starts it at 1 minute 30 seconds.
                    if (e.Event.Action == MotionEventActions.Down)
                    {

                        if (!TimeSpan.TryParse(zone.TimeToPush, out TimeSpan ts))
                        {
                            ts = TimeSpan.Zero;
                        }
                        // OnNumTimePickerResult expects this zone as its sender and this text view
                        // as senderView.
                        NumTimePickerFragment fragment = new NumTimePickerFragment(zone, timeToPushView, ts);
                        fragment.Show(FragmentManager, NumTimePickerFragment.TAG);
                    }
                };
                // Invisible rather than Gone keeps the cell's space, so the columns stay aligned
                // for zones where GrifZone is false.
                timeToPushView.Visibility = zone.GrifZone? ViewStates.Visible : ViewStates.Invisible;

                row.AddView(timeToPush);

                View timeToBeepView;
                // Only values from 1 to 300 are stored, as a ushort. Invalid text leaves
                // TimeToBeep unchanged.
                View timeToBeep = UIHelper.CreateEditCell(MainActivity.Context, zone.TimeToBeep.ToString(), 2, Android.Text.InputTypes.ClassNumber,   300, (sender, e) => {
                    if (ValidateHelper.ValidateInterval(sender as View, 1, 300))
                    {
                        zone.TimeToBeep = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }
                }, out timeToBeepView);
                ((View)timeToBeepView as EditText).Visibility = zone.GrifZone ? ViewStates.Visible : ViewStates.Invisible;
                row.AddView(timeToBeep);

                // The SMS text is saved only when ValidateCharacters accepts the field's content.
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 4.5f, Android.Text.InputTypes.ClassText,   15, (sender, e) => {
                    if (ValidateHelper.ValidateCharacters(sender as EditText))
                    {
                        zone.TextSms = e.Text.ToString();
                    }
                }));

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty,  zone.DoorBell, 2, (sender, e) => { zone.DoorBell = e.IsChecked; }));
                ul.AddView(row);
            }
        }

        public void OnNumTimePickerResult(object sender, View senderView, TimeSpan timespan)
        {
            // Only the hour, minute and second components are used. For example, 1h5m9s becomes
            // "01:05:09", and 25 hours shows as "01:00:00" because the day part is dropped.
            string timeStr = string.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Hours, timespan.Minutes, timespan.Seconds);
            (senderView as TextView).Text = timeStr;

            // The zone is found again in model.Zones by Number, and only the first zone that
            // matches is updated.
            foreach (OwnZoneViewModel zone in model.Zones)
            {
                if (zone.Number == (sender as OwnZoneViewModel).Number)
                {
                    zone.TimeToPush = timeStr;
                    break;
                }
            }
        }
    }
}
