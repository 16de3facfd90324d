/*
 * Shows and edits a table of wireless zones held by a WirelesZonesViewModel, which is taken from
 * currentViewModel on the first resume. OnResume refreshes the model and calls LoadDataFromModel,
 * which binds the controls at the top of the screen and then calls ReloadDataTable to rebuild the
 * zone table on the UI thread. Each zone gets a main row and then extra rows: identifier and
 * description, an optional repeater, QR and sensor buttons, optional Ajax terminal rows and an
 * optional settings button. Edits write straight into the zone or model properties. The sensor
 * buttons open TableFragment dialogs whose content is rebuilt when the sensor type changes. The
 * table-building methods share the model, dataLayout, the adapter lists and currQrEdit, which
 * carries a QR scan result back to the identifier cell that asked for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Graphics;
using Android.Text.Style;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using static Android.Widget.AdapterView;
using NorbeRex.Lun11Mod3.ViewModel;
using Configurator.CommonViewModel;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Android.Gms.Vision.Barcodes;
using Plugin.Clipboard;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Acts as the ITableFragmentListener for the sensor dialogs, but OnTableFragmentClose is
    /// empty, so closing a dialog changes nothing here. The root view is kept in the inherited v
    /// field, which OnCreateView sets. Init and every table builder read their child views through
    /// that field.
    /// </summary>
    public class Lun11m3WirelesZonesFragment : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Total weight of the main table row: number 0.5, type 2, silent 1, bypass 1, group 1 and
        /// door bell 1 add up to 6.5. Several cells use WIRELES_ZONES_WEIGHT_SUM * 2f / 6.5f or * 3
        /// / 6.5f, which give 2 and 3 at the current value. If this constant changes, those cells
        /// scale with it.
        /// </summary>
        private const float WIRELES_ZONES_WEIGHT_SUM = 6.5f;

        /// <summary>
        /// The label and spinner for the zone count. The spinner is filled from
        /// model.WirelesZonesNumbers, and choosing a new value rebuilds the whole table.
        /// </summary>
        private TextView zonesQuantityLabel;
        private Spinner zonesQuantitySpinner;

        private TextView transmitterTypeLabel;
        private TextView transmitterTypeText;

        /// <summary>
        /// The frequency label and spinner. They are looked up and labelled in Init, but UpdateUI
        /// always sets both to Gone and nothing fills the spinner.
        /// </summary>
        private TextView literaLabel;
        private Spinner literaSpinner;

        /// <summary>
        /// Controls for the manual radio network settings. UpdateUI shows the checkbox only when
        /// model.IsRieltaSettings is true. It shows the network and key layout only when that flag
        /// is true and the checkbox is also checked.
        /// </summary>
        private CheckBox manualSettingRadioNetCb;
        private LinearLayout manualSettingRadioNetLayout;
        private TextView manualSettingRadioSettingNetLabel;
        private EditText manualSettingRadioSettingNetEdit;
        private TextView manualSettingRadioSettingKeyLabel;
        private EditText manualSettingRadioSettingKeyEdit;
        /// <summary>
        /// The vertical layout inside the table's scroll view. CreateDataRows replaces it through
        /// an out parameter on every rebuild, and every zone row is added to it. It stays null
        /// until the first rebuild, which is why OnResume checks it before setting Tag.
        /// </summary>
        private LinearLayout dataLayout;
        /// <summary>
        /// The internal and external radio buttons and the group that holds them. The group is
        /// visible only when model.IsCrowReciver is true. Checking either button rebuilds the
        /// table.
        /// </summary>
        private LinearLayout sensorSettingsGroupLun11m5;
        private RadioButton btnInCrowLun11m5;
        private RadioButton btnOutCrowLun11m5;
        /// <summary>
        /// The identifier edit of the row whose QR button was pressed last. OnActivityResult writes
        /// the parsed scan into it. It is null until a QR button has been pressed.
        /// </summary>
        private EditText currQrEdit;
        /// <summary>
        /// The outer table container. ReloadDataTable empties it, then adds the header row and a
        /// fresh scroll view.
        /// </summary>
        private LinearLayout radiozonesTable;

        /// <summary>
        /// Assigned in OnResume with an "as" cast. If currentViewModel is not a
        /// WirelesZonesViewModel, model stays null and nothing is loaded.
        /// </summary>
        private WirelesZonesViewModel model;

        /// <summary>
        /// Holds one repeater adapter per zone row, in row order. It is cleared on each rebuild.
        /// When any zone's type changes, UpdateRepeaterAdapters fills every adapter in it with that
        /// zone's repeater list.
        /// </summary>
        private List<SpinnerAdapter> repeatersAdapterList = new List<SpinnerAdapter>();
        /// <summary>
        /// Holds one entry per zone, added only when model.ShowAjaxColumns is true.
        /// UpdateAjaxColumnsAdapters uses these entries to refresh the Ajax cells after a terminal
        /// choice changes.
        /// </summary>
        private List<AjaxColumnElement> ajaxColumnElementList = new List<AjaxColumnElement>();
        /// <summary>
        /// Cleared with the other lists on each rebuild. UpdateCrowVideoAdapters refreshes whatever
        /// adapters it holds.
        /// </summary>
        private List<SpinnerAdapter> crowVideoAdaptersList = new List<SpinnerAdapter>();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Inflates without attaching to the container, because the fragment manager attaches the
        /// returned view. Init must come after the inflate because it looks up the child views
        /// through v.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.layout_lun11m3_wireless_zones, container, false);

            Init();

            return v;
        }

        /// <summary>
        /// Loads only once for each Arguments bundle. A missing "resume" key counts as true, so the
        /// first resume loads and then stores false. Later resumes return early, which keeps
        /// LoadDataFromModel from adding a second set of event handlers and keeps PropertyChanged
        /// from being subscribed twice.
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
                model = currentViewModel as WirelesZonesViewModel;

                // On the first resume no table has been built yet, so dataLayout is null and no
                // tag is set.
                if (dataLayout != null)
                {
                    dataLayout.Tag = "Lun11m3WirelesZonesFragment";
                }

                if (model != null)
                {
                    // The model is refreshed before LoadDataFromModel reads its values into the
                    // controls.
                    model.Update();
                    LoadDataFromModel();

                    // Subscribed once, after loading. From then on, any PropertyChanged from the
                    // model runs UpdateUI, which shows or hides the settings controls.
                    model.PropertyChanged += Model_Updated;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets each control from the model before attaching its handler, so these initial
        /// assignments do not write back to the model. UpdateUI runs twice. The second run comes
        /// after the checkbox has been set from RieltaUserConfigEnabled, so the manual network
        /// layout starts with the right visibility.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            UpdateUI();

            zonesQuantitySpinner.Adapter = UIHelper.GetDefaultSpinnerAdapter(MainActivity.Context, model.WirelesZonesNumbers);
            zonesQuantitySpinner.SetSelection(model.WirelesZonesNumbers.IndexOf(model.WirelesZonesCount));
            // A spinner also raises ItemSelected for its initial selection, so the handler
            // compares the position with the index of the current count. Example: with values A,
            // B, C and count B, the first event has position 1 and is ignored. If the user then
            // picks C, the count becomes C and the table is rebuilt.
            zonesQuantitySpinner.ItemSelected += (s, e) =>
            {
                if (e.Position != model.WirelesZonesNumbers.IndexOf(model.WirelesZonesCount))
                {
                    model.WirelesZonesCount = model.WirelesZonesNumbers[e.Position];
                    ReloadDataTable();
                }
            };
            // The zone count can be changed only while model.UnusedOff is true.
            zonesQuantitySpinner.Enabled = model.UnusedOff;

            transmitterTypeText.Text = model.ReciverType;

            manualSettingRadioNetCb.Checked = model.RieltaUserConfigEnabled;
            UpdateUI();
            // Only stores the flag. The network and key layout appears or disappears through
            // UpdateUI, which runs from the model's PropertyChanged subscription set up in
            // OnResume.
            manualSettingRadioNetCb.CheckedChange += (sender, e) =>
            {
                model.RieltaUserConfigEnabled = e.IsChecked;
            };
            manualSettingRadioSettingNetEdit.Text = model.RieltaNetwork;
            manualSettingRadioSettingKeyEdit.Text = model.RieltaKey;
            // The network number is stored only when the text is within 1 to 127. Text that fails
            // the check stays in the box, and the model keeps its previous value.
            manualSettingRadioSettingNetEdit.TextChanged += (sender, e) =>
            {
                if (ValidateHelper.ValidateInterval(manualSettingRadioSettingNetEdit, 1, 127))
                {
                    model.RieltaNetwork = e.Text.ToString();
                }
            };
            // The key is stored only when HexValueARule accepts the text under the current
            // culture. Until then the model keeps its last accepted key.
            manualSettingRadioSettingKeyEdit.TextChanged += (sender, e) =>
            {
                if (ValidateHelper.HexValueARule(manualSettingRadioSettingKeyEdit, CultureInfo.CurrentCulture))
                {
                    model.RieltaKey = e.Text.ToString();
                }
            };

            btnInCrowLun11m5.Checked = model.BtnInCrow;
            // CheckedChange also fires with false on the button that loses its check, so only the
            // newly checked button acts. The table is rebuilt because the extra rows change their
            // layout and buttons according to BtnOutCrow.
            btnInCrowLun11m5.CheckedChange += (sender, e) =>
            {
                if (e.IsChecked)
                {
                    model.BtnInCrow = e.IsChecked;
                    ReloadDataTable();
                }
            };
            btnOutCrowLun11m5.Checked = model.BtnOutCrow;
            btnOutCrowLun11m5.CheckedChange += (sender, e) =>
            {
                if (e.IsChecked)
                {
                    model.BtnOutCrow = e.IsChecked;
                    ReloadDataTable();
                }
            };

            // Builds the table for the first time once every top control is bound.
            ReloadDataTable();
        }

        /// <summary>
        /// Acts only on the QR request code with an Ok result and data. Setting the Text of the
        /// remembered identifier edit raises that edit's own text-change handler, which checks the
        /// value and stores it in the zone.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == MainActivity.QR_REQUEST_CODE && resultCode == (int) Result.Ok && data != null)
            {
                Barcode barcode = (Barcode)data.GetParcelableExtra(ScanActivity.BARCODE_KEY);
                MainActivity.Context.RunOnUiThread(() =>
                {
                    currQrEdit.Text = barcode.RawValue.ParseCrowIdFromQR();
                });
            }
        }

        /// <summary>
        /// Looks up every fixed control in the inflated layout and sets its localized text. This
        /// must run before LoadDataFromModel or UpdateUI, because both use these fields.
        /// </summary>
        private void Init()
        {
            zonesQuantityLabel = v.FindViewById<TextView>(Resource.Id.tvZonesQty);
            zonesQuantitySpinner = v.FindViewById<Spinner>(Resource.Id.spZonesQty);

            transmitterTypeLabel = v.FindViewById<TextView>(Resource.Id.tvTransmitterType);
            transmitterTypeText = v.FindViewById<TextView>(Resource.Id.tvTransmitterTypeValue);

            literaLabel = v.FindViewById<TextView>(Resource.Id.tvLitera);
            literaSpinner = v.FindViewById<Spinner>(Resource.Id.spLitera);

            manualSettingRadioNetCb = v.FindViewById<CheckBox>(Resource.Id.cbManualSettingRadioNet);
            manualSettingRadioNetLayout = v.FindViewById<LinearLayout>(Resource.Id.layoutManualSettingRadioNet);
            manualSettingRadioSettingNetLabel = v.FindViewById<TextView>(Resource.Id.tvManualSettingRadioSetting_Net);
            manualSettingRadioSettingNetEdit = v.FindViewById<EditText>(Resource.Id.etManualSettingRadioSetting_Net);
            manualSettingRadioSettingKeyLabel = v.FindViewById<TextView>(Resource.Id.tvManualSettingRadioSetting_Key);
            manualSettingRadioSettingKeyEdit = v.FindViewById<EditText>(Resource.Id.etManualSettingRadioSetting_Key);

            sensorSettingsGroupLun11m5 = v.FindViewById<LinearLayout>(Resource.Id.sensorSettingsGroupLun11m5);
            btnInCrowLun11m5 = v.FindViewById<RadioButton>(Resource.Id.btnInCrowLun11m5);
            btnOutCrowLun11m5 = v.FindViewById<RadioButton>(Resource.Id.btnOutCrowLun11m5);

            radiozonesTable = v.FindViewById<LinearLayout>(Resource.Id.radiozonesTable);

            literaLabel.Text = Languages.Language.Frequency;
            zonesQuantityLabel.Text = Languages.Language.NumberOfZones;

            transmitterTypeLabel.Text = Languages.Language.TransmitterType + ": ";
            transmitterTypeLabel.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            transmitterTypeText.SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            manualSettingRadioNetCb.Text = Languages.Language.UserConfigRadionetwork;
            manualSettingRadioSettingNetLabel.Text = Languages.Language.Network;
            manualSettingRadioSettingKeyLabel.Text = Languages.Language.Key;
            btnInCrowLun11m5.Text = Languages.Language.Internal;
            btnOutCrowLun11m5.Text = Languages.Language.External;

            // One text size from the Settings singleton is applied to these fixed labels and
            // edits. The table cells are created by UIHelper and do not receive it here.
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
        /// Runs for every property the model reports, whichever one it is, and only refreshes
        /// visibility.
        /// </summary>
        void Model_Updated(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Changes only visibility. The frequency controls are hidden every time. The manual
        /// network layout needs both model.IsRieltaSettings and a checked checkbox.
        /// </summary>
        private void UpdateUI()
        {
            manualSettingRadioNetCb.Visibility = model.IsRieltaSettings ? ViewStates.Visible : ViewStates.Gone;
            manualSettingRadioNetLayout.Visibility = model.IsRieltaSettings && manualSettingRadioNetCb.Checked ? ViewStates.Visible : ViewStates.Gone;
            literaLabel.Visibility = ViewStates.Gone;
            literaSpinner.Visibility = ViewStates.Gone;
            sensorSettingsGroupLun11m5.Visibility = model.IsCrowReciver ? ViewStates.Visible : ViewStates.Gone;
        }

        private void ReloadDataTable()
        {
            // The background task posts the whole rebuild to the UI thread, where the table is
            // cleared, headers and rows are built, and the loader is hidden. Posts run in the
            // order they were queued, so a later rebuild always replaces an earlier one.
            ShowLoader();
            Task.Factory.StartNew(() =>
            {
                MainActivity.Context.RunOnUiThread(() =>
                {
                    // Removing everything throws away the old header, the old scroll view and the
                    // old dataLayout, together with the handlers attached to those views.
                    // CreateDataRows then makes a new dataLayout.
                    radiozonesTable.RemoveAllViews();
                    CreateDataHeaders();
                    CreateDataRows();
                    HideLoader();
                });
            });
        }

        /// <summary>
        /// Cell weights of 0.5, 2, 1, 1, 1 and 1 add up to WIRELES_ZONES_WEIGHT_SUM. The order
        /// matches the data row: number, type, quiet, bypass, group, door bell.
        /// </summary>
        private void CreateDataHeaders()
        {
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.ZoneType, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Quiet, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Bypass, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Group, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.DoorBell, 1f);
            radiozonesTable.AddView(headerRow);
        }

        /// <summary>
        /// Runs inside the UI-thread post from ReloadDataTable. Activity.RunOnUiThread runs its
        /// action at once when called on the UI thread, so the posts below add views in the order
        /// they are written: main row, extra rows, separator. The count variable is each zone's
        /// index and is later stored in ListSelectedIndex.
        /// </summary>
        private void CreateDataRows()
        {
            int count = 0;

            ScrollView scrollLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out dataLayout);
            radiozonesTable.AddView(scrollLayout);

            List<View> headerViewList = new List<View>();
            // The old rows are gone after a rebuild, so the adapter and element lists are cleared
            // before they are filled again for the new rows.
            repeatersAdapterList.Clear();
            ajaxColumnElementList.Clear();
            crowVideoAdaptersList.Clear();

            foreach (var zone in model.WirelesZones)
            {
                // Same 6.5 weight total as the header row, so the data cells line up with the
                // header cells.
                LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);

                View numberTextCell;
                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.NumberTxt, 0.5f, out numberTextCell));
                (numberTextCell as TextView).SetTypeface(null, TypefaceStyle.Bold);
                var adapterType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                var adapterRepeater = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.RepeaterZonesNumbers);
                this.repeatersAdapterList.Add(adapterRepeater);

                // The bypass and silent checkboxes are created before the type spinner so the type
                // handler can capture them. They are added to the row after it.
                View bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass, (sender, e) =>
                {
                    zone.ArmReadyBypass = e.IsChecked;
                },
                false);

                View silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent, (sender, e) =>
                {
                    zone.Silent = e.IsChecked;
                },
                false);

                // The repeater spinner is created here but is not placed in this row.
                // GetAdditionalRowDataView adds its layout to the second data row, and only when
                // ShowRieltaRkiСolumn is true.
                View repeaterSpinner;
                View repeaterLayout = UIHelper.CreateSpinnerCell(MainActivity.Context, GetFirstRowAdditionalWeight(), adapterRepeater, zone.RepeaterZonesNumbers.IndexOf(zone.RepeaterZoneNumber), (sender, e) =>
                {
                    // Skips the initial selection event. A real change stores the chosen repeater
                    // zone number.
                    if (e.Position != zone.RepeaterZonesNumbers.IndexOf(zone.RepeaterZoneNumber))
                    {
                        zone.RepeaterZoneNumber = zone.RepeaterZonesNumbers[e.Position];
                    }
                }, out repeaterSpinner);
                repeaterSpinner.SetPadding(0, 0, 0, 0);
                repeaterSpinner.Enabled = zone.IsRepeaterEnabled;

                View comboBox_zoneType;
                // A new type can change which options apply to the zone. The handler reads back
                // bypass enablement, the silent value and its enablement, and the repeater list
                // from the zone, then selects the repeater entry again.
                dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, adapterType, zone.Types.IndexOf(zone.Type), (sender, e) =>
                {
                    if (e.Position != zone.Types.IndexOf(zone.Type))
                    {
                        zone.Type = zone.Types[e.Position];

                        bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                        (silentCheckbox as CheckBox).Checked = zone.Silent;
                        silentCheckbox.Enabled = zone.IsEnabledSilent;

                        // Every row's repeater adapter is filled with this zone's
                        // RepeaterZonesNumbers, not just the adapter of the row that changed.
                        UpdateRepeaterAdapters(zone.RepeaterZonesNumbers);
                        repeaterSpinner.Enabled = zone.IsRepeaterEnabled;
                        (repeaterSpinner as Spinner).SetSelection(zone.RepeaterZonesNumbers.IndexOf(zone.RepeaterZoneNumber));
                    }

                }, out comboBox_zoneType));
                comboBox_zoneType.SetPadding(0, 0, 0, 0);

                LinearLayout layout_silentCheckbox = UIHelper.CreateCellLayout(MainActivity.Context, 1f, silentCheckbox);
                dataRow.AddView(layout_silentCheckbox);
                // Enablement is set from the zone after creation, and again by the type handler
                // when the type changes.
                silentCheckbox.Enabled = zone.IsEnabledSilent;

                bypassCheckbox.Enabled = zone.IsArmReadyBypass;

                LinearLayout layout_bypassCheckbox = UIHelper.CreateCellLayout(MainActivity.Context, 1f, bypassCheckbox);
                dataRow.AddView(layout_bypassCheckbox);

                // The group is stored only when the text is between 1 and 16. It is then converted
                // with StringToByte, and the type adapter is refilled from zone.Types, so the type
                // choices follow the new group.
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1f, InputTypes.ClassNumber, 2, (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as View, 1, 16))
                    {
                        zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());
                        UIHelper.UpdateAdapter(adapterType, zone.Types);
                    }
                }));
                dataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 1f, (sender, e) =>
                {
                    zone.DoorBell = e.IsChecked;
                }));

                // The view is attached on the UI thread.
                MainActivity.Context.RunOnUiThread(() =>
                {
                    dataLayout.AddView(dataRow);
                });

                // The extra rows for this zone are added between its main row and the separator
                // that follows it.
                GetAdditionalRowDataView(zone, repeaterLayout, comboBox_zoneType, count);

                MainActivity.Context.RunOnUiThread(() =>
                {
                    dataLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
                });

                count++;
            }
        }

        /// <summary>
        /// Adds the per-zone rows under the main row: identifier, description, and optional
        /// repeater or sensor button, then the optional Ajax terminal rows and the settings button.
        /// Views are attached through RunOnUiThread.
        /// </summary>
        private void GetAdditionalRowDataView(WirelesZoneGroupViewModel zone, View repeaterLayout, View zoneTypeSpinner, int index)
        {
            // Total weight 9.5 when the sensor type column is shown. Without the repeater column,
            // 0.5 + 3 + 3 + 3 = 9.5. With it, 0.5 + 2 + 2 + 2 + 3 = 9.5. Otherwise the same cells
            // add up to 6.5.
            LinearLayout additionalHeaderRow1 = UIHelper.CreateRow(MainActivity.Context, model.ShowCrowColumns && model.BtnOutCrow ? 9.5f : WIRELES_ZONES_WEIGHT_SUM);
            additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));
            View identifierTextCell;
            additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Identifier, GetFirstRowAdditionalWeight(), out identifierTextCell));
            (identifierTextCell as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            View textCell_name;
            additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.ZoneDescription, GetFirstRowAdditionalWeight(), out textCell_name));
            (textCell_name as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            // The repeater header cell appears under the same flag that decides whether the
            // repeater layout is added to the data row, so header and data columns match.
            if (model.ShowRieltaRkiСolumn)
            {
                View textCell_rki;
                additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Repeater, GetFirstRowAdditionalWeight(), out textCell_rki));
                (textCell_rki as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            }

            View textCell_sensorTypeLabel;
            if (model.ShowCrowColumns && model.BtnOutCrow)
            {
                additionalHeaderRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.SensorType, 3, out textCell_sensorTypeLabel));
                (textCell_sensorTypeLabel as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            }

            MainActivity.Context.RunOnUiThread(() =>
            {
                dataLayout.AddView(additionalHeaderRow1);
            });

            // Uses the same total weight as the header row above it, so the data cells sit under
            // their labels.
            LinearLayout additionalDataRow1 = UIHelper.CreateRow(MainActivity.Context, model.ShowCrowColumns && model.BtnOutCrow ? 9.5f : WIRELES_ZONES_WEIGHT_SUM);
            View identifierEdit;
            // For a Crow receiver the identifier cell is one weight narrower, leaving room for the
            // QR button of weight 1. Example without the repeater column: 0.5 + (3 - 1) + 1 + 3 =
            // 6.5.
            float widthEditIdentifier = model.IsCrowReciver ? GetFirstRowAdditionalWeight() - 1 : GetFirstRowAdditionalWeight();
            additionalDataRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));
            // Crow receivers edit NewWirelesZoneID as a number. Other receivers edit WirelesZoneID
            // as text. The handler picks the check and the target property by the same flag.
            additionalDataRow1.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.IsCrowReciver ? zone.NewWirelesZoneID : zone.WirelesZoneID, widthEditIdentifier, model.IsCrowReciver ? InputTypes.ClassNumber : InputTypes.ClassText, 8, (object sender, TextChangedEventArgs e) =>
            {
                // Collects every zone's number and NewWirelesZoneID so CheckValueExists can check
                // the edited value against the other zones. The edited zone's Number is passed
                // along with them.
                List<NumValue> dataNumValues = model.WirelesZones.Select(z => new NumValue() { Num = z.Number, Value = z.NewWirelesZoneID }).ToList();
                // Crow receivers use the duplicate check. Other receivers use the hex rule under
                // the current UI culture.
                bool isCrowIdValid = model.IsCrowReciver ? ValidateHelper.CheckValueExists(sender as EditText, dataNumValues, zone.Number) : ValidateHelper.HexValueARule(sender as EditText, CultureInfo.CurrentUICulture);
                if (isCrowIdValid)
                {
                    if (model.IsCrowReciver)
                    {
                        if ((zone.NewWirelesZoneID != e.Text.ToString()))
                        {
                            zone.NewWirelesZoneID = e.Text.ToString();
                        }
                    }
                    else
                    {
                        // A non-Crow identifier must also pass ValidateLength with 8 before it is
                        // stored. Both branches write only when the text differs from the stored
                        // value.
                        if ( (ValidateHelper.ValidateLength(sender as EditText, 8)) && (zone.WirelesZoneID != e.Text.ToString()) )
                        {
                            zone.WirelesZoneID = e.Text.ToString();
                        }
                    }
                }
            }, out identifierEdit));

            // The QR button starts ScanActivity for a result and remembers this row's identifier
            // edit. The result comes back later through OnActivityResult, which fills that edit.
            if (model.IsCrowReciver) // QR-code scan button
            {
                View bntCell_qrscan;
                additionalDataRow1.AddView(UIHelper.CreateButtonCell(MainActivity.Context, "QR", 1f, null, out bntCell_qrscan));
                (bntCell_qrscan as Button).Click += async (object a, EventArgs e) =>
                {
                    Intent intent = new Intent(MainActivity.Context, typeof(ScanActivity));
                    StartActivityForResult(intent, MainActivity.QR_REQUEST_CODE);
                    currQrEdit = identifierEdit as EditText;
                };
            }

            // The zone description is stored only when ValidateCharacters accepts the text.
            additionalDataRow1.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, GetFirstRowAdditionalWeight(), InputTypes.ClassText, 15, (sender, e) =>
            {
                if (ValidateHelper.ValidateCharacters(sender as EditText))
                {
                    zone.TextSms = e.Text.ToString();
                }
            }));
            // This is the spinner cell built in CreateDataRows. Its selection handler is already
            // attached.
            if (model.ShowRieltaRkiСolumn)
            {
                additionalDataRow1.AddView(repeaterLayout);
            }

            // The sensor settings button needs a Crow receiver with the external option chosen.
            // The header row above checks ShowCrowColumns instead.
            if (model.IsCrowReciver && model.BtnOutCrow) // сonfigure sensor 
            {
                View btnCell_crowVideoLayout;
                additionalDataRow1.AddView(UIHelper.CreateButtonCell(MainActivity.Context, MainActivity.Context.GetString(Resource.String.sensorSettings), 3f,
                    null,
                    out btnCell_crowVideoLayout));
                (btnCell_crowVideoLayout as Button).Click += (object sender, EventArgs e) =>
                {
                    // The row index is stored before the dialog is built, because the dialog reads
                    // model-level values such as SensorType as soon as it is created.
                    model.ListSelectedIndex = index;
                    var dataBLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Vertical);
                    dataBLayout.SetPadding(0, 0, 0, 5);
                    // CreateCrowHeaderLayout fills dataBLayout through UpdateCrowDataLayout, and
                    // both views go into the TableFragment that is shown as a dialog.
                    var crowVideoTable = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateCrowHeaderLayout(string.Format(Languages.Language.SensorSettings, zone.Number.ToString()), dataBLayout), dataBLayout);
                    crowVideoTable.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
                };
            }

            MainActivity.Context.RunOnUiThread(() =>
            {
                dataLayout.AddView(additionalDataRow1);
            });

            // Each of the three Ajax cells has weight 6.5 * 2 / 6.5 = 2, so 0.5 + 2 + 2 + 2 fills
            // the 6.5 row.
            if (model.ShowAjaxColumns)
            {
                var second_header_row_layout = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);
                second_header_row_layout.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));

                View textCell_doorbell;
                // This header cell is kept in ajaxColumnElementList. UpdateAjaxColumnsAdapters
                // switches its text between EnableTerminal and TerminalDescription.
                second_header_row_layout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.EnableTerminal, WIRELES_ZONES_WEIGHT_SUM * 2f / 6.5f, out textCell_doorbell));
                (textCell_doorbell as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
                View textCell_alarm;
                second_header_row_layout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Inversion, WIRELES_ZONES_WEIGHT_SUM * 2f / 6.5f, out textCell_alarm));
                (textCell_alarm as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
                View textCell_sensivity;
                second_header_row_layout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Sensitivity, WIRELES_ZONES_WEIGHT_SUM * 2f / 6.5f, out textCell_sensivity));
                (textCell_sensivity as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                MainActivity.Context.RunOnUiThread(() =>
                {
                    dataLayout.AddView(second_header_row_layout);
                });

                LinearLayout second_row_layout = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);
                second_row_layout.AddView(UIHelper.CreateTextCell(MainActivity.Context, string.Empty, 0.5f));
                View comboBox_terminal;
                SpinnerAdapter adapterNumbers = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.TerminalZonesNumbers);
                // Choosing a terminal zone can affect other zones, so after the value is stored,
                // UpdateAjaxColumnsAdapters refreshes the Ajax cells of every zone from the model.
                second_row_layout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM * 2f / 6.5f, adapterNumbers, zone.TerminalZonesNumbers.IndexOf(zone.TerminalZoneNumber),
                (sender, e) =>
                {
                    if (e.Position != zone.TerminalZonesNumbers.IndexOf(zone.TerminalZoneNumber))
                    {
                        zone.TerminalZoneNumber = zone.TerminalZonesNumbers[e.Position];
                        UpdateAjaxColumnsAdapters();
                    }
                },
                out comboBox_terminal));
                comboBox_terminal.SetPadding(0, 0, 0, 0);
                // Starts disabled unless the zone reports the terminal as enabled. The refresh
                // pass sets it again later.
                comboBox_terminal.Enabled = zone.IsTerminalEnabled;

                View NONCSwitch;
                // The switch shows the InversionNO and InversionNС texts for its two states and
                // writes zone.Inverse on each toggle.
                second_row_layout.AddView(UIHelper.CreateSwitchCell(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM * 2f / 6.5f, Languages.Language.InversionNO, Languages.Language.InversionNС, zone.Inverse, (sender, e) => { zone.Inverse = e.IsChecked; }, out NONCSwitch));
                NONCSwitch.Enabled = zone.IsInverseEnabled;

                View comboBox_sense;
                SpinnerAdapter adapterSense = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.SensivityList);
                second_row_layout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM * 2f / 6.5f, adapterSense, zone.SensivityList.IndexOf(zone.Sensivity),
                (sender, e) =>
                {
                    if (e.Position != zone.SensivityList.IndexOf(zone.Sensivity))
                    {
                        zone.Sensivity = zone.SensivityList[e.Position];
                    }
                },
                out comboBox_sense));
                comboBox_sense.SetPadding(0, 0, 0, 0);


                // The checked state is set again from the zone in the same post that adds the row.
                MainActivity.Context.RunOnUiThread(() =>
                {
                    (NONCSwitch as Switch).Checked = zone.Inverse;
                    dataLayout.AddView(second_row_layout);
                });

                // Links the zone number to its type spinner, terminal label, terminal spinner and
                // inversion switch, so the refresh pass can find this row's cells.
                ajaxColumnElementList.Add(new AjaxColumnElement() { ZoneNum = zone.Number, ZoneTypeSpinner = zoneTypeSpinner, IdentifierEdit = identifierEdit, ExtraEntryLabel = textCell_doorbell, ExtraEntrySpinner = comboBox_terminal, NONCSwitch = NONCSwitch });
            }

            // A full-width button of weight 6.5 that opens the sensor settings dialog for this
            // zone.
            if (model.IsLunRSettings) // LUN21 sensor configure button 
            {
                LinearLayout additionalHeaderRow_lunR = UIHelper.CreateRow(MainActivity.Context, WIRELES_ZONES_WEIGHT_SUM);
                View btnCell_LunRSensorSettings;
                additionalHeaderRow_lunR.AddView(UIHelper.CreateButtonCell(MainActivity.Context, Languages.Language.Settings, WIRELES_ZONES_WEIGHT_SUM,
                new EventHandler((object sender, EventArgs e) =>
                {
                    // As with the other sensor button, the index is stored first, because the
                    // dialog reads SensorTypeLunR and its related values while it is built.
                    model.ListSelectedIndex = index;
                    var dataLunRLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Vertical);
                    dataLunRLayout.SetPadding(0, 0, 0, 5);
                    var sensorSettingsTable = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateLunRSettingsHeaderLayout(string.Format(Languages.Language.SensorSettings, zone.Number.ToString()), dataLunRLayout), dataLunRLayout);
                    sensorSettingsTable.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
                }),
                out btnCell_LunRSensorSettings));
                (btnCell_LunRSensorSettings as Button).LayoutParameters = UIHelper.DefaultLayoutParam;

                MainActivity.Context.RunOnUiThread(() =>
                {
                    dataLayout.AddView(additionalHeaderRow_lunR);
                });
            }
        }

        /// <summary>
        /// Gives the weight of the identifier, description and repeater cells. With the repeater
        /// column there are three cells of 6.5 * 2 / 6.5 = 2. Without it there are two cells of 3.
        /// </summary>
        private float GetFirstRowAdditionalWeight()
        {
            if (model.ShowRieltaRkiСolumn)
            {
                return WIRELES_ZONES_WEIGHT_SUM * 2 / 6.5f;
            }

            return WIRELES_ZONES_WEIGHT_SUM * 3 / 6.5f;
        }

        /// <summary>
        /// The same list goes into every adapter, so after a type change all rows offer the
        /// repeater choices of the zone that changed.
        /// </summary>
        private void UpdateRepeaterAdapters(List<string> data)
        {
            foreach (var adapter in repeatersAdapterList)
            {
                UIHelper.UpdateAdapter(adapter, data);
            }
        }

        private void UpdateCrowVideoAdapters(List<string> data)
        {
            foreach (var adapter in crowVideoAdaptersList)
            {
                UIHelper.UpdateAdapter(adapter, data);
            }
        }

        /// <summary>
        /// Walks the zones and, for each one, finds the element with the same number. The inner
        /// loop stops at the first match, and zones with no element are skipped. It refills the
        /// type and terminal adapters, relabels the terminal header, selects the terminal again,
        /// and sets the switch's enabled and checked state.
        /// </summary>
        private void UpdateAjaxColumnsAdapters()
        {
            for (int i = 0; i < model.WirelesZones.Count; i++)
            {
                var zoneItem = model.WirelesZones[i];
                foreach (var column in ajaxColumnElementList)
                {
                    if (column.ZoneNum == zoneItem.Number)
                    {
                        UIHelper.UpdateAdapter((column.ZoneTypeSpinner as Spinner).Adapter as SpinnerAdapter, zoneItem.Types);
                        (column.ExtraEntryLabel as TextView).Text = zoneItem.TerminalDescription ? Languages.Language.TerminalDescription : Languages.Language.EnableTerminal;
                        column.ExtraEntrySpinner.Enabled = zoneItem.IsTerminalEnabled;
                        UIHelper.UpdateAdapter((column.ExtraEntrySpinner as Spinner).Adapter as SpinnerAdapter, zoneItem.TerminalZonesNumbers);
                        (column.ExtraEntrySpinner as Spinner).SetSelection(zoneItem.TerminalZonesNumbers.IndexOf(zoneItem.TerminalZoneNumber));
                        column.NONCSwitch.Enabled = zoneItem.IsInverseEnabled;
                        (column.NONCSwitch as Switch).Checked = zoneItem.Inverse;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Required by ITableFragmentListener. Nothing is saved or refreshed when a dialog closes.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
        }

        /// <summary>
        /// Builds the dialog header: a bold title and a centred row holding the sensor type
        /// spinner, the video label and the video number spinner. It ends by filling the given data
        /// layout. The video views are declared as null first so the sensor type handler, created
        /// earlier, can use them after they are assigned.
        /// </summary>
        private View CreateCrowHeaderLayout(string title, View dataLayout)
        {
            // LUN 11M5
            View sensorTypeLabel = null;
            View sensorTypeSpinner = null;
            View videoNumLabel = null;
            View videoNumSpinner = null;

            LinearLayout mainLayout = UIHelper.CreateLayout(MainActivity.Context, (Android.Widget.Orientation.Vertical));
           
            LinearLayout layoutTitle = UIHelper.CreateRow(MainActivity.Context, 1);
            View titleCell;
            layoutTitle.AddView(UIHelper.CreateTextCell(MainActivity.Context, title, 1, out titleCell));
            (titleCell as TextView).SetTypeface(null, TypefaceStyle.Bold);
            mainLayout.AddView(layoutTitle);

            LinearLayout headerRowSpinners = UIHelper.CreateRow(MainActivity.Context, 0f);
            headerRowSpinners.LayoutParameters = UIHelper.DefaultLayoutParam;
            headerRowSpinners.SetGravity(GravityFlags.Center);

            sensorTypeLabel = UIHelper.CreateText(MainActivity.Context, Languages.Language.SensorType);
            sensorTypeLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            sensorTypeLabel.SetPadding(0, 0, 10, 0);
            headerRowSpinners.AddView(sensorTypeLabel);

            SpinnerAdapter wirelessSensorTypeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WrlsSensorTypeList);
            SpinnerAdapter wirelessN_vCrowAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.CrowNumbersList);
            sensorTypeSpinner = UIHelper.CreateSpinner(MainActivity.Context, wirelessSensorTypeAdapter, model.WrlsSensorTypeList.IndexOf(model.SensorType), (sender, e) =>
            {
                // On a real type change, the video controls are shown only for the video type and
                // the video spinner goes back to position 0. The settings area below is then
                // rebuilt for the new type.
                if (e.Position != model.WrlsSensorTypeList.IndexOf(model.SensorType))
                {
                    model.SensorType = model.WrlsSensorTypeList[e.Position];
                    if (videoNumLabel != null && videoNumSpinner != null)
                    {
                        videoNumLabel.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;
                        videoNumSpinner.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;
                    }
                    if (videoNumSpinner != null)
                    {
                        (videoNumSpinner as Spinner).SetSelection(0);
                    }
                    UpdateCrowDataLayout(dataLayout);
                }
            });
            sensorTypeSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            sensorTypeSpinner.SetPadding(0, 0, 10, 0);
            headerRowSpinners.AddView(sensorTypeSpinner);

            videoNumLabel = UIHelper.CreateText(MainActivity.Context, "#Video");
            videoNumLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            videoNumLabel.SetPadding(0, 0, 10, 0);
            videoNumLabel.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;   // LUN11m5
            headerRowSpinners.AddView(videoNumLabel);

            // A new video number is stored in CrowNumber, and the settings area is rebuilt.
            videoNumSpinner = UIHelper.CreateSpinner(MainActivity.Context, wirelessN_vCrowAdapter, model.CrowNumbersList.IndexOf(model.CrowNumber), (sender, e) =>
            {
                if (e.Position != model.CrowNumbersList.IndexOf(model.CrowNumber))
                {
                    model.CrowNumber = model.CrowNumbersList[e.Position];
                    UpdateCrowDataLayout(dataLayout);
                }
            });
            videoNumSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            videoNumSpinner.SetPadding(0, 0, 0, 0);
            videoNumSpinner.Visibility = model.IsVideoSensorType ? ViewStates.Visible : ViewStates.Gone;     // LUN11m5
            headerRowSpinners.AddView(videoNumSpinner);

            mainLayout.AddView(headerRowSpinners);
            mainLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // Fills the settings area once, for the sensor type the model currently holds.
            UpdateCrowDataLayout(dataLayout);

            return mainLayout;
        }

        /// <summary>
        /// Clears the area and adds the view for the first sensor type flag that is true. The video
        /// view also needs ShadingVideGroupBox. If no flag matches, the area stays empty.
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
            else if (model.IsVideoSensorType && model.ShadingVideGroupBox)   // LUN11m5
            {
                (dataLayout as LinearLayout).AddView(CreateVideoView());
            }
        }

        /// <summary>
        /// Two columns of weight 1 in a row of weight 2: a pulse count spinner and a sensitivity
        /// spinner, with a pet immunity checkbox below. Newlines are removed from the NumberPulses
        /// text so the header stays on one line.
        /// </summary>
        private View CreatePIRView()
        {
            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, (Android.Widget.Orientation.Vertical));

            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 2f);
            headerRow.SetGravity(GravityFlags.Center);
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.NumberPulses.Replace("\n", string.Empty), 1f));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Sensitivity, 1f));
            layout.AddView(headerRow);

            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 2f);
            dataRow.SetGravity(GravityFlags.Center);
            View pirPulsesSpinner;
            View pirGainSpinner;
            SpinnerAdapter pulsesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.PirPulseList);
            SpinnerAdapter sensitivityAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.PirGainList);

            // Each spinner handler ignores the initial selection event and writes only when the
            // user picks a different entry.
            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, pulsesAdapter, model.PirPulseList.IndexOf(model.PirPulse), (sender, e) =>
            {
                if (e.Position != model.PirPulseList.IndexOf(model.PirPulse))
                {
                    model.PirPulse = model.PirPulseList[e.Position];
                }
            }, out pirPulsesSpinner));
            pirPulsesSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;

            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, sensitivityAdapter, model.PirGainList.IndexOf(model.PirGain), (sender, e) =>
            {
                if (e.Position != model.PirGainList.IndexOf(model.PirGain))
                {
                    model.PirGain = model.PirGainList[e.Position];
                }
            }, out pirGainSpinner));
            pirGainSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;

            layout.AddView(dataRow);

            layout.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.PetImmune, model.PirPetImmune, (sender, e) =>
            {
                model.PirPetImmune = e.IsChecked;
            }, false));
            layout.SetPadding(0, 5, 0, 0);

            return layout;
        }

        /// <summary>
        /// Lays out the internal and external checkboxes, the Combine label and the logic spinner.
        /// The spinner is created first so both checkbox handlers can re-enable or disable it from
        /// IsEnableMagnetLogic right after storing their value.
        /// </summary>
        private View CreateMagnetView()
        {
            View logicLabel;
            View internalCb;
            View externalCb;

            LinearLayout dataLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Horizontal);
            SpinnerAdapter logicAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.MagnetLogicList);
            View logicSpinner = UIHelper.CreateSpinner(MainActivity.Context, logicAdapter, model.MagnetLogicList.IndexOf(model.MagnetLogic), (sender, e) =>
            {
                if (e.Position != model.MagnetLogicList.IndexOf(model.MagnetLogic))
                {
                    model.MagnetLogic = model.MagnetLogicList[e.Position];
                }
            });
            logicSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            logicSpinner.Enabled = model.IsEnableMagnetLogic;

            internalCb = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.Internal1, model.MagnetInternal, (sender, e) =>
            {
                model.MagnetInternal = e.IsChecked;
                logicSpinner.Enabled = model.IsEnableMagnetLogic;
            }, false);
            internalCb.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            dataLayout.AddView(internalCb);

            externalCb = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.External1, model.MagnetExternal, (sender, e) =>
            {
                model.MagnetExternal = e.IsChecked;
                logicSpinner.Enabled = model.IsEnableMagnetLogic;
            }, false);
            externalCb.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            dataLayout.AddView(externalCb);

            logicLabel = UIHelper.CreateText(MainActivity.Context, Languages.Language.Combine);
            logicLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            // The 120-pixel left padding separates the label from the two checkboxes in this
            // horizontal layout.
            logicLabel.SetPadding(120, 0, 15, 0);
            dataLayout.AddView(logicLabel);

            dataLayout.AddView(logicSpinner);

            return dataLayout;
        }

        /// <summary>
        /// Two independent checkboxes that store SmokeCheck and HeatCheck.
        /// </summary>
        private View CreateSmokeView()
        {
            View smokeCb;
            View heatCb;

            LinearLayout dataLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Horizontal);

            smokeCb = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.Smoke, model.SmokeCheck,
                (sender, e) =>
                {
                    model.SmokeCheck = e.IsChecked;
                }, false);
            smokeCb.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            dataLayout.AddView(smokeCb);

            heatCb = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.HighTemperature, model.HeatCheck,
                (sender, e) =>
                {
                    model.HeatCheck = e.IsChecked;
                }, false);
            heatCb.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            dataLayout.AddView(heatCb);

            return dataLayout;
        }

        /// <summary>
        /// A header row and a data row, each of weight 4 with four cells of weight 1. The spinners
        /// set vibration, shock, break sensitivity and the combine logic, and each writes only when
        /// the user picks a different entry.
        /// </summary>
        private View CreateGlassView()
        {
            LinearLayout dataLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Vertical);

            SpinnerAdapter vibration_adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassVibrationList);
            SpinnerAdapter impact_adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassFallList);
            SpinnerAdapter break_adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassBreakList);
            SpinnerAdapter logic_adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.GlassLogicList);

            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 4);
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.VibrationSensitivity, 1));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.ShockSensitivity, 1));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.BreakSensitivity, 1));
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Combine, 1));
            dataLayout.AddView(headerRow);

            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 4);
            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, vibration_adapter, model.GlassVibrationList.IndexOf(model.GlassVibration), (sender, e) =>
            {
                if (e.Position != model.GlassVibrationList.IndexOf(model.GlassVibration))
                {
                    model.GlassVibration = model.GlassVibrationList[e.Position];
                }
            }));
            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, impact_adapter, model.GlassFallList.IndexOf(model.GlassFall), (sender, e) =>
            {
                if (e.Position != model.GlassFallList.IndexOf(model.GlassFall))
                {
                    model.GlassFall = model.GlassFallList[e.Position];
                }
            }));
            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, break_adapter, model.GlassBreakList.IndexOf(model.GlassBreak), (sender, e) =>
            {
                if (e.Position != model.GlassBreakList.IndexOf(model.GlassBreak))
                {
                    model.GlassBreak = model.GlassBreakList[e.Position];
                }
            }));
            dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, logic_adapter, model.GlassLogicList.IndexOf(model.GlassLogic), (sender, e) =>
            {
                if (e.Position != model.GlassLogicList.IndexOf(model.GlassLogic))
                {
                    model.GlassLogic = model.GlassLogicList[e.Position];
                }
            }));

            dataLayout.AddView(dataRow);
            dataLayout.SetPadding(0, 5, 0, 0);

            return dataLayout;
        }

        /// <summary>
        /// The first row has weight 10: the alarm checkbox 2, plus four label-and-spinner pairs at
        /// 1 + 1 each. One adapter over ZonesNumbers feeds all four spinners, which set Zone1 to
        /// Zone4. Below come a footer of four group checkboxes of weight 1 each and the groups
        /// table from UIHelper.
        /// </summary>
        private View CreateVideoView()
        {
            LinearLayout dataLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Vertical);

            LinearLayout videoDescriptionLayout = UIHelper.CreateRow(MainActivity.Context, 10);

            videoDescriptionLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Languages.Language.AlarmInZones, model.ZoneAlarm, 2, (sender, e) =>
            {
                model.ZoneAlarm = e.IsChecked;
            }));

            SpinnerAdapter VD_adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.ZonesNumbers);
            videoDescriptionLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Zone3, 1));
            videoDescriptionLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, VD_adapter, model.ZonesNumbers.IndexOf(model.Zone1), (sender, e) =>
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone1))
                {
                    model.Zone1 = model.ZonesNumbers[e.Position];
                }
            }));

            videoDescriptionLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Zone3, 1));
            videoDescriptionLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, VD_adapter, model.ZonesNumbers.IndexOf(model.Zone2), (sender, e) =>
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone2))
                {
                    model.Zone2 = model.ZonesNumbers[e.Position];
                }
            }));

            videoDescriptionLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Zone3, 1));
            videoDescriptionLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, VD_adapter, model.ZonesNumbers.IndexOf(model.Zone3), (sender, e) =>
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone3))
                {
                    model.Zone3 = model.ZonesNumbers[e.Position];
                }
            }));

            videoDescriptionLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Zone3, 1));
            videoDescriptionLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, VD_adapter, model.ZonesNumbers.IndexOf(model.Zone4), (sender, e) =>
            {
                if (e.Position != model.ZonesNumbers.IndexOf(model.Zone4))
                {
                    model.Zone4 = model.ZonesNumbers[e.Position];
                }
            }));

            dataLayout.AddView(videoDescriptionLayout);

            dataLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            LinearLayout layout_tableFooter = UIHelper.CreateRow(MainActivity.Context, 4f);
            layout_tableFooter.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Languages.Language.GroupAlarm, model.GroupAlarm, 1f, (sender, e) => { model.GroupAlarm = e.IsChecked; }));
            layout_tableFooter.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Languages.Language.GroupsArmed, model.GroupArmed, 1f, (sender, e) => { model.GroupArmed = e.IsChecked; }));
            layout_tableFooter.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Languages.Language.GroupsOpen, model.GroupOpen, 1f, (sender, e) => { model.GroupOpen = e.IsChecked; }));
            layout_tableFooter.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Languages.Language.GroupsFire, model.GroupFire, 1f, (sender, e) => { model.GroupFire = e.IsChecked; }));
            dataLayout.AddView(layout_tableFooter);

            dataLayout.AddView(UIHelper.CreateGroupsTableHeaderLayout());
            dataLayout.AddView(UIHelper.CreateGroupsTableDataLayout(model));

            return dataLayout;
        }

        /// <summary>
        /// Same layout as the Crow dialog header, with a single sensor type spinner over
        /// WrlsSensorTypeLunRList. The spinner row is added to mainLayout before its children;
        /// views added later still appear in it.
        /// </summary>
        private View CreateLunRSettingsHeaderLayout(string title, View dataLayout)  // LUN 21 Sensor's settings
        {
            View sensorTypeLabel = null;
            View sensorTypeSpinner = null;

            LinearLayout mainLayout = UIHelper.CreateLayout(MainActivity.Context, (Android.Widget.Orientation.Vertical));
                          
            LinearLayout layoutTitle = UIHelper.CreateRow(MainActivity.Context, 1);
            View titleCell;
            layoutTitle.AddView(UIHelper.CreateTextCell(MainActivity.Context, title, 1, out titleCell));
            (titleCell as TextView).SetTypeface(null, TypefaceStyle.Bold);
            mainLayout.AddView(layoutTitle);
                         
            LinearLayout headerRowSpinners = UIHelper.CreateRow(MainActivity.Context, 0f);
            headerRowSpinners.LayoutParameters = UIHelper.DefaultLayoutParam;
            headerRowSpinners.SetGravity(GravityFlags.Center);
            mainLayout.AddView(headerRowSpinners);
            mainLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            sensorTypeLabel = UIHelper.CreateText(MainActivity.Context, Languages.Language.SensorType);
            sensorTypeLabel.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            sensorTypeLabel.SetPadding(0, 0, 10, 0);
            headerRowSpinners.AddView(sensorTypeLabel);

            SpinnerAdapter wirelessSensorLunRTypeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WrlsSensorTypeLunRList);
            sensorTypeSpinner = UIHelper.CreateSpinner(MainActivity.Context, wirelessSensorLunRTypeAdapter, model.WrlsSensorTypeLunRList.IndexOf(model.SensorTypeLunR), (sender, e) =>
            {
                // A real type change stores SensorTypeLunR and rebuilds the settings area for that
                // type.
                if (e.Position != model.WrlsSensorTypeLunRList.IndexOf(model.SensorTypeLunR))
                {
                    model.SensorTypeLunR = model.WrlsSensorTypeLunRList[e.Position];
                    UpdateLunRSettingsDataLayout(dataLayout);
                }
            });
            sensorTypeSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            sensorTypeSpinner.SetPadding(0, 0, 10, 0);
            headerRowSpinners.AddView(sensorTypeSpinner);

            UpdateLunRSettingsDataLayout(dataLayout);

            return mainLayout;
        }

        /// <summary>
        /// Only the PIR type has a settings view. For any other type the area is left empty.
        /// </summary>
        private void UpdateLunRSettingsDataLayout(View dataLayout)   // LUN 21 Sensor's settings
        {
            (dataLayout as LinearLayout).RemoveAllViews();
            if (model.IsPirR_LunR_SensorType)
            {
                (dataLayout as LinearLayout).AddView(CreateLunR_PIRView());
            }
        }

        /// <summary>
        /// A header cell showing model.HeaderName, then a row with the AnimalFilter label and a
        /// spinner that sets PirR_LunR_Stability when the user picks a different entry.
        /// </summary>
        private View CreateLunR_PIRView()               // LUN 21 Sensor PIR settings
        {
            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, (Android.Widget.Orientation.Vertical));

            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 1f);
            headerRow.SetGravity(GravityFlags.Center);
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, model.HeaderName, 1f));
            layout.AddView(headerRow);

            SpinnerAdapter STABILITYAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.PirR_LunR_StabilityList);

            LinearLayout layout2 = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Horizontal);

            View TextView1 = UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.AnimalFilter);
            TextView1.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            layout2.AddView(TextView1);

            View STABILITYSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, STABILITYAdapter, model.PirR_LunR_StabilityList.IndexOf(model.PirR_LunR_Stability), (sender, e) =>
            {
                if (e.Position != model.PirR_LunR_StabilityList.IndexOf(model.PirR_LunR_Stability))
                {
                    model.PirR_LunR_Stability = model.PirR_LunR_StabilityList[e.Position];
                }
            });

            STABILITYSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            STABILITYSpinner.SetPadding(15, 0, 0, 0);

            layout2.AddView(STABILITYSpinner);
            layout.AddView(layout2);
            layout.SetPadding(0, 5, 0, 0);

            return layout;
        }

        //Nested class
        private class AjaxColumnElement
        {
            /// <summary>
            /// Holds a zone Number, matched against model.WirelesZones in UpdateAjaxColumnsAdapters
            /// to find the row's cells.
            /// </summary>
            public int ZoneNum { get; set; }
            public View IdentifierEdit { get; set; }
            public View ZoneTypeSpinner { get; set; }
            /// <summary>
            /// The terminal header cell. The refresh pass sets its text according to the zone's
            /// TerminalDescription flag.
            /// </summary>
            public View ExtraEntryLabel { get; set; }
            public View ExtraEntrySpinner { get; set; }
            public View NONCSwitch { get; set; }
        }
    }
}
