/*
 * Builds the keyboard settings screen from a KeyboardsViewModel and writes every control change
 * straight back into that model. The top area has the keyboard-count spinner, two option
 * checkboxes, a zones button and the column headers, and it is built once. The per-keyboard rows
 * go into ul, which LoadTable clears and refills whenever the count or the Lind120 option changes.
 * The zone table and the per-keyboard group table open in a TableFragment dialog that is built on
 * each click from the current model state. OnResume builds the screen only once for each arguments
 * bundle.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;
using System;

namespace Configurator.AndroidMobile
{
    public class Lun11m5KeyboardsFragment : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Set in OnResume by casting currentViewModel; it stays null if the view model is of
        /// another type, and then nothing is built. The other methods dereference it without
        /// checks, so they may only run after a successful cast.
        /// </summary>
        private KeyboardsViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // The "resume" flag defaults to true when absent, so the first resume builds the
            // screen. It is then stored as false, so later resumes do not add a second copy of the
            // controls to mainNonScrolledLayout.
            if (!(bool)Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);
            try
            {
                model = currentViewModel as KeyboardsViewModel;
                ul.Tag = this.GetType().Name;
                if (model != null)
                {
                    // Update runs before LoadDataFromModel, so the controls are created from the
                    // refreshed model values.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds in order: the count row, the options row, the fixed column headers, then the data
        /// rows through LoadTable, and finally the base implementation.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            LinearLayout row1 = UIHelper.CreateRow(MainActivity.Context, 2);
            View text;
            // The created text view is returned through out so the label can be right-aligned
            // against the spinner beside it.
            row1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberOfKeyboards, 1f, out text));
            ((TextView)text).Gravity = GravityFlags.Right;

            SpinnerAdapter keyboardsNumAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.KeyboardsNumbers);
            View spinner;
            // The initial selection is the position of the current KeyboardsCount in
            // KeyboardsNumbers; if the count is not in the list, IndexOf gives -1.
            row1.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, keyboardsNumAdapter, model.KeyboardsNumbers.IndexOf(model.KeyboardsCount), (s, e) => {
                // Selections equal to the current count are ignored, so rows are rebuilt only on a
                // real change. For example, with KeyboardsNumbers [1,2,3,4] and count 2 the
                // current index is 1; picking position 3 sets the count to 4 and rebuilds the
                // table.
                if(e.Position != model.KeyboardsNumbers.IndexOf(model.KeyboardsCount)) {
                    model.KeyboardsCount = model.KeyboardsNumbers[e.Position];

                    LoadTable();
                }
            }, out spinner));
            spinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            spinner.SetPadding(0, 0, 0, 0);
            ((Spinner)spinner).SetGravity(GravityFlags.Left);
            mainNonScrolledLayout.AddView(row1);


            LinearLayout row2 = UIHelper.CreateRow(MainActivity.Context, 4);
            // After the flag changes, the spinner items are reloaded from model.KeyboardsNumbers
            // and the rows are rebuilt, so both show whatever the model now returns for the new
            // flag.
            row2.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.Lind120, model.CheckLind120, 1f, (s, e) => {
                model.CheckLind120 = e.IsChecked;

                UIHelper.UpdateAdapter(keyboardsNumAdapter, model.KeyboardsNumbers);
                LoadTable();
            }));
            // This option is only stored; nothing else on the screen is refreshed.
            row2.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.LindNotificationSound, model.CheckLindNotifSound, 2f, (s, e) => {
                model.CheckLindNotifSound = e.IsChecked;
            }));

            View button;
            row2.AddView(UIHelper.CreateButtonCell(MainActivity.Context, Language.Zones, 1f, (s, e) => {
                // The zone dialog is built anew on every click from model.Zones, and the clicked
                // view is passed as its first argument.
                var fragment = new TableFragment(s as View, string.Empty, TableFragment.TAG, CreateKeyboardZonesTableHeaderLayout(), CreateKeyboardZonesTableDataLayout());
                fragment.Show(MainActivity.Context.SupportFragmentManager, TableFragment.TAG);
            }, out button));
            mainNonScrolledLayout.AddView(row2);

            // Headers go into mainNonScrolledLayout, while rows go into ul, so the headers survive
            // every LoadTable rebuild.
            CreateDataHeaders();
            LoadTable();

            base.LoadDataFromModel();
        }

        private void CreateDataHeaders()
        {
            // Cell weights 1+1+2+1+1+1.5+1+1+0.5 add up to the row total of 10 and match the
            // weights used in CreateDataRows, which keeps the columns aligned.
            var headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 10);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.GroupNum + "\n" + Language.KeyboardNum, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.Tampere, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.AlarmBtn, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.FireAlarmBtn, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.MedicalBtn, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.SirenKeyboard, 1.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.AlarmMemory, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.QuickArming, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, string.Empty, 0.5f);

            mainNonScrolledLayout.AddView(headerLayout);
        }

        private void LoadTable()
        {
            // Old rows must be removed first; without this, each count or option change would
            // append a duplicate set of rows.
            ul.RemoveAllViewsInLayout();

            CreateDataRows();
        }

        private void CreateDataRows()
        {
            // Each handler captures the keyboard of its own iteration, so a checkbox writes only
            // to the keyboard on its row.
            foreach (var keyboard in model.Keyboards)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 10);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, keyboard.Number.ToString(), 1f));
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.TamperEnable, 1f, (s, e) => {
                    keyboard.TamperEnable = e.IsChecked;
                }));

                // The alarm column holds two checkboxes, for the alarm button and the loud alarm
                // button, in a nested row of weight 2 that matches the header weight of 2.
                LinearLayout linearLayout1= UIHelper.CreateRow(MainActivity.Context, 2);
                linearLayout1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.KeyboardAlarmButtonEnable, 1f, (s, e) => {
                    keyboard.KeyboardAlarmButtonEnable = e.IsChecked;
                }));
                linearLayout1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.KeyboardLoudAlarmBtnEnable, 1f, (s, e) => {
                    keyboard.KeyboardLoudAlarmBtnEnable = e.IsChecked;
                }));

                LinearLayout linearLayout = UIHelper.CreateCellLayout(MainActivity.Context, 2, linearLayout1);
                row.AddView(linearLayout);

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.KeyboardFireButtonEnable, 1f, (s, e) => {
                    keyboard.KeyboardFireButtonEnable = e.IsChecked;
                }));
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.KeyboardMedBtnEnable, 1f, (s, e) => {
                    keyboard.KeyboardMedBtnEnable = e.IsChecked;
                }));
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.KeyboardSirenEnable, 1.5f, (s, e) => {
                    keyboard.KeyboardSirenEnable = e.IsChecked;
                }));
                // The checkbox state is written as is, so a checked box sets AlarmMemoryDisable,
                // and below it QuickArmDisable, to true.
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.AlarmMemoryDisable, 1f, (s, e) => {
                    keyboard.AlarmMemoryDisable = e.IsChecked;
                }));
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, keyboard.QuickArmDisable, 1f, (s, e) => {
                    keyboard.QuickArmDisable = e.IsChecked;
                }));
                // The gear image opens the group table for this row's keyboard only.
                row.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.settings_gray, 0.5f, (s, e) => {

                    var fragment = new TableFragment(s as View, string.Empty, TableFragment.TAG, CreateKeyboardGroupsTableHeaderLayout(),
                        CreateKeyboardGroupsTableDataLayout(keyboard));
                    fragment.Show(MainActivity.Context.SupportFragmentManager, TableFragment.TAG);
                }));

                ul.AddView(row);
            }
        }

        private View CreateKeyboardZonesTableHeaderLayout()
        {
            // Header weights 1+1+3+1+1+1+4+2+2 add up to the row total of 16 and match the zone
            // row cells in the same order.
            var headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 16);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.KeyboardNum, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.ZoneNum, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.ZoneType, 3f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.Quiet, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.Bypass, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.Group, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.LineType, 4f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.ZoneDescription, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.DoorBell, 2f);

            return headerLayout;
        }

        private View CreateKeyboardZonesTableDataLayout()
        {
            var dataLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out LinearLayout linearLayout3);
            foreach (KeyBoardsZoneViewModel zone in model.Zones)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 16);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.KeyboardNumber.ToString(), 1f));
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 1f));

                // The silent and bypass checkboxes are created before the type spinner so its
                // handler can update them; they are added to the row after the spinner, in the
                // header's Quiet, Bypass order.
                View bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.ArmReadyBypass, (s, e) => {
                    zone.ArmReadyBypass = e.IsChecked;
                }, false);
                View silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, string.Empty, zone.Silent, (s, e) => {
                    zone.Silent = e.IsChecked;
                }, false);
                
                SpinnerAdapter adapterType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                SpinnerAdapter adapterLineType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);
                // Type is written only on a real change. The bypass enable state, the silent tick
                // and the line-type list are still read back from the zone on every selection, so
                // they show what the model derives from the type.
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3f, adapterType, zone.Types.IndexOf(zone.Type), (s, e) => {
                    if(e.Position != zone.Types.IndexOf(zone.Type))
                        zone.Type = zone.Types[e.Position];

                    bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                    ((CheckBox)silentCheckbox).Checked = (bool)zone.Silent;

                    UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
                }, out View spinner));
                spinner.SetPadding(0, 0, 0, 0);
                LinearLayout silentLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1f, silentCheckbox);
                row.AddView(silentLayout);

                // Sets the initial enable state; afterwards only the type spinner changes it.
                bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                LinearLayout bypassLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1f, bypassCheckbox);
                row.AddView(bypassLayout);

                // The field is numeric with at most 2 characters and is stored only when the value
                // lies in 1..16. For example, "17" fails validation and leaves zone.Group
                // unchanged. On success, both spinner lists are reloaded from the zone.
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.Group.ToString(), 1f, Android.Text.InputTypes.ClassNumber, 2, (s, e) => {
                    if (ValidateHelper.ValidateInterval(s as EditText, 1, 16)) {
                        zone.Group = ConvertorHelper.StringToByte(e.Text.ToString());

                        UIHelper.UpdateAdapter(adapterType, zone.Types);
                        UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
                    }
                }));
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4f, adapterLineType, zone.Lines.IndexOf(zone.Line), (s, e) => {
                    if (e.Position != zone.Lines.IndexOf(zone.Line))
                        zone.Line = zone.Lines[e.Position];
                }, out View spinner1));
                spinner1.SetPadding(0, 0, 0, 0);
                // The description takes at most 15 characters and is stored only when
                // ValidateCharacters accepts it.
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 2f, Android.Text.InputTypes.ClassText, 15, (s, e) => {
                    if (ValidateHelper.ValidateCharacters(s as EditText))
                        zone.TextSms = e.Text.ToString();
                }));
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 2f, (s, e) => {
                    zone.DoorBell = e.IsChecked;
                }));

                linearLayout3.AddView(row);
            }
            return dataLayout;
        }

        private View CreateKeyboardGroupsTableHeaderLayout()
        {
            var headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 16);
            // One header per group, numbered 1 to 16, to match the 16 checkboxes built in
            // CreateKeyboardGroupsTableDataLayout.
            for (int i = 1; i <= 16; i++)
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, i.ToString(), 1f);

            return headerLayout;
        }

        private View CreateKeyboardGroupsTableDataLayout(KeyboardViewModel keyboard)
        {
            var rowScrollLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out LinearLayout linearLayout3);
            var dataLayout = UIHelper.CreateRow(MainActivity.Context, 16);

            for (int i = 1; i <= 16; i++)
            {
                // Properties are looked up by name; for i = 3 these are "Group3" and
                // "IfGroup3Enable". Both values are cast to bool, so each property must exist and
                // be a bool, or the cast throws.
                var value = MainHelper.GetPropValue(keyboard, "Group" + i.ToString(), out var propertyInfo);
                var enabled = MainHelper.GetPropValue(keyboard, "IfGroup" + i.ToString() + "Enable");
                dataLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)value, 1f, (s, e) => {
                    // propertyInfo is declared inside the loop, so each handler writes back to its
                    // own GroupN property.
                    propertyInfo.SetValue(keyboard, e.IsChecked);
                }, out View checkbox));
                // The box still shows the stored GroupN value but cannot be changed while
                // IfGroupNEnable is false.
                checkbox.Enabled = (bool)enabled;
            }
            linearLayout3.AddView(dataLayout);

            return rowScrollLayout;
        }

        /// <summary>
        /// Nothing is refreshed on close, because the dialog controls have already written their
        /// changes into the model.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
        }
    }
}
