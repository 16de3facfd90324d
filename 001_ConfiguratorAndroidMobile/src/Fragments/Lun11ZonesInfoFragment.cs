/*
 * Shows a dialog that edits a list of zone view models as a table with two tabs, Basic and
 * Additional. CreateUI builds a radio group above a fixed header area and a scrolling row area.
 * Checking a tab clears both areas and rebuilds that tab's header plus one row per zone. Cell
 * handlers write edits straight back into their ZoneViewModel, so a rebuilt tab shows the values
 * edited so far. Push times are set in a NumTimePickerFragment opened from a row, which reports
 * back through OnNumTimePickerResult.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using NorbeRex.Lun11Mod5.ViewModel;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using System.Linq;
using Android.Content;
using Configurator.AndroidMobile.Adapters;
using static Android.Widget.AdapterView;
using static Android.Widget.CompoundButton;
using Android.Text;
using static Android.Views.View;
using Android.App;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Dictionary;
using Dialog = Android.App.Dialog;

namespace Configurator.AndroidMobile.Fragments
{
    public class Lun11ZonesInfoFragment : DialogFragment, INumTimePicker
    {
        public static string TAG = "Lun11ExtendersInfoFragment";

        /// <summary>
        /// Zones shown and edited; the cell handlers change these same objects, and
        /// OnNumTimePickerResult finds its zone here by Number.
        /// </summary>
        private List<ZoneViewModel> _zones;
        private LinearLayout _mainLayout;
        private LinearLayout _mainDataLayout; 
        private LinearLayout _headerLayout;
        private LinearLayout _dataLayout;
        private ScrollView _dataScroll;
        /// <summary>
        /// True only for an instance made by the parameterless constructor, which has no zones;
        /// OnCreateView then closes it at once.
        /// </summary>
        private bool isNeedDismiss;

        /// <summary>
        /// Android recreates fragments through the parameterless constructor, for example after a
        /// configuration change. Such an instance has no zone list to show, so it is flagged to
        /// dismiss itself.
        /// </summary>
        public Lun11ZonesInfoFragment()
        {
            isNeedDismiss = true;
        }

        public Lun11ZonesInfoFragment(List<ZoneViewModel> zones)
        {
            _zones = zones;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Window features must be requested before the dialog sets its content, which happens
            // after OnCreateView returns.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            View view = inflater.Inflate(Resource.Layout.modal, container, false);

            view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            // A recreated instance closes itself; returning null leaves the dialog without a
            // content view.
            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            _mainLayout = view.FindViewById<LinearLayout>(Resource.Id.linerLayout);
            var CloseBtn = view.FindViewById<Button>(Resource.Id.CloseBtn);

            CreateUI();

            CloseBtn.Click += (sender, e) =>
            {
                Dismiss();
            };
            return view;
        }

        /// <summary>
        /// Builds the layout tree once: the radio group on top, then a white block holding the
        /// header and the scrolling rows. Rows appear only when a tab's checked handler runs.
        /// </summary>
        private void CreateUI()
        {
            _mainDataLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            _mainDataLayout.SetBackgroundColor(Color.White);

            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            _dataScroll = UIHelper.CreateScrollView(MainActivity.Context, UIHelper.DefaultMatchParentFrameLayoutParam);
            _dataLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            _dataScroll.AddView(_dataLayout);

            View radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal,
                                   new List<RadioButtonItem>
                                   {
                                    new RadioButtonItem(Languages.Language.Basic, true, true, GravityFlags.CenterVertical, (sender, e) =>
                                    {
                                        // Unchecking the other button also raises a change event.
                                        // The IsChecked test makes only the newly checked tab
                                        // rebuild, and the null test waits until the header layout
                                        // exists.
                                        if(_headerLayout != null && e.IsChecked)
                                        {
                                            // Clearing first is required; without it each switch
                                            // would append a second header and a second set of
                                            // rows under the old ones.
                                            ClearLayouts();
                                            CreateBaseHeader();
                                            CreateBaseData();
                                        }
                                    }),
                                    new RadioButtonItem(Languages.Language.Additional, false, true, GravityFlags.CenterVertical,(sender, e) =>
                                    {
                                        if(_headerLayout != null && e.IsChecked)
                                        {
                                            ClearLayouts();
                                            CreateAdditionalHeader();
                                            CreateAdditionalData();
                                        }
                                    })
                                   });
            (radioGroup as RadioGroup).SetGravity(GravityFlags.CenterHorizontal);
            radioGroup.SetBackgroundColor(Color.White);

            _mainDataLayout.AddView(_headerLayout);
            _mainDataLayout.AddView(_dataScroll);

            _mainLayout.AddView(radioGroup);
            _mainLayout.AddView(_mainDataLayout);
        }

        private void ClearLayouts()
        {
            _headerLayout.RemoveAllViews();
            _dataLayout.RemoveAllViews();
        }

        /// <summary>
        /// Column weights add up to 13 (0.5 + 3 + 1 + 1 + 1.5 + 4 + 2), the sum given to this
        /// header row and to each base data row, so header cells line up over row cells. A new
        /// column needs its weight in both places.
        /// </summary>
        private void CreateBaseHeader()
        {
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 13);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.ZoneType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Quiet, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Bypass, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Group, 1.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.LineType, 4);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.QuickZone, 2);

            _headerLayout.AddView(headerRow);
        }

        /// <summary>
        /// Weights 0.5 + 2 + 2 + 4.5 + 2 match the row sum of 11 used here and in
        /// CreateAdditionalData.
        /// </summary>
        private void CreateAdditionalHeader()
        {
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 11);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.TimeToPush, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.TimeToBeep, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.ZoneDescription, 4.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.DoorBell, 2);

            _headerLayout.AddView(headerRow);
        }

        private void CreateBaseData()
        {
            // Group choices are the strings "1" to "16", so spinner position p stands for group p
            // + 1; for example, position 4 gives "5".
            List<string> groupsList = new List<string>();
            for (int i = 1; i <= 16; i++)
            {
                groupsList.Add(i.ToString());
            }

            // One adapter serves every row and is filled from the first zone's Types and Lines, so
            // each zone's own lists are expected to match it. Positions are mapped back through
            // each zone's own list. An empty zone list gives empty adapters and no rows.
            var zoneTypeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _zones.Any() ? _zones.First().Types : new List<string>());
            var lineTypeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _zones.Any() ? _zones.First().Lines : new List<string>());
            var zoneGroupAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, groupsList);

            foreach (ZoneViewModel zone in _zones)
            {
                LinearLayout zoneRow = UIHelper.CreateRow(MainActivity.Context, 13);

                zoneRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f));

                // Both checkboxes are built before the zone type spinner because its handler
                // updates them when the type changes. They are added to the row later, in column
                // order.
                View bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass,
                    (sender, e) =>
                    {
                        zone.ArmReadyBypass = e.IsChecked;
                    },
                    false
                );

                View silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent,
                    (sender, e) =>
                    {
                        zone.Silent = e.IsChecked;
                    },
                    false
                );

                zoneRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, zoneTypeAdapter, zone.Types.IndexOf(zone.Type),
                    (sender, e) =>
                    {
                        // Comparing with the current type's index skips selection events that keep
                        // the same type, such as the initial selection, so Type is written only on
                        // a real change.
                        if (e.Position != zone.Types.IndexOf(zone.Type))
                        {
                            zone.Type = zone.Types[e.Position];
                            // After a type change, the row re-reads IsArmReadyBypass and Silent
                            // from the view model, so the bypass box is enabled and the silent box
                            // checked as the model now reports.
                            bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                            (silentCheckbox as CheckBox).Checked = zone.Silent;
                        }
                    }
                    ));

                LinearLayout silentLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, silentCheckbox);
                zoneRow.AddView(silentLayout);


                bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                LinearLayout bypassLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, bypassCheckbox);
                zoneRow.AddView(bypassLayout);

                var zoneGroupStr = zone.Group.ToString();

                zoneRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1.5f, zoneGroupAdapter, groupsList.IndexOf(zoneGroupStr),
                    (sender, e) =>
                    {
                        // Only a position that differs from the current group is written back,
                        // converted from its string; for example, position 0 stores group 1.
                        if (e.Position != groupsList.IndexOf(zone.Group.ToString()))
                        {
                            zone.Group = ConvertorHelper.StringToByte(groupsList[e.Position]);
                        }
                    }
                    ));

                zoneRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4, lineTypeAdapter, zone.Lines.IndexOf(zone.Line),
                    (sender, e) =>
                    {
                        if (e.Position != zone.Lines.IndexOf(zone.Line))
                        {
                            zone.Line = zone.Lines[e.Position];
                        }
                    }
                    ));

                zoneRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.QuickZoneDisable, 2,
                    (sender, e) =>
                    {
                        zone.QuickZoneDisable = e.IsChecked;
                    }
                ));

                _dataLayout.AddView(zoneRow);
            }
        }

        private void CreateAdditionalData()
        {
            foreach (ZoneViewModel zone in _zones)
            {
                LinearLayout zoneRow = UIHelper.CreateRow(MainActivity.Context, 11);

                zoneRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f));

                View timeToPushView;
                // The cell shows 00:00:00 for an empty TimeToPush; its value changes only through
                // the picker opened on touch.
                View timeToPushCell = UIHelper.CreateTextCell(MainActivity.Context, string.IsNullOrEmpty(zone.TimeToPush) ? "00:00:00" : zone.TimeToPush, 2, out timeToPushView);
                timeToPushView.Focusable = true;
                timeToPushView.FocusableInTouchMode = true;
                timeToPushView.Touch += (sender, e) =>
                {
                    // Only the Down action opens the picker, so the Up event of the same tap does
                    // not open a second dialog.
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        TimeSpan ts;
                        // A stored value such as "01:30:00" parses to 1 h 30 min; empty or
                        // unparsable text starts the picker at zero.
                        if (!TimeSpan.TryParse(zone.TimeToPush, out ts))
                        {
                            ts = TimeSpan.Zero;
                        }
                        // The zone and the touched view go to the picker only to come back in
                        // OnNumTimePickerResult, which uses them to update this text and the
                        // matching zone.
                        NumTimePickerFragment timePicker = new NumTimePickerFragment(zone, timeToPushView, ts);
                        timePicker.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, NumTimePickerFragment.TAG);
                    }
                };

                // Time fields show only for zones with GrifZone set. Invisible rather than Gone
                // keeps their space, so later cells stay under their headers.
                timeToPushView.Visibility = zone.GrifZone ? ViewStates.Visible : ViewStates.Invisible;

                zoneRow.AddView(timeToPushCell);


                View timeToBeepView;
                View timeToBeepCell = UIHelper.CreateEditCell(MainActivity.Context, zone.TimeToBeep.ToString(), 2, InputTypes.ClassNumber, 300,
                    (sender, e) =>
                    {
                        // Only text in the interval 1 to 300 is stored; for example, "0" or "400"
                        // leaves TimeToBeep at its last valid value.
                        if (ValidateHelper.ValidateInterval(sender as View, 1, 300))
                        {
                            zone.TimeToBeep = ConvertorHelper.StringToUShort(e.Text.ToString());
                        }
                    },  out timeToBeepView
                );
                timeToBeepView.Visibility = zone.GrifZone ? ViewStates.Visible : ViewStates.Invisible;

                zoneRow.AddView(timeToBeepCell);

                View textToSmsCell = UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 4.5f, InputTypes.ClassText, 15,
                    (sender, e) =>
                    {
                        if (ValidateHelper.ValidateCharacters((sender as EditText)))
                        {
                            zone.TextSms = e.Text.ToString();
                        }
                    }
                 );
                zoneRow.AddView(textToSmsCell);

                zoneRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 2,
                    (sender, e) =>
                    {
                        zone.DoorBell = e.IsChecked;
                    }
                ));

                _dataLayout.AddView(zoneRow);
            }
        }

        /// <summary>
        /// This is the result from NumTimePickerFragment, which this dialog opened.
        /// </summary>
        public void OnNumTimePickerResult(object sender, View senderView, TimeSpan timespan)
        {
            // Each part is formatted as two digits; for example, 1 h 5 min 9 s becomes "01:05:09".
            // The picker caps its result at 12 hours, so the Hours part alone covers it.
            var timeStr = string.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Hours, timespan.Minutes, timespan.Seconds);
            (senderView as TextView).Text = timeStr;
            // The zone is found by Number rather than by reference to the sender; the first match
            // takes the new value and the loop stops.
            foreach (var zone in _zones)
            {
                if(zone.Number == (sender as ZoneViewModel).Number)
                {
                    zone.TimeToPush = timeStr;
                    break;
                }
            }
        }
    }

}
