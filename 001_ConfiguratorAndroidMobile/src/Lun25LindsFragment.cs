/*
 * Shows the lind settings of a LindsViewModel and writes every edit straight into the model: two
 * global checkboxes, a status label, and a table with one row per LindGroupViewModel. OnCreateView
 * inflates the layout and Init looks up the controls. OnResume then takes the model from
 * currentViewModel, calls Update on it and fills the screen through LoadDataFromModel, which runs
 * while the "resume" argument is true or absent. LoadTable rebuilds the whole table each time it
 * is called: a fixed header row, then a scrolling list of rows whose cell weights add up to
 * LINDS_WEIGHT_SUM. Each row's handlers capture the row's own view variables, so a type change can
 * refresh the visibility of the other cells and the group list. The zones icon opens a
 * TableFragment whose header and zone rows are built on each click from that lind's zones, with
 * similar per-zone handlers.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using NorbeRex.Lun25.ViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun25LindsFragment : BaseFragment, ITableFragmentListener
    {
        private TextView lindPossibleLabel;
        private CheckBox isFaultNotificationCb;
        private CheckBox isDuplicatingSirenCb;
        private LinearLayout lindsTable;
        /// <summary>
        /// Set in OnResume from currentViewModel. LoadDataFromModel and every handler built from it
        /// dereference it, so no data may be loaded while it is null.
        /// </summary>
        private LindsViewModel model;

        /// <summary>
        /// Sum of the column weights of a lind row: 1+2+1+1+2+1+1+1+1 = 11, in the header and in
        /// each data row alike, so data columns line up under their headers. Changing any cell
        /// weight means changing this sum too.
        /// </summary>
        const float LINDS_WEIGHT_SUM = 11f;
        /// <summary>
        /// Column weight sum of the zone table. The header is 1+1+1+1+2+1 = 7, and each zone's
        /// three rows also add up to 7: 1+1+1+1+2+1, 1+3+3 and 1+3+3.
        /// </summary>
        const float LIND_ZONES_WEIGHT_SUM = 7f;
        /// <summary>
        /// Used both as the tag passed into TableFragment and as the fragment manager tag when the
        /// zones table is shown.
        /// </summary>
        string LIND_ZONES_TAG = "LindZonesTag";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inflated view is stored in v, and Init reads every control from it. Init
            // therefore runs here, before OnResume loads any data into those controls.
            v = inflater.Inflate(Resource.Layout.lun25_lind, container, false);
            this.Init();

            return v;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The "resume" argument defaults to true when absent, so the first resume loads. It is
            // set to false before loading, so later resumes skip Update and the rebuild and leave
            // the current views as they are.
            if (!Arguments.GetBoolean("resume", true))
                return;
            Arguments.PutBoolean("resume", false);

            try
            {
                // If currentViewModel is not a LindsViewModel, the cast gives null and the screen
                // stays unfilled. Update runs on the model before its values are copied into the
                // views.
                model = currentViewModel as LindsViewModel;
                if (model is null)
                    return;

                model.Update();
                this.LoadDataFromModel();
            }
            catch
            {

            }
        }

        protected override void LoadDataFromModel()
        {
            // The label is refreshed first. Each checkbox then gets its Checked value before its
            // handler is attached, so the initial assignment does not write back into the model.
            // From then on each toggle writes straight to the model property.
            UpdatePossibleLabel();

            isFaultNotificationCb.Checked = model.CheckLindNotifSound;
            isFaultNotificationCb.CheckedChange += (sender, e) =>
            {
                model.CheckLindNotifSound = e.IsChecked;
            };

            isDuplicatingSirenCb.Checked = model.KeyboardSirenEnable;
            isDuplicatingSirenCb.CheckedChange += (sender, e) =>
            {
                model.KeyboardSirenEnable = e.IsChecked;
            };

            // LoadTable comes last and reads model.Linds, so the table reflects the model as it
            // stands after Update.
            LoadTable();
        }

        public void OnTableFragmentClose(View sender) { }

        private void Init()
        {
            // Init only looks up views and sets their texts and sizes. It touches no model, so it
            // can run before the model is known.
            lindPossibleLabel = v.FindViewById<TextView>(Resource.Id.lindPossibleLabel);

            isFaultNotificationCb = v.FindViewById<CheckBox>(Resource.Id.isFaultNotificationCb);
            isDuplicatingSirenCb = v.FindViewById<CheckBox>(Resource.Id.isDuplicatingSirenCb);

            isFaultNotificationCb.Text = Languages.Language.LindNotificationSound9M3;
            isDuplicatingSirenCb.Text = Languages.Language.SirenKeyboard1;

            lindsTable = v.FindViewById<LinearLayout>(Resource.Id.lindsTable);

            // The text size is read from the shared Settings instance once, when the view is
            // created.
            lindPossibleLabel.TextSize = Settings.GetInstance().TextSize;
            isFaultNotificationCb.TextSize = Settings.GetInstance().TextSize;
            isDuplicatingSirenCb.TextSize = Settings.GetInstance().TextSize;
        }

        private void LoadTable()
        {
            // Clearing first means a repeated call replaces the table rather than appending a
            // second header and row list below the first.
            lindsTable.RemoveAllViewsInLayout();

            CreateDataHeaders();
            CreateDataRows();
        }

        private void CreateDataHeaders()
        {
            // Each header cell's weight matches the data cell under it in CreateDataRows. The
            // alarm header spans 2 because its column holds two checkboxes side by side.
            var lindGroupsLayout = UIHelper.CreateHeaderRow(
                        MainActivity.Context,
                        LINDS_WEIGHT_SUM
                        );

            UIHelper.CreateHeaderTextCell(MainActivity.Context, lindGroupsLayout, Languages.Language.Use, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, lindGroupsLayout, Languages.Language.Type, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, lindGroupsLayout, Languages.Language.GroupNum, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, lindGroupsLayout, Languages.Language.Tampere, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, lindGroupsLayout, Languages.Language.AlarmBtn, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, lindGroupsLayout, Languages.Language.FireAlarmBtn, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, lindGroupsLayout, Languages.Language.MedicalBtn, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, lindGroupsLayout, Languages.Language.QuickArming, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, lindGroupsLayout, Languages.Language.Zones, 1f);

            lindsTable.AddView(lindGroupsLayout);
        }

        private void CreateDataRows()
        {
            // Rows go into lindsTableLayout inside a scroll view, while the header row sits
            // outside it in lindsTable, so only the data rows scroll.
            ScrollView scroll = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out LinearLayout lindsTableLayout);

            foreach (LindGroupViewModel lind in model.Linds)
            {
                // These are declared inside the loop, so each row gets its own set, and they start
                // as null so handlers created earlier in the row can capture them. A handler sees
                // each view once the later out parameter assigns it; the null checks cover a
                // handler that runs before the later cells exist.
                View groupsSpinner = null;
                View tamperView = null;
                View alarmBtnView = null;
                View alarmBtnSirenView = null;
                View fireAlarmBtnView = null;
                View zonesIcon = null;
                View medBtnView = null;
                View quickArmDisable = null;

                // Every data row uses the same weight sum as the header, 11.
                LinearLayout lindInfoRow = UIHelper.CreateRow(MainActivity.Context, LINDS_WEIGHT_SUM);

                // Each row gets its own adapters. groupsAdapter is kept so the type handler can
                // refill it when lind.Groups has changed.
                var typeLindsAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, lind.Types);
                var groupsAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, lind.Groups);

                lindInfoRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                    String.Empty,
                                                                    lind.Enabled,
                                                                    1f,
                                                                    (sender, e) =>
                                                             {
                                                                 // After Enabled is toggled, the label is recomputed
                                                                 // from model.BusEnabled and the zones icon from
                                                                 // lind.Zones.
                                                                 lind.Enabled = e.IsChecked;
                                                                 UpdatePossibleLabel();
                                                                 if (zonesIcon != null)
                                                                     UpdateZonesIconVisibility(lind, zonesIcon);
                                                             },
                                                                    out View cbv
                                                                    ));
                // The enable checkbox cannot be changed by the user while lind.IsEnabledReader is
                // false, though it still shows lind.Enabled.
                cbv.Enabled = lind.IsEnabledReader;

                lindInfoRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context,
                                                               2f,
                                                               typeLindsAdapter,
                                                               lind.Types.IndexOf(lind.Type),
                                                               (sender, e) =>
                                                               {
                                                                   // Type is written only when the selection differs
                                                                   // from the current type, so the spinner's initial
                                                                   // selection event does not reassign it. The refresh
                                                                   // steps below run on every selection, including that
                                                                   // first one.
                                                                   if (e.Position != lind.Types.IndexOf(lind.Type))
                                                                       lind.Type = lind.Types[e.Position];

                                                                   // Every dependent cell is refreshed from the model
                                                                   // after Type is set. The group spinner follows the
                                                                   // type, the keyboard-related checkboxes follow
                                                                   // lind.cbKeyboard, and the zones icon follows
                                                                   // lind.Zones.
                                                                   if (groupsSpinner != null)
                                                                       UpdateGroupsVisibility(groupsSpinner as Spinner, lind.Type);
                                                                   if (tamperView != null)
                                                                       UpdateCheckboxVisibility(lind, tamperView);
                                                                   if (alarmBtnView != null)
                                                                       UpdateCheckboxVisibility(lind, alarmBtnView);
                                                                   if (alarmBtnSirenView != null)
                                                                       UpdateCheckboxVisibility(lind, alarmBtnSirenView);
                                                                   if (fireAlarmBtnView != null)
                                                                       UpdateCheckboxVisibility(lind, fireAlarmBtnView);
                                                                   if (medBtnView != null)
                                                                       UpdateCheckboxVisibility(lind, medBtnView);
                                                                   if (zonesIcon != null)
                                                                       UpdateZonesIconVisibility(lind, zonesIcon);
                                                                   if (quickArmDisable != null)
                                                                       quickArmDisable.Visibility = lind.cbKeyboard ? ViewStates.Visible : ViewStates.Invisible;
                                                                   // Refilling groupsAdapter with lind.Groups can
                                                                   // change the index of the stored group, or drop it
                                                                   // from the list. The groupShown logic below handles
                                                                   // that case.
                                                                   UIHelper.UpdateAdapter(groupsAdapter, lind.Groups);
                                                               }
                                                               ));

                // The spinner's first selection only shows the start position, which is the first
                // entry when the stored group is not in the list.
                var groupShown = false;
                lindInfoRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context,
                                                               1f,
                                                               groupsAdapter,
                                                               lind.Groups.IndexOf(lind.Group),
                                                               (sender, e) =>
                                                               {
                                                                   // Group is written only when the selection differs
                                                                   // from the stored group; if IndexOf returns -1,
                                                                   // for example after a type change has replaced the
                                                                   // list, any selection but the first shown one is
                                                                   // written to the model.
                                                                   if (e.Position != lind.Groups.IndexOf(lind.Group) && (groupShown || lind.Groups.IndexOf(lind.Group) != -1))
                                                                       lind.Group = lind.Groups[e.Position];
                                                                   groupShown = true;
                                                               },
                                                               out groupsSpinner
                                                               ));

                // The group spinner's visibility is set from the current type right away, not only
                // after a type selection.
                UpdateGroupsVisibility(groupsSpinner as Spinner, lind.Type);

                lindInfoRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                    String.Empty,
                                                                    lind.TamperEnable,
                                                                    1f,
                                                                    (sender, e) =>
                                                                {
                                                                    lind.TamperEnable = e.IsChecked;
                                                                },
                                                                    out tamperView
                                                                    ));
                // The tamper, both alarm, fire and medical checkboxes are visible only while
                // lind.cbKeyboard is true. The type handler repeats this check after each change.
                UpdateCheckboxVisibility(lind, tamperView);

                // The alarm column is a nested row of weight sum 2 holding two checkboxes of
                // weight 1 each. That row is wrapped into one cell of weight 2 so the outer row
                // still sums to 11.
                LinearLayout alarmLayout = UIHelper.CreateRow(MainActivity.Context, 2f);
                alarmLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                    String.Empty,
                                                                    lind.KeyboardAlarmButtonEnable,
                                                                    1f,
                                                                    (sender, e) =>
                                                                {
                                                                    lind.KeyboardAlarmButtonEnable = e.IsChecked;
                                                                },
                                                                    out alarmBtnView
                                                                    ));
                UpdateCheckboxVisibility(lind, alarmBtnView);

                alarmLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                    String.Empty,
                                                                    lind.KeyboardLoudAlarmBtnEnable,
                                                                    1f,
                                                                    (sender, e) =>
                                                                {
                                                                    lind.KeyboardLoudAlarmBtnEnable = e.IsChecked;
                                                                },
                                                                    out alarmBtnSirenView
                                                                    ));
                UpdateCheckboxVisibility(lind, alarmBtnSirenView);

                var alarmCell = UIHelper.CreateCellLayout(MainActivity.Context, 2f, alarmLayout);
                lindInfoRow.AddView(alarmCell);

                lindInfoRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                    String.Empty,
                                                                    lind.KeyboardFireButtonEnable,
                                                                    1f,
                                                                    (sender, e) =>
                                                                {
                                                                    lind.KeyboardFireButtonEnable = e.IsChecked;
                                                                },
                                                                    out fireAlarmBtnView
                                                                    ));
                UpdateCheckboxVisibility(lind, fireAlarmBtnView);

                lindInfoRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                    String.Empty,
                                                                    lind.KeyboardMedBtnEnable,
                                                                    1f,
                                                                    (sender, e) =>
                                                                {
                                                                    lind.KeyboardMedBtnEnable = e.IsChecked;
                                                                },
                                                                    out medBtnView
                                                                    ));
                UpdateCheckboxVisibility(lind, medBtnView);

                lindInfoRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                    String.Empty,
                                                                    lind.QuickArmDisable,
                                                                    1f,
                                                                    (sender, e) =>
                                                                {
                                                                    lind.QuickArmDisable = e.IsChecked;
                                                                },
                                                                    out quickArmDisable
                                                                    ));
                // Quick-arm follows the same cbKeyboard rule as UpdateCheckboxVisibility, set here
                // inline.
                quickArmDisable.Visibility = lind.cbKeyboard ? ViewStates.Visible : ViewStates.Invisible;

                lindInfoRow.AddView(UIHelper.CreateImageCell(MainActivity.Context,
                                                             Resource.Drawable.ic_table,
                                                             1f,
                                                             (sender, e) =>
                                                             {
                                                                 // Header and data views are built anew on every
                                                                 // click from lind.Zones, so the table shows the
                                                                 // zones' current values. The tapped icon is passed
                                                                 // in as sender.
                                                                 TableFragment tableFragment = new TableFragment(sender as View, 
                                                                                                                    String.Empty, 
                                                                                                                    LIND_ZONES_TAG, 
                                                                                                                    CreateZonesTableHeaderLayout(), 
                                                                                                                    CreateZonesTableDataLayout(lind.Zones));
                                                                 // MainActivity.Context has to be a support
                                                                 // FragmentActivity for this cast. Any other context
                                                                 // throws InvalidCastException when the icon is
                                                                 // tapped.
                                                                 tableFragment.Show(((global::Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, LIND_ZONES_TAG);
                                                             },
                                                             out zonesIcon
                                                             ));

                // The icon is shown only when the lind has at least one zone. Android does not
                // deliver taps to an invisible view, so an empty zones table cannot be opened from
                // here.
                UpdateZonesIconVisibility(lind, zonesIcon);

                // Each finished row goes into the scrolled layout. The scroll view itself is
                // attached to the table only after all rows exist.
                lindsTableLayout.AddView(lindInfoRow);
            }

            lindsTable.AddView(scroll);
        }

        private void UpdatePossibleLabel()
        {
            // Both the label text and its color depend on model.BusEnabled: title color when true,
            // red when false.
            lindPossibleLabel.Text = ConvertorHelper.TextForCommentTANConverter(model.BusEnabled, "Lun25");
            lindPossibleLabel.SetTextColor(model.BusEnabled ? MainConstants.TITLE_TEXT_COLOR : MainConstants.RED_TEXT_COLOR);
        }

        private void UpdateGroupsVisibility(Spinner groupSpinner, string type)
        {
            // The converter is called with the type string and a null second argument. Its result
            // is used directly as the ViewStates value.
            groupSpinner.Visibility = ConvertorHelper.GroupNumbersToVisibilityConverters(type, null);
        }

        private void UpdateCheckboxVisibility(LindGroupViewModel lind, View view)
        {
            // Invisible rather than Gone keeps the cell's weighted space, so the remaining columns
            // stay under their headers.
            view.Visibility = lind.cbKeyboard ? ViewStates.Visible : ViewStates.Invisible;
        }

        private void UpdateZonesIconVisibility(LindGroupViewModel lind, View view)
        {
            // Any() on lind.Zones: an empty collection hides the icon, and one or more zones show
            // it.
            view.Visibility = lind.Zones.Any() ? ViewStates.Visible : ViewStates.Invisible;
        }

        private View CreateZonesTableHeaderLayout()
        {
            // A new header row is built on each call, so each TableFragment gets its own.
            var zoneHeaderLayout = UIHelper.CreateHeaderRow(
                MainActivity.Context,
                LIND_ZONES_WEIGHT_SUM
                );

            // Weights 1+1+1+1+2+1 = 7 here match the cells of each zone row in
            // CreateZonesTableDataLayout.
            UIHelper.CreateHeaderTextCell(MainActivity.Context, zoneHeaderLayout, Languages.Language.No_, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, zoneHeaderLayout, Languages.Language.Quiet, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, zoneHeaderLayout, Languages.Language.Bypass, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, zoneHeaderLayout, Languages.Language.Group, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, zoneHeaderLayout, Languages.Language.ZoneDescription, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, zoneHeaderLayout, Languages.Language.DoorBell, 1f);

            return zoneHeaderLayout;
        }

        private View CreateZonesTableDataLayout(System.Collections.ObjectModel.ObservableCollection<ZoneViewModel> lindZones)
        {
            // Each zone adds three rows plus a separator to this layout. For example, two zones
            // give eight child views.
            ScrollView scroll = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out LinearLayout lindsZonesLayout);

            foreach (ZoneViewModel zone in lindZones)
            {
                LinearLayout zoneRow = UIHelper.CreateRow(MainActivity.Context, LIND_ZONES_WEIGHT_SUM);
                // Both are assigned by the checkbox cells below before the type spinner is built,
                // so the type handler uses them without null checks.
                View silentCheckbox = null;
                View bypassCheckbox = null;

                // The zone number is shown read-only, in bold at 20 dip.
                zoneRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 1f, out View zoneTxview));
                (zoneTxview as TextView).SetTypeface(null, global::Android.Graphics.TypefaceStyle.Bold);
                (zoneTxview as TextView).SetTextSize(global::Android.Util.ComplexUnitType.Dip, 20);

                zoneRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                   String.Empty,
                                                                   zone.Silent,
                                                                   1f,
                                                                   (sender, e) =>
                                                                   {
                                                                       zone.Silent = e.IsChecked;
                                                                   },
                                                                   out silentCheckbox));

                zoneRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                   String.Empty,
                                                                   zone.ArmReadyBypass,
                                                                   1f,
                                                                   (sender, e) =>
                                                                   {
                                                                       zone.ArmReadyBypass = e.IsChecked;
                                                                   },
                                                                   out bypassCheckbox));
                // Bypass can be toggled only while zone.IsArmReadyBypass is true. The type handler
                // re-reads this after each type change.
                bypassCheckbox.Enabled = zone.IsArmReadyBypass;

                zoneRow.AddView(UIHelper.CreateEditCell(MainActivity.Context,
                                                        zone.Group.ToString(),
                                                        1f,
                                                        global::Android.Text.InputTypes.ClassNumber,
                                                        1,
                                                        (sender, e) =>
                                                        {
                                                            // Group is written only when ValidateInterval
                                                            // accepts the field against the bounds 1 and 2.
                                                            // Otherwise the model keeps its old group.
                                                            if (ValidateHelper.ValidateInterval(sender as View, 1, 2))
                                                                zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());
                                                        }
                                                        ));

                zoneRow.AddView(UIHelper.CreateEditCell(MainActivity.Context,
                                                        zone.TextSms,
                                                        2f,
                                                        global::Android.Text.InputTypes.ClassText,
                                                        15,
                                                        (sender, e) =>
                                                        {
                                                            // TextSms is written only when ValidateCharacters
                                                            // accepts the text, so rejected text does not reach
                                                            // the model.
                                                            if (ValidateHelper.ValidateCharacters(sender as EditText))
                                                                zone.TextSms = e.Text.ToString();
                                                        }
                                                        ));

                zoneRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                    String.Empty,
                                                                    zone.DoorBell,
                                                                    1f,
                                                                    (sender, e) =>
                                                                {
                                                                    zone.DoorBell = e.IsChecked;
                                                                }
                                                                    ));
                // The second row holds the labels for the two spinners in the third row. Both rows
                // start with an empty cell of weight 1, so their content sits to the right of the
                // zone number column.
                var secondRow = UIHelper.CreateRow(MainActivity.Context, LIND_ZONES_WEIGHT_SUM);

                secondRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, String.Empty, 1f));
                secondRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.ZoneType, 3f, out View descriptionZoneType));
                (descriptionZoneType as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                secondRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.LineType, 3f, out View descriptionLineType));
                (descriptionLineType as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                var typeZonesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                var adapterLineType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);

                var thirdRow = UIHelper.CreateRow(MainActivity.Context, LIND_ZONES_WEIGHT_SUM);

                thirdRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, String.Empty, 1f));
                thirdRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context,
                                                            3f,
                                                            typeZonesAdapter,
                                                            zone.Types.IndexOf(zone.Type),
                                                            (sender, e) =>
                                                            {
                                                                // As with the lind type, Type is written only on a
                                                                // real change. Bypass enablement, the Silent
                                                                // checkbox and the line list are then re-read from
                                                                // the model on every selection.
                                                                if (e.Position != zone.Types.IndexOf(zone.Type))
                                                                    zone.Type = zone.Types[e.Position];
                                                                bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                                                                (silentCheckbox as CheckBox).Checked = zone.Silent;
                                                                // Refilling adapterLineType brings the line
                                                                // spinner's choices in line with zone.Lines after
                                                                // the type change.
                                                                UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
                                                            },
                                                            out View typeSpinner
                                                            ));
                typeSpinner.SetPadding(0, 0, 0, 0);

                thirdRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context,
                                                            3f,
                                                            adapterLineType,
                                                            zone.Lines.IndexOf(zone.Line),
                                                            (sender, e) =>
                                                            {
                                                                // Unlike the type spinner, this handler writes every
                                                                // selection to the model, including the initial one.
                                                                zone.Line = zone.Lines[e.Position];
                                                            },
                                                            out View typeLineSpinner
                                                            ));
                typeLineSpinner.SetPadding(0, 0, 0, 0);

                // Per zone, the rows are added in this order: main row, label row, spinner row,
                // separator.
                lindsZonesLayout.AddView(zoneRow);
                lindsZonesLayout.AddView(secondRow);
                lindsZonesLayout.AddView(thirdRow);
                lindsZonesLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            }

            return scroll;
        }
    }
}
