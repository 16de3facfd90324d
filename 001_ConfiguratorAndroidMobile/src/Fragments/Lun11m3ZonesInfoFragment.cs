/*
 * Shows a dialog with one editable table row per ZoneViewModel. A two-button radio group switches
 * the table between a basic and an additional set of columns. CreateUI builds the fixed frame
 * once, and each switch clears the header and data layouts, then rebuilds them with the matching
 * header and data methods. Every control handler writes straight into the shared zone objects, so
 * edits reach the view models while the dialog is still open, and OK only dismisses it.
 * OnNumTimePickerResult takes a picked time for a zone and its text view and stores it in both.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.AndroidMobile.Fragments
{
    public class Lun11m3ZonesInfoFragment : DialogFragment, Interfaces.INumTimePicker
    {
        public static string TAG = "Lun11m3ExtendersInfoFragment";

        /// <summary>
        /// The zone view models are shared with the caller, not copied, and are edited in place by
        /// every row handler.
        /// </summary>
        private List<ZoneViewModel> _zones;
        private LinearLayout _mainLayout, _mainDataLayout, _headerLayout, _dataLayout;
        private ScrollView _dataScroll;
        /// <summary>
        /// Set only by the parameterless constructor; when set, OnCreateView closes the dialog
        /// before it touches _zones.
        /// </summary>
        private bool isNeedDismiss;

        /// <summary>
        /// Android re-creates fragments through the parameterless constructor, so such an instance
        /// has no zone list and is marked to dismiss itself.
        /// </summary>
        public Lun11m3ZonesInfoFragment()
        {
            isNeedDismiss = true;
        }

        public Lun11m3ZonesInfoFragment(List<ZoneViewModel> zones)
        {
            _zones = zones;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            View view = inflater.Inflate(Resource.Layout.FragmentDefinitions, container, false);
            view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            // Without this early exit, CreateUI and the data builders would read a null _zones.
            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            _mainLayout = view.FindViewById<LinearLayout>(Resource.Id.mainLayout);
            var btnOK = view.FindViewById<Button>(Resource.Id.btn_flieInfoOK);

            CreateUI();

            btnOK.Click += (sender, e) =>
            {
                Dismiss();
            };

            return view;
        }

        /// <summary>
        /// Builds the frame: a radio group on top, then a white panel holding the header layout
        /// above a scrolling data layout. Both layouts are kept in fields so the radio handlers can
        /// empty and refill them.
        /// </summary>
        private void CreateUI()
        {
            _mainDataLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            _mainDataLayout.SetBackgroundColor(Android.Graphics.Color.White);
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            _dataScroll = UIHelper.CreateScrollView(MainActivity.Context, UIHelper.DefaultMatchParentFrameLayoutParam);
            _dataLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            _dataScroll.AddView(_dataLayout);

            var radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>
            {
                new RadioButtonItem(Language.Basic, true, true, GravityFlags.CenterVertical, (sender, e) =>
                {
                    // Switching buttons fires the change event for both the button being unchecked
                    // and the one being checked. Only the newly checked one rebuilds, so the table
                    // is built once per switch.
                    if (_headerLayout != null && e.IsChecked)
                    {
                        ClearLayouts();
                        CreateBaseHeader();
                        CreateBaseData();
                    }
                }),
                new RadioButtonItem(Language.Additional, false, true, GravityFlags.CenterVertical, (sender, e) =>
                {
                    if (_headerLayout != null && e.IsChecked)
                    {
                        ClearLayouts();
                        CreateAdditionalHeader();
                        CreateAdditionalData();
                    }
                })
            });

            (radioGroup as LinearLayout).SetGravity(GravityFlags.CenterHorizontal);
            radioGroup.SetBackgroundColor(Color.White);

            _mainDataLayout.AddView(_headerLayout);
            _mainDataLayout.AddView(_dataScroll);
            _mainLayout.AddView(radioGroup);
            _mainLayout.AddView(_mainDataLayout);
        }

        /// <summary>
        /// Both layouts must be emptied together, or the old header would sit above the new rows.
        /// </summary>
        void ClearLayouts()
        {
            _headerLayout.RemoveAllViews();
            _dataLayout.RemoveAllViews();
        }

        void CreateBaseHeader()
        {
            // The cell weights 0.5 + 3 + 1 + 1 + 1.5 + 4 + 2 add up to the row total of 13.
            // CreateBaseData uses the same weights in the same order, so each column lines up
            // under its header.
            var header = UIHelper.CreateHeaderRow(MainActivity.Context, 13);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.ZoneType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.Quiet, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.Bypass, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.Group, 1.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.LineType, 4);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.QuickZone, 2);
            _headerLayout.AddView(header);
        }

        void CreateAdditionalHeader()
        {
            // The weights 0.5 + 2 + 2 + 4.5 + 2 add up to 11, matching the rows built in
            // CreateAdditionalData.
            var header = UIHelper.CreateHeaderRow(MainActivity.Context, 11);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.TimeToPush, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.TimeToBeep, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.ZoneDescription, 4.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.DoorBell, 2);
            _headerLayout.AddView(header);
        }

        void CreateBaseData()
        {
            List<string> groupsList = new List<string>();
            // The group choices are the texts "1" to "16". Position 0 stands for group 1, so a
            // zone in group 5 is selected at position 4.
            for (int i = 1; i <= 16; i++)
            {
                groupsList.Add(i.ToString());
            }

            // One adapter per spinner kind is built from the first zone's lists and shared by all
            // rows. Each row still looks up its selection in its own zone's Types and Lines, so
            // positions agree only when every zone carries the same lists. With no zones, the
            // adapters are empty and no rows are built.
            var zoneTypeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _zones.Any() ? _zones.First().Types : new List<string>());
            var lineAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _zones.Any() ? _zones.First().Lines : new List<string>());
            var groupsAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, groupsList);
            foreach (var zone in _zones)
            {
                var row = UIHelper.CreateRow(MainActivity.Context, 13);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f));

                // Both checkboxes are created before the type spinner so that its handler can
                // refer to them. They are added to the row after it, keeping the column order of
                // the header.
                var bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass, (sender, e) =>
                {
                    zone.ArmReadyBypass = e.IsChecked;
                }, false);

                var silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent, (sender, e) =>
                {
                    zone.Silent = e.IsChecked;
                }, false);

                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, zoneTypeAdapter, zone.Types.IndexOf(zone.Type), (sender, e) =>
                {
                    // The spinner also reports its initial selection. Comparing against the zone's
                    // current index skips that call and any reselection of the same item, so a
                    // value is only written when it really changes.
                    if (e.Position != zone.Types.IndexOf(zone.Type))
                    {
                        zone.Type = zone.Types[e.Position];
                        // After the type changes, bypass availability and the silent flag are read
                        // back from the zone. Any change the view model makes when Type is set
                        // then shows in the row.
                        bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                        silentCheckbox.Checked = zone.Silent;
                    }
                }, out _));

                var silentLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, silentCheckbox);
                row.AddView(silentLayout);

                // Sets the starting state; the type handler above keeps it current afterwards.
                bypassCheckbox.Enabled = zone.IsArmReadyBypass;

                var bypassLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, bypassCheckbox);
                row.AddView(bypassLayout);

                // The group text taken when the row is built sets the first selection; the handler
                // compares with the current zone.Group.
                string zoneGroupStr = zone.Group.ToString();
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1.5f, groupsAdapter, groupsList.IndexOf(zoneGroupStr), (sender, e) =>
                {
                    // The comparison uses the live zone.Group, not zoneGroupStr, so that after a
                    // change the next reselection of the same group is still recognised as no
                    // change.
                    if (e.Position != groupsList.IndexOf(zone.Group.ToString()))
                    {
                        zone.Group = ConvertorHelper.StringToByte(groupsList[e.Position]);
                    }
                }));

                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4, lineAdapter, zone.Lines.IndexOf(zone.Line), (sender, e) =>
                {
                    if (e.Position != zone.Lines.IndexOf(zone.Line))
                    {
                        zone.Line = zone.Lines[e.Position];
                    }
                }, out var spinnerCell));
                // Removes the padding from the line-type cell, which is reached through the out
                // value of CreateSpinnerCell.
                spinnerCell.SetPadding(0, 0, 0, 0);

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.QuickZoneDisable, 2f, (sender, e) =>
                 {
                     zone.QuickZoneDisable = e.IsChecked;
                 }));

                _dataLayout.AddView(row);
            }
        }

        void CreateAdditionalData()
        {
            foreach (var zone in _zones)
            {
                var row = UIHelper.CreateRow(MainActivity.Context, 11);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f));

                // A zone with no stored TimeToPush shows "00:00:00". The zone value itself stays
                // empty until a time is picked.
                var timeToPushEditText = UIHelper.CreateTextCell(MainActivity.Context, string.IsNullOrEmpty(zone.TimeToPush) ? "00:00:00" : zone.TimeToPush, 2, out var tvTimeToPush);
                tvTimeToPush.Focusable = true;
                tvTimeToPush.FocusableInTouchMode = true;
                tvTimeToPush.Touch += (sender, e) =>
                {
                    // The picker opens on the Down action only, so one tap opens one picker rather
                    // than one per touch event.
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        // Unparsable or empty text starts the picker at zero.
                        if (!TimeSpan.TryParse(zone.TimeToPush, out var time))
                        {
                            time = TimeSpan.Zero;
                        }

                        NumTimePickerFragment timePicker = new NumTimePickerFragment(zone, tvTimeToPush, time);
                        timePicker.Show(FragmentManager, NumTimePickerFragment.TAG);
                    }
                };
                // Invisible rather than Gone keeps the cell's space in the row, so the columns
                // stay aligned for zones where GrifZone is false. The time-to-beep field below
                // follows the same rule.
                tvTimeToPush.Visibility = zone.GrifZone ? ViewStates.Visible : ViewStates.Invisible;
                row.AddView(timeToPushEditText);

                var timeToBeep = UIHelper.CreateEditCell(MainActivity.Context, zone.TimeToBeep.ToString(), 2, InputTypes.ClassNumber, 300, (sender, e) =>
                {
                    // A value is stored only when it lies from 1 to 300. Text outside that range
                    // stays in the field but leaves zone.TimeToBeep unchanged.
                    if (ValidateHelper.ValidateInterval(sender as View, 1, 300))
                    {
                        zone.TimeToBeep = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }
                }, out var etTimeToBeep);
                (etTimeToBeep as EditText).Visibility = zone.GrifZone ? ViewStates.Visible : ViewStates.Invisible;
                row.AddView(timeToBeep);

                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 4.5f, InputTypes.ClassText, 15, (sender, e) =>
                {
                    // The SMS text is written to the zone only when ValidateCharacters accepts the
                    // field's contents.
                    if (ValidateHelper.ValidateCharacters(sender as EditText))
                    {
                        zone.TextSms = e.Text.ToString();
                    }
                }));

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 2, (sender, e) =>
                {
                    zone.DoorBell = e.IsChecked;
                }));

                _dataLayout.AddView(row);
            }
        }

        public void OnNumTimePickerResult(object sender, View senderView, TimeSpan timespan)
        {
            // Formats the picked time as two-digit hours, minutes and seconds: 1 h 5 min 9 s
            // becomes "01:05:09". Only the Hours part is used, so a whole day adds nothing: 25
            // hours gives "01:00:00".
            string time = string.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Hours, timespan.Minutes, timespan.Seconds);
            (senderView as TextView).Text = time;

            // The zone is matched by Number, and the loop stops at the first match, so only one
            // zone with that number is updated.
            foreach (ZoneViewModel z in _zones)
            {
                if (z.Number == (sender as ZoneViewModel).Number)
                {
                    z.TimeToPush = time;
                    break;
                }
            }
        }
    }
}
