/*
 * Builds the central-panel settings screen and writes every edit straight into a CentralViewModel
 * through event delegates. OnResume builds it once per "resume" flag. LoadDataFromModel lays out
 * the panel-type spinner, the object-name field, an "Additionally" button and a radio group. The
 * radio group swaps the lower scroll area between 8 group texts and 64 zone texts. The button
 * opens a TableFragment holding used groups, the 9СП mode and dial timings. Type or mode changes,
 * and closing that dialog, call RefreshCategoryEnabled, which updates the model and the workspace
 * configuration and then redraws the category tree.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NorbeRex.Lun29C_4G.ViewModel;
using Android.Graphics;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Android.Text;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Model;
using Configurator.AndroidMobile.Interfaces;
using Android.Support.V4.App;
using Android.Text.Method;
using System.Reflection;
using Configurator.CommonViewModel;
using Languages;

namespace Configurator.AndroidMobile
{
    public class Lun29C4GCentralFragment : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Group and zone counts are laid out two per row, so CreateScrollLayout builds half this
        /// many rows.
        /// </summary>
        private const Int32 GROUPS_COUNT = 8;
        private const Int32 ZONES_COUNT = 64;

        private CentralViewModel model;
        
        public override void OnResume()
        {
            base.OnResume();

            // A missing flag reads as true, so the first resume builds the views; the flag is then
            // cleared so later resumes do not add a second copy of every row.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);
            
            try
            {
                // If the current view model is not a CentralViewModel, the cast yields null and no
                // views are built.
                model = currentViewModel as CentralViewModel;
                ul.Tag = "Lun29C4GCentralFragment";

                if (model != null)
                {
                    // Update runs before any view reads the model, so the controls start from
                    // current values.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch { }
        }

        protected override void LoadDataFromModel()
        {
            // Вид пульта (25, 27С,TK и тп)
            var firstRow = UIHelper.CreateRow(MainActivity.Context, 4f);
            // This row is created before the type spinner because the spinner's handler captures
            // it to show or hide the "Additionally" button.
            var thirdRow = UIHelper.CreateRow(MainActivity.Context, 4f);

            // Подписи 1-й строки
            View panelTypeLbl;
            firstRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.ControlPanelType + ": ", CELL_WEIGHT2, out panelTypeLbl));
            ((TextView)panelTypeLbl).Gravity = GravityFlags.Center;
            View panelNameLbl;
            firstRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.ObjectName + ": ", CELL_WEIGHT2, out panelNameLbl));
            ((TextView)panelNameLbl).Gravity = GravityFlags.Center;
            mainNonScrolledLayout.AddView(firstRow);

            // Значения 1-й строки
            View textView;
            var secondRow2 = UIHelper.CreateRow(MainActivity.Context, 4f);
            var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TypeCentralList);
            // The spinner starts at the index of the current type, and the handler writes back
            // only when the position differs, so the selection event for that starting index does
            // not reassign the type; IndexOf gives -1 for a type not in the list.
            var spin = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter, model.TypeCentralList.IndexOf(model.TypeCentral), delegate (object sender, AdapterView.ItemSelectedEventArgs e) 
            {
                // Указываем тип пульта
                if (e.Position != model.TypeCentralList.IndexOf(model.TypeCentral))
                {
                    model.TypeCentral = model.TypeCentralList[e.Position];
                    // VisiblePhoneLine is read after the new type is assigned, so the button row
                    // follows the type just chosen.
                    thirdRow.Visibility = (model.VisiblePhoneLine == "Visible") ? ViewStates.Visible : ViewStates.Gone;
                    RefreshCategoryEnabled();
                }
            });
            var spinLayout = UIHelper.CreateCellLayout(MainActivity.Context, CELL_WEIGHT2, spin);
            spinLayout.SetGravity(GravityFlags.Center);
            secondRow2.AddView(spinLayout);
            // Every text change writes the whole field into ObjectNameSMS, so the model never lags
            // the screen.
            secondRow2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.ObjectNameSMS, CELL_WEIGHT2, InputTypes.ClassText, MAX_LEN20,
                delegate (object sender, TextChangedEventArgs e) 
                {
                    // Указываем имя объекта
                    model.ObjectNameSMS = e.Text.ToString();
                },
                out textView));
            ((TextView)textView).Gravity = GravityFlags.Center;
            mainNonScrolledLayout.AddView(secondRow2);

            // Дополнительные настройки
            var additionlyBtn = UIHelper.CreateButton(MainActivity.Context, Languages.Language.Additionally, delegate (object sender, EventArgs e)
            {
                // The table body is rebuilt on each click, so the dialog shows the model as it is
                // at that moment; the header layout is null.
                var tableFrg = new TableFragment(sender as View, string.Empty, "Central_Connection_type", CreateCentralConnTableHeaderLayout(), CreateCentralConnTableDataLayout());
                // Registering this fragment routes the dialog's close to OnTableFragmentClose,
                // which refreshes the category tree.
                tableFrg.SetListener(this);
                tableFrg.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, "Central_Connection_type");
            });
            thirdRow.AddView(additionlyBtn);
            // Initial state of the button row; the type spinner handler keeps it in step
            // afterwards.
            thirdRow.Visibility = (model.VisiblePhoneLine == "Visible") ? ViewStates.Visible : ViewStates.Gone;
            thirdRow.SetGravity(GravityFlags.CenterHorizontal);
            mainNonScrolledLayout.AddView(thirdRow);

            // UI группы и зоны + режим 9СП
            CreateUI();

            RefreshCategoryEnabled();

            base.LoadDataFromModel();
        }

        private void CreateUI()
        {
            var context = MainActivity.Context;
            var groupsOrientation = Orientation.Horizontal;
            var items = new List<RadioButtonItem>();
            // The groups item is passed true as its second argument, unlike the zones item; the
            // scroll area is filled only from these checked-change handlers.
            items.Add(new RadioButtonItem(Languages.Language.GroupsDescription, true, true, GravityFlags.CenterVertical, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                if (e.IsChecked)
                {
                    // Unchecking also raises the event, so the IsChecked test lets only the newly
                    // checked button rebuild the area.
                    CreateScrollLayout(GROUPS_COUNT, "GroupSmsText");
                }
            }));
            items.Add(new RadioButtonItem(Languages.Language.ZoneDescriptions, false, true, GravityFlags.CenterVertical, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                if (e.IsChecked)
                {                  
                    CreateScrollLayout(ZONES_COUNT, "ZoneSmsText");
                }
            }));
            var groupsGroup = UIHelper.CreateRadioGroup(context, groupsOrientation, items) as RadioGroup;
            groupsGroup.SetGravity(GravityFlags.CenterHorizontal);
            groupsGroup.SetBackgroundColor(Color.White);
            mainNonScrolledLayout.AddView(groupsGroup);
        }

        #region Create UI

        /// <summary>
        /// Clears the shared container and refills it with itemsCount/2 rows, each showing two
        /// numbered items. Item i sits beside item i+itemsCount/2, so 64 zones give 32 rows: #1
        /// with #33, and so on down to #32 with #64. Values are read and written by reflection on
        /// properties named propName plus the number, e.g. "ZoneSmsText33", and each must hold a
        /// string for the cast.
        /// </summary>
        private void CreateScrollLayout(Int32 itemsCount, String propName)
        {
            // Очищаем содержимое контейнера
            ul.RemoveAllViews();

            // Прокручиваемое содержимое 
            var dataLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out LinearLayout mainDataLayout);
            for (int i = 1; i <= (itemsCount / 2); i++)
            {
                var row = UIHelper.CreateRow(MainActivity.Context, 4f);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, "#" + i.ToString(), CELL_WEIGHT05));
                // prop is declared inside the loop, so each edit delegate captures the property
                // for its own item rather than the last one.
                var val = MainHelper.GetPropValue(model, propName + i.ToString(), out PropertyInfo prop);
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, (string)val, CELL_WEIGHT15, InputTypes.ClassText, MAX_LEN20, delegate (object sender, TextChangedEventArgs e)
                {
                    prop.SetValue(model, e.Text.ToString(), null);
                }));

                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, "#" + (i + (itemsCount / 2)).ToString(), CELL_WEIGHT05));
                var val2 = MainHelper.GetPropValue(model, propName + (i + (itemsCount / 2)).ToString(), out PropertyInfo prop2);
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, (string)val2, CELL_WEIGHT15, InputTypes.ClassText, MAX_LEN20, delegate (object sender, TextChangedEventArgs e)
                {
                    prop2.SetValue(model, e.Text.ToString(), null);
                }));

                mainDataLayout.AddView(row);
            }

            // Добавляем новое содержимое контейнере
            ul.AddView(dataLayout);
        }

        // Create the layout of a central connection table data
        private View CreateCentralConnTableDataLayout()
        {
            // Основной контейнер
            var mainDataLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            // The used-groups row is added only when the model marks it "Visible", so the dialog
            // may open with the mode row first.
            if (model.VisibleUsedGroups == "Visible")
            {
                var useGroupsRow = UIHelper.CreateRow(MainActivity.Context, 4f);
                View usedGroupsLbl;
                useGroupsRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.UsedGroups + ": ", CELL_WEIGHT2, out usedGroupsLbl));
                ((TextView)usedGroupsLbl).Gravity = GravityFlags.Right;
                var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.UseGroupList);
                var spin = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter, model.UseGroupList.IndexOf(model.UseGroup), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    // As with the type spinner, a position equal to the current UseGroup index
                    // does not write back.
                    if (e.Position != model.UseGroupList.IndexOf(model.UseGroup))
                    {
                        model.UseGroup = model.UseGroupList[e.Position];
                    }
                });
                var spinLayout = UIHelper.CreateCellLayout(MainActivity.Context, CELL_WEIGHT2, spin);
                spinLayout.SetGravity(GravityFlags.Left);
                useGroupsRow.AddView(spinLayout);
                mainDataLayout.AddView(useGroupsRow);
            }

            // Seurity mode layout с данными таблицы
            LinearLayout secureModeLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            // Режим 9СП
            var row = UIHelper.CreateRow(MainActivity.Context, 4f);

            View modeCaption;
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Mode + ": ", CELL_WEIGHT2, out modeCaption));
            ((TextView)modeCaption).Gravity = GravityFlags.Right;
            var modeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.Mode9сList);
            // secureModeLayout is created before this spinner so the handler can show or hide the
            // timing block when the mode changes.
            var mode9spin = UIHelper.CreateDefaultSpinner(MainActivity.Context, modeAdapter, model.Mode9сList.IndexOf(model.Mode9с),
                delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    // Устанавливаем режим работы
                    if (e.Position != model.Mode9сList.IndexOf(model.Mode9с))
                    {
                        model.Mode9с = model.Mode9сList[e.Position];
                        // The timing block is shown only while the mode equals the localized
                        // Intrusion text, so the list entries are compared as localized strings.
                        secureModeLayout.Visibility = model.Mode9с == Languages.Language.Intrusion ? ViewStates.Visible : ViewStates.Gone;
                        RefreshCategoryEnabled();
                    }
                });
            // The mode can be seen but not changed when the model reports dialing mode as
            // disabled.
            mode9spin.Enabled = model.EnableDialMode;
            var mode9spinLayout = UIHelper.CreateCellLayout(MainActivity.Context, CELL_WEIGHT2, mode9spin);
            mode9spinLayout.SetGravity(GravityFlags.Left);
            row.AddView(mode9spinLayout);
            mainDataLayout.AddView(row);

            // Дополнительные настройки режима 9С
            mainDataLayout.AddView(CreateMode9cLayout(secureModeLayout));
            // Visibility is set after the block is filled and attached, giving it the same rule
            // the spinner handler uses.
            secureModeLayout.Visibility = model.Mode9с == Languages.Language.Intrusion ? ViewStates.Visible : ViewStates.Gone;

            return mainDataLayout;
        }

        private View CreateCentralConnTableHeaderLayout()
        {
            return null;
        }

        /// <summary>
        /// Fills the caller's layout with the two timing rows and two checkboxes and returns that
        /// same layout, which the mode spinner toggles.
        /// </summary>
        private LinearLayout CreateMode9cLayout(LinearLayout secureModeLayout)
        {
            // Тайминги
            var handshakeRow = UIHelper.CreateRow(MainActivity.Context, CELL_WEIGHT2);
            View handshakeDelayLbl;
            handshakeRow.AddView(UIHelper.CreateTextCell(MainActivity.Context,
                Languages.Language.HandshakeDelay + ", " + Languages.Language.Seconds,
                CELL_WEIGHT085, out handshakeDelayLbl));
            (handshakeDelayLbl as TextView).Gravity = GravityFlags.Left;
            handshakeRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.HandshakeDelay.ToString(),
                CELL_WEIGHT015, InputTypes.ClassNumber, MAX_LEN02, delegate (object sender, TextChangedEventArgs e)
                {
                    // Text outside 1 to 50 fails validation and leaves HandshakeDelay at its last
                    // valid value; for example, "60" stays on screen but is not stored.
                    if (ValidateHelper.ValidateInterval(sender as EditText, 1, 50))
                        model.HandshakeDelay = e.Text.ToString().StringToByte();
                }));

            View waitingDialingLbl;
            handshakeRow.AddView(UIHelper.CreateTextCell(MainActivity.Context,
                Languages.Language.WaitDialing + ", " + Languages.Language.Seconds,
                CELL_WEIGHT085, out waitingDialingLbl));
            (waitingDialingLbl as TextView).Gravity = GravityFlags.Left;
            handshakeRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.WaitingDialing.ToString(),
                CELL_WEIGHT015, InputTypes.ClassNumber, MAX_LEN02, delegate (object sender, TextChangedEventArgs e)
                {
                    // The dialing wait accepts 0 to 15 seconds, so unlike the handshake delay,
                    // zero is stored.
                    if (ValidateHelper.ValidateInterval(sender as EditText, 0, 15))
                    {
                        model.WaitingDialing = e.Text.ToString().StringToByte();
                    }
                }));
            secureModeLayout.AddView(handshakeRow);

            var delaysRow = UIHelper.CreateRow(MainActivity.Context, CELL_WEIGHT2);
            View dialTestTimeoutLbl;
            delaysRow.AddView(UIHelper.CreateTextCell(MainActivity.Context,
                Languages.Language.ControlPanelTestPeriod + ", " + Languages.Language.Minutes,
                CELL_WEIGHT085, out dialTestTimeoutLbl));
            (dialTestTimeoutLbl as TextView).Gravity = GravityFlags.Left;
            delaysRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.DialTestTimeout.ToString(),
                CELL_WEIGHT015, InputTypes.ClassNumber, MAX_LEN04, delegate (object sender, TextChangedEventArgs e)
                {
                    // The test period runs from 1 to HelperVariable.MAX_MINUTES_1439 minutes and
                    // is parsed as an unsigned integer rather than a byte.
                    if (ValidateHelper.ValidateInterval(sender as EditText, 1, HelperVariable.MAX_MINUTES_1439))
                        model.DialTestTimeout = e.Text.ToString().StringToUInt();
                }));
            secureModeLayout.AddView(delaysRow);

            var row3 = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.TelephoneLinePullUp, model.DialSwitch24v, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.DialSwitch24v = e.IsChecked;
            },
            false);

            secureModeLayout.AddView(row3);

            var row4 = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.ControlPanelTestsMonitoring, model.DialSwitchTest, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.DialSwitchTest = e.IsChecked;
            }, false);
            secureModeLayout.AddView(row4);

            return secureModeLayout;
        }

        #endregion
        
        /// <summary>
        /// The order matters: the panel model updates first, then the workspace configuration, and
        /// only then is the tree redrawn from the updated configuration.
        /// </summary>
        private void RefreshCategoryEnabled()
        {
            this.model.Update();
            Workspace.currentConfVM.Update();
            (MainActivity.Context as IMainControllerListener).RefreshCategoryTree(Workspace.currentConfVM);
        }

        #region TableFragmentListener

        /// <summary>
        /// Closing the table dialog refreshes the tree, because edits made there, such as the 9СП
        /// mode, go through setters without any refresh of their own.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
            RefreshCategoryEnabled();
        }

        #endregion
    }
}
