/*
 * Edits weekly arming and disarming schedules for one group at a time, selected from a spinner of
 * groups in a StageGroupsViewModel. OnCreateView inflates the layout and caches the spinner and
 * table container, which OnResume then fills once per Arguments bundle through LoadDataFromModel.
 * Choosing a group stores its index in model.SelectInd and rebuilds the table through LoadTable.
 * Each stage row offers checkboxes that write the schedule-disable flags and toggle the matching
 * controls, plus time fields that open a picker. A picked time is saved to the model only when it
 * differs from the stage's other time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod8.ViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun11m8StageGroupsFragment : BaseFragment
    {
        /// <summary>
        /// Equals the column weights of the header and every row: 2 for the day plus 1 each for
        /// arming, stay-at-home and disarming.
        /// </summary>
        private const float STAGES_WEIGHT_SUM = 5.0f;

        private Spinner groupsSpinner;
        LinearLayout stagesTable;

        StageGroupsViewModel model;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // v must be assigned before Init, since Init looks the spinner and table up inside it.
            v = inflater.Inflate(Resource.Layout.fragment_lun11m8_stage_groups, container, false);

            Init();
            return v;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Same one-time guard as other fragments: true by default, set false after the first
            // build.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);

            try
            {
                model = currentViewModel as StageGroupsViewModel;
                // ul is checked here because this fragment inflates its own layout and may not
                // have one.
                if (ul != null)
                {
                    ul.Tag = "Lun11m8StageGroupsFragment";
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
            var errorText = v.FindViewById<TextView>(Resource.Id.lun11_m8_stage_groups_error_text);

            // A non-empty IsSetTextStage is shown in red as an error; an empty or null one hides
            // the view.
            errorText.Visibility = string.IsNullOrEmpty(model.IsSetTextStage) ? ViewStates.Gone : ViewStates.Visible;

            if (!string.IsNullOrEmpty(model.IsSetTextStage))
            {
                errorText.Text = model.IsSetTextStage;
                errorText.SetTextColor(MainConstants.RED_TEXT_COLOR);
            }

            var list = GetGroupsList();

            groupsSpinner.Adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, list);

            // The handler reads SelectInd back in LoadTable, so the index must be stored before
            // the table is rebuilt.
            groupsSpinner.ItemSelected += (s, e) =>
            {
                model.SelectInd = e.Position;

                LoadTable();
            };

            // Restores the previous group selection from the model when the screen is built.
            groupsSpinner.SetSelection(model.SelectInd);
        }

        private void Init()
        {
            groupsSpinner = v.FindViewById<Spinner>(Resource.Id.lun11_m8_stage_groups_spinner);
            stagesTable = v.FindViewById<LinearLayout>(Resource.Id.lun11_m8_stage_table_layout);
        }

        private List<string> GetGroupsList()
        {
            List<string> list = new List<string>();

            foreach (var group in model.GroupsStage)
            {
                // Labels are built from group numbers, for example group 3 gives Language.Group
                // followed by " # 3"; their order matches GroupsStage, so a spinner position
                // indexes the same group.
                list.Add(Language.Group + " # " + group.Number);
            }

            return list;
        }

        private void LoadTable()
        {
            // SelectInd comes from the spinner position, so it stays within GroupsStage as long as
            // the list has not changed since the spinner was filled.
            var group = model.GroupsStage[model.SelectInd];

            // Clearing first keeps one header and one set of rows after every group change.
            stagesTable.RemoveAllViewsInLayout();

            CreateDataHeaders();
            CreateDataRows(group.GroupStage);
        }

        private void CreateDataHeaders()
        {
            var dataRow = UIHelper.CreateHeaderRow(MainActivity.Context, STAGES_WEIGHT_SUM);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, dataRow, Language.Day, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, dataRow, Language.Arming, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, dataRow, Language.ArmedStayAtHome, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, dataRow, Language.Disarming, 1);

            stagesTable.AddView(dataRow);
        }

        private void CreateDataRows(ObservableCollection<StageViewModel> stages)
        {
            // Rows go into linearLayout, which sits inside the returned scroll layout; only that
            // outer layout is added to the table.
            var layout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out LinearLayout linearLayout);

            foreach (var stage in stages)
            {
                // Per-row copies of the current times; each picker compares its pick with the
                // other stored time of the stage.
                var armTime = stage.ArmTime;
                var disarmTime = stage.DisTime;

                var dataRow = UIHelper.CreateRow(MainActivity.Context, STAGES_WEIGHT_SUM);

                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, stage.DaysWeek, 2));

                // Created before the arming checkbox because the arming handler enables or
                // disables it.
                var stayHomeCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty,
                    stage.AtHomeArmScheduleDisable, (sender, e) => stage.AtHomeArmScheduleDisable = e.IsChecked, false) as CheckBox;

                var armingText = UIHelper.CreateText(MainActivity.Context, stage.ArmTime) as TextView;

                // Created unchecked, and its state is applied on the next lines.
                var armingCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty,
                    false,
                    (sender, e) =>
                    {
                        stage.ArmScheduleDisable = e.IsChecked;
                        // Enabled states follow the model's derived flags rather than the checkbox
                        // value directly.
                        armingText.Enabled = stage.IsChangedArmScheduleByDayDisable;
                        stayHomeCheckbox.Enabled = stage.IsChangedArmScheduleByDayDisable;
                    }, false) as CheckBox;
                armingCheckbox.Checked = stage.ArmScheduleDisable;
                armingText.Enabled = stage.IsChangedArmScheduleByDayDisable;
                // Making the text focusable lets RequestFocus below bring up its Error message.
                armingText.Focusable = true;
                armingText.FocusableInTouchMode = true;
                armingText.Click += (sender, e) =>
                {
                    TimeSelectShow(stage.ArmTime, time =>
                    {
                        // The picked time is formatted as 24-hour "HH:mm", so 7:05 PM becomes
                        // "19:05".
                        string newTime = time.ToString("HH:mm");
                        (sender as TextView).Text = newTime;
                        armTime = newTime;
                        // The field shows the picked time either way, but stage.ArmTime changes
                        // only when it differs. Example: with DisTime "22:00", picking 22:00 shows
                        // an error and the stage keeps its old arm time.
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

                var armingLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, armingCheckbox);
                armingLayout.Orientation = Orientation.Horizontal;

                armingLayout.AddView(armingText);
                dataRow.AddView(armingLayout);

                // Set after the arming state is applied so both controls start in line with the
                // stage flags.
                stayHomeCheckbox.Enabled = stage.IsChangedArmScheduleByDayDisable;
                var stayHomeLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, stayHomeCheckbox);
                dataRow.AddView(stayHomeLayout);

                var disarmingText = UIHelper.CreateText(MainActivity.Context, stage.DisTime) as TextView;
                var disarmingCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty,
                    stage.DisarmScheduleDisable,
                    (sender, e) =>
                    {
                        stage.DisarmScheduleDisable = e.IsChecked;
                        disarmingText.Enabled = stage.IsChangedDisarmScheduleByDayDisable;
                    }, false) as CheckBox;
                disarmingText.Enabled = stage.IsChangedDisarmScheduleByDayDisable;
                disarmingText.Focusable = true;
                disarmingText.FocusableInTouchMode = true;
                disarmingText.Click += (sender, e) =>
                {
                    TimeSelectShow(stage.DisTime, time =>
                    {
                        string newTime = time.ToString("HH:mm");
                        (sender as TextView).Text = newTime;
                        disarmTime = newTime;
                        // Same rule as for arming: the model takes the disarm time only when it
                        // differs from the stage's arm time.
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

                var disarmingLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, disarmingCheckbox);
                disarmingLayout.Orientation = Orientation.Horizontal;

                disarmingLayout.AddView(disarmingText);
                dataRow.AddView(disarmingLayout);

                linearLayout.AddView(dataRow);
            }

            stagesTable.AddView(layout);
        }

        /// <summary>
        /// The picker opens at the given "HH:mm" string and calls onSelectTime with the chosen
        /// time. It is shown through this fragment's FragmentManager.
        /// </summary>
        private void TimeSelectShow(string defaultTime, Action<DateTime> onSelectTime)
        {
            var timePicker = TimePickerFragment.NewInstance(defaultTime, onSelectTime);

            timePicker.Show(FragmentManager, TimePickerFragment.TAG);
        }
    }
}
