/*
 * A fragment for editing the wireless-zone settings held in a WirelesZonesViewModel. On the first
 * resume it takes that view model, fills the controls at the top (zone count, receiver type,
 * radio-network settings, internal/external choice) and builds a table with one block of rows per
 * zone. Each block has a main row, an identifier/description row, and optional
 * terminal/inversion/sensitivity and LunR settings rows. Every control writes its value back to
 * the zone or the model at once. Changes that affect other rows refresh them through the adapter
 * and element lists kept by the fragment. Some rows have buttons that open a TableFragment dialog;
 * its content is built from the model's sensor-setting properties after the model's selected index
 * is set to that row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;

using Languages;

using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;

using NorbeRex.Lun11Mod8.ViewModel;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Registers itself as ITableFragmentListener so the dialogs it opens can report closing. The
    /// view model is kept in the model field and is read by almost every method, so
    /// LoadDataFromModel and the table builders must only run after OnResume has set it.
    /// </summary>
    public class Lun11m8WirelesZonesFragment : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Column weights in the main rows add up to this value: 0.5 for the number, 2 for the
        /// type, and 1 each for quiet, bypass, group and door bell gives 6.5. Other rows split the
        /// same total differently, so their columns line up with the header.
        /// </summary>
        private const float WIRELES_ZONES_WEIGHT_SUM = 6.5f;
        
        private TextView zonesQuantityLabel;
        private Spinner zonesQuantitySpinner;
        private TextView transmitterTypeLabel;
        private TextView transmitterTypeText;
        private TextView literaLabel;
        private Spinner literaSpinner;

        /// <summary>
        /// Checkbox and layout for the user-defined radio network. The layout is only shown while
        /// the checkbox is visible and checked (see UpdateUI).
        /// </summary>
        private CheckBox manualSettingRadioNetCb;
        private LinearLayout manualSettingRadioNetLayout;
        private TextView manualSettingRadioSettingNetLabel;
        private EditText manualSettingRadioSettingNetEdit;
        private TextView manualSettingRadioSettingKeyLabel;
        private EditText manualSettingRadioSettingKeyEdit;

        /// <summary>
        /// The vertical layout inside the table's scroll view that receives all zone rows. It is
        /// assigned through the out parameter in CreateDataRows, so each reload replaces it with a
        /// new one.
        /// </summary>
        private LinearLayout dataLayout;
        /// <summary>
        /// Holds the internal/external radio buttons; UpdateUI shows it only for a Crow-type
        /// receiver.
        /// </summary>
        private LinearLayout sensorSettingsGroupLun11m5;
        private RadioButton btnInCrowLun11m5;
        private RadioButton btnOutCrowLun11m5;
        /// <summary>
        /// The identifier edit of the row whose QR button was pressed last; OnActivityResult writes
        /// the scanned value into it.
        /// </summary>
        private EditText currQrEdit;

        /// <summary>
        /// Repeater-number adapters, one per zone row, in row order. UpdateRepeaterAdapters pushes
        /// a new list into all of them at once.
        /// </summary>
        List<SpinnerAdapter> repeatersAdapterList = new List<SpinnerAdapter>();
        /// <summary>
        /// One entry per zone row when the Ajax columns are shown. It links a zone number to the
        /// views UpdateAjaxColumnsAdapters must refresh after a terminal choice changes.
        /// </summary>
        List<AjaxColumnElement> ajaxColumnElementList = new List<AjaxColumnElement>();
        /// <summary>
        /// Cleared on every table rebuild; UpdateCrowVideoAdapters refreshes whatever adapters it
        /// holds.
        /// </summary>
        List<SpinnerAdapter> crowVideoAdaptersList = new List<SpinnerAdapter>();

        /// <summary>
        /// The container the whole table is rebuilt into: one header row followed by one scroll
        /// view.
        /// </summary>
        private LinearLayout radiozonesTable;
        /// <summary>
        /// Set from currentViewModel in OnResume; stays null if that is not a
        /// WirelesZonesViewModel, and then no data is loaded.
        /// </summary>
        WirelesZonesViewModel model;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated before Init runs, because Init looks up every child view through v.
            v = inflater.Inflate(Resource.Layout.fragment_lun11m8_wirless_zones_layout, container, false);

            Init();
            return v;
        }

        /// <summary>
        /// Loads the model only once per arguments bundle. The "resume" flag defaults to true and
        /// is set to false here, so later resumes skip the reload and do not subscribe to
        /// PropertyChanged again.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }

            Arguments.PutBoolean("resume", false);

            try
            {
                // An "as" cast: any other view model type leaves model null, and the block below
                // is skipped.
                model = currentViewModel as WirelesZonesViewModel;

                // In this class dataLayout is only assigned by CreateDataRows, so it is null until
                // a table has been built.
                if (dataLayout != null)
                {
                    dataLayout.Tag = "Lun11m8WirelesZonesFragment";
                }

                if (model != null)
                {
                    // The model refreshes itself first, so LoadDataFromModel reads current values.
                    model.Update();
                    LoadDataFromModel();
                    // Subscribed after loading, so UpdateUI runs again for each later property
                    // change of the model.
                    model.PropertyChanged += Model_Updated;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Fills the top controls from the model, attaches their change handlers, then builds the
        /// zone table. UpdateUI runs first because it reads model flags and needs nothing else.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            UpdateUI();
            
            // Zones quantity
            zonesQuantitySpinner.Adapter = UIHelper.GetDefaultSpinnerAdapter(MainActivity.Context, model.WirelesZonesNumbers);
            // Selects the entry that equals the current count; IndexOf gives -1 if the count is
            // not in the list.
            zonesQuantitySpinner.SetSelection(model.WirelesZonesNumbers.IndexOf(model.WirelesZonesCount));
            zonesQuantitySpinner.ItemSelected += (s, e) =>
            {
                // A Spinner raises ItemSelected for its current selection as well, for example
                // when it is first laid out. Comparing with the current count's index turns that
                // event into a no-op, so the table is not rebuilt for nothing.
                if (e.Position == model.WirelesZonesNumbers.IndexOf(model.WirelesZonesCount))
                {
                    return;
                }

                // Changing the count rebuilds the table, so the number of zone blocks follows
                // model.WirelesZones after the change.
                model.WirelesZonesCount = model.WirelesZonesNumbers[e.Position];
                ReloadDataTable();
            };

            // The zone count can only be changed while the model's UnusedOff flag is true.
            zonesQuantitySpinner.Enabled = model.UnusedOff;

            // Transmitter type
            transmitterTypeText.Text = model.ReciverType;

            // Settings Riletta
            manualSettingRadioNetCb.Checked = model.RieltaUserConfigEnabled;
            // Called again after the checkbox has taken the model value, so the network layout's
            // visibility matches RieltaUserConfigEnabled. The checkbox handler below only writes
            // to the model; any visibility change after that comes through Model_Updated.
            UpdateUI();
            manualSettingRadioNetCb.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                model.RieltaUserConfigEnabled = e.IsChecked;
            };

            manualSettingRadioSettingNetEdit.Text = model.RieltaNetwork;
            manualSettingRadioSettingKeyEdit.Text = model.RieltaKey;
            manualSettingRadioSettingNetEdit.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                // The model only takes the network text when ValidateInterval passes for the
                // bounds 1 and 127. While the text fails, the model keeps its last accepted value.
                if (ValidateHelper.ValidateInterval(manualSettingRadioSettingNetEdit, 1, 127))
                {
                    model.RieltaNetwork = e.Text.ToString();
                }
            };

            manualSettingRadioSettingKeyEdit.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                // The key is stored only when HexValueARule accepts the text under the current
                // culture.
                if (ValidateHelper.HexValueARule(manualSettingRadioSettingKeyEdit, CultureInfo.CurrentCulture))
                {
                    model.RieltaKey = e.Text.ToString();
                }
            };

            // Crow lun11m5
            btnInCrowLun11m5.Checked = model.BtnInCrow;
            // Only the button that becomes checked writes to the model and rebuilds the table. The
            // event for a button being unchecked is ignored, which avoids a second reload for the
            // same switch.
            btnInCrowLun11m5.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                if (e.IsChecked)
                {
                    model.BtnInCrow = e.IsChecked;

                    ReloadDataTable();
                }
            };
            // Same pattern as the internal button: writes BtnOutCrow and rebuilds only when
            // checked. The additional rows read BtnOutCrow to decide whether the sensor-type
            // column and edit button appear.
            btnOutCrowLun11m5.Checked = model.BtnOutCrow;
            btnOutCrowLun11m5.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                if (e.IsChecked)
                {
                    model.BtnOutCrow = e.IsChecked;

                    ReloadDataTable();
                }
            };

            // Data
            ReloadDataTable();
        }

        /// <summary>
        /// Receives the result of the scan activity started by a row's QR button. ConvertorHelper
        /// parses the raw barcode value and writes it into currQrEdit, which that button stored.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // -1 is Activity.RESULT_OK. Cancelled scans or scans without data change nothing.
            if (requestCode == MainActivity.QR_REQUEST_CODE && resultCode == -1 && data != null)
            {
                // Reads the barcode the scan activity put under ScanActivity.BARCODE_KEY. The text
                // is set through RunOnUiThread, so it is written on the UI thread.
                Android.Gms.Vision.Barcodes.Barcode barcode = (Android.Gms.Vision.Barcodes.Barcode)data.GetParcelableExtra(ScanActivity.BARCODE_KEY);
                ((Activity)MainActivity.Context).RunOnUiThread(() => { currQrEdit.Text = ConvertorHelper.ParseCrowIdFromQR(barcode.RawValue); });
            }
        }

        #region UI
        /// <summary>
        /// Looks up every fixed view of the inflated layout and sets its localized text and font
        /// size. It needs no model, so it can run in OnCreateView before OnResume.
        /// </summary>
        private void Init()
        {
            zonesQuantityLabel = v.FindViewById<TextView>(Resource.Id.zonesQuantity_label);
            zonesQuantitySpinner = v.FindViewById<Spinner>(Resource.Id.zonesQuantity__spinner);
            transmitterTypeLabel = v.FindViewById<TextView>(Resource.Id.transmitterType_label);
            transmitterTypeText = v.FindViewById<TextView>(Resource.Id.transmitterType_text);
            literaLabel = v.FindViewById<TextView>(Resource.Id.literaLabel);
            literaSpinner = v.FindViewById<Spinner>(Resource.Id.literaSpinner);

            manualSettingRadioNetCb = v.FindViewById<CheckBox>(Resource.Id.manualSettingRadioNetCb);
            manualSettingRadioNetLayout = v.FindViewById<LinearLayout>(Resource.Id.manualSettingRadioNetLayout);
            manualSettingRadioSettingNetLabel = v.FindViewById<TextView>(Resource.Id.manualSettingRadioSettingNetLabel);
            manualSettingRadioSettingNetEdit = v.FindViewById<EditText>(Resource.Id.manualSettingRadioSettingNetEdit);
            manualSettingRadioSettingKeyLabel = v.FindViewById<TextView>(Resource.Id.manualSettingRadioSettingKeyLabel);
            manualSettingRadioSettingKeyEdit = v.FindViewById<EditText>(Resource.Id.manualSettingRadioSettingKeyEdit);

            sensorSettingsGroupLun11m5 = v.FindViewById<LinearLayout>(Resource.Id.sensorSettingsGroupLun11m5);
            btnInCrowLun11m5 = v.FindViewById<RadioButton>(Resource.Id.btnInCrowLun11m5);
            btnOutCrowLun11m5 = v.FindViewById<RadioButton>(Resource.Id.btnOutCrowLun11m5);

            radiozonesTable = v.FindViewById<LinearLayout>(Resource.Id.radiozonesTable);

            literaLabel.Text = Language.Frequency;
            zonesQuantityLabel.Text = Language.NumberOfZones;
            // The type label ends with ": " because the receiver type follows it as a separate
            // text view.
            transmitterTypeLabel.Text = Language.TransmitterType + ": ";
            transmitterTypeLabel.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            transmitterTypeText.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            manualSettingRadioNetCb.Text = Language.UserConfigRadionetwork;
            manualSettingRadioSettingNetLabel.Text = Language.Network;
            manualSettingRadioSettingKeyLabel.Text = Language.Key;
            btnInCrowLun11m5.Text = Language.Internal;
            btnOutCrowLun11m5.Text = Language.External;

            // One text size from the Settings singleton is used for every fixed label, checkbox
            // and edit, so they stay uniform.
            var fontSize = Settings.GetInstance().TextSize;
            literaLabel.TextSize = fontSize;
            zonesQuantityLabel.TextSize = fontSize;
            transmitterTypeLabel.TextSize = fontSize;
            transmitterTypeText.TextSize = fontSize;
            manualSettingRadioNetCb.TextSize = fontSize;
            manualSettingRadioSettingNetLabel.TextSize = fontSize;
            manualSettingRadioSettingKeyLabel.TextSize = fontSize;
            btnInCrowLun11m5.TextSize = fontSize;
            btnOutCrowLun11m5.TextSize = fontSize;
            manualSettingRadioSettingNetEdit.TextSize = fontSize;
            manualSettingRadioSettingKeyEdit.TextSize = fontSize;
        }

        /// <summary>
        /// PropertyChanged handler: any model property change recomputes visibility through
        /// UpdateUI, whichever property changed.
        /// </summary>
        private void Model_Updated(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Derives visibility from model flags and the checkbox state only; no values are written.
        /// </summary>
        private void UpdateUI()
        {
            manualSettingRadioNetCb.Visibility = model.IsRieltaSettings ? ViewStates.Visible : ViewStates.Gone;
            // Needs both conditions: with IsRieltaSettings true but the box unchecked, the network
            // and key fields stay hidden.
            manualSettingRadioNetLayout.Visibility = (model.IsRieltaSettings && manualSettingRadioNetCb.Checked) ? ViewStates.Visible : ViewStates.Gone;

            // The frequency label and spinner are hidden in every case.
            literaLabel.Visibility = ViewStates.Gone;
            literaSpinner.Visibility = ViewStates.Gone;

            // Gone instead of Invisible, so the internal/external group takes no space for other
            // receiver types.
            sensorSettingsGroupLun11m5.Visibility = model.IsCrowReciver ? ViewStates.Visible : ViewStates.Gone;
        }
        #endregion

        #region DataTable
        /// <summary>
        /// The worker task posts the whole rebuild to the UI thread, where the table is cleared,
        /// the header and rows are built and the loader hides. Posts run in the order they were
        /// queued, so a later reload always replaces an earlier one.
        /// </summary>
        private void ReloadDataTable()
        {
            // The loader is shown at once on the calling thread; HideLoader runs at the end of the
            // posted rebuild.
            ShowLoader();

            Task.Factory.StartNew(() =>
            {
                ((Activity)MainActivity.Context).RunOnUiThread(() =>
                {
                    // Clears the previous header and scroll view, so the new header and rows do
                    // not stack below the old ones.
                    radiozonesTable.RemoveAllViews();

                    // HEADER
                    CreateDataHeaders();

                    // DATA
                    CreateDataRows();

                    HideLoader();
                });
            });
        }

        /// <summary>
        /// Builds the table's single header row. The cell weights 0.5 + 2 + 1 + 1 + 1 + 1 add up to
        /// WIRELES_ZONES_WEIGHT_SUM, matching the main data row below.
        /// </summary>
        private void CreateDataHeaders()
        {
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ZoneType, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Quiet, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Bypass, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Group, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.DoorBell, 1);

            radiozonesTable.AddView(headerRow);
        }

        /// <summary>
        /// Runs on the UI thread, where RunOnUiThread attaches each view at once. The adapter and
        /// element lists are rebuilt from scratch so they only refer to the rows of the current
        /// table.
        /// </summary>
        private void CreateDataRows()
        {
            // Position of the zone in model.WirelesZones. It is passed to
            // GetAdditionalRowDataView, and the dialog buttons store it as the model's selected
            // index.
            int index = 0;
            // CREATE DATA SCROLL
            ScrollView scrollView = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out dataLayout);
            // The scroll view is added before any row; rows go into dataLayout, which lives inside
            // it.
            radiozonesTable.AddView(scrollView);

            // All three lists are emptied before rows are built, so refresh methods never touch
            // views from an earlier rebuild.
            repeatersAdapterList.Clear();
            ajaxColumnElementList.Clear();
            crowVideoAdaptersList.Clear();

            // Each zone adds, in order: main row, identifier header row, identifier data row,
            // optional terminal rows, optional LunR settings row, then a separator.
            foreach (var zone in model.WirelesZones)
            {
                // CREATE DATA ROW
                LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);

                // The row number is shown in bold; the 0.5 weight matches the number header cell.
                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.NumberTxt, 0.5f, out View numberText));
                (numberText as TextView).SetTypeface(null, TypefaceStyle.Bold);

                // Each row gets its own type adapter. The group handler and
                // UpdateAjaxColumnsAdapters refill it with zone.Types.
                SpinnerAdapter adapterType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                SpinnerAdapter adapterRepeaterZoneNumber = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.RepeaterZonesNumbers);
                // Registered in row order so UpdateRepeaterAdapters can refill every row's
                // repeater list when any zone's type changes.
                repeatersAdapterList.Add(adapterRepeaterZoneNumber);

                // The bypass and silent checkboxes are created before the type spinner so its
                // handler can re-enable them. They are added to the row later, after the type
                // cell, to keep the header's column order.
                View bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass, (sender, e) =>
                {
                    zone.ArmReadyBypass = e.IsChecked;
                });

                View silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent, (sender, e) =>
                {
                    zone.Silent = e.IsChecked;
                });

                // The repeater cell is built here so the type handler can reach its spinner, but
                // it is only placed in the identifier row by GetAdditionalRowDataView, and only
                // when the repeater column is shown.
                View repeaterLayout = UIHelper.CreateSpinnerCell(MainActivity.Context, GetFirstRowAdditionalWeight(), adapterRepeaterZoneNumber, zone.RepeaterZonesNumbers.IndexOf(zone.RepeaterZoneNumber), (sender, e) =>
                {
                    if (e.Position != zone.RepeaterZonesNumbers.IndexOf(zone.RepeaterZoneNumber))
                    {
                        zone.RepeaterZoneNumber = zone.RepeaterZonesNumbers[e.Position];
                    }
                }, out View repeaterSpinner);

                // Zero padding on the inner spinner, presumably so it fits the narrow cell; the
                // same is done for the type and terminal spinners.
                repeaterSpinner.SetPadding(0, 0, 0, 0);
                // Starts disabled when the zone reports IsRepeaterEnabled as false; the type
                // handler re-evaluates this.
                repeaterSpinner.Enabled = zone.IsRepeaterEnabled;

                // Type cell, weight 2. A type change can alter bypass, silent and repeater
                // settings, so those controls are refreshed in the handler.
                dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, adapterType, zone.Types.IndexOf(zone.Type), (sender, e) =>
                {
                    if (e.Position != zone.Types.IndexOf(zone.Type))
                    {
                        zone.Type = zone.Types[e.Position];

                        // IsArmReadyBypass and IsEnabledSilent are read after the new type is
                        // stored, so they reflect the new type. Silent's checked state is also
                        // re-read because the zone may have changed it.
                        bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                        ((CheckBox)silentCheckbox).Checked = zone.Silent;
                        silentCheckbox.Enabled = zone.IsEnabledSilent;

                        // Every row's repeater adapter gets this zone's repeater list, not only
                        // this row's, since UpdateRepeaterAdapters walks the whole list.
                        UpdateRepeaterAdapters(zone.RepeaterZonesNumbers);

                        // The adapter is refilled before the selection is set, so IndexOf gives a
                        // position in the new list.
                        repeaterSpinner.Enabled = zone.IsRepeaterEnabled;

                        ((Spinner)repeaterSpinner).SetSelection(zone.RepeaterZonesNumbers.IndexOf(zone.RepeaterZoneNumber));
                    }
                }, out View typeAdditionalView));

                // Zero padding on the spinner returned through the out parameter, as with the
                // repeater spinner.
                typeAdditionalView.SetPadding(0, 0, 0, 0);

                var silentCheckboxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, silentCheckbox);
                dataRow.AddView(silentCheckboxLayout);
                // Enabled is set after the checkbox is wrapped in its cell, and again whenever the
                // type changes.
                silentCheckbox.Enabled = zone.IsEnabledSilent;

                var bypassCheckboxlayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, bypassCheckbox);
                dataRow.AddView(bypassCheckboxlayout);
                bypassCheckbox.Enabled = zone.IsArmReadyBypass;

                // Group cell with a number-only input. The 2 is passed next to the input type in
                // the same place where other edit cells pass 8 and 15.
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1, InputTypes.ClassNumber, 2, (sender, e) =>
                {
                    // The group is stored only while ValidateInterval passes for 1 and 16. For
                    // example "16" is stored as 16, while a failing value leaves the previous
                    // group in place.
                    if (ValidateHelper.ValidateInterval(sender as View, 1, 16))
                    {
                        zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());
                        // Refreshes this row's type adapter after the group is stored, with
                        // zone.Types read again at that point.
                        UIHelper.UpdateAdapter(adapterType, zone.Types);
                    }
                }));

                // Door-bell checkbox, weight 1, written straight to the zone.
                dataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 1, (sender, e) =>
                {
                    zone.DoorBell = e.IsChecked;
                }));

                ((Activity)MainActivity.Context).RunOnUiThread(() => { dataLayout.AddView(dataRow); });

                GetAdditionalRowDataView(zone, repeaterLayout, typeAdditionalView, index);

                ((Activity)MainActivity.Context).RunOnUiThread(() => { dataLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context)); });
                
                // Incremented after the zone's rows are added, so the first zone has index 0.
                index++;
            }
        }

        /// <summary>
        /// Adds the rows that follow a zone's main row. It reads model flags to choose columns and
        /// weights, so the layout changes with the receiver type and the internal/external choice.
        /// repeaterLayout and zoneTypeSpinner come from CreateDataRows; index is the zone's
        /// position, captured by the dialog buttons.
        /// </summary>
        private void GetAdditionalRowDataView(WirelesZoneViewModel zone, View repeaterLayout, View zoneTypeSpinner, int index)
        {
            // The row widens to 9.5 when the Crow sensor-type column (weight 3) is shown: 6.5 + 3
            // = 9.5. Otherwise the total stays 6.5.
            LinearLayout additionalHeaderRow1 = UIHelper.CreateRow(MainActivity.Context, (model.ShowCrowColumns && model.BtnOutCrow) ? 9.5f : WIRELES_ZONES_WEIGHT_SUM);
            
            // Empty 0.5 cell so the following columns start under the zone-number column's right
            // edge.
            additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

            // Identifier and description take 2 each when the repeater column is shown (0.5 + 2 +
            // 2 + 2 = 6.5) and 3 each when it is not (0.5 + 3 + 3 = 6.5).
            additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Identifier, GetFirstRowAdditionalWeight(), out View identifierheaderLabel));
            (identifierheaderLabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ZoneDescription, GetFirstRowAdditionalWeight(), out View zoneDescriptionheaderLabel));
            (zoneDescriptionheaderLabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            // Repeater header only when the repeater column is shown; the matching data cell is
            // repeaterLayout from CreateDataRows.
            if (model.ShowRieltaRkiСolumn)
            {
                additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Repeater, GetFirstRowAdditionalWeight(), out View repeaterHeaderLabel));
                (repeaterHeaderLabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            }

            // The sensor-type header depends on ShowCrowColumns and BtnOutCrow, while the edit
            // button under it depends on IsCrowReciver and BtnOutCrow.
            if (model.ShowCrowColumns && model.BtnOutCrow)
            {
                additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SensorType, 3, out View crowSensorTypeHeaderLabel));
                (crowSensorTypeHeaderLabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            }

            ((Activity)MainActivity.Context).RunOnUiThread(() => { dataLayout.AddView(additionalHeaderRow1); });

            // Uses the same weight choice as the header row above, so both rows split the width
            // the same way.
            LinearLayout additionalDataRow1 = UIHelper.CreateRow(MainActivity.Context, (model.ShowCrowColumns && model.BtnOutCrow) ? 9.5f : WIRELES_ZONES_WEIGHT_SUM);

            // With a Crow receiver the identifier cell gives up 1 weight to the QR button. Without
            // the repeater column, 3 − 1 = 2 for the edit plus 1 for the button is still 3.
            float weight = model.IsCrowReciver ? (GetFirstRowAdditionalWeight() - 1) : GetFirstRowAdditionalWeight();
            additionalDataRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

            // A Crow receiver edits NewWirelesZoneID with a numeric input; other receivers edit
            // WirelesZoneID as text. Both use the same handler, which branches on IsCrowReciver.
            additionalDataRow1.AddView(UIHelper.CreateEditCell(MainActivity.Context,
                                                               model.IsCrowReciver ? zone.NewWirelesZoneID : zone.WirelesZoneID, weight,
                                                               model.IsCrowReciver ? InputTypes.ClassNumber : InputTypes.ClassText,
                                                               8, (sender, e) =>
            {
                // Built on every text change from all zones' current numbers and NewWirelesZoneID
                // values. CheckValueExists receives it together with this zone's number.
                List<NumValue> values = model.WirelesZones
                                             .Select(z => new NumValue
                                             {
                                                 Num = z.Number,
                                                 Value = z.NewWirelesZoneID
                                             })
                                             .ToList();

                // Each receiver kind has its own validator: a Crow receiver runs only
                // CheckValueExists, other receivers run only HexValueARule with the current UI
                // culture.
                if ((model.IsCrowReciver && ValidateHelper.CheckValueExists(sender as EditText, values, zone.Number))
                    || (!model.IsCrowReciver && ValidateHelper.HexValueARule(sender as EditText, CultureInfo.CurrentUICulture)))
                {
                    // The stored value changes only when the text differs from it, so re-entering
                    // the same text writes nothing.
                    if (model.IsCrowReciver)
                    {
                        if (zone.NewWirelesZoneID != e.Text.ToString())
                        {
                            zone.NewWirelesZoneID = e.Text.ToString();
                        }
                    }
                    else
                    {
                        // For non-Crow receivers the text also needs ValidateLength with 8 to pass
                        // before WirelesZoneID is replaced.
                        if (ValidateHelper.ValidateLength((sender as EditText), 8) && zone.WirelesZoneID != e.Text.ToString())
                        {
                            zone.WirelesZoneID = e.Text.ToString();
                        }
                    }
                }
            }, out View identifierEdit));

            // The QR button exists only for Crow receivers, matching the reduced identifier weight
            // above.
            if (model.IsCrowReciver)
            {
                // The click handler is null here; the handler is attached afterwards to the Button
                // returned through the out parameter.
                additionalDataRow1.AddView(UIHelper.CreateButtonCell(MainActivity.Context, "QR", 1, null, out View qrButton));
                (qrButton as Button).Click += async (a, e) =>
                {
                    Intent intent = new Intent(MainActivity.Context, typeof(ScanActivity));
                    StartActivityForResult(intent, MainActivity.QR_REQUEST_CODE);
                    // Set right after the scan activity is started. The result comes back later
                    // through OnActivityResult, which writes into this edit.
                    currQrEdit = identifierEdit as EditText;
                };
            }

            // Description text with a text input; 15 is passed in the same place as 8 for the
            // identifier.
            additionalDataRow1.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, GetFirstRowAdditionalWeight(),
                                                               InputTypes.ClassText, 15, (sender, e) =>
            {
                // Text is stored only while ValidateCharacters accepts it.
                if (ValidateHelper.ValidateCharacters(sender as EditText))
                {
                    zone.TextSms = e.Text.ToString();
                }
            }));

            // The same repeaterLayout built in CreateDataRows is placed here; when the repeater
            // column is hidden it is never attached.
            if (model.ShowRieltaRkiСolumn)
            {
                additionalDataRow1.AddView(repeaterLayout);
            }

            // Edit button weight 3 sits under the Crow sensor-type header column.
            if (model.IsCrowReciver && model.BtnOutCrow)
            {
                additionalDataRow1.AddView(UIHelper.CreateButtonCell(MainActivity.Context, MainActivity.Context.GetString(Resource.String.edit), 3, null, out View editButton));
                (editButton as Button).Click += (sender, e) =>
                {
                    // The model's selected index is set to this row before the dialog views are
                    // built, because those views read model properties such as SensorType as soon
                    // as they are created.
                    model.ListSelectedIndex = index;

                    // CREATE LAYOUT
                    LinearLayout dataLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
                    // This local dataLayout shadows the field of the same name. It is the dialog's
                    // content area, which CreateCrowHeaderLayout fills and UpdateCrowDataLayout
                    // rebuilds.
                    dataLayout.SetPadding(0, 0, 0, 5);

                    // TABLE
                    TableFragment fragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateCrowHeaderLayout(string.Format(Language.SensorSettings, zone.Number.ToString()), dataLayout), dataLayout);
                    // Shown through the activity's support fragment manager, so
                    // MainActivity.Context must be a FragmentActivity here.
                    fragment.Show((MainActivity.Context as FragmentActivity).SupportFragmentManager, TableFragment.TAG);
                };
            }

            ((Activity)MainActivity.Context).RunOnUiThread(() => { dataLayout.AddView(additionalDataRow1); });

            // Terminal, inversion and sensitivity rows; each column has weight 2, so 0.5 + 2 + 2 +
            // 2 = 6.5.
            if (model.ShowAjaxColumns)
            {
                // The first label's view is kept in the element list, because
                // UpdateAjaxColumnsAdapters switches its text between the terminal description and
                // the enable-terminal caption.
                LinearLayout additionalHeaderRow2 = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);
                additionalHeaderRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));
                additionalHeaderRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.EnableTerminal, 2, out View ajaxNoHeaderLabel));
                (ajaxNoHeaderLabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                additionalHeaderRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Inversion, 2, out View ajaxNonHeaderLabel));
                (ajaxNonHeaderLabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                additionalHeaderRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Sensitivity, 2, out View ajaxSensHeaderLabel));
                (ajaxSensHeaderLabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                ((Activity)MainActivity.Context).RunOnUiThread(() => { dataLayout.AddView(additionalHeaderRow2); });

                // WRTM ROW 2
                LinearLayout additionalDataRow2 = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);
                additionalDataRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));
                
                // Each row has its own terminal adapter; UpdateAjaxColumnsAdapters later refills
                // it from zone.TerminalZonesNumbers.
                SpinnerAdapter adapterTerminalNumber = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.TerminalZonesNumbers);
                
                // The usual guard skips the selection event for the current value.
                additionalDataRow2.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, adapterTerminalNumber, zone.TerminalZonesNumbers.IndexOf(zone.TerminalZoneNumber), (sender, e) =>
                {
                    if (e.Position != zone.TerminalZonesNumbers.IndexOf(zone.TerminalZoneNumber))
                    {
                        zone.TerminalZoneNumber = zone.TerminalZonesNumbers[e.Position];
                        // A terminal change can affect other zones, so every row with Ajax columns
                        // is refreshed, not only this one.
                        UpdateAjaxColumnsAdapters();
                    }
                }, out View terminalSpinner));
                            
                terminalSpinner.SetPadding(0, 0, 0, 0);
                // Starts disabled when IsTerminalEnabled is false; UpdateAjaxColumnsAdapters
                // updates it later.
                terminalSpinner.Enabled = zone.IsTerminalEnabled;
                
                // The two Language captions are passed for the switch's two states; its value is
                // written to zone.Inverse.
                additionalDataRow2.AddView(UIHelper.CreateSwitchCell(MainActivity.Context, 2, Language.InversionNO, Language.InversionNС, zone.Inverse, (sender, e) =>
                {
                    zone.Inverse = e.IsChecked;
                }, out View inverseSwitch));

                // Inversion can only be changed while the zone reports IsInverseEnabled.
                inverseSwitch.Enabled = zone.IsInverseEnabled;

                // Sensitivity list is per zone and is not refreshed by UpdateAjaxColumnsAdapters.
                SpinnerAdapter adapterSensivity = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.SensivityList);

                additionalDataRow2.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, adapterSensivity, zone.SensivityList.IndexOf(zone.Sensivity), (sender, e) =>
                {
                    if (e.Position != zone.SensivityList.IndexOf(zone.Sensivity))
                    {
                        zone.Sensivity = zone.SensivityList[e.Position];
                    }
                }, out View sensivitySpinner));

                sensivitySpinner.SetPadding(0, 0, 0, 0);


                ((Activity)MainActivity.Context).RunOnUiThread(() =>
                {
                    (inverseSwitch as Switch).Checked = zone.Inverse;
                    dataLayout.AddView(additionalDataRow2);
                });


                // Records the views UpdateAjaxColumnsAdapters needs to find this zone's controls
                // by ZoneNum after a terminal change.
                ajaxColumnElementList.Add(new AjaxColumnElement
                {
                    ZoneNum = zone.Number,
                    ZoneTypeSpinner = zoneTypeSpinner,
                    IdentifierEdit = identifierEdit,
                    ExtraEntryLabel = ajaxNoHeaderLabel,
                    ExtraEntrySpinner = terminalSpinner,
                    NONCSwitch = inverseSwitch
                });

                
            }

            // LUN_R SETTINGS ROW
            if (model.IsLunRSettings)
            {
                // LunR rows hold a single settings button spanning the full 6.5 weight.
                LinearLayout additionalHeaderRow3 = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);
                additionalHeaderRow3.AddView(UIHelper.CreateButtonCell(MainActivity.Context, Language.Settings, 6.5f, (object sender, EventArgs e) =>
                {
                    // Same order as the Crow edit button: set the selected index first, then build
                    // the dialog that reads model values.
                    model.ListSelectedIndex = index;

                    LinearLayout dataLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
                    dataLayout.SetPadding(0, 0, 0, 5);

                    // TABLE
                    TableFragment fragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateLunRSettingsHeaderLayout(string.Format(Language.SensorSettings, zone.Number.ToString()), dataLayout), dataLayout);
                    fragment.Show((MainActivity.Context as FragmentActivity).SupportFragmentManager, TableFragment.TAG);
                }, out View editButton3));
                // Replaces the layout params CreateButtonCell gave the button with
                // UIHelper.DefaultLayoutParam.
                editButton3.LayoutParameters = UIHelper.DefaultLayoutParam;

                ((Activity)MainActivity.Context).RunOnUiThread(() => { dataLayout.AddView(additionalHeaderRow3); });
            }
        }

        /// <summary>
        /// Width of the identifier, description and repeater columns in the additional rows. It is
        /// 2 when the repeater column is shown, giving three columns, and 3 when it is not, giving
        /// two; with the 0.5 spacer both fill 6.5.
        /// </summary>
        private float GetFirstRowAdditionalWeight()
        {
            return model.ShowRieltaRkiСolumn ? 2f : 3f;
        }

        /// <summary>
        /// Refills every row's repeater adapter with the same list, so all repeater spinners offer
        /// the list of the zone whose type last changed.
        /// </summary>
        private void UpdateRepeaterAdapters(List<string> data)
        {
            foreach (SpinnerAdapter adapter in repeatersAdapterList)
            {
                UIHelper.UpdateAdapter(adapter, data);
            }
        }

        /// <summary>
        /// Refills each adapter held in crowVideoAdaptersList with the given list.
        /// </summary>
        private void UpdateCrowVideoAdapters(List<string> data)
        {
            foreach (SpinnerAdapter adapter in crowVideoAdaptersList)
            {
                UIHelper.UpdateAdapter(adapter, data);
            }
        }

        /// <summary>
        /// For every zone, finds its Ajax element by zone number and refreshes the type list,
        /// terminal caption, terminal list and selection, and inversion state. Zones without an
        /// element, for example when the Ajax columns are hidden, are skipped.
        /// </summary>
        private void UpdateAjaxColumnsAdapters()
        {
            for (int i = 0; i < model.WirelesZones.Count; i++)
            {
                WirelesZoneViewModel zone = model.WirelesZones[i];
                foreach (AjaxColumnElement element in ajaxColumnElementList)
                {
                    // Matching is by zone number, not list position, so the element order does not
                    // matter; break stops at the first match.
                    if (element.ZoneNum == zone.Number)
                    {
                        // The zone type list is refreshed here too, so a terminal change can
                        // change the types a zone offers.
                        UIHelper.UpdateAdapter((element.ZoneTypeSpinner as Spinner).Adapter as SpinnerAdapter, zone.Types);

                        (element.ExtraEntryLabel as TextView).Text = zone.TerminalDescription ? Language.TerminalDescription : Language.EnableTerminal;
                        element.ExtraEntrySpinner.Enabled = zone.IsTerminalEnabled;
                        // The adapter is refilled before the selection is set, so the index refers
                        // to the new list.
                        UIHelper.UpdateAdapter((element.ExtraEntrySpinner as Spinner).Adapter as SpinnerAdapter, zone.TerminalZonesNumbers);
                        (element.ExtraEntrySpinner as Spinner).SetSelection(zone.TerminalZonesNumbers.IndexOf(zone.TerminalZoneNumber));
                        
                        element.NONCSwitch.Enabled = zone.IsInverseEnabled;
                        (element.NONCSwitch as Switch).Checked = zone.Inverse;

                        // At most one element per zone is updated.
                        break;
                    }
                }
            }
        }
        #endregion

        #region Dialog

        /// <summary>
        /// Required by ITableFragmentListener; closing a dialog triggers nothing in this fragment.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
        }

        /// <summary>
        /// Builds the header part of the Crow sensor dialog: a bold title, then the sensor-type
        /// spinner and the video-number label and spinner. It also fills the passed dataLayout for
        /// the current sensor type. The returned view and dataLayout are handed to TableFragment
        /// together.
        /// </summary>
        private View CreateCrowHeaderLayout(string title, View dataLayout)
        {
            // Declared null before the type spinner is created because its handler captures them.
            // They are only assigned further down, so the handler checks for null.
            View videoNumLabel = null;
            View videoNumSpinner = null;

            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            // A title row with one cell of weight 1 out of 1, so the title takes the full width.
            LinearLayout row0 = UIHelper.CreateRow(MainActivity.Context, 1);
            row0.AddView(UIHelper.CreateTextCell(MainActivity.Context, title, 1, out View titleLabel));
            (titleLabel as TextView).SetTypeface(null, TypefaceStyle.Bold);
            layout.AddView(row0);
                        
            // Weight sum 0 with centered gravity; its children use wrap-content params and sit
            // centered instead of sharing weights.
            LinearLayout row1 = UIHelper.CreateRow(MainActivity.Context, 0);
            row1.LayoutParameters = UIHelper.DefaultLayoutParam;
            row1.SetGravity(GravityFlags.Center);

            View crowSensorTypeLabel = UIHelper.CreateText(MainActivity.Context, Language.SensorType);
            crowSensorTypeLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            crowSensorTypeLabel.SetPadding(0, 0, 10, 0);
            row1.AddView(crowSensorTypeLabel);

            View crowTypeSpinner;

            SpinnerAdapter adapterCrowSensorType = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WrlsSensorTypeList);
            SpinnerAdapter adapterCrowNumbers = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.CrowNumbersList);

            // A sensor-type change toggles the video controls, resets the video number spinner to
            // its first entry and rebuilds the settings area for the new type.
            crowTypeSpinner = UIHelper.CreateSpinner(MainActivity.Context, adapterCrowSensorType, model.WrlsSensorTypeList.IndexOf(model.SensorType), (sender, e) =>
            {
                if (e.Position != model.WrlsSensorTypeList.IndexOf(model.SensorType))
                {
                    model.SensorType = model.WrlsSensorTypeList[e.Position];

                    // The video label and spinner are shown only for the video sensor type,
                    // matching their initial visibility set below.
                    if (videoNumLabel != null && videoNumSpinner != null)
                    {
                        videoNumLabel.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;
                        videoNumSpinner.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;
                    }

                    // Resetting to position 0 may itself raise the video spinner's handler, which
                    // writes CrowNumber and rebuilds dataLayout once more.
                    if (videoNumSpinner != null)
                    {
                        (videoNumSpinner as Spinner).SetSelection(0);
                    }
                    // Rebuilt after SensorType is stored, so UpdateCrowDataLayout picks the view
                    // for the new type.
                    UpdateCrowDataLayout(dataLayout);
                }
            });

            crowTypeSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            crowTypeSpinner.SetPadding(0, 0, 10, 0);
            row1.AddView(crowTypeSpinner);

            // VIDEO #
            videoNumLabel = UIHelper.CreateText(MainActivity.Context, "#Video");
            // The video label and spinner are placed in the same centered row as the sensor type.
            videoNumLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            videoNumLabel.SetPadding(0, 0, 10, 0);
            // Initial visibility follows the current sensor type; the type handler updates it
            // later.
            videoNumLabel.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;
            row1.AddView(videoNumLabel);

            // A video number change stores CrowNumber and rebuilds the settings area, since the
            // video view reads model values.
            videoNumSpinner = UIHelper.CreateSpinner(MainActivity.Context, adapterCrowNumbers, model.CrowNumbersList.IndexOf(model.CrowNumber), (sender, e) =>
            {
                if (e.Position != model.CrowNumbersList.IndexOf(model.CrowNumber))
                {
                    model.CrowNumber = model.CrowNumbersList[e.Position];
                    UpdateCrowDataLayout(dataLayout);
                }
            });
            videoNumSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            videoNumSpinner.SetPadding(0, 0, 0, 0);
            videoNumSpinner.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;
            row1.AddView(videoNumSpinner);
            
            layout.AddView(row1);
            layout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // Fills the settings area once for the sensor type current when the dialog opens.
            UpdateCrowDataLayout(dataLayout);

            return layout;
        }

        /// <summary>
        /// Clears dataLayout and adds at most one view. Flags are tested in order PIR, magnet,
        /// smoke, glass, then video; video only counts when ShadingVideGroupBox is also true. When
        /// no branch matches, the area stays empty.
        /// </summary>
        private void UpdateCrowDataLayout(View dataLayout)
        {
            (dataLayout as LinearLayout).RemoveAllViews();

            if (model.IsPirSensorType)
            {
                (dataLayout as LinearLayout).AddView(CreatePIRView());
            }
            else if (model.IsMagnetSensorType)
            {
                (dataLayout as LinearLayout).AddView(CreateMagnetView());
            }
            else if (model.IsSmokeSensorType)
            {
                (dataLayout as LinearLayout).AddView(CreateSmokeView());
            }
            else if (model.IsGlassSensorType)
            {
                (dataLayout as LinearLayout).AddView(CreateGlassView());
            }
            else if (model.IsVideoSensorType && model.ShadingVideGroupBox)
            {
                (dataLayout as LinearLayout).AddView(CreateVideoView());
            }
        }

        /// <summary>
        /// Settings view for the PIR type: a two-column header, pulse-count and sensitivity
        /// spinners, and a pet-immune checkbox, all written to the model on change.
        /// </summary>
        private View CreatePIRView()
        {
            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            // Two columns of weight 1 in a sum of 2, so each takes half the width.
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 2);
            headerRow.SetGravity(GravityFlags.Center);
            // Line breaks are removed from the pulse-count caption so it shows on one line.
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberPulses.Replace("\n", string.Empty), 1));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Sensitivity, 1));
            layout.AddView(headerRow);

            View pirPulse;
            View pirGain;
            // The data row uses the same 2-column split as its header.
            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 2);
            dataRow.SetGravity(GravityFlags.Center);
            SpinnerAdapter adapterPirPulse = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.PirPulseList);
            SpinnerAdapter adapterPirGain = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.PirGainList);

            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterPirPulse, model.PirPulseList.IndexOf(model.PirPulse), (sender, e) =>
            {
                if (e.Position != model.PirPulseList.IndexOf(model.PirPulse))
                {
                    model.PirPulse = model.PirPulseList[e.Position];
                }
            }, out pirPulse));

            pirPulse.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;

            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterPirGain, model.PirGainList.IndexOf(model.PirGain), (sender, e) =>
            {
                if (e.Position != model.PirGainList.IndexOf(model.PirGain))
                {
                    model.PirGain = model.PirGainList[e.Position];
                }
            }, out pirGain));

            pirGain.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;

            layout.AddView(dataRow);

            // The pet-immune checkbox sits under the two-column row, outside the weighted cells.
            layout.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.PetImmune, model.PirPetImmune, (sender, e) =>
            {
                model.PirPetImmune = e.IsChecked;
            }, false));

            layout.SetPadding(0, 5, 0, 0);

            return layout;
        }

        /// <summary>
        /// Settings view for the magnet type: internal and external checkboxes, a "combine" label
        /// and a logic spinner in one horizontal row.
        /// </summary>
        private View CreateMagnetView()
        {
            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);

            SpinnerAdapter adapterMagnetLogic = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.MagnetLogicList);
            // The spinner is created first so both checkbox handlers can re-enable it, but it is
            // added last so it appears after its label.
            View logicSpinner = UIHelper.CreateSpinner(MainActivity.Context, adapterMagnetLogic, model.MagnetLogicList.IndexOf(model.MagnetLogic), (sender, e) =>
            {
                if (e.Position != model.MagnetLogicList.IndexOf(model.MagnetLogic))
                {
                    model.MagnetLogic = model.MagnetLogicList[e.Position];
                }
            });
            logicSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            // The logic choice can only be changed while IsEnableMagnetLogic is true; this is read
            // again after each checkbox change.
            logicSpinner.Enabled = model.IsEnableMagnetLogic;

            View internalCheckBox = UIHelper.CreateCheckbox(MainActivity.Context, Language.Internal1, model.MagnetInternal, (sender, e) =>
            {
                model.MagnetInternal = e.IsChecked;
                // IsEnableMagnetLogic is read after MagnetInternal is stored, so the spinner
                // follows the new combination.
                logicSpinner.Enabled = model.IsEnableMagnetLogic;
            }, false);

            internalCheckBox.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            layout.AddView(internalCheckBox);

            View externalCheckBox = UIHelper.CreateCheckbox(MainActivity.Context, Language.External1, model.MagnetExternal, (sender, e) =>
            {
                model.MagnetExternal = e.IsChecked;
                logicSpinner.Enabled = model.IsEnableMagnetLogic;
            }, false);

            externalCheckBox.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            layout.AddView(externalCheckBox);

            View logicLabel = UIHelper.CreateText(MainActivity.Context, Language.Combine);
            logicLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            // The large left padding separates the logic label and spinner from the two checkboxes
            // in the same row.
            logicLabel.SetPadding(120, 0, 15, 0);
            layout.AddView(logicLabel);

            layout.AddView(logicSpinner);

            return layout;
        }

        /// <summary>
        /// Settings view for the smoke type: two checkboxes writing SmokeCheck and HeatCheck.
        /// </summary>
        private View CreateSmokeView()
        {
            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);

            View smokeCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, Language.Smoke, model.SmokeCheck, (sender, e) =>
            {
                model.SmokeCheck = e.IsChecked;
            }, false);
            smokeCheckbox.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            layout.AddView(smokeCheckbox);

            View highTemperatureCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, Language.HighTemperature, model.HeatCheck, (sender, e) =>
            {
                model.HeatCheck = e.IsChecked;
            }, false);
            highTemperatureCheckbox.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            layout.AddView(highTemperatureCheckbox);

            return layout;
        }

        /// <summary>
        /// Settings view for the glass type: four spinners for vibration, shock, break and combine
        /// logic, each written to the model on change.
        /// </summary>
        private View CreateGlassView()
        {
            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            SpinnerAdapter adapterGlassVibration = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassVibrationList);
            SpinnerAdapter adapterGlassFall = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassFallList);
            SpinnerAdapter adapterGlassBreak = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassBreakList);
            SpinnerAdapter adapterGlassLogic = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassLogicList);

            // Four columns of weight 1 in a sum of 4, repeated in the data row so each spinner
            // sits under its caption.
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 4f);
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.VibrationSensitivity, 1));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ShockSensitivity, 1));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.BreakSensitivity, 1));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Combine, 1));
            layout.AddView(headerRow);

            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 4f);
            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterGlassVibration, model.GlassVibrationList.IndexOf(model.GlassVibration), (sender, e) =>
            {
                if (e.Position != model.GlassVibrationList.IndexOf(model.GlassVibration))
                {
                    model.GlassVibration = model.GlassVibrationList[e.Position];
                }
            }));

            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterGlassFall, model.GlassFallList.IndexOf(model.GlassFall), (sender, e) =>
            {
                if (e.Position != model.GlassFallList.IndexOf(model.GlassFall))
                {
                    model.GlassFall = model.GlassFallList[e.Position];
                }
            }));

            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterGlassBreak, model.GlassBreakList.IndexOf(model.GlassBreak), (sender, e) =>
            {
                if (e.Position != model.GlassBreakList.IndexOf(model.GlassBreak))
                {
                    model.GlassBreak = model.GlassBreakList[e.Position];
                }
            }));

            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterGlassLogic, model.GlassLogicList.IndexOf(model.GlassLogic), (sender, e) =>
            {
                if (e.Position != model.GlassLogicList.IndexOf(model.GlassLogic))
                {
                    model.GlassLogic = model.GlassLogicList[e.Position];
                }
            }));

            layout.AddView(dataRow);

            layout.SetPadding(0, 5, 0, 0);

            return layout;
        }

        /// <summary>
        /// Settings view for the video type: alarm-in-zones checkbox with four zone spinners, four
        /// group checkboxes, and a groups table built by UIHelper from the model.
        /// </summary>
        private View CreateVideoView()
        {
            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            // Weights in this row add up to 10: 2 for the checkbox plus four pairs of label (1)
            // and spinner (1).
            LinearLayout headerRow = UIHelper.CreateRow(MainActivity.Context, 10f);
            headerRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.AlarmInZones, model.ZoneAlarm, 2, (sender, e) =>
            {
                model.ZoneAlarm = e.IsChecked;
            }));
            
            // One adapter is shared by all four zone spinners; each spinner keeps its own
            // selection and writes its own Zone1 to Zone4 property.
            SpinnerAdapter adapterZones = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.ZonesNumbers);
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            headerRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterZones, model.ZonesNumbers.IndexOf(model.Zone1), (sender, e) =>
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone1))
                {
                    model.Zone1 = model.ZonesNumbers[e.Position];
                }
            }));

            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            headerRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterZones, model.ZonesNumbers.IndexOf(model.Zone2), (sender, e) =>
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone2))
                {
                    model.Zone2 = model.ZonesNumbers[e.Position];
                }
            }));

            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            headerRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterZones, model.ZonesNumbers.IndexOf(model.Zone3), (sender, e) =>
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone3))
                {
                    model.Zone3 = model.ZonesNumbers[e.Position];
                }
            }));

            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            headerRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapterZones, model.ZonesNumbers.IndexOf(model.Zone4), (sender, e) =>
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone4))
                {
                    model.Zone4 = model.ZonesNumbers[e.Position];
                }
            }));

            layout.AddView(headerRow);
            layout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // Four group checkboxes, weight 1 each in a sum of 4.
            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 4f);
            dataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupAlarm, model.GroupAlarm, 1, (sender, e) =>
            {
                model.GroupAlarm = e.IsChecked;
            }));

            dataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsArmed, model.GroupArmed, 1, (sender, e) =>
            {
                model.GroupArmed = e.IsChecked;
            }));

            dataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsOpen, model.GroupOpen, 1, (sender, e) =>
            {
                model.GroupOpen = e.IsChecked;
            }));

            dataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsFire, model.GroupFire, 1, (sender, e) =>
            {
                model.GroupFire = e.IsChecked;
            }));

            layout.AddView(dataRow);

            // The groups table header and data come from UIHelper; the data part receives the
            // whole model.
            layout.AddView(UIHelper.CreateGroupsTableHeaderLayout());
            layout.AddView(UIHelper.CreateGroupsTableDataLayout(model));

            return layout;
        }

        /// <summary>
        /// Builds the header part of the LunR settings dialog: a bold title and a sensor-type
        /// spinner, then fills dataLayout for the current LunR sensor type.
        /// </summary>
        private View CreateLunRSettingsHeaderLayout(string title, View dataLayout)
        {
            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            LinearLayout row0 = UIHelper.CreateRow(MainActivity.Context, 1);
            row0.AddView(UIHelper.CreateTextCell(MainActivity.Context, title, 1, out View titleLabel));
            (titleLabel as TextView).SetTypeface(null, TypefaceStyle.Bold);
            layout.AddView(row0);
            
            // Weight sum 0 with centered gravity, as in the Crow dialog; children are added after
            // row1 is already in the layout.
            LinearLayout row1 = UIHelper.CreateRow(MainActivity.Context, 0);
            row1.LayoutParameters = UIHelper.DefaultLayoutParam;
            row1.SetGravity(GravityFlags.Center);
            // The separator is added right after row1, so it appears below the sensor-type row.
            layout.AddView(row1);
            layout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            View lunRSensorTypeLabel = UIHelper.CreateText(MainActivity.Context, Language.SensorType);
            lunRSensorTypeLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            lunRSensorTypeLabel.SetPadding(0, 0, 10, 0);
            row1.AddView(lunRSensorTypeLabel);

            View lunRTypeSpinner;

            SpinnerAdapter adapterLunRSensorType = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WrlsSensorTypeLunRList);
            // A type change stores SensorTypeLunR and rebuilds the settings area, with the usual
            // guard against the current value's own selection event.
            lunRTypeSpinner = UIHelper.CreateSpinner(MainActivity.Context, adapterLunRSensorType, model.WrlsSensorTypeLunRList.IndexOf(model.SensorTypeLunR), (sender, e) =>
            {
                if (e.Position != model.WrlsSensorTypeLunRList.IndexOf(model.SensorTypeLunR))
                {
                    model.SensorTypeLunR = model.WrlsSensorTypeLunRList[e.Position];
                    UpdateLunRSettingsDataLayout(dataLayout);
                }
            });
            lunRTypeSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            lunRTypeSpinner.SetPadding(0, 0, 10, 0);
            row1.AddView(lunRTypeSpinner);
            
            // Fills the settings area once for the type current when the dialog opens.
            UpdateLunRSettingsDataLayout(dataLayout);

            return layout;
        }

        /// <summary>
        /// Clears dataLayout and only adds content for the PIR LunR sensor type; every other type
        /// leaves the area empty.
        /// </summary>
        private void UpdateLunRSettingsDataLayout(View dataLayout)
        {
            (dataLayout as LinearLayout).RemoveAllViews();
            
            if (model.IsPirR_LunR_SensorType)
            {
                (dataLayout as LinearLayout).AddView(CreateLunR_PIRView());
            }
        }

        /// <summary>
        /// Settings view for the PIR LunR type: a header from model.HeaderName and an animal-filter
        /// label with its spinner in one horizontal row.
        /// </summary>
        private View CreateLunR_PIRView()
        {
            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 1);
            headerRow.SetGravity(GravityFlags.Center);
            // The header text comes from the model instead of a Language string.
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, model.HeaderName, 1));
            layout.AddView(headerRow);

            // The stability choice is written to PirR_LunR_Stability through the guarded selection
            // handler below.
            SpinnerAdapter adapterLunR_Stability = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.PirR_LunR_StabilityList);
            
            LinearLayout row1 = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);

            View lunR_StabilityLabel = UIHelper.CreateDefaultText(MainActivity.Context, Language.AnimalFilter);
            lunR_StabilityLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            row1.AddView(lunR_StabilityLabel);

            View lunR_StabilitySpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapterLunR_Stability, model.PirR_LunR_StabilityList.IndexOf(model.PirR_LunR_Stability), (sender, e) =>
            {
                if (e.Position != model.PirR_LunR_StabilityList.IndexOf(model.PirR_LunR_Stability))
                {
                    model.PirR_LunR_Stability = model.PirR_LunR_StabilityList[e.Position];
                }
            });

            lunR_StabilitySpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            lunR_StabilitySpinner.SetPadding(15, 0, 0, 0);
            row1.AddView(lunR_StabilitySpinner);

            layout.AddView(row1);

            layout.SetPadding(0, 5, 0, 0);

            return layout;
        }
        #endregion

        /// <summary>
        /// Bundles the views of one zone row that UpdateAjaxColumnsAdapters refreshes; entries are
        /// created only in GetAdditionalRowDataView when the Ajax columns are shown.
        /// </summary>
        private class AjaxColumnElement
        {
            /// <summary>
            /// Matched against WirelesZoneViewModel.Number to find the entry for a zone.
            /// </summary>
            public int ZoneNum { get; set; }

            public View IdentifierEdit { get; set; }

            public View ZoneTypeSpinner { get; set; }

            public View ExtraEntryLabel { get; set; }

            public View ExtraEntrySpinner { get; set; }

            /// <summary>
            /// Stored as View and cast to Switch where its Checked value is set.
            /// </summary>
            public View NONCSwitch { get; set; }
        }
    }
}
