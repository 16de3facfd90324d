/*
 * Shows and edits the wireless zone settings of a WirelesZonesViewModel that it takes from
 * currentViewModel. OnCreateView inflates the layout and Init looks up the widgets, sets their
 * localized labels and applies the text size. The first OnResume refreshes the model, fills the
 * top controls and builds the zone table through ReloadDataTable, then listens to PropertyChanged
 * so UpdateUI can toggle sections. The table has one header row and, per zone, a main row, extra
 * rows chosen by model flags (Rielta, Crow, Ajax, Lun_R) and a separator. Per-row adapters and
 * views are kept in lists, so a change in one row can refresh the others. Settings buttons open a
 * TableFragment whose content is built here, and OnActivityResult writes a scanned QR value into
 * the identifier edit of the row whose QR button was pressed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Gms.Vision.Barcodes;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;

using NorbeRex.Lun11Mod5.ViewModel;

using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Fragments;

using Languages;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// OnTableFragmentClose is empty, so closing a sensor settings dialog does not rebuild anything
    /// here. Values edited in the dialog reach the model through the dialog's own control handlers.
    /// </summary>
    public class Lun11m5WirelesZonesFragment : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Sum of the main-row column weights: number 0.5 + type 2 + silent 1 + bypass 1 + group 1
        /// + doorbell 1 = 6.5. CreateDataHeaders and CreateDataRows must keep their cells adding up
        /// to this value, or the columns stop lining up.
        /// </summary>
        private const float WIRELES_ZONES_WEIGHT_SUM = 6.5f;

        //base widgets
        private TextView zonesQuantityLabel;
        /// <summary>
        /// Holds the choices from model.WirelesZonesNumbers. A new selection changes
        /// model.WirelesZonesCount and rebuilds the whole zone table.
        /// </summary>
        private Spinner zonesQuantitySpinner;

        private TextView transmitterTypeLabel;
        private TextView transmitterTypeText;

        /// <summary>
        /// UpdateUI sets this label and literaSpinner to Gone on every call, so neither is shown
        /// while UpdateUI decides visibility.
        /// </summary>
        private TextView literaLabel;
        private Spinner literaSpinner;

        //Rielta radio network
        private CheckBox manualSettingRadioNetCb;
        /// <summary>
        /// Holds the network and key edits. It is visible only when the model reports Rielta
        /// settings and manualSettingRadioNetCb is checked.
        /// </summary>
        private LinearLayout manualSettingRadioNetLayout;
        private TextView manualSettingRadioSettingNetLabel;
        /// <summary>
        /// Text is written to model.RieltaNetwork only while it passes the 1..127 interval check.
        /// </summary>
        private EditText manualSettingRadioSettingNetEdit;
        private TextView manualSettingRadioSettingKeyLabel;
        /// <summary>
        /// Text is written to model.RieltaKey only while it passes HexValueARule.
        /// </summary>
        private EditText manualSettingRadioSettingKeyEdit;

        //tables
        private LinearLayout dataLayout;

        //Crow
        private LinearLayout sensorSettingsGroupLun11m5;
        /// <summary>
        /// Only the button that becomes checked writes to the model and triggers a rebuild. The
        /// matching uncheck event of the other button does nothing.
        /// </summary>
        private RadioButton btnInCrowLun11m5;
        private RadioButton btnOutCrowLun11m5;

        /// <summary>
        /// Set by a row's QR button to that row's identifier edit. OnActivityResult writes the
        /// parsed scan result here. It stays null until a QR button has been pressed.
        /// </summary>
        private EditText currQrEdit;
        /// <summary>
        /// Receives the header row and the scroll layout with the zone rows. Each ReloadDataTable
        /// call empties it first.
        /// </summary>
        private LinearLayout radiozonesTable;

        //Visibility and availability
        private List<SpinnerAdapter> repeatersAdapterList = new List<SpinnerAdapter>();
        /// <summary>
        /// One entry per zone, added only when model.ShowAjaxColumns is true.
        /// UpdateAjaxColumnsAdapters finds a row's views through its ZoneNum.
        /// </summary>
        private List<AjaxColumnElement> ajaxColumnElementList = new List<AjaxColumnElement>();
        /// <summary>
        /// Cleared on every rebuild and iterated by UpdateCrowVideoAdapters.
        /// </summary>
        private List<SpinnerAdapter> crowVideoAdaptersList = new List<SpinnerAdapter>();

        /// <summary>
        /// Assigned in OnResume from currentViewModel. If currentViewModel is not a
        /// WirelesZonesViewModel it is null, and nothing is loaded. Every other method here
        /// dereferences it without a null check, so they all rely on OnResume having set it first.
        /// </summary>
        WirelesZonesViewModel model;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Inflates into the inherited field v, which Init reads. attachToRoot is false because the
        /// fragment manager attaches the returned view itself.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.radiozones_layout, container, false);

            // Must run after the inflate, since every FindViewById call goes through v.
            Init();

            return v;
        }

        /// <summary>
        /// The "resume" argument defaults to true and is set to false after the first pass. Later
        /// resumes therefore do not reload the controls and do not attach a second PropertyChanged
        /// handler. Arguments must be set when the fragment is created, because they are read
        /// without a null check.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (!this.Arguments.GetBoolean("resume", true))
                return;

            this.Arguments.PutBoolean("resume", false);

            try
            {
                model = currentViewModel as WirelesZonesViewModel;

                // dataLayout is assigned only inside CreateDataRows, so this tag is applied only
                // when a table was built before this resume.
                if (dataLayout != null)
                    dataLayout.Tag = "Lun11m5WirelesZonesFragment";

                if (model != null)
                {
                    // The model is refreshed before LoadDataFromModel, so the controls read
                    // current values.
                    model.Update();

                    LoadDataFromModel();

                    // Subscribed after the load, so UpdateUI runs only for model changes made
                    // after the controls have been filled.
                    model.PropertyChanged += Model_Updated;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Fills the top controls from the model, attaches their change handlers and finally builds
        /// the table. Each handler writes straight into a model property. The handlers that change
        /// the zone count or the Crow side also rebuild the table.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            UpdateUI();

            //Count wireless zone
            zonesQuantitySpinner.Adapter = UIHelper.GetDefaultSpinnerAdapter(MainActivity.Context, model.WirelesZonesNumbers);
            zonesQuantitySpinner.SetSelection(model.WirelesZonesNumbers.IndexOf(model.WirelesZonesCount));
            // ItemSelected also fires when the spinner first lays out with the current position.
            // The index comparison stops that from causing a second rebuild. For example, with
            // numbers ["8","16","32"] and count "16", the initial event has position 1, which
            // equals IndexOf, so nothing happens. Picking position 2 sets "32" and rebuilds.
            zonesQuantitySpinner.ItemSelected += delegate (object s, AdapterView.ItemSelectedEventArgs e) 
            {
                 if (e.Position != model.WirelesZonesNumbers.IndexOf(model.WirelesZonesCount))
                 {
                     model.WirelesZonesCount = model.WirelesZonesNumbers[e.Position];
                     ReloadDataTable();
                 }
            };
            // The zone count can only be changed while model.UnusedOff is true.
            zonesQuantitySpinner.Enabled = model.UnusedOff;

            //Transmitter type
            transmitterTypeText.Text = model.ReciverType;

            //Rieto network
            manualSettingRadioNetCb.Checked = model.RieltaUserConfigEnabled;
            // Called again after Checked is set, because UpdateUI shows
            // manualSettingRadioNetLayout only when the checkbox is checked. The first call ran
            // before the checkbox had its value.
            UpdateUI();
            manualSettingRadioNetCb.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                // The network/key layout is not shown or hidden here. Its visibility changes only
                // through UpdateUI, which runs from Model_Updated when the model raises
                // PropertyChanged.
                model.RieltaUserConfigEnabled = e.IsChecked;
            };

            //Rieto key and newtwork
            manualSettingRadioSettingNetEdit.Text = model.RieltaNetwork;
            manualSettingRadioSettingKeyEdit.Text = model.RieltaKey;            

            manualSettingRadioSettingNetEdit.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // Input outside 1..127 is not written, so the model keeps its last accepted value.
                // For example, typing "200" leaves the previous network number in place.
                if (ValidateHelper.ValidateInterval(manualSettingRadioSettingNetEdit, 1, 127))
                    model.RieltaNetwork = e.Text.ToString();
            };

            manualSettingRadioSettingKeyEdit.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // This check uses CultureInfo.CurrentCulture, while the identifier edit in
                // GetAdditionalRowDataView uses CurrentUICulture.
                if (ValidateHelper.HexValueARule(manualSettingRadioSettingKeyEdit, CultureInfo.CurrentCulture))
                    model.RieltaKey = e.Text.ToString();
            };

            //Crow sensor receiver
            btnInCrowLun11m5.Checked = model.BtnInCrow;
            btnInCrowLun11m5.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e) 
            {
                // Handling only e.IsChecked avoids a second model write and rebuild from the
                // button that is being unchecked at the same moment.
                if (e.IsChecked)
                {
                    model.BtnInCrow = e.IsChecked;
                    ReloadDataTable();
                }
            };

            btnOutCrowLun11m5.Checked = model.BtnOutCrow;
            btnOutCrowLun11m5.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                if (e.IsChecked)
                {
                    model.BtnOutCrow = e.IsChecked;
                    ReloadDataTable();
                }
            };

            //Data Table
            ReloadDataTable();
        }

        /// <summary>
        /// Only handles results for QR_REQUEST_CODE with Result.Ok and non-null data. Setting
        /// currQrEdit.Text fires that edit's TextChanged handler, so the scanned identifier goes
        /// through the same duplicate check and model write as typed input.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == MainActivity.QR_REQUEST_CODE && resultCode == (int)Result.Ok && data != null)
            {
                Barcode barcode = (Barcode)data.GetParcelableExtra(ScanActivity.BARCODE_KEY);

                ((Activity)MainActivity.Context).RunOnUiThread(() => 
                {
                    // currQrEdit was set by the QR button that started the scan. The raw barcode
                    // value is turned into the identifier by ConvertorHelper.ParseCrowIdFromQR
                    // before it is shown.
                    currQrEdit.Text = ConvertorHelper.ParseCrowIdFromQR(barcode.RawValue);
                });
            }
        }

        /// <summary>
        /// Looks up the fixed widgets, sets their localized labels and colors, and applies the text
        /// size from Settings. Rows built later by UIHelper do not get this size from here.
        /// </summary>
        private void Init()
        {
            zonesQuantityLabel = v.FindViewById<TextView>(Resource.Id.zonesQuantityLabel);
            zonesQuantitySpinner = v.FindViewById<Spinner>(Resource.Id.zonesQuantitySpinner);

            transmitterTypeLabel = v.FindViewById<TextView>(Resource.Id.transmitterTypeLabel);
            transmitterTypeText = v.FindViewById<TextView>(Resource.Id.transmitterTypeText);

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

            // The label carries its own ": " because transmitterTypeText shows the value right
            // after it.
            transmitterTypeLabel.Text = Language.TransmitterType + ": ";
            transmitterTypeLabel.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            transmitterTypeText.SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            manualSettingRadioNetCb.Text = Language.UserConfigRadionetwork;
            manualSettingRadioSettingNetLabel.Text = Language.Network;
            manualSettingRadioSettingKeyLabel.Text = Language.Key;

            btnInCrowLun11m5.Text = Language.Internal;
            btnOutCrowLun11m5.Text = Language.External;

            // One size from Settings is applied to every label, checkbox, radio button and edit
            // found above.
            int size = Settings.GetInstance().TextSize;

            literaLabel.TextSize = size;
            zonesQuantityLabel.TextSize = size;

            transmitterTypeLabel.TextSize = size;
            transmitterTypeText.TextSize = size;

            manualSettingRadioNetCb.TextSize = size;
            manualSettingRadioSettingNetLabel.TextSize = size;
            manualSettingRadioSettingKeyLabel.TextSize = size;

            btnInCrowLun11m5.TextSize = size;
            btnOutCrowLun11m5.TextSize = size;

            manualSettingRadioSettingNetEdit.TextSize = size;
            manualSettingRadioSettingKeyEdit.TextSize = size;
        }

        /// <summary>
        /// Any model property change re-evaluates section visibility only. The zone table is not
        /// rebuilt here.
        /// </summary>
        private void Model_Updated(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Sets visibility from model flags. With IsRieltaSettings true and the checkbox unchecked,
        /// the checkbox is shown and the network/key layout is Gone. The Crow internal/external
        /// group is shown only for a Crow receiver.
        /// </summary>
        private void UpdateUI()
        {
            manualSettingRadioNetCb.Visibility = model.IsRieltaSettings ? ViewStates.Visible : ViewStates.Gone;
            manualSettingRadioNetLayout.Visibility = model.IsRieltaSettings && manualSettingRadioNetCb.Checked ? ViewStates.Visible : ViewStates.Gone;
            literaLabel.Visibility = ViewStates.Gone;
            literaSpinner.Visibility = ViewStates.Gone;
            sensorSettingsGroupLun11m5.Visibility = (model.IsCrowReciver) ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The background task posts the whole rebuild to the UI thread, where the table is
        /// cleared, the header and zone rows are built and the loader hides. Posts run in the order
        /// they were queued, so a later rebuild always replaces an earlier one.
        /// </summary>
        private void ReloadDataTable()
        {
            // The loader is shown on the caller's thread before the rebuild is queued. HideLoader
            // runs at the end of the posted block, after all rows exist.
            ShowLoader();

            Task.Factory.StartNew(() => 
            {
                ((Activity)MainActivity.Context).RunOnUiThread(() =>
                {
                    radiozonesTable.RemoveAllViews();
                    CreateDataHeaders();
                    CreateDataRows();
                    HideLoader();
                });
            });
        }

        /// <summary>
        /// Cell weights 0.5, 2, 1, 1, 1, 1 add up to WIRELES_ZONES_WEIGHT_SUM. The column order
        /// matches the cells CreateDataRows adds: number, type, silent, bypass, group, doorbell.
        /// </summary>
        private void CreateDataHeaders()
        {
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ZoneType, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Quiet, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Bypass, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Group, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.DoorBell, 1);

            radiozonesTable.AddView(headerRow);
        }

        /// <summary>
        /// Runs on the UI thread, where RunOnUiThread adds each view at once.
        /// </summary>
        private void CreateDataRows()
        {
            // The zone's position in model.WirelesZones, starting at 0. It is passed on so the
            // settings buttons can set model.ListSelectedIndex.
            int zoneCount = 0;

            // Replaces the dataLayout field with the new scroll content on every rebuild. All zone
            // rows below are added to it.
            ScrollView sl = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out dataLayout);
            radiozonesTable.AddView(sl);

            // Cleared so the lists hold only adapters and views of the rows about to be built, not
            // those removed by RemoveAllViews.
            repeatersAdapterList.Clear();
            ajaxColumnElementList.Clear();
            crowVideoAdaptersList.Clear();

            //Zones (ZoneType, Silent, ArmReadyBypass, Repeater)
            foreach (WirelesZoneViewModel zone in model.WirelesZones)
            {
                LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);
                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.NumberTxt, 0.5f, out View view));
                (view as TextView).SetTypeface(null, TypefaceStyle.Bold);

                // Each zone gets its own type adapter. The repeater adapter is also registered so
                // UpdateRepeaterAdapters can reach it from another row's type handler.
                SpinnerAdapter adapterType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                SpinnerAdapter adapterRepeaterNum = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.RepeaterZonesNumbers);
                repeatersAdapterList.Add(adapterRepeaterNum);

                // Both checkboxes are created before the type spinner because its selection
                // handler captures them and updates their state.
                View bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    zone.ArmReadyBypass = e.IsChecked;
                }, false);

                View silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    zone.Silent = e.IsChecked;
                }, false);

                //Repeaters spinner
                View repeaterSpinner = UIHelper.CreateSpinnerCell(MainActivity.Context, GetFirstRowAdditionalWeight(), adapterRepeaterNum, zone.RepeaterZonesNumbers.IndexOf(zone.RepeaterZoneNumber), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    // Skips the event that reports the selection already held by the model, such
                    // as the initial layout event.
                    if (e.Position != zone.RepeaterZonesNumbers.IndexOf(zone.RepeaterZoneNumber))
                        zone.RepeaterZoneNumber = zone.RepeaterZonesNumbers[e.Position];
                }, out View _spinner);

                // The out view is the Spinner itself, cast below when its selection is reset.
                // repeaterSpinner is the returned cell that GetAdditionalRowDataView places into
                // the additional row.
                _spinner.SetPadding(0, 0, 0, 0);

                _spinner.Enabled = zone.IsRepeaterEnabled;

                //Type spinner
                dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, adapterType, zone.Types.IndexOf(zone.Type), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    // A type change updates the bypass enablement and the silent state and
                    // enablement from the zone. It then pushes this zone's RepeaterZonesNumbers to
                    // every row's repeater adapter and re-selects this zone's repeater in the new
                    // list.
                    if (e.Position != zone.Types.IndexOf(zone.Type))
                    {
                        zone.Type = zone.Types[e.Position];
                        bypassCheckbox.Enabled = zone.IsArmReadyBypass;

                        ((CheckBox)silentCheckbox).Checked = zone.Silent;
                        silentCheckbox.Enabled = zone.IsEnabledSilent;

                        // UpdateRepeaterAdapters gives all rows' repeater adapters the same list,
                        // taken from the zone whose type just changed.
                        UpdateRepeaterAdapters(zone.RepeaterZonesNumbers);
                        _spinner.Enabled = zone.IsRepeaterEnabled;
                        ((Spinner)_spinner).SetSelection(zone.RepeaterZonesNumbers.IndexOf(zone.RepeaterZoneNumber));
                    }

                }, out View viewType));

                viewType.SetPadding(0, 0, 0, 0);

                LinearLayout silentCHeckboxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, silentCheckbox);
                dataRow.AddView(silentCHeckboxLayout);

                // Same enablement rules the type handler applies after a change, here set once for
                // the initial state.
                silentCheckbox.Enabled = zone.IsEnabledSilent;
                bypassCheckbox.Enabled = zone.IsArmReadyBypass;

                LinearLayout bypassCheckboxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, bypassCheckbox);
                dataRow.AddView(bypassCheckboxLayout);

                // Group input is written only when it lies in 1..16. It is converted with
                // StringToByte, and the row's type adapter is then refreshed from zone.Types. For
                // example, "12" is stored, while "17" is not written and the adapter is left as it
                // was.
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1, InputTypes.ClassNumber, 2, delegate (object sender, Android.Text.TextChangedEventArgs e) 
                {
                    if (ValidateHelper.ValidateInterval(sender as View, 1, 16))
                    {
                        zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());

                        UIHelper.UpdateAdapter(adapterType, zone.Types);
                    }
                }));

                dataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 1, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    zone.DoorBell = e.IsChecked;
                }));

                ((Activity)MainActivity.Context).RunOnUiThread(() => 
                {
                    // Rows are added in this order for each zone: main row, extra rows from
                    // GetAdditionalRowDataView, then a separator.
                    dataLayout.AddView(dataRow);
                });

                //Crow and AJAX
                GetAdditionalRowDataView(zone, repeaterSpinner, viewType, zoneCount);

                ((Activity)MainActivity.Context).RunOnUiThread(() => 
                {
                    // Added after GetAdditionalRowDataView so the separator closes the whole group
                    // of rows for this zone.
                    dataLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
                });

                // Advanced only after the rows are added, so the index passed above matches the
                // zone's position in model.WirelesZones.
                zoneCount++;
            }
        }

        /// <summary>
        /// Create additional row, header and data
        /// </summary>
        private void GetAdditionalRowDataView(WirelesZoneViewModel zone, View repeaterLayout, View zoneTypeSpinner, int index)
        {
            #region ADDITIOAL HEADER ROW 1 - Identifier, Description, Repeater
            // The row widens to 9.5 when the Crow sensor type column is shown. With the repeater
            // column: 0.5 + 2 + 2 + 2 + 3 = 9.5. Without it: 0.5 + 3 + 3 + 3 = 9.5. Otherwise the
            // cells add up to 6.5: 0.5 + 2 + 2 + 2 or 0.5 + 3 + 3.
            LinearLayout additionalHeaderRow1 = UIHelper.CreateRow(MainActivity.Context, model.ShowCrowColumns && model.BtnOutCrow ? 9.5f : WIRELES_ZONES_WEIGHT_SUM);

            // Empty 0.5 cell so the extra rows line up under the number column of the main row.
            additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

            additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Identifier, GetFirstRowAdditionalWeight(), out View textCell));
            (textCell as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ZoneDescription, GetFirstRowAdditionalWeight(), out View descCell));
            (descCell as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            // The data row adds repeaterLayout under the same condition, keeping header and data
            // columns paired.
            if (model.ShowRieltaRkiСolumn)
            {
                additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Repeater, GetFirstRowAdditionalWeight(), out View repeaterCell));
                (repeaterCell as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            }

            // The data row adds its settings button under model.IsCrowReciver && model.BtnOutCrow,
            // not under ShowCrowColumns.
            if (model.ShowCrowColumns && model.BtnOutCrow)
            {
                additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SensorType, 3f, out View selectSensorCell));
                (selectSensorCell as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            }

            ((Activity)MainActivity.Context).RunOnUiThread(() =>
            {
                dataLayout.AddView(additionalHeaderRow1);
            });

            #endregion

            #region ADDITIOAL DATA ROW 1

            LinearLayout additionalDataRow1 = UIHelper.CreateRow(MainActivity.Context, model.ShowCrowColumns && model.BtnOutCrow ? 9.5f : WIRELES_ZONES_WEIGHT_SUM);

            // For a Crow receiver the identifier gives up weight 1 to the QR button cell, so the
            // pair keeps the column width. For example, weight 2 becomes identifier 1 plus QR 1.
            float identifierWeight = model.IsCrowReciver ? GetFirstRowAdditionalWeight() - 1 : GetFirstRowAdditionalWeight();

            additionalDataRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

            // A Crow receiver edits NewWirelesZoneID as numeric input. Other receivers edit
            // WirelesZoneID as text.
            additionalDataRow1.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.IsCrowReciver ? zone.NewWirelesZoneID : zone.WirelesZoneID, identifierWeight, model.IsCrowReciver? InputTypes.ClassNumber : InputTypes.ClassText, 8, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // Takes a snapshot of every zone's NewWirelesZoneID on each text change.
                // CheckValueExists receives it together with this zone's number.
                var values = model.WirelesZones.Select(z => new NumValue() { Num = z.Number, Value = z.NewWirelesZoneID }).ToList();

                // && binds tighter than ||, so a Crow receiver is checked only with
                // CheckValueExists and any other receiver only with HexValueARule.
                if (model.IsCrowReciver && ValidateHelper.CheckValueExists(sender as EditText, values, zone.Number) ||
                    !model.IsCrowReciver && ValidateHelper.HexValueARule(sender as EditText, CultureInfo.CurrentUICulture))
                {
                    // The Crow identifier is written only when it differs from the stored value.
                    // The other identifier also needs ValidateLength with 8 to pass before it is
                    // written.
                    if (model.IsCrowReciver)
                    {
                        //idential zone id restriction for Lun 11 mod 5FM
                        if (zone.NewWirelesZoneID != e.Text.ToString())
                            zone.NewWirelesZoneID = e.Text.ToString();
                    }
                    else
                    {
                        if (ValidateHelper.ValidateLength(sender as EditText, 8) && zone.WirelesZoneID != e.Text.ToString())
                            zone.WirelesZoneID = e.Text.ToString();
                    }
                }
            }, out View identifierValueEdit));

            if (model.IsCrowReciver)
            {
                additionalDataRow1.AddView(UIHelper.CreateButtonCell(MainActivity.Context, "QR", 1, null, out View qrButtonCell));

                (qrButtonCell as Button).Click += async delegate (object a, EventArgs e)
                {
                    Intent intent = new Intent(MainActivity.Context, typeof(ScanActivity));
                    StartActivityForResult(intent, MainActivity.QR_REQUEST_CODE);

                    // Remembers which row's identifier edit OnActivityResult should fill. The scan
                    // result arrives only after this handler has returned, so setting it after
                    // StartActivityForResult still works.
                    currQrEdit = identifierValueEdit as EditText;
                };
            }

            //Zone description
            additionalDataRow1.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, GetFirstRowAdditionalWeight(), InputTypes.ClassText, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // The description reaches zone.TextSms only when ValidateCharacters accepts the
                // text. Rejected text stays in the edit without changing the model.
                if (ValidateHelper.ValidateCharacters(sender as EditText))
                    zone.TextSms = e.Text.ToString();
            }));

            //Repeater
            if (model.ShowRieltaRkiСolumn)
                additionalDataRow1.AddView(repeaterLayout);

            if (model.IsCrowReciver && model.BtnOutCrow)
            {
                additionalDataRow1.AddView(UIHelper.CreateButtonCell(MainActivity.Context, MainActivity.Context.GetString(Resource.String.Settings), 3, null, out View crowSettingsButton));

                (crowSettingsButton as Button).Click += delegate (object sender, EventArgs e) 
                {
                    // Set before CreateCrowHeaderLayout runs, so the selection is in place when
                    // that method reads SensorType, CrowNumber and the sensor lists from the
                    // model.
                    model.ListSelectedIndex = index;

                    // Used twice: CreateCrowHeaderLayout refills it when the sensor type changes,
                    // and TableFragment receives it as the data area under the header.
                    LinearLayout sensorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
                    sensorLayout.SetPadding(0, 0, 0, 5);

                    TableFragment tableFragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateCrowHeaderLayout(string.Format(Language.SensorSettings, zone.Number.ToString()), sensorLayout), sensorLayout);
                    tableFragment.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
                };

            }
            ((Activity)MainActivity.Context).RunOnUiThread(() =>
            {
                dataLayout.AddView(additionalDataRow1);
            });
            #endregion

            #region ADDITIOAL HEADER ROW 2 - Terminal, Inversion, Sensetivity

            // Terminal, inversion and sensitivity rows exist only with Ajax columns. Only in that
            // case is the zone registered in ajaxColumnElementList.
            if (model.ShowAjaxColumns)
            {
                LinearLayout additionalHeaderRow2 = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);
                additionalHeaderRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

                // UpdateAjaxColumnsAdapters later switches this text between EnableTerminal and
                // TerminalDescription.
                additionalHeaderRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.EnableTerminal, 2f, out View extraEntryLabel));
                (extraEntryLabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                additionalHeaderRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Inversion, 2, out View inversionLabel));
                (inversionLabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                additionalHeaderRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Sensitivity, 2, out View sensitivityLabel));
                (sensitivityLabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                ((Activity)MainActivity.Context).RunOnUiThread(() =>
                {
                    dataLayout.AddView(additionalHeaderRow2);
                });
                #endregion

                #region ADDITIOAL DATA ROW 2

                LinearLayout additionalDataRow2 = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);
                additionalDataRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

                SpinnerAdapter adapterTerminal = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.TerminalZonesNumbers);
                additionalDataRow2.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, adapterTerminal, zone.TerminalZonesNumbers.IndexOf(zone.TerminalZoneNumber), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    // A terminal change can affect other zones, so every Ajax row is refreshed
                    // after the model write.
                    if (e.Position != zone.TerminalZonesNumbers.IndexOf(zone.TerminalZoneNumber))
                    {
                        zone.TerminalZoneNumber = zone.TerminalZonesNumbers[e.Position];
                        UpdateAjaxColumnsAdapters();
                    }
                }, out View terminalSpinner));

                terminalSpinner.SetPadding(0, 0, 0, 0);
                // Enablement comes from the zone. UpdateAjaxColumnsAdapters recomputes it after
                // any terminal change.
                terminalSpinner.Enabled = zone.IsTerminalEnabled;

                // The switch shows InversionNO and InversionNС as its two states, and its checked
                // value is zone.Inverse.
                additionalDataRow2.AddView(UIHelper.CreateSwitchCell(MainActivity.Context, 2, Language.InversionNO, Language.InversionNС, zone.Inverse, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    zone.Inverse = e.IsChecked;
                }, out View noncSwitch));

                noncSwitch.Enabled = zone.IsInverseEnabled;

                SpinnerAdapter adapterSensivity = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.SensivityList);
                // Each zone gets its own sensitivity adapter. Nothing outside this row updates it.
                additionalDataRow2.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, adapterSensivity, zone.SensivityList.IndexOf(zone.Sensivity), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    if (e.Position != zone.SensivityList.IndexOf(zone.Sensivity))
                        zone.Sensivity = zone.SensivityList[e.Position];
                }, out View viewSensivity));

                viewSensivity.SetPadding(0, 0, 0, 0);

                ((Activity)MainActivity.Context).RunOnUiThread(() =>
                {
                    ((Switch)noncSwitch).Checked = zone.Inverse;
                    dataLayout.AddView(additionalDataRow2);
                });

                #endregion

                #region Visibility and availability check list

                // Registered so UpdateAjaxColumnsAdapters can reach this row's type spinner,
                // terminal label and spinner, and inversion switch by zone number.
                ajaxColumnElementList.Add(
                    new AjaxColumnElement()
                    {
                        ZoneNum = zone.Number,
                        ZoneTypeSpinner = zoneTypeSpinner,
                        IdentifierEdit = identifierValueEdit,
                        ExtraEntryLabel = extraEntryLabel,
                        ExtraEntrySpinner = terminalSpinner,
                        NONCSwitch = noncSwitch
                    }
                );

                #endregion
            }

            #region ADDITIONAL HEADER ROW 1 - Lun_R Sensor settings

            // Adds one full-width row (weight 6.5 of 6.5) holding a settings button that opens the
            // Lun_R sensor dialog for this zone.
            if (model.IsLunRSettings) 
            {
                LinearLayout additionalHeaderRow = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);

                additionalHeaderRow.AddView(UIHelper.CreateButtonCell(MainActivity.Context, Language.Settings, WIRELES_ZONES_WEIGHT_SUM, delegate (object sender, System.EventArgs e) {
                    
                    // Set before CreateLunRSettingsHeaderLayout reads SensorTypeLunR and its list
                    // from the model.
                    model.ListSelectedIndex = index;

                    LinearLayout sensorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
                    sensorLayout.SetPadding(0, 0, 0, 5);

                    TableFragment tableFragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateLunRSettingsHeaderLayout(string.Format(Language.SensorSettings, zone.Number.ToString()), sensorLayout), sensorLayout);
                    tableFragment.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
                }, out View viewBtn));

                // Replaces the weighted layout parameters from CreateButtonCell with
                // UIHelper.DefaultLayoutParam.
                viewBtn.LayoutParameters = UIHelper.DefaultLayoutParam;

                ((Activity)MainActivity.Context).RunOnUiThread(() =>
                {
                    dataLayout.AddView(additionalHeaderRow);
                });
            }

            #endregion
        }

        //Helpers functions
        private float GetFirstRowAdditionalWeight()
        {
            // Column weight for identifier, description and repeater. It is 2 when the repeater
            // column is shown and 3 when it is not, so the additional rows keep their totals.
            return model.ShowRieltaRkiСolumn ? 2 : 3;
        }

        /// <summary>
        /// Every registered adapter, one per zone row, receives the same data list.
        /// </summary>
        private void UpdateRepeaterAdapters(List<string> data)
        {
            foreach (SpinnerAdapter adapter in repeatersAdapterList)
            {
                UIHelper.UpdateAdapter(adapter, data);
            }
        }

        /// <summary>
        /// Same pattern as UpdateRepeaterAdapters, applied to crowVideoAdaptersList.
        /// </summary>
        private void UpdateCrowVideoAdapters(List<string> data)
        {
            foreach (SpinnerAdapter adapter in crowVideoAdaptersList)
            {
                UIHelper.UpdateAdapter(adapter, data);
            }    
        }

        /// <summary>
        /// For each zone it looks for the registered row with the same number. It then refreshes
        /// the type list, the terminal label, enablement, list and selection, and the inversion
        /// switch. Zones without an entry, as when Ajax columns are off, are skipped. The work
        /// grows with zones × entries.
        /// </summary>
        private void UpdateAjaxColumnsAdapters()
        {
            for (int i = 0; i < model.WirelesZones.Count; ++i)
            {
                WirelesZoneViewModel zone = model.WirelesZones[i];

                foreach (AjaxColumnElement ajaxColumnElement in ajaxColumnElementList)
                {
                    if (ajaxColumnElement.ZoneNum == zone.Number)
                    {
                        //Update zone type spinner
                        UIHelper.UpdateAdapter((((ajaxColumnElement.ZoneTypeSpinner as Spinner).Adapter)) as SpinnerAdapter, zone.Types);

                        //Terminal label and state
                        (ajaxColumnElement.ExtraEntryLabel as TextView).Text = zone.TerminalDescription ? Language.TerminalDescription : Language.EnableTerminal;
                        ajaxColumnElement.ExtraEntrySpinner.Enabled = zone.IsTerminalEnabled;

                        //Terminal number, adapter update
                        UIHelper.UpdateAdapter((((ajaxColumnElement.ExtraEntrySpinner as Spinner).Adapter)) as SpinnerAdapter, zone.TerminalZonesNumbers);
                        // The selection is set after the adapter list is replaced, using the
                        // index in the new list.
                        (ajaxColumnElement.ExtraEntrySpinner as Spinner).SetSelection(zone.TerminalZonesNumbers.IndexOf(zone.TerminalZoneNumber));

                        //Inverse (NOС/NС) switch state
                        ajaxColumnElement.NONCSwitch.Enabled = zone.IsInverseEnabled;
                        (ajaxColumnElement.NONCSwitch as Switch).Checked = zone.Inverse;
                        // Zone numbers are matched one to one, so the search stops at the first
                        // match.
                        break;
                    }
                }
            }
        }

        public void OnTableFragmentClose(View sender)
        {
        }

        /// <summary>
        /// Builds the dialog header: a bold title, a sensor type spinner and the video number label
        /// and spinner. It then fills the dataLayout parameter, which shadows the field of the same
        /// name, through UpdateCrowDataLayout.
        /// </summary>
        private View CreateCrowHeaderLayout(string title, View dataLayout)
        {
            View movTypeSpinner;
            // These start as null because the sensor type handler captures them before they are
            // created. The handler checks them for null before use.
            View videoNumSpinner = null;
            View videoNumLabel = null;

            LinearLayout topLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            //Table title
            LinearLayout titleRow = UIHelper.CreateRow(MainActivity.Context, 1);
            titleRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, title, 1, out View titleText));
            (titleText as TextView).SetTypeface(null, TypefaceStyle.Bold);
            topLayout.AddView(titleRow);

            //Row with sensor dropdown lis
            LinearLayout spinnerLayout = UIHelper.CreateRow(MainActivity.Context, 0);
            // Weight sum 0 with wrap-content children, so the label and spinners keep their
            // natural widths and are centered.
            spinnerLayout.LayoutParameters = UIHelper.DefaultLayoutParam;
            spinnerLayout.SetGravity(GravityFlags.Center);

            //Mov sensor
            View movSensorLabel = UIHelper.CreateText(MainActivity.Context, Language.SensorType);
            movSensorLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            movSensorLabel.SetPadding(0, 0, 10, 0);
            spinnerLayout.AddView(movSensorLabel);

            SpinnerAdapter movAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WrlsSensorTypeList);
            SpinnerAdapter zoneAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.CrowNumbersList);

            // A sensor type change shows or hides the video widgets, resets the video spinner to
            // position 0 and rebuilds the settings area.
            movTypeSpinner = UIHelper.CreateSpinner(MainActivity.Context, movAdapter, model.WrlsSensorTypeList.IndexOf(model.SensorType), delegate (object sender, AdapterView.ItemSelectedEventArgs e) 
            {
                if (e.Position != model.WrlsSensorTypeList.IndexOf(model.SensorType))
                {
                    model.SensorType = model.WrlsSensorTypeList[e.Position];

                    if (videoNumLabel != null && videoNumSpinner != null)
                    {
                        videoNumLabel.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;
                        videoNumSpinner.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;
                    }

                    // If position 0 differs from the current CrowNumber's index, the video handler
                    // fires, writes list[0] to model.CrowNumber and refills the data layout again.
                    if (videoNumSpinner != null)
                        (videoNumSpinner as Spinner).SetSelection(0);
                    
                    UpdateCrowDataLayout(dataLayout);
                }
            });

            movTypeSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            movTypeSpinner.SetPadding(0, 0, 10, 0);
            spinnerLayout.AddView(movTypeSpinner);

            //Video num label
            videoNumLabel = UIHelper.CreateText(MainActivity.Context, "#Video");
            videoNumLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            videoNumLabel.SetPadding(0, 0, 10, 0);
            // The video label and spinner are visible only for the video sensor type, both here at
            // build time and after each type change.
            videoNumLabel.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;
            spinnerLayout.AddView(videoNumLabel);

            //Video zone num spinner
            videoNumSpinner = UIHelper.CreateSpinner(MainActivity.Context, zoneAdapter, model.CrowNumbersList.IndexOf(model.CrowNumber), delegate (object sender, AdapterView.ItemSelectedEventArgs e) 
            {
                // Skips the event that reports the current CrowNumber, so only a real change
                // refills the layout.
                if (e.Position != model.CrowNumbersList.IndexOf(model.CrowNumber))
                {
                    model.CrowNumber = model.CrowNumbersList[e.Position];
                    UpdateCrowDataLayout(dataLayout);
                }
            });

            videoNumSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            videoNumSpinner.SetPadding(0, 0, 0, 0);
            videoNumSpinner.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;

            spinnerLayout.AddView(videoNumSpinner);

            topLayout.AddView(spinnerLayout);

            //Separator
            topLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            //Fill layout
            UpdateCrowDataLayout(dataLayout);

            // The data layout passed in is not part of topLayout. TableFragment receives the two
            // views separately.
            return topLayout;
        }

        /// <summary>
        /// Clears the area and adds at most one view, chosen in this order: PIR, magnet, smoke,
        /// glass, then video only when ShadingVideGroupBox is true. If no case matches, the area
        /// stays empty.
        /// </summary>
        private void UpdateCrowDataLayout(View dataLayout)
        {
            (dataLayout as LinearLayout).RemoveAllViews();

            if (model.IsPirSensorType)
                (dataLayout as LinearLayout).AddView(CreatePIRView());
            else if (model.IsMagnetSensorType)
                (dataLayout as LinearLayout).AddView(CreateMagnetView());
            else if (model.IsSmokeSensorType)
                (dataLayout as LinearLayout).AddView(CreateSmokeView());
            else if (model.IsGlassSensorType)
                (dataLayout as LinearLayout).AddView(CreateGlassView());
            else if (model.IsVideoSensorType && model.ShadingVideGroupBox)
                (dataLayout as LinearLayout).AddView(CreateVideoView());
        }

        /// <summary>
        /// Builds a header with two cells and the matching pulse and gain spinners, then a
        /// pet-immune checkbox. Every control writes straight to its model property.
        /// </summary>
        private View CreatePIRView()
        {
            LinearLayout sensorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 2);
            headerRow.SetGravity(GravityFlags.Center);
            // Newlines are removed from the localized text so the header cell stays on one line.
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberPulses.Replace("\n", string.Empty), 1f));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Sensitivity, 1f));

            sensorLayout.AddView(headerRow);

            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 2);
            dataRow.SetGravity(GravityFlags.Center);

            SpinnerAdapter adapterPulse = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.PirPulseList);
            SpinnerAdapter adapterGain = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.PirGainList);
            
            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, adapterPulse, model.PirPulseList.IndexOf(model.PirPulse), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                // Writes only when the position differs from the current model value's index, so
                // the initial layout event leaves the model untouched.
                if (e.Position != model.PirPulseList.IndexOf(model.PirPulse))
                    model.PirPulse = model.PirPulseList[e.Position];
            }, out View spinnerCell));

            (spinnerCell as Spinner).LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;

            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, adapterGain, model.PirGainList.IndexOf(model.PirGain), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                if (e.Position != model.PirGainList.IndexOf(model.PirGain))
                    model.PirGain = model.PirGainList[e.Position];
            }, out View spinnerSensCell));

            (spinnerSensCell as Spinner).LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;

            sensorLayout.AddView(dataRow);

            //Petimmun
            sensorLayout.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.PetImmune, model.PirPetImmune, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) 
            {
                model.PirPetImmune = e.IsChecked;
            }, false));

            sensorLayout.SetPadding(0, 5, 0, 0);

            return sensorLayout;
        }

        /// <summary>
        /// The logic spinner is created first because both checkbox handlers capture it to
        /// recompute its enablement from model.IsEnableMagnetLogic after each change. It is still
        /// added last, after the Combine label, so it appears at the end of the row.
        /// </summary>
        private View CreateMagnetView()
        {
            LinearLayout sensorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);

            SpinnerAdapter adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.MagnetLogicList);

            View spinner = UIHelper.CreateSpinner(MainActivity.Context, adapter, model.MagnetLogicList.IndexOf(model.MagnetLogic), delegate (object sender, AdapterView.ItemSelectedEventArgs e) 
            {
                if (e.Position != model.MagnetLogicList.IndexOf(model.MagnetLogic)) 
                {
                    model.MagnetLogic = model.MagnetLogicList[e.Position];                   
                }
            });

            spinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            spinner.Enabled = model.IsEnableMagnetLogic;

            View internalMagnetCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, Language.Internal1, model.MagnetInternal, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.MagnetInternal = e.IsChecked;
                spinner.Enabled = model.IsEnableMagnetLogic;
            }, false);

            internalMagnetCheckbox.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            sensorLayout.AddView(internalMagnetCheckbox);

            View externalMagnetCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, Language.External1, model.MagnetExternal, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.MagnetExternal = e.IsChecked;
                spinner.Enabled = model.IsEnableMagnetLogic;
            }, false);

            externalMagnetCheckbox.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            sensorLayout.AddView(externalMagnetCheckbox);

            //Text label
            View combineText = UIHelper.CreateText(MainActivity.Context, Language.Combine);
            combineText.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            // The extra left padding separates the Combine label and spinner from the two
            // checkboxes on the same horizontal line.
            combineText.SetPadding(120, 0, 15, 0);

            sensorLayout.AddView(combineText);
            sensorLayout.AddView(spinner);

            return sensorLayout;
        }

        /// <summary>
        /// Two independent checkboxes that write SmokeCheck and HeatCheck. Neither affects the
        /// other.
        /// </summary>
        private View CreateSmokeView()
        {
            LinearLayout sensorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);

            View smokeCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, Language.Smoke, model.SmokeCheck, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) 
            {
                model.SmokeCheck = e.IsChecked;
            }, false);

            smokeCheckbox.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            sensorLayout.AddView(smokeCheckbox);

            View heatCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, Language.HighTemperature, model.HeatCheck, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) 
            {
                model.HeatCheck = e.IsChecked;
            }, false);

            heatCheckbox.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            sensorLayout.AddView(heatCheckbox);

            return sensorLayout;
        }

        /// <summary>
        /// Four spinners for vibration, shock, break and combine logic. Their order matches the
        /// header cells, and both rows use a weight sum of 4.
        /// </summary>
        private View CreateGlassView()
        {
            LinearLayout sensorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            //Adapters
            SpinnerAdapter adapt_vibr = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassVibrationList);
            SpinnerAdapter adapt_fall = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassFallList);
            SpinnerAdapter adapt_break = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassBreakList);
            SpinnerAdapter adapt_logic = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassLogicList);

            //Header row
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 4);

            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.VibrationSensitivity, 1f));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ShockSensitivity, 1f));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.BreakSensitivity, 1f));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Combine, 1f));

            sensorLayout.AddView(headerRow);

            //Data row
            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 4);

            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapt_vibr, model.GlassVibrationList.IndexOf(model.GlassVibration), delegate (object sender, AdapterView.ItemSelectedEventArgs e) 
            {
                if (e.Position != model.GlassVibrationList.IndexOf(model.GlassVibration))
                    model.GlassVibration = model.GlassVibrationList[e.Position];
            }));
            
            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapt_fall, model.GlassFallList.IndexOf(model.GlassFall), delegate (object sender, AdapterView.ItemSelectedEventArgs e) 
            {
                if (e.Position != model.GlassFallList.IndexOf(model.GlassFall))
                    model.GlassFall = model.GlassFallList[e.Position];
            }));

            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapt_break, model.GlassBreakList.IndexOf(model.GlassBreak), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                if (e.Position != model.GlassBreakList.IndexOf(model.GlassBreak))
                    model.GlassBreak = model.GlassBreakList[e.Position];
            }));

            // The logic spinner reads and writes GlassLogic against GlassLogicList, with the same
            // index guard as the other three.
            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapt_logic, model.GlassLogicList.IndexOf(model.GlassLogic), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                if (e.Position != model.GlassLogicList.IndexOf(model.GlassLogic))
                    model.GlassLogic = model.GlassLogicList[e.Position];
            }));

            sensorLayout.AddView(dataRow);
            sensorLayout.SetPadding(0, 5, 0, 0);

            return sensorLayout;
        }

        /// <summary>
        /// The top row sums to 10: the alarm checkbox is 2, plus four pairs of label 1 and spinner
        /// 1. Then come four group checkboxes (weight 4) and the groups table from UIHelper.
        /// </summary>
        private View CreateVideoView()
        {
            LinearLayout mainLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            LinearLayout headerLayout = UIHelper.CreateRow(MainActivity.Context, 10);
            headerLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.AlarmInZones, model.ZoneAlarm, 2f, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) 
            {
                model.ZoneAlarm = e.IsChecked;
            }));

            // One adapter is shared by all four zone spinners, which all show the same
            // ZonesNumbers list.
            SpinnerAdapter adaprter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.ZonesNumbers);

            headerLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1f));
            headerLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, adaprter, model.ZonesNumbers.IndexOf(model.Zone1), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone1))
                    model.Zone1 = model.ZonesNumbers[e.Position];
            }));

            headerLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1f));
            headerLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, adaprter, model.ZonesNumbers.IndexOf(model.Zone2), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone2))
                    model.Zone2 = model.ZonesNumbers[e.Position];
            }));

            headerLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1f));
            headerLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, adaprter, model.ZonesNumbers.IndexOf(model.Zone3), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone3))
                    model.Zone3 = model.ZonesNumbers[e.Position];
            }));

            headerLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1f));
            headerLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, adaprter, model.ZonesNumbers.IndexOf(model.Zone4), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone4))
                    model.Zone4 = model.ZonesNumbers[e.Position];
            }));

            mainLayout.AddView(headerLayout);
            mainLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // A local that shadows the dataLayout field. It holds only the four group checkboxes.
            LinearLayout dataLayout = UIHelper.CreateRow(MainActivity.Context, 4);
            dataLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupAlarm, model.GroupAlarm, 1f, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) 
            {
                model.GroupAlarm = e.IsChecked;
            }));

            dataLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsArmed, model.GroupArmed, 1f, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.GroupArmed = e.IsChecked;
            }));
            dataLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsOpen, model.GroupOpen, 1f, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) 
            {
                model.GroupOpen = e.IsChecked;
            }));
            dataLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsFire, model.GroupFire, 1f, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) 
            {
                model.GroupFire = e.IsChecked;
            }));

            mainLayout.AddView(dataLayout);

            // The groups table header and data come from UIHelper, which receives the whole model.
            mainLayout.AddView(UIHelper.CreateGroupsTableHeaderLayout());
            mainLayout.AddView(UIHelper.CreateGroupsTableDataLayout(model));

            return mainLayout;
        }

        /// <summary>
        /// spinnerLayout is added to topLayout before its children. Later AddView calls still place
        /// them inside it, above the separator.
        /// </summary>
        private View CreateLunRSettingsHeaderLayout(string title, View dataLayout)
        {
            LinearLayout topLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            LinearLayout titleRow = UIHelper.CreateRow(MainActivity.Context, 1);
            titleRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, title, 1, out View titleText));
            (titleText as TextView).SetTypeface(null, TypefaceStyle.Bold);
            topLayout.AddView(titleRow);

            LinearLayout spinnerLayout = UIHelper.CreateRow(MainActivity.Context, 0);
            spinnerLayout.LayoutParameters = UIHelper.DefaultLayoutParam;
            spinnerLayout.SetGravity(GravityFlags.Center);
            topLayout.AddView(spinnerLayout);

            topLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            View tempSensorLabel = UIHelper.CreateText(MainActivity.Context, Language.SensorType);
            tempSensorLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            tempSensorLabel.SetPadding(0, 0, 10, 0);
            spinnerLayout.AddView(tempSensorLabel);

            SpinnerAdapter spinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WrlsSensorTypeLunRList);

            View lunRSettingsTypeSpinner = UIHelper.CreateSpinner(MainActivity.Context, spinnerAdapter, model.WrlsSensorTypeLunRList.IndexOf(model.SensorTypeLunR), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                // A change is written only when it differs from the current SensorTypeLunR, and
                // then the data layout is rebuilt for the new type.
                if (e.Position != model.WrlsSensorTypeLunRList.IndexOf(model.SensorTypeLunR))
                {
                    model.SensorTypeLunR = model.WrlsSensorTypeLunRList[e.Position];

                    UpdateLunRSettingsDataLayout(dataLayout);
                }
            });

            lunRSettingsTypeSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            lunRSettingsTypeSpinner.SetPadding(0, 0, 10, 0);
            
            spinnerLayout.AddView(lunRSettingsTypeSpinner);
           
            // Initial fill of the data layout for the current Lun_R sensor type.
            UpdateLunRSettingsDataLayout(dataLayout);

            return topLayout;
        }

        /// <summary>
        /// Only the PIR type has settings here. Any other type leaves the data layout empty after
        /// clearing.
        /// </summary>
        private void UpdateLunRSettingsDataLayout(View dataLayout)
        {
            ((LinearLayout)dataLayout).RemoveAllViews();

            if (model.IsPirR_LunR_SensorType)
                ((LinearLayout)dataLayout).AddView(CreateLunR_PIRView());
        }

        /// <summary>
        /// The header text comes from model.HeaderName. Below it, one animal-filter row holds a
        /// stability spinner bound to PirR_LunR_Stability.
        /// </summary>
        private View CreateLunR_PIRView()
        {
            LinearLayout sensorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 1);
            headerRow.SetGravity(GravityFlags.Center);
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, model.HeaderName, 1f));
            sensorLayout.AddView(headerRow);

            SpinnerAdapter adapterStab = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.PirR_LunR_StabilityList);

            LinearLayout animalLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            View animalLabel = UIHelper.CreateDefaultText(MainActivity.Context, Language.AnimalFilter);
            animalLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            animalLayout.AddView(animalLabel);

            View animalSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapterStab, model.PirR_LunR_StabilityList.IndexOf(model.PirR_LunR_Stability), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                if (e.Position != model.PirR_LunR_StabilityList.IndexOf(model.PirR_LunR_Stability))
                    model.PirR_LunR_Stability = model.PirR_LunR_StabilityList[e.Position];

            });

            animalSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            animalSpinner.SetPadding(15, 0, 0, 0);

            animalLayout.AddView(animalSpinner);

            sensorLayout.AddView(animalLayout);
            sensorLayout.SetPadding(0, 5, 0, 0);

            return sensorLayout;
        }

        /// <summary>
        /// Per-zone view references for the Ajax rows. ZoneNum is the key UpdateAjaxColumnsAdapters
        /// matches against WirelesZoneViewModel.Number.
        /// </summary>
        private class AjaxColumnElement
        {
            public int ZoneNum { get; set; }

            public View IdentifierEdit { get; set; }

            public View ZoneTypeSpinner { get; set; }

            public View ExtraEntryLabel { get; set; }

            public View ExtraEntrySpinner { get; set; }

            public View NONCSwitch { get; set; }
        }
    }
}
