/*
 * Shows a dialog that lists zones as a two-mode table and edits each zone's view model directly
 * from the row controls. CreateUI builds a fixed header area above a scrolling data area, plus two
 * radio buttons; checking one clears both areas and rebuilds them as either the basic columns
 * (type, quiet, bypass, group, line type, quick zone) or the additional columns (push time, beep
 * time, description, door bell). Each control's handler writes its value straight into the
 * matching ZoneViewModel. The push-time cell opens a NumTimePickerFragment, and the picked time
 * comes back through OnNumTimePickerResult, which updates both the cell text and the zone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Languages;
using NorbeRex.Lun11Mod8.ViewModel;
using Configurator.AndroidMobile.Model;

namespace Configurator.AndroidMobile.Fragments
{
    /// <summary>
    /// Implements INumTimePicker so OnNumTimePickerResult can receive a time picked for a zone's
    /// push-time cell.
    /// </summary>
    public class Lun11m8ZonesInfoFragment : DialogFragment, INumTimePicker
    {
        public static string TAG = "Lun11m8ExtendersInfoFragment";
        /// <summary>
        /// This holds the caller's own list reference, so every handler's edit lands in the
        /// caller's view models; the OK button only dismisses.
        /// </summary>
        private List<ZoneViewModel> _zones;
        /// <summary>
        /// Inflated from the layout resource; CreateUI appends the mode buttons and the table to
        /// it.
        /// </summary>
        LinearLayout _mainLayout;
        LinearLayout _mainDataLayout;
        LinearLayout _headerLayout;
        /// <summary>
        /// Rows go into _dataLayout inside _dataScroll, while _headerLayout stays outside the
        /// scroll view, so the header row stays in place as the rows scroll.
        /// </summary>
        LinearLayout _dataLayout;
        ScrollView _dataScroll;
        /// <summary>
        /// True only for an instance made with the parameterless constructor, which has no zone
        /// list to show.
        /// </summary>
        private bool isNeedDismiss;
        /// <summary>
        /// This constructor is the one the framework uses when it recreates a fragment; such an
        /// instance has no zones and closes itself in OnCreateView.
        /// </summary>
        public Lun11m8ZonesInfoFragment()
        {
            isNeedDismiss = true;
        }

        /// <summary>
        /// isNeedDismiss keeps its default false here, so this instance builds the table.
        /// </summary>
        public Lun11m8ZonesInfoFragment(List<ZoneViewModel> zones)
        {
            _zones = zones;
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // A window feature must be requested before the dialog's content is added, so this
            // comes before the view is returned.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            //Get main view
            View view = inflater.Inflate(Resource.Layout.lun11mod8_add_zones_info, container, false);
            view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Closes a zone-less instance before any view lookup or CreateUI call could touch the
            // null _zones list.
            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            _mainLayout = view.FindViewById<LinearLayout>(Resource.Id.layoutLunMod11Main);
            Button _okButton = view.FindViewById<Button>(Resource.Id.btnOk);
            // CreateUI needs _mainLayout, so the lookup above must come first.
            CreateUI();
            _okButton.Click += (sender, e) =>
            {
                this.Dismiss();
            };
            return view;
        }

        private void CreateUI()
        {
            _mainDataLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            _mainDataLayout.SetBackgroundColor(Color.White);
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            _dataScroll = UIHelper.CreateScrollView(MainActivity.Context, UIHelper.DefaultMatchParentFrameLayoutParam);
            _dataLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            _dataScroll.AddView(_dataLayout);

            //Кнопки режимов таблицы
            List<RadioButtonItem> listbtnRadioButton = new List<RadioButtonItem>();
            // Both handlers ignore the unchecked event of the button being left and rebuild only
            // for the newly checked one; the null check skips any event raised before the header
            // layout exists.
            listbtnRadioButton.Add(new RadioButtonItem(Language.Basic, true, true, GravityFlags.CenterVertical,
                new EventHandler<CompoundButton.CheckedChangeEventArgs>((sender, e) =>
                {
                    if (_headerLayout != null && e.IsChecked)
                    {
                        // Without clearing first, switching modes would stack the new header and
                        // rows under the old ones.
                        ClearLayouts();
                        CreateBaseHeader();
                        CreateBaseData();
                    }
                })));
            listbtnRadioButton.Add(new RadioButtonItem(Language.Additional, false, true, GravityFlags.CenterVertical,
                new EventHandler<CompoundButton.CheckedChangeEventArgs>((sender, e) =>
                {
                    if (_headerLayout != null && e.IsChecked)
                    {
                        ClearLayouts();
                        CreateAdditionalHeader();
                        CreateAdditionalData();
                    }
                })));
            View layoutTableModeBtn = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, listbtnRadioButton);
            ((RadioGroup)layoutTableModeBtn).SetGravity(GravityFlags.CenterHorizontal);
            layoutTableModeBtn.SetBackgroundColor(Color.White);

            _mainDataLayout.AddView(_headerLayout);
            _mainDataLayout.AddView(_dataScroll);

            _mainLayout.AddView(layoutTableModeBtn);
            _mainLayout.AddView(_mainDataLayout);
        } 

        /// <summary>
        /// Called before every rebuild, so each mode switch starts from empty header and data
        /// areas.
        /// </summary>
        private void ClearLayouts()
        {
            _headerLayout.RemoveAllViews();
            _dataLayout.RemoveAllViews();
        }

        private void CreateBaseHeader()
        {
            // The weight sum 13 matches the cell weights 0.5+3+1+1+1.5+4+2, and CreateBaseData
            // gives each row the same sum and weights so the columns line up.
            LinearLayout rowZonesHeader = UIHelper.CreateHeaderRow(MainActivity.Context, 13);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.ZoneType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.Quiet, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.Bypass, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.Group, 1.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.LineType, 4);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.QuickZone, 2);
            _headerLayout.AddView(rowZonesHeader);
        }

        private void CreateAdditionalHeader()
        {
            // The sum 11 equals 0.5+2+2+4.5+2, the same weights CreateAdditionalData uses for each
            // row.
            LinearLayout rowZonesHeader = UIHelper.CreateHeaderRow(MainActivity.Context, 11);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.TimeToPush, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.TimeToBeep, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.ZoneDescription, 4.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, rowZonesHeader, Language.DoorBell, 2);
            _headerLayout.AddView(rowZonesHeader);
        }
        
        private void CreateBaseData()
        {
            List<string> groupsList = new List<string>();
            // Offers groups 1 through 16 as strings; position 0 is "1", so a zone in group 5
            // selects position 4.
            for (int i = 1; i <= 16; i++)
            {
                groupsList.Add(i.ToString());
            }
            // One type adapter and one line adapter are built from the first zone and shared by
            // all rows, while each row's selection index comes from that zone's own Types or Lines
            // list. An empty zone list gives empty adapters and no rows.
            SpinnerAdapter typesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _zones.Any()? _zones.First().Types: new List<string>());
            SpinnerAdapter linesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _zones.Any() ? _zones.First().Lines : new List<string>());
            SpinnerAdapter groupsAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, groupsList);
            foreach (var zone in _zones)
            {
                LinearLayout rowZonesData = UIHelper.CreateRow(MainActivity.Context, 13);
                rowZonesData.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f));
                // Both checkboxes are created before the type spinner so its handler can reach
                // them, but they are added to the row after it, matching the header order.
                View bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass, new EventHandler<CompoundButton.CheckedChangeEventArgs>((sender, e) => {
                    zone.ArmReadyBypass = e.IsChecked;
                }), false);
                View silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent, new EventHandler<CompoundButton.CheckedChangeEventArgs>((sender, e) => {
                    zone.Silent = e.IsChecked;
                }), false);
                // The handler skips a callback whose position equals the current type index, such
                // as the one a spinner raises for its initial selection, so only a real change
                // writes Type.
                rowZonesData.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3f, typesAdapter, zone.Types.IndexOf(zone.Type), new EventHandler<AdapterView.ItemSelectedEventArgs>((sender, e) => {
                    if (e.Position != zone.Types.IndexOf(zone.Type))
                    {
                        zone.Type = zone.Types[e.Position];
                        // After Type is set, the bypass checkbox is enabled again from
                        // IsArmReadyBypass, and the silent checkbox re-reads zone.Silent so it
                        // shows whatever the view model now holds.
                        bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                        (silentCheckbox as CheckBox).Checked = zone.Silent;
                    }
                })));
                LinearLayout silentCell = UIHelper.CreateCellLayout(MainActivity.Context, 1, silentCheckbox);
                rowZonesData.AddView(silentCell);
                bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                LinearLayout bypassCell = UIHelper.CreateCellLayout(MainActivity.Context, 1, bypassCheckbox);
                rowZonesData.AddView(bypassCell);
                // zoneGroupStr gives the initial selection; the handler compares with the zone's
                // current group, so every real change is written.
                var zoneGroupStr = zone.Group.ToString();
                rowZonesData.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1.5f, groupsAdapter, groupsList.IndexOf(zoneGroupStr), new EventHandler<AdapterView.ItemSelectedEventArgs>((sender, e) => {
                    if (e.Position != groupsList.IndexOf(zone.Group.ToString()))
                    {
                        // For example, position 4 gives "5", which StringToByte turns into group
                        // 5.
                        zone.Group = ConvertorHelper.StringToByte(groupsList[e.Position]);
                    }
                })));
                // Uses the same guard as the type spinner: only a position different from the
                // zone's current line index writes Line.
                rowZonesData.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4f, linesAdapter, zone.Lines.IndexOf(zone.Line), new EventHandler<AdapterView.ItemSelectedEventArgs>((sender, e) => {
                    if (e.Position != zone.Lines.IndexOf(zone.Line))
                    {
                        zone.Line = zone.Lines[e.Position];
                    }
                })));
                // This checkbox sits under the QuickZone header but reads and writes
                // QuickZoneDisable.
                rowZonesData.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.QuickZoneDisable, 2f, new EventHandler<CompoundButton.CheckedChangeEventArgs>((sender, e) => {
                    zone.QuickZoneDisable = e.IsChecked;
                })));
                _dataLayout.AddView(rowZonesData);
            }
        }

        private void CreateAdditionalData()
        {
            foreach (var zone in _zones)
            {
                LinearLayout rowZonesData = UIHelper.CreateRow(MainActivity.Context, 11);
                rowZonesData.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 0.5f));
                View timeToPushView;
                View editTimeView;
                // An empty push time is shown as "00:00:00"; the out parameter returns the inner
                // view that gets the touch handler and later the picked text.
                View timeToPush = UIHelper.CreateTextCell(MainActivity.Context, string.IsNullOrEmpty(zone.TimeToPush)? "00:00:00": zone.TimeToPush, 2, out timeToPushView);
                timeToPushView.Focusable = true;
                timeToPushView.FocusableInTouchMode = true;
                timeToPushView.Touch += (sender, e) =>
                {
                    if(e.Event.Action == MotionEventActions.Down)
                    {
                        // A stored value such as "00:10:30" parses to 10 minutes 30 seconds; an
                        // empty or unparsable value opens the picker at zero.
                        if (!TimeSpan.TryParse(zone.TimeToPush, out TimeSpan ts))
                        {
                            ts = TimeSpan.Zero;
                        }
                        // The zone and the cell view go to the picker so its result can find both
                        // again in OnNumTimePickerResult.
                        NumTimePickerFragment dialogCalendar = new NumTimePickerFragment(zone, timeToPushView, ts);
                        dialogCalendar.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, NumTimePickerFragment.TAG);
                    }
                };
                // Invisible rather than Gone keeps the cell's space, so columns stay aligned for
                // zones where GrifZone is false.
                timeToPushView.Visibility = zone.GrifZone ? ViewStates.Visible : ViewStates.Invisible;
                rowZonesData.AddView(timeToPush);
                View timeToBeep = UIHelper.CreateEditCell(MainActivity.Context, zone.TimeToBeep.ToString(), 2, InputTypes.ClassNumber, 300, new EventHandler<Android.Text.TextChangedEventArgs>((sender, e) => {
                    // The zone keeps its last accepted beep time unless ValidateInterval passes
                    // for the 1 to 300 range; for example, typing 45 stores 45 as a ushort.
                    if (ValidateHelper.ValidateInterval(sender as View, 1, 300))
                    {
                        zone.TimeToBeep = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }
                }), out editTimeView);
                (editTimeView as EditText).Visibility = zone.GrifZone ? ViewStates.Visible : ViewStates.Invisible;
                rowZonesData.AddView(timeToBeep);
                // The description is stored only when ValidateCharacters accepts the text;
                // otherwise the zone keeps its previous value.
                rowZonesData.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 4.5f, InputTypes.ClassText, 15, new EventHandler<Android.Text.TextChangedEventArgs>((sender, e) => {
                    if (ValidateHelper.ValidateCharacters(sender as EditText))
                    {
                        zone.TextSms = e.Text.ToString();
                    }
                })));
                rowZonesData.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 2f, new EventHandler<CompoundButton.CheckedChangeEventArgs>((sender, e) => {
                    zone.DoorBell = e.IsChecked;
                })));
                _dataLayout.AddView(rowZonesData);
            }
        }

        /// <summary>
        /// The zone to update is found again by Number in _zones instead of being written through
        /// sender; if no zone matches, only the cell text changes.
        /// </summary>
        public void OnNumTimePickerResult(object sender, View senderView, TimeSpan timespan)
        {
            // TimeSpan.Hours leaves out whole days, so a span of 1 h 2 min 3 s gives "01:02:03",
            // and a span of 26 hours shows as "02" hours.
            string result = string.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Hours, timespan.Minutes, timespan.Seconds);
            (senderView as TextView).Text = result;
            var zoneForUpdate = _zones.FirstOrDefault(e => e.Number == (sender as ZoneViewModel).Number);
            if (zoneForUpdate != null)
                zoneForUpdate.TimeToPush = result;
        }
    }
}
