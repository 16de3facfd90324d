/*
 * Shows a device's stage groups as a pick list and, for the chosen group, a table of stages whose
 * arming and disarming schedule flags and times the user edits in place. OnCreateView inflates the
 * layout and caches the spinner and table container; OnResume then refreshes the view model and
 * calls LoadDataFromModel, which fills the spinner. The spinner's selection handler stores the
 * index in the model and rebuilds the table through LoadTable, which clears it and adds a header
 * row and one row per stage. Checkbox and time-picker callbacks write straight into each
 * StageViewModel, so the model holds the edits.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using Java.Lang;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun11m3StageGroupsFragment : BaseFragment
    {
        /// <summary>
        /// Total layout weight of a header or data row: the day column takes 2 and the arming,
        /// stay-at-home and disarming columns take 1 each, 2+1+1+1 = 5.
        /// </summary>
        private const float STAGES_WEIGHT_SUM = 5;

        Spinner groupsSpinner;
        LinearLayout stagesTable;
        StageGroupsViewModel model;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // The inflated view is kept in the base-class field v, which Init and the loaders
            // search for their widgets.
            v = inflater.Inflate(Resource.Layout.fragment_Lun11M3_stageGroup, container, false);

            Init();

            return v;
        }

        public override void OnResume()
        {
            base.OnResume();

            // The flag defaults to true, so the first resume loads the page; it is then set to
            // false, and every later resume returns here without rebuilding the views.
            bool isResume = Arguments.GetBoolean("resume", true);
            if (!isResume)
            {
                return;
            }

            Arguments.PutBoolean("resume", false);
            try
            {
                // If the current view model is not a StageGroupsViewModel, model stays null and
                // nothing is loaded; any exception raised while loading is swallowed by the empty
                // catch.
                model = currentViewModel as StageGroupsViewModel;
                if (ul != null)
                {
                    ul.Tag = new Java.Lang.String("Lun11M3DeviceViewModel");
                }
                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch
            {
            }
        }

        protected override void LoadDataFromModel()
        {
            TextView setText = v.FindViewById<TextView>(Resource.Id.setText);
            setText.TextSize = Settings.GetInstance().TextSize;
            // The label is shown only when the model supplies a message; otherwise it is collapsed
            // (Gone) so that it takes no space.
            setText.Visibility = string.IsNullOrEmpty(model.IsSetTextStage) ? ViewStates.Gone : ViewStates.Visible;

            if (!string.IsNullOrEmpty(model.IsSetTextStage))
            {
                setText.Text = model.IsSetTextStage;
                setText.SetTextColor(MainConstants.RED_TEXT_COLOR);
            }

            List<string> groupList = GetGroupsList();

            groupsSpinner.Adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, groupList);
            // The selection handler is what builds the table: each choice records its index in the
            // model and redraws the stage rows for that group.
            groupsSpinner.ItemSelected += (sender, e) =>
            {
                model.SelectInd = e.Position;
                LoadTable();
            };
            // Restores the previously chosen group, so the same group is shown again after a
            // reload.
            groupsSpinner.SetSelection(model.SelectInd);
        }

        private void Init()
        {
            groupsSpinner = v.FindViewById<Spinner>(Resource.Id.stageGroups);
            stagesTable = v.FindViewById<LinearLayout>(Resource.Id.table);
        }

        private List<string> GetGroupsList()
        {
            List<string> list = new List<string>();
            foreach (StageGroupViewModel element in model.GroupsStage)
            {
                // Labels follow the model's order, so spinner position N matches GroupsStage[N],
                // which LoadTable relies on when it indexes by SelectInd.
                list.Add($"{Language.Group} # {element.Number.ToString()}");
            }
            return list;
        }

        private void LoadTable()
        {
            StageGroupViewModel stageGroupSelected = model.GroupsStage[model.SelectInd];

            // Clears the previous group's header and rows first; without this, each selection
            // would add another table under the old one.
            stagesTable.RemoveAllViewsInLayout();
            CreateDataHeaders();
            CreateDataRows(stageGroupSelected.GroupStage);
        }

        private void CreateDataHeaders()
        {
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, STAGES_WEIGHT_SUM);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Day, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Arming, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ArmedStayAtHome, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Disarming, 1);

            stagesTable.AddView(headerRow);
        }

        /// <summary>
        /// Each row is built as day text (weight 2), arming checkbox plus time (1), stay-at-home
        /// checkbox (1) and disarming checkbox plus time (1), inside one scrolling layout placed
        /// below the header.
        /// </summary>
        private void CreateDataRows(System.Collections.ObjectModel.ObservableCollection<StageViewModel> stages)
        {
            LinearLayout dataLayout;
            ScrollView dataRows = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out dataLayout);
            foreach (StageViewModel stage in stages)
            {
                string armTime = stage.ArmTime;
                // These copies are declared inside the loop, so each row's click handlers capture
                // their own variables, which hold that row's most recently picked times.
                string disarmTime = stage.DisTime;

                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, STAGES_WEIGHT_SUM);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, stage.DaysWeek, 2));

                CheckBox armingCheckBox = null;
                TextView armingText = UIHelper.CreateText(MainActivity.Context, stage.ArmTime) as TextView;
                // Created before the arming checkbox because the arming handler enables or
                // disables it.
                CheckBox armingHomeCheckBox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, stage.AtHomeArmScheduleDisable, (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                {
                    stage.AtHomeArmScheduleDisable = e.IsChecked;
                }) as CheckBox;
                // Created unchecked and set from the model on the next line, once
                // armingHomeCheckBox and armingText already exist for the handler to update.
                armingCheckBox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, false, (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                {
                    stage.ArmScheduleDisable = e.IsChecked;
                    // Enabled state is read back from the model after each toggle, so the time and
                    // the stay-at-home box follow IsChangedArmScheduleByDayDisable, not the
                    // checkbox directly.
                    armingText.Enabled = stage.IsChangedArmScheduleByDayDisable;
                    armingHomeCheckBox.Enabled = stage.IsChangedArmScheduleByDayDisable;
                }) as CheckBox;
                armingCheckBox.Checked = stage.ArmScheduleDisable;
                armingText.Enabled = stage.IsChangedArmScheduleByDayDisable;
                // Focusable so that RequestFocus can move focus to the text and show its error
                // message.
                armingText.Focusable = true;
                armingText.FocusableInTouchMode = true;
                armingText.Click += (sender, e) =>
                {
                    TimeSelectShow(stage.ArmTime, time =>
                    {
                        // The picked time always appears in the cell, but it reaches the model
                        // only when it differs from the stored disarm time; for example, with
                        // DisTime "08:00", picking 08:00 shows the TimeDifferent error and leaves
                        // stage.ArmTime unchanged.
                        string selectTime = time.ToString("HH:mm");
                        (sender as TextView).Text = selectTime;
                        armTime = selectTime;
                        if (armTime != stage.DisTime)
                        {
                            (sender as TextView).Error = null;
                            stage.ArmTime = selectTime;
                        }
                        else
                        {
                            (sender as TextView).RequestFocus();
                            (sender as TextView).Error = Language.TimeDifferent;
                        }
                    });
                };

                LinearLayout armingLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, armingCheckBox);
                armingLayout.Orientation = Android.Widget.Orientation.Horizontal;
                armingLayout.AddView(armingText);

                row.AddView(armingLayout);

                armingHomeCheckBox.Enabled = stage.IsChangedArmScheduleByDayDisable;
                LinearLayout stayAtHomeLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, armingHomeCheckBox);

                row.AddView(stayAtHomeLayout);

                CheckBox disarmingCheckBox = null;
                TextView disarmingText = UIHelper.CreateText(MainActivity.Context, stage.DisTime) as TextView;
                disarmingCheckBox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, stage.DisarmScheduleDisable, (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                {
                    stage.DisarmScheduleDisable = e.IsChecked;
                    disarmingText.Enabled = stage.IsChangedDisarmScheduleByDayDisable;
                }) as CheckBox;
                // The disarm time follows IsChangedDisarmScheduleByDayDisable in the same way as
                // the arm time follows its flag.
                disarmingText.Enabled = stage.IsChangedDisarmScheduleByDayDisable;
                disarmingText.Focusable = true;
                disarmingText.FocusableInTouchMode = true;
                disarmingText.Click += (sender, e) =>
                {
                    TimeSelectShow(stage.DisTime, time =>
                    {
                        string selectTime = time.ToString("HH:mm");
                        (sender as TextView).Text = selectTime;
                        disarmTime = selectTime;
                        // Same rule as for arming, compared against the stored arm time.
                        if (stage.ArmTime != disarmTime)
                        {
                            (sender as TextView).Error = null;
                            stage.DisTime = selectTime;
                        }
                        else
                        {
                            (sender as TextView).RequestFocus();
                            (sender as TextView).Error = Language.TimeDifferent;
                        }
                    });
                };

                LinearLayout disarmingLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, disarmingCheckBox);
                disarmingLayout.Orientation = Android.Widget.Orientation.Horizontal;
                disarmingLayout.AddView(disarmingText);

                row.AddView(disarmingLayout);
                dataLayout.AddView(row);
            }

            stagesTable.AddView(dataRows);
        }

        /// <summary>
        /// Opens a time picker seeded with the cell's current time string and passes the picked
        /// DateTime to the callback, which formats it and applies the check that arm and disarm
        /// times differ.
        /// </summary>
        private void TimeSelectShow(string defaultTime, Action<DateTime> onSelectTime)
        {
            TimePickerFragment newFragment = TimePickerFragment.NewInstance(defaultTime, onSelectTime);
            newFragment.Show(FragmentManager, TimePickerFragment.TAG);
        }
    }
}
