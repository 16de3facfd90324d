/*
 * Shows the arm and disarm schedule of one stage group at a time. A spinner lists the groups, and
 * picking one rebuilds a table with one row per stage. Each row has the days, an arm checkbox with
 * its time, a stay-at-home checkbox, and a disarm checkbox with its time. Times are chosen through
 * a TimePickerFragment dialog and are stored in the stage only when the arm and disarm times
 * differ. OnCreateView must run Init before OnResume loads data, because LoadDataFromModel and
 * LoadTable use the views that Init looks up.
 */
using System;
using System.Collections.ObjectModel;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using NorbeRex.Lun11Mod5.ViewModel;
using Languages;

using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using System.Collections.Generic;
using Android.Graphics;

namespace Configurator.AndroidMobile
{
    public class Lun11m5StageGroupsFragment : BaseFragment
    {
        /// <summary>
        /// The columns share this sum: the day column has weight 2 and arming, stay-at-home and
        /// disarming have weight 1 each, so 2 + 1 + 1 + 1 = 5.
        /// </summary>
        const float STAGES_WEIGHT_SUM = 5;

        Spinner groupsSpinner;
        LinearLayout stagesTable;

        StageGroupsViewModel model;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.Lun11m5StageGroupsLayout, container, false);
            // Init looks up the spinner and the table inside v, so it has to run after the
            // inflate.
            Init();


            return v;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The same once-only guard as in the other fragments: the flag counts as true when
            // absent and is cleared before loading.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            try
            {
                model = currentViewModel as StageGroupsViewModel;
                if (ul != null)
                    ul.Tag ="Lun11m5StageGroupsFragment";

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
			var isSetText = v.FindViewById<TextView>(Resource.Id.stagesTitle_Switching);
			// The warning label is hidden when IsSetTextStage is null or empty; otherwise it shows
			// that text in red.
			isSetText.Visibility = string.IsNullOrEmpty(model.IsSetTextStage) ? ViewStates.Gone : ViewStates.Visible;

			if (!string.IsNullOrEmpty(model.IsSetTextStage))
			{
				isSetText.Text = model.IsSetTextStage;
				isSetText.SetTextColor(MainConstants.RED_TEXT_COLOR);
			}

            var groupsList = GetGroupsList();
            groupsSpinner.Adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, groupsList);
            // Every call adds another handler. The resume flag limits LoadDataFromModel to one
            // call per Arguments, so only one handler is attached.
            groupsSpinner.ItemSelected += (s, e) =>
            {
                // The chosen position is kept in the model first, because LoadTable reads the
                // group through model.SelectInd.
                model.SelectInd = e.Position;
                LoadTable();
            };
            // This restores the saved group. The table is built only from the ItemSelected
            // handler, never directly here.
            groupsSpinner.SetSelection(model.SelectInd);
        }

        private void Init()
        {
            groupsSpinner = v.FindViewById<Spinner>(Resource.Id.spinner_stagesGroups);
            stagesTable = v.FindViewById<LinearLayout>(Resource.Id.table_stagesTable);
		}

        List<string> GetGroupsList()
        {
            var groupsList = new List<string>();
            foreach (var group in model.GroupsStage)
            {
                // The label is the Language.Group text, then " # ", then the group's Number; a
                // group numbered 3 gives "<Group text> # 3".
                groupsList.Add(Language.Group + " # " + group.Number.ToString());
            }
            return groupsList;
        }

        void LoadTable()
        {
            // SelectInd must be a valid index into GroupsStage, because the indexer is used with
            // no bounds check.
            var selectedGroup = model.GroupsStage[model.SelectInd];
            // The old group's header and rows are removed first, so switching groups does not
            // stack tables.
            stagesTable.RemoveAllViewsInLayout();
            CreateDataHeaders();
            CreateDataRows(selectedGroup.GroupStage);
        }

        void CreateDataHeaders()
        {
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, STAGES_WEIGHT_SUM);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Day, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Arming, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ArmedStayAtHome, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Disarming, 1);

            stagesTable.AddView(headerRow);
        }

        void CreateDataRows(ObservableCollection<StageViewModel> stages)
        {
            // Rows go into dataTable, which sits inside the returned scroll layout. The scroll is
            // added after the header row.
            var scroll = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out LinearLayout dataTable);
            foreach (StageViewModel stage in stages)
            {
                // These locals start from the stage's stored times and then follow the picker's
                // results; the arm/disarm equality check compares each pick with the other
                // stored time of the stage.
                var armTime = stage.ArmTime;
                var disarmTime = stage.DisTime;

                var dataRow = UIHelper.CreateRow(MainActivity.Context, STAGES_WEIGHT_SUM);
                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, stage.DaysWeek, 2));


                // The stay-at-home checkbox is created before the arm checkbox because the arm
                // checkbox's handler enables and disables it.
                var stayHomeCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, stage.AtHomeArmScheduleDisable, (sender, e) =>
                {
                    stage.AtHomeArmScheduleDisable = e.IsChecked;
                }, false) as CheckBox;

				// Created before armCheckBox so that its handler can capture this text view.
				var armingText = UIHelper.CreateText(MainActivity.Context, stage.ArmTime) as TextView;

				var armCheckBox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, false, (sender, e) =>
                {
                    stage.ArmScheduleDisable = e.IsChecked;
                    // After a toggle, both the arm time and the stay-at-home checkbox follow
                    // IsChangedArmScheduleByDayDisable from the stage.
                    armingText.Enabled = stage.IsChangedArmScheduleByDayDisable;
					stayHomeCheckbox.Enabled = stage.IsChangedArmScheduleByDayDisable;
				}, false) as CheckBox;
                // The stored state is applied after creation; the checkbox is created unchecked.
                armCheckBox.Checked = stage.ArmScheduleDisable;

                armingText.Enabled = stage.IsChangedArmScheduleByDayDisable;
				armingText.Focusable = true;
                armingText.FocusableInTouchMode = true;

                

				armingText.Click += (sender, e) =>
                {
					// The picker opens at stage.ArmTime, which is the last accepted time. It is
					// not the on-screen text, which may hold a rejected pick.
					TimeSelectShow(stage.ArmTime, time =>
                    {
                        // The time is formatted as 24-hour "HH:mm", so 7:05 PM becomes "19:05".
                        var newTime = time.ToString("HH:mm");
                        (sender as TextView).Text = newTime;
                        armTime = newTime;
                        // If the pick equals DisTime (for example both "08:00"), the text shows
                        // the pick with an error and stage.ArmTime stays unchanged.
                        if (armTime != stage.DisTime)
                        {
                            (sender as TextView).Error = null;
                            stage.ArmTime = newTime;
                        }
                        else
                        {
                            (sender as TextView).RequestFocus();
                            (sender as TextView).Error = Language.TimeDifferent;
                        }
                    });
                };

                // The checkbox and the time sit side by side in one weight-1 cell.
                var armingCheckboxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, armCheckBox);
                armingCheckboxLayout.Orientation = Orientation.Horizontal;
                armingCheckboxLayout.AddView(armingText);

                dataRow.AddView(armingCheckboxLayout);

                
                // The initial enabled state comes from the same flag that the arm checkbox handler
                // uses.
                stayHomeCheckbox.Enabled = stage.IsChangedArmScheduleByDayDisable;
				var stayHomeCheckboxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, stayHomeCheckbox);
                dataRow.AddView(stayHomeCheckboxLayout);

				var disarmingText = UIHelper.CreateText(MainActivity.Context, stage.DisTime) as TextView;

				var disarmCheckBoxText = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, stage.DisarmScheduleDisable, (sender, e) =>
                {
                    stage.DisarmScheduleDisable = e.IsChecked;
                    // Unlike the arm column, only the disarm time follows
                    // IsChangedDisarmScheduleByDayDisable.
                    disarmingText.Enabled = stage.IsChangedDisarmScheduleByDayDisable;
                }, false) as CheckBox;

                disarmingText.Enabled = stage.IsChangedDisarmScheduleByDayDisable;
                disarmingText.Focusable = true;
                disarmingText.FocusableInTouchMode = true;

                disarmingText.Click += (sender, e) =>
                {
                    TimeSelectShow(stage.DisTime, time =>
                    {
                        var newTime = time.ToString("HH:mm");
                        (sender as TextView).Text = newTime;
                        disarmTime = newTime;
                        // This mirrors the arm check: a disarm time equal to ArmTime is shown with
                        // an error and not stored.
                        if (stage.ArmTime != disarmTime)
                        {
                            (sender as TextView).Error = null;
                            stage.DisTime = newTime;
                        }
                        else
                        {
                            (sender as TextView).RequestFocus();
                            (sender as TextView).Error = Language.TimeDifferent;
                        }
                    });
                };

                var disarmCheckboxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, disarmCheckBoxText);
                disarmCheckboxLayout.Orientation = Orientation.Horizontal;
                disarmCheckboxLayout.AddView(disarmingText);

                dataRow.AddView(disarmCheckboxLayout);
                
				dataTable.AddView(dataRow);
            }
            stagesTable.AddView(scroll);

        }

        /// <summary>
        /// Opens the picker dialog under TimePickerFragment.TAG; onSelectTime receives the chosen
        /// DateTime.
        /// </summary>
        private void TimeSelectShow(string defaultTime, Action<DateTime> onSelectTime)
        {
            var newFragment = TimePickerFragment.NewInstance(defaultTime, onSelectTime);
            newFragment.Show(FragmentManager, TimePickerFragment.TAG);
        }
	}
}
