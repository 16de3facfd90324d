/*
 * Builds a keyboard settings screen from a KeyboardsViewModel and writes each edit straight back
 * into the view-model objects. OnResume takes the model from currentViewModel and calls
 * LoadDataFromModel once. That method places a keyboard-count spinner, option checkboxes and a
 * column header row in mainNonScrolledLayout, then LoadTable fills ul with one row of checkboxes
 * per keyboard. Changing the count or the Lind120 option rebuilds those rows. The Zones button and
 * each row's pencil icon open a TableFragment dialog, built from model.Zones or from one
 * keyboard's group flags.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using System;
using Android.Widget;
using NorbeRex.Lun11Mod3.ViewModel;
using Configurator.AndroidMobile.Helpers;
using Java.Lang;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Adapters;
using Android.Text;
using Configurator.AndroidMobile.Fragments;
using Android.Support.V4.App;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Implements ITableFragmentListener, but OnTableFragmentClose is empty, so closing a zones or
    /// groups dialog does not redraw this screen.
    /// </summary>
    public class Lun11m3KeyboardsFragment : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Set only in OnResume, by a cast that yields null when currentViewModel is not a
        /// KeyboardsViewModel. The load methods dereference it without checks, so they must run
        /// only after a non-null model is assigned.
        /// </summary>
        private KeyboardsViewModel model;

        #region Life cycle
        public override void OnResume()
        {
            base.OnResume();
            
            // A missing "resume" entry reads as true, so the first resume builds the screen. Later
            // resumes return here because LoadDataFromModel adds views to mainNonScrolledLayout
            // without clearing it, and a second run would duplicate them. This read sits outside
            // the try, so Arguments must be set.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }

            // The flag is cleared before loading, so a load that throws is not retried on the next
            // resume.
            Arguments.PutBoolean("resume", false);

            // Any exception is swallowed, which can leave the screen partly built with no error
            // shown.
            try
            {
                model = currentViewModel as KeyboardsViewModel;
                ul.Tag = "Lun11m3KeyboardsFragment";

                if (model != null)
                {
                    // Update runs first, so the views are built from the model's state after that
                    // call.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (System.Exception)
            {
            }
        }

        #endregion

        #region Load
        protected override void LoadDataFromModel()
        {
            // Each row's second argument equals the sum of its cell weights: here 1 + 1 = 2.
            var keyboardNumLayout = UIHelper.CreateRow(MainActivity.Context, 2);
            keyboardNumLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.NumberOfKeyboards, 1, out var keyboardNumText));
            ((TextView)keyboardNumText).Gravity = GravityFlags.Right;

            // The adapter is kept in a variable because the Lind120 handler reloads it later.
            var keyboardsNumAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.KeyboardsNumbers);
            // The spinner starts at the index of the current KeyboardsCount within
            // KeyboardsNumbers.
            keyboardNumLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, keyboardsNumAdapter, model.KeyboardsNumbers.IndexOf(model.KeyboardsCount),
                (sender, e) =>
                {
                    // A selection that already matches the model is ignored, so only a real change
                    // rebuilds the rows. Example: with KeyboardsNumbers [1, 2, 3] and a count of
                    // 2, the current index is 1. Picking position 1 does nothing, while position 2
                    // sets the count to 3 and calls LoadTable.
                    if (e.Position != model.KeyboardsNumbers.IndexOf(model.KeyboardsCount))
                    {
                        model.KeyboardsCount = model.KeyboardsNumbers[e.Position];
                        // LoadTable re-reads model.Keyboards, so the rows follow whatever the
                        // model holds after the new count is set.
                        LoadTable();
                    }
                }, out var keyboardNumSpinner));
            keyboardNumSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            keyboardNumSpinner.SetPadding(0, 0, 0, 0);
            ((Spinner)keyboardNumSpinner).SetGravity(GravityFlags.Left);
            mainNonScrolledLayout.AddView(keyboardNumLayout);

            var lindsLayout = UIHelper.CreateRow(MainActivity.Context, 4);
            lindsLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Languages.Language.Lind120, model.CheckLind120, 1,
                (sender, e) =>
                {
                    model.CheckLind120 = e.IsChecked;
                    // After the option changes, the count list is re-read from KeyboardsNumbers
                    // and the rows are rebuilt, so both reflect the model as it stands after the
                    // setter.
                    UIHelper.UpdateAdapter(keyboardsNumAdapter, model.KeyboardsNumbers);
                    LoadTable();
                }));
            lindsLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Languages.Language.LindNotificationSound, model.CheckLindNotifSound, 2,
                (sender, e) => { model.CheckLindNotifSound = e.IsChecked; }));
            lindsLayout.AddView(UIHelper.CreateButtonCell(MainActivity.Context, Languages.Language.Zones, 1,
                (sender, e) =>
                {
                    // Header and data views are built anew on each click, from model.Zones as it
                    // is at that moment.
                    var table = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateKeyboardZonesTableHeaderLayout(), CreateKeyboardZonesTableDataLayout());
                    table.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
                }, out var zonesButton));
            mainNonScrolledLayout.AddView(lindsLayout);

            // Headers are added after the count and option rows, so they sit below them. The
            // keyboard rows go into ul, not into mainNonScrolledLayout.
            CreateDataHeaders();
            LoadTable();
            base.LoadDataFromModel();
        }

        private void CreateDataHeaders()
        {
            // The weights 1 + 1 + 2 + 1 + 1 + 1.5 + 1 + 1 + 0.5 add up to 10, and each data row in
            // CreateDataRows uses the same widths so the columns line up.
            var cellLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 10);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.GroupNum + "\n" + Languages.Language.KeyboardNum, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.Tampere, 1);
            // Weight 2, because each data row puts two checkboxes (alarm and loud alarm) under
            // this single header.
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.AlarmBtn, 2);            
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.FireAlarmBtn, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.MedicalBtn, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.SirenKeyboard, 1.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.AlarmMemory, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.QuickArming, 1);
            // Empty header above the pencil column of each row.
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, string.Empty, 0.5f);
            mainNonScrolledLayout.AddView(cellLayout);
        }

        private void LoadTable()
        {
            // Clears the old rows first, since CreateDataRows only appends. Without this, every
            // count change would stack a second copy of the rows.
            ul.RemoveAllViewsInLayout();
            CreateDataRows();
        }

        private void CreateDataRows()
        {
            // Each handler below captures this iteration's keyboard, so every checkbox writes only
            // to its own keyboard.
            foreach (var keyboard in model.Keyboards)
            {
                var cellLayout = UIHelper.CreateRow(MainActivity.Context, 10);
                cellLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, keyboard.Number.ToString(), 1));

                var tamperEnableCheckbox = UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                        string.Empty,
                                                                        keyboard.TamperEnable,
                                                                        1,
                                                                        (sender, args) => { keyboard.TamperEnable = args.IsChecked; });
                cellLayout.AddView(tamperEnableCheckbox);

                // A nested row with weight sum 2 holds the alarm and loud-alarm checkboxes.
                // CreateCellLayout then fits it into one cell of weight 2 under the AlarmBtn
                // header.
                var innerLayout = UIHelper.CreateRow(MainActivity.Context, 2);

                var alarmBtnEnableCheckbox = UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                          string.Empty,
                                                                          keyboard.KeyboardAlarmButtonEnable,
                                                                          1,
                                                                          (sender, args) => { keyboard.KeyboardAlarmButtonEnable = args.IsChecked; });
                innerLayout.AddView(alarmBtnEnableCheckbox);

                var loadAlarmBtnEnableCheckbox = UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                          string.Empty,
                                                                          keyboard.KeyboardLoudAlarmBtnEnable,
                                                                          1,
                                                                          (sender, args) => { keyboard.KeyboardLoudAlarmBtnEnable = args.IsChecked; });
                innerLayout.AddView(loadAlarmBtnEnableCheckbox);


                var ceilInnerLayout = UIHelper.CreateCellLayout(MainActivity.Context, 2, innerLayout);
                cellLayout.AddView(ceilInnerLayout);

                var fireBtnEnableCheckbox = UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                          string.Empty,
                                                                          keyboard.KeyboardFireButtonEnable,
                                                                          1,
                                                                          (sender, args) => { keyboard.KeyboardFireButtonEnable = args.IsChecked; });
                cellLayout.AddView(fireBtnEnableCheckbox);

                var medBtnEnableCheckbox = UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                          string.Empty,
                                                                          keyboard.KeyboardMedBtnEnable,
                                                                          1,
                                                                          (sender, args) => { keyboard.KeyboardMedBtnEnable = args.IsChecked; });
                cellLayout.AddView(medBtnEnableCheckbox);

                var sirenBtnEnableCheckbox = UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                          string.Empty,
                                                                          keyboard.KeyboardSirenEnable,
                                                                          1.5f,
                                                                          (sender, args) => { keyboard.KeyboardSirenEnable = args.IsChecked; });
                cellLayout.AddView(sirenBtnEnableCheckbox);


                // Bound to a Disable property, so a ticked box means alarm memory is off for that
                // keyboard.
                var alarmMemDisableCheckbox = UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                          string.Empty,
                                                                          keyboard.AlarmMemoryDisable,
                                                                          1,
                                                                          (sender, args) => { keyboard.AlarmMemoryDisable = args.IsChecked; });
                cellLayout.AddView(alarmMemDisableCheckbox);


                // Also inverted: ticked means quick arming is disabled.
                var quickArmDisableCheckbox = UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                          string.Empty,
                                                                          keyboard.QuickArmDisable,
                                                                          1,
                                                                          (sender, args) => { keyboard.QuickArmDisable = args.IsChecked; });
                cellLayout.AddView(quickArmDisableCheckbox);

                // Opens a 16-column dialog of this keyboard's group checkboxes.
                var editBtnLayout = UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.ic_editing_pencil, 0.5f,
                    (sender, args) =>
                    {
                        var table = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateKeyboardGroupsTableHeaderLayout(), CreateKeyboardGroupsTableDataLayout(keyboard));
                        table.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
                    });
                cellLayout.AddView(editBtnLayout);

                ul.AddView(cellLayout);
            }
        }

        private View CreateKeyboardZonesTableHeaderLayout()
        {
            // Weights 1 + 1 + 3 + 1 + 1 + 1 + 4 + 2 + 2 = 16, matching the cells of each zone row
            // in CreateKeyboardZonesTableDataLayout.
            var cellLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 16);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.KeyboardNum, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.ZoneNum, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.ZoneType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.Quiet, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.Bypass, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.Group, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.LineType, 4);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.ZoneDescription, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, Languages.Language.DoorBell, 2);

            return cellLayout;
        }

        private View CreateKeyboardZonesTableDataLayout()
        {
            var scrollLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out var mainTableLayout);
            // One row per zone. Every handler captures its own zone and that row's adapters and
            // checkboxes.
            foreach(var zone in model.Zones)
            {
                var cellLayout = UIHelper.CreateRow(MainActivity.Context, 16);
                cellLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.KeyboardNumber.ToString(), 1));
                cellLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.Number.ToString(), 1));

                // The bypass and silent checkboxes are created before the type spinner so its
                // handler can update them. They are added to the row after the spinner, keeping
                // the Quiet and Bypass header order.
                var bypassCheckbox = UIHelper.CreateCheckbox(MainActivity.Context,
                                                             string.Empty, 
                                                             zone.ArmReadyBypass,
                                                             (sender, args) => { zone.ArmReadyBypass = args.IsChecked; },
                                                             false);

                var silentCheckbox = UIHelper.CreateCheckbox(MainActivity.Context,
                                                             string.Empty,
                                                             zone.Silent,
                                                             (sender, args) => { zone.Silent = args.IsChecked; },
                                                             false);

                // The line adapter is created early because the type spinner and the group edit
                // both reload it.
                var adapterType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                var adapterLineType = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);

                cellLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, adapterType, zone.Types.IndexOf(zone.Type),
                    (sender, args) =>
                    {
                        // The model is written only on a real change, but the three updates below
                        // run on every selection event. They resync bypass enablement, the silent
                        // state and the line choices with what the model reports after the type is
                        // set.
                        if (args.Position != zone.Types.IndexOf(zone.Type))
                        {
                            zone.Type = zone.Types[args.Position];
                        }

                        bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                        (silentCheckbox).Checked = zone.Silent;
                        UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
                    }, out var typeSpinner
                    ));
                typeSpinner.SetPadding(0, 0, 0, 0);

                var silentCheckboxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, silentCheckbox);
                cellLayout.AddView(silentCheckboxLayout);

                // The initial enabled state is applied here as well, because the type handler only
                // runs when a selection event fires.
                bypassCheckbox.Enabled = zone.IsArmReadyBypass;
                var bypassCheckboxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, bypassCheckbox);
                cellLayout.AddView(bypassCheckboxLayout);

                cellLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context,
                                                           zone.Group.ToString(),
                                                           1,
                                                           InputTypes.ClassNumber,
                                                           2,
                                                           (sender, args) =>
                                                           {
                                                               // Values outside 1 to 16 leave zone.Group unchanged:
                                                               // "17" is rejected, while "5" is stored as byte 5.
                                                               // After a valid group, both spinner adapters reload
                                                               // the type and line lists from the zone.
                                                               if (ValidateHelper.ValidateInterval(sender as View, 1, 16))
                                                               {
                                                                   zone.Group = ConvertorHelper.StringToByte(args.Text.ToString());

                                                                   UIHelper.UpdateAdapter(adapterType, zone.Types);
                                                                   UIHelper.UpdateAdapter(adapterLineType, zone.Lines);
                                                               }
                                                           }));


                cellLayout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4, adapterLineType, zone.Lines.IndexOf(zone.Line),
                    (sender, args) =>
                    {
                        // Same guard as the type spinner: the position is looked up in zone.Lines,
                        // and the model is written only when it differs from the current line.
                        if (args.Position != zone.Lines.IndexOf(zone.Line))
                        {
                            zone.Line = zone.Lines[args.Position];
                        }
                    }, out var lineSpinner
                    ));
                lineSpinner.SetPadding(0, 0, 0, 0);

                cellLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context,
                                                           zone.TextSms,
                                                           2,
                                                           InputTypes.ClassText,
                                                           15,
                                                           (sender, args) =>
                                                           {
                                                               // Text is stored only when ValidateCharacters
                                                               // accepts it. Otherwise the zone keeps its previous
                                                               // TextSms.
                                                               if (ValidateHelper.ValidateCharacters(sender as EditText))
                                                               {
                                                                   zone.TextSms = args.Text.ToString();
                                                               }
                                                           }));

                // Weight 2, closing the row at a total of 16.
                cellLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, zone.DoorBell, 2, (sender, args) => { zone.DoorBell = args.IsChecked; }));

                mainTableLayout.AddView(cellLayout);
            }

            return scrollLayout;
        }

        private View CreateKeyboardGroupsTableHeaderLayout()
        {
            var cellLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 16);
            // The headers are simply the group numbers 1 through 16.
            for(var i = 1; i <= 16; i++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, cellLayout, i.ToString(), 1);
            }

            return cellLayout;
        }

        private View CreateKeyboardGroupsTableDataLayout(KeyboardViewModel keyboard)
        {
            var scrollLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out var mainTableLayout);
            var cellLayout = UIHelper.CreateRow(MainActivity.Context, 16);
            for(var i = 1; i <= 16; i++)
            {
                // Reads Group1 to Group16 and IfGroup1Enable to IfGroup16Enable through
                // reflection. The casts below require each value to be a bool. The property
                // variable is declared inside the loop, so each checkbox writes back to its own
                // GroupN property.
                var group = MainHelper.GetPropValue(keyboard, $"Group{i}", out var property);
                var isEnabled = MainHelper.GetPropValue(keyboard, $"IfGroup{i}Enable");

                var checkboxCheckBox = UIHelper.CreateCheckboxCell(MainActivity.Context,
                                                                   string.Empty,
                                                                   (bool)group,
                                                                   1,
                                                                   (sender, args) => { property.SetValue(keyboard, args.IsChecked, null); },
                                                                   out var checkBox);

                // A group whose IfGroupNEnable is false shows its current value but cannot be
                // toggled.
                checkBox.Enabled = (bool)isEnabled;

                cellLayout.AddView(checkboxCheckBox);
            }

            // All 16 checkboxes share one row, matching the 16 numbered headers.
            mainTableLayout.AddView(cellLayout);

            return scrollLayout;
        }
        #endregion

        public void OnTableFragmentClose(View sender)
        {
            
        }
    }
}
