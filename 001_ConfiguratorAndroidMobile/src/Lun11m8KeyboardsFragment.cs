/*
 * Builds a keyboard settings screen from a KeyboardsViewModel and writes every widget change
 * straight back into that model through its event handler. OnResume refreshes the model once and
 * calls LoadDataFromModel. LoadDataFromModel adds the fixed controls and the column headers, then
 * calls LoadTable. LoadTable clears and rebuilds only the per-keyboard rows in ul, and it runs
 * again when the keyboard count or the Lind120 option changes. The Zones button and each row's
 * config icon open TableFragment dialogs, each built from a matching header/data method pair.
 */
using Android;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod8.ViewModel;
using System;


namespace Configurator.AndroidMobile
{
    public class Lun11m8KeyboardsFragment : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Set in OnResume from currentViewModel and null when that object is not a
        /// KeyboardsViewModel. In that case no layout is built, and the other methods use it
        /// without null checks.
        /// </summary>
        private KeyboardsViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // The "resume" argument counts as true when absent and is set false after the first
            // pass. Later resumes therefore return early instead of adding a second copy of every
            // widget.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);

            // Any exception from Update or from building the layout is caught and ignored, so the
            // fragment keeps whatever widgets were added before it was thrown.
            try
            {
                model = currentViewModel as KeyboardsViewModel;
                ul.Tag = "Lun11m8KeyboardsFragment";

                if (model != null)
                {
                    // Update runs first so the widgets below start from the refreshed model
                    // values.
                    model.Update();

                    LoadDataFromModel();
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void LoadDataFromModel()
        {
            LinearLayout keyboardsLayout = UIHelper.CreateRow(MainActivity.Context, 2F);

            keyboardsLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberOfKeyboards, 1F, out View keyboardsTxt));
            (keyboardsTxt as TextView).Gravity = GravityFlags.Right;

            // The adapter is kept in a local so the Lind120 checkbox handler can refill it. The
            // spinner starts at the index of KeyboardsCount in KeyboardsNumbers.
            SpinnerAdapter keyboardsNumAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.KeyboardsNumbers);
            keyboardsLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1F, keyboardsNumAdapter, model.KeyboardsNumbers.IndexOf(model.KeyboardsCount),
                (sender, e) =>
                {
                    // Android also raises the selection event for the initial position, and this
                    // guard turns that into a no-op. For example, with numbers [1,2,3,4] and count
                    // 2 the start index is 1; picking position 3 sets the count to 4 and rebuilds
                    // the rows.
                    if (e.Position != model.KeyboardsNumbers.IndexOf(model.KeyboardsCount))
                    {
                        model.KeyboardsCount = model.KeyboardsNumbers[e.Position];
                        LoadTable();
                    }
                }, out View keyboardsSp));
            keyboardsSp.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            keyboardsSp.SetPadding(0, 0, 0, 0);
            (keyboardsSp as Spinner).SetGravity(Android.Views.GravityFlags.Left);

            // Добавление виджетов
            mainNonScrolledLayout.AddView(keyboardsLayout);

            LinearLayout checkBoxesLayout = UIHelper.CreateRow(MainActivity.Context, 4F);
            // Toggling Lind120 stores the flag, refills the keyboard-number spinner from
            // KeyboardsNumbers, then rebuilds the rows.
            checkBoxesLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.Lind120, model.CheckLind120, 1,
                (sender, e) =>
                {
                    model.CheckLind120 = e.IsChecked;
                    UIHelper.UpdateAdapter(keyboardsNumAdapter, model.KeyboardsNumbers);
                    LoadTable();
                }));
            checkBoxesLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.LindNotificationSound, model.CheckLindNotifSound, 2,
                (sender, e) => model.CheckLindNotifSound = e.IsChecked));
            checkBoxesLayout.AddView(UIHelper.CreateButtonCell(MainActivity.Context, Language.Zones, 1F, (sender, e) =>
            {
                // Each click builds a new header and data view for the zones dialog from the
                // current model.Zones.
                TableFragment fragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateKeyboardZonesTableHeaderLayout(), CreateKeyboardZonesTableDataLayout());
                fragment.Show((MainActivity.Context as Android.Support.V4.App.FragmentActivity).SupportFragmentManager, TableFragment.TAG);
            }, out View bottomBtn));

            // Добавление виджетов
            mainNonScrolledLayout.AddView(checkBoxesLayout);

            // The header goes into mainNonScrolledLayout once, and LoadTable only clears ul, so
            // the header survives every row rebuild.
            CreateDataHeaders();
            LoadTable();

            base.LoadDataFromModel();
        }

        private void CreateDataHeaders()
        {
            // These weights (1, 1, 2, 1, 1, 1.5, 1, 1, 0.5) must match the cell weights in
            // CreateDataRows so the columns line up.
            int FontSizeKB = 10;

            LinearLayout headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, FontSizeKB);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.GroupNum + "\n" + Language.KeyboardNum, 1F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.Tampere, 1F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.AlarmBtn, 2F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.FireAlarmBtn, 1F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.MedicalBtn, 1F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.SirenKeyboard, 1.5F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.AlarmMemory, 1F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.QuickArming, 1F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, string.Empty, 0.5F);

            // Добавление заголовков
            mainNonScrolledLayout.AddView(headerLayout);
        }

        private void LoadTable()
        {
            // RemoveAllViewsInLayout drops the old rows without requesting a layout pass; the
            // AddView calls that follow trigger it.
            ul.RemoveAllViewsInLayout();
            CreateDataRows();
        }

        private void CreateDataRows()
        {
            int FontSizeKB = 10;

            // Each row's handlers capture that iteration's keyboard, so a checkbox edits only its
            // own keyboard.
            foreach (var keyboard in model.Keyboards)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, FontSizeKB);

                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, keyboard.Number.ToString(), 1F));
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.TamperEnable, 1F, (sender, e) => keyboard.TamperEnable = e.IsChecked));

                // The alarm column nests two checkboxes in a weight-2 sub-row, matching the
                // AlarmBtn header weight of 2. The first holds the alarm button enable and the
                // second the loud alarm enable.
                LinearLayout buttonLayout = UIHelper.CreateRow(MainActivity.Context, 2F);
                buttonLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.KeyboardAlarmButtonEnable, 1F, (sender, e) => keyboard.KeyboardAlarmButtonEnable = e.IsChecked));
                buttonLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.KeyboardLoudAlarmBtnEnable, 1F, (sender, e) => keyboard.KeyboardLoudAlarmBtnEnable = e.IsChecked));
                LinearLayout alarmButtonLayout = UIHelper.CreateCellLayout(MainActivity.Context, 2F, buttonLayout);

                row.AddView(alarmButtonLayout);

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.KeyboardFireButtonEnable, 1F, (sender, e) => keyboard.KeyboardFireButtonEnable = e.IsChecked));
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.KeyboardMedBtnEnable, 1F, (sender, e) => keyboard.KeyboardMedBtnEnable = e.IsChecked));
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.KeyboardSirenEnable, 1.5F, (sender, e) => keyboard.KeyboardSirenEnable = e.IsChecked));
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.AlarmMemoryDisable, 1F, (sender, e) => keyboard.AlarmMemoryDisable = e.IsChecked));
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.QuickArmDisable, 1F, (sender, e) => keyboard.QuickArmDisable = e.IsChecked));

                // The weight-0.5 icon fills the untitled last header column and opens the 16-group
                // dialog for this keyboard.
                row.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.config, 0.5f, (sender, e) =>
                {
                    TableFragment fragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateKeyboardGroupsTableHeaderLayout(), CreateKeyboardGroupsTableDataLayout(keyboard));
                    fragment.Show((MainActivity.Context as Android.Support.V4.App.FragmentActivity).SupportFragmentManager, TableFragment.TAG);
                }));

                // Добавление строк
                ul.AddView(row);
            }
        }

        private View CreateKeyboardZonesTableHeaderLayout()
        {
            // The header weights (1, 1, 3, 1, 1, 1, 4, 2, 2) follow the cell order and weights in
            // CreateKeyboardZonesTableDataLayout.
            int FontSizeKB = 16;
            LinearLayout headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, FontSizeKB);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.KeyboardNum, 1F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.ZoneNum, 1F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.ZoneType, 3F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.Quiet, 1F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.Bypass, 1F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.Group, 1F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.LineType, 4F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.ZoneDescription, 2F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.DoorBell, 2F);
            return headerLayout;
        }

        private View CreateKeyboardZonesTableDataLayout()
        {
            int FontSizeKB = 16;

            // Заполняем строки с данными
            ScrollView scrolledLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1F, out LinearLayout nonScrolledLayout);

            foreach (var zone in model.Zones)
            {
                LinearLayout rowLayout = UIHelper.CreateRow(MainActivity.Context, FontSizeKB);
                rowLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.KeyboardNumber.ToString(), 1F));
                rowLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 1F));

                // Both checkboxes are created before the type spinner so its handler can reach
                // them. They are added to the row only after the spinner, which keeps the Quiet
                // and Bypass column order.
                View bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass, (sender, e) => { zone.ArmReadyBypass = e.IsChecked; }, false);
                View silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent, (sender, e) => { zone.Silent = e.IsChecked; }, false);

                SpinnerAdapter adapterType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                SpinnerAdapter adapterLineType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);
                rowLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3F, adapterType, zone.Types.IndexOf(zone.Type), (sender, e) =>
                {
                    // Only a real change writes zone.Type. The following steps run on every
                    // selection, including the initial one: they re-read the bypass enabled state,
                    // the Silent value and the line list from the model.
                    if (e.Position != zone.Types.IndexOf(zone.Type))
                    {
                        zone.Type = zone.Types[e.Position];
                    }

                    bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                    (silentCheckbox as CheckBox).Checked = zone.Silent;
                    UIHelper.UpdateAdapter(adapterLineType, zone.Lines);

                }, out View spinnerType));

                spinnerType.SetPadding(0, 0, 0, 0);


                LinearLayout silentCheckboxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1F, silentCheckbox);
                rowLayout.AddView(silentCheckboxLayout);

                // This sets the initial enabled state directly, without waiting for the spinner's
                // first selection event.
                bypassCheckbox.Enabled = zone.IsArmReadyBypass;

                LinearLayout bypassCheckboxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1F, bypassCheckbox);
                rowLayout.AddView(bypassCheckboxLayout);
                rowLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1F, InputTypes.ClassNumber, 2, (sender, e) => 
                {
                    // A group is stored only when ValidateInterval accepts 1 to 16, with input
                    // capped at two digits. For example, "17" leaves zone.Group unchanged, while
                    // "5" stores byte 5 and refills both spinners from zone.Types and zone.Lines.
                    if (ValidateHelper.ValidateInterval((sender as View), 1, 16))
                    {
                        zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());
                        UIHelper.UpdateAdapter(adapterType, zone.Types);
                        UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
                    }
                }));

                rowLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4F, adapterLineType, zone.Lines.IndexOf(zone.Line), (sender, e) =>
                {
                    if (e.Position != zone.Lines.IndexOf(zone.Line))
                    {
                        zone.Line = zone.Lines[e.Position];
                    }
                }, out View spinnerLineType));

                spinnerLineType.SetPadding(0, 0, 0, 0);

                // The zone text is capped at 15 characters and stored only when ValidateCharacters
                // accepts it.
                rowLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 2F, InputTypes.ClassText, 15, (sender, e) =>
                {
                    if (ValidateHelper.ValidateCharacters(sender as EditText))
                    {
                        zone.TextSms = e.Text.ToString();
                    }
                }));
                rowLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 2F, (sender, e) => zone.DoorBell = e.IsChecked));

                nonScrolledLayout.AddView(rowLayout);
            }

            return scrolledLayout;
        }

        private View CreateKeyboardGroupsTableHeaderLayout()
        {
            int FontSizeKB = 16;

            LinearLayout headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, FontSizeKB);
            // There are 16 header columns labelled 1 to 16 at weight 1, one per checkbox in
            // CreateKeyboardGroupsTableDataLayout.
            for (int i = 1; i <= 16; i++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, i.ToString(), 1F);
            }
            return headerLayout;
        }

        private View CreateKeyboardGroupsTableDataLayout(KeyboardViewModel keyboard)
        {
            int FontSizeKB = 16;
            ScrollView scrolledLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1F, out LinearLayout nonScrolledLayout);

            LinearLayout row = UIHelper.CreateRow(MainActivity.Context, FontSizeKB);
            for (int i = 1; i <= 16; i++)
            {
                // Properties are read by name through reflection. For i = 3 the names are "Group3"
                // and "IfGroup3Enable", and both values are cast to bool. prop is declared inside
                // the loop, so each checkbox's handler writes back through its own property.
                object value = MainHelper.GetPropValue(keyboard, "Group" + i, out System.Reflection.PropertyInfo prop);
                object enabled = MainHelper.GetPropValue(keyboard, "IfGroup" + i + "Enable");

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)value, 1F, (sender, e) => { prop.SetValue(keyboard, e.IsChecked); }, out View check));
                // A group whose IfGroupNEnable is false still shows its value, but its checkbox is
                // disabled.
                check.Enabled = (bool)enabled;
            }

            nonScrolledLayout.AddView(row);
            return scrolledLayout;
        }

        /// <summary>
        /// Nothing is reloaded when a table dialog closes, because the dialog widgets already wrote
        /// their changes into the model.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
        }
    }
}
