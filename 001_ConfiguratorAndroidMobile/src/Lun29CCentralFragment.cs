/*
 * Builds the Lun29C general controller-parameters tab on first resume, binding each control
 * directly to a CentralViewModel so every edit writes a model property at once. OnResume fetches
 * the model and calls LoadDataFromModel, which stacks the caption, device, phone and
 * start-disarming rows plus a radio group into mainNonScrolledLayout. The radio buttons fill the
 * scrollable area ul with group or zone text fields bound by reflection. The Additionally button
 * opens a TableFragment built from CreateCentralConnTableDataLayout and CreateMode9cLayout, and
 * this fragment listens for it to close. A device type change, a Mode9с change or the table
 * closing runs RefreshCategoryEnabled, which updates the tab model, then the whole configuration,
 * then the category tree.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Model;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun29C.ViewModel;
using System;
using System.Collections.Generic;
using System.Reflection;


namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Вкладка "Общие" в "Параметрах контроллера" для Lun29C.
    /// </summary>
    public class Lun29CCentralFragment : BaseFragment, ITableFragmentListener
    {
        #region Fields

        /// <summary>
        /// Число групп.
        /// </summary>
        private const int GROUPS_COUNT = 8;

        /// <summary>
        /// Число зон.
        /// </summary>
        private const int ZONES_COUNT = 64;

        /// <summary>
        /// Модель.
        /// </summary>
        private CentralViewModel model;

        /// <summary>
        /// Ряд выполнения постановки и снятия.
        /// </summary>
        private LinearLayout rowStartDisarming;

        #endregion

        #region Methods

        /// <summary>
        /// The view is built only once per set of fragment arguments. The resume flag defaults to
        /// true, is cleared on the first pass, and later resumes return early so the rows are not
        /// added a second time.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (!Arguments.GetBoolean(resume, true))
                return;
            Arguments.PutBoolean(resume, false);

            try
            {
                // If the current view model is not a CentralViewModel, model stays null and no
                // controls are built. Otherwise the model is refreshed before its values are read
                // into the controls.
                model = currentViewModel as CentralViewModel;
                ul.Tag = nameof(Lun29CCentralFragment);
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

        /// <summary>
        /// Отображает данные из модели вкладки в представление.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            // Each row is created with 4f and its two cells with 2f, so a row splits into two
            // equal halves.
            LinearLayout rowDeviceCaption = UIHelper.CreateRow(MainActivity.Context, 4f);

            // rowPhone is created early because the device-type spinner handler below toggles its
            // visibility. It is filled and added after the device row.
            LinearLayout rowPhone = UIHelper.CreateRow(MainActivity.Context, 4f);

            rowDeviceCaption.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ControlPanelType + ": ", 2f,
                out View lblControlPanelType));
            (lblControlPanelType as TextView).Gravity = GravityFlags.Center;
            rowDeviceCaption.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ObjectName + ": ", 2f,
                out View lblObjectName));
            (lblObjectName as TextView).Gravity = GravityFlags.Center;

            mainNonScrolledLayout.AddView(rowDeviceCaption);

            LinearLayout rowDevice = UIHelper.CreateRow(MainActivity.Context, 4f);
            SpinnerAdapter adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TypeCentralList);
            View spinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter,
                model.TypeCentralList.IndexOf(model.TypeCentral), (sender2, e) =>
                {
                    // The position is compared with the model's current index. A selection event
                    // that carries the value already held, such as one raised when the spinner
                    // first shows, then neither writes the model nor triggers a refresh.
                    if (e.Position != model.TypeCentralList.IndexOf(model.TypeCentral))
                    {
                        model.TypeCentral = model.TypeCentralList[e.Position];
                        // A new device type can change which rows apply, so both visibility
                        // strings are re-read from the model. Any value other than "Visible" hides
                        // the row with Gone, which also frees its space.
                        rowPhone.Visibility = model.VisiblePhoneLine == "Visible"
                            ? ViewStates.Visible
                            : ViewStates.Gone;
                        rowStartDisarming.Visibility = model.VisibleStartDisarming == "Visible"
                            ? ViewStates.Visible
                            : ViewStates.Gone;
                        RefreshCategoryEnabled();
                    }
                });
            LinearLayout spinnerCellLayout = UIHelper.CreateCellLayout(MainActivity.Context, 2f, spinner);
            spinnerCellLayout.SetGravity(GravityFlags.Center);
            rowDevice.AddView(spinnerCellLayout);
            rowDevice.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.ObjectNameSMS, 2f, InputTypes.ClassText, 20, (s, e) =>
            {
                // Every text change writes the object name to the model immediately; there is no
                // separate save step in this fragment.
                model.ObjectNameSMS = e.Text.ToString();
            }, out View editObjectName));
            (editObjectName as EditText).Gravity = GravityFlags.Center;
            mainNonScrolledLayout.AddView(rowDevice);

            View btnAdditionally = UIHelper.CreateButton(MainActivity.Context,
                Language.Additionally,
                (sender, e) =>
                {
                    View tableView = sender as View;
                    // A new TableFragment and a freshly built data layout are created on every
                    // click, so the table reflects the model's current values, including the
                    // current device type.
                    TableFragment tableFragment = new TableFragment(tableView, string.Empty, "Central_Connection_type", CreateCentralConnTableHeaderLayout(),
                        CreateCentralConnTableDataLayout());
                    // Registering this fragment as the listener makes OnTableFragmentClose run
                    // when the table closes.
                    tableFragment.SetListener(this);
                    // The activity context is cast through object to the support FragmentActivity
                    // to reach its SupportFragmentManager. The same string serves as the table's
                    // name and the fragment tag.
                    tableFragment.Show(((Android.Support.V4.App.FragmentActivity)(object)MainActivity.Context).SupportFragmentManager, "Central_Connection_type");
                });
            rowPhone.AddView(btnAdditionally);
            rowPhone.Visibility = model.VisiblePhoneLine == "Visible" ? ViewStates.Visible : ViewStates.Gone;
            rowPhone.SetGravity(GravityFlags.CenterHorizontal);
            mainNonScrolledLayout.AddView(rowPhone);

            // This row is kept in a field because the device-type handler above reads it. That
            // handler reads the field when it runs, after this method has assigned it.
            rowStartDisarming = UIHelper.CreateRow(MainActivity.Context, 1f);
            rowStartDisarming.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.StartDisarming,
                model.StartDisarm,
                (sender, e) =>
                {
                    model.StartDisarm = e.IsChecked;
                },
                false));
            rowStartDisarming.Visibility = model.VisibleStartDisarming == "Visible"
                ? ViewStates.Visible
                : ViewStates.Gone;

            mainNonScrolledLayout.AddView(rowStartDisarming);

            // The radio group goes last in the fixed area. The list it controls is placed in ul,
            // not in mainNonScrolledLayout.
            CreateUI();
            RefreshCategoryEnabled();

            base.LoadDataFromModel();
        }

        /// <summary>
        /// Создает интерфейс.
        /// </summary>
        private void CreateUI()
        {
            // Adds a horizontal two-button radio group that chooses whether ul lists group
            // descriptions or zone descriptions.
            Context context = MainActivity.Context;
            Orientation horizontalOrientation = Orientation.Horizontal;

            List<RadioButtonItem> radioButtonItems = new List<RadioButtonItem>();
            // Each button rebuilds the list only when it becomes checked, so the unchecking event
            // of the other button is ignored. Groups give 8 fields bound to
            // GroupSmsText1..GroupSmsText8, and zones give 64 bound to
            // ZoneSmsText1..ZoneSmsText64.
            radioButtonItems.Add(new RadioButtonItem(Language.GroupsDescription,
                true, true, GravityFlags.CenterVertical,
                (sender, e) =>
                {
                    if (e.IsChecked)
                        CreateScrollLayout(GROUPS_COUNT, "GroupSmsText");
                }));

            radioButtonItems.Add(new RadioButtonItem(Language.ZoneDescriptions,
                false, true, GravityFlags.CenterVertical,
                (sender, e) =>
                {
                    if (e.IsChecked)
                        CreateScrollLayout(ZONES_COUNT, "ZoneSmsText");
                }));

            var radioButtonGroup =
                UIHelper.CreateRadioGroup(context, horizontalOrientation, radioButtonItems);
            (radioButtonGroup as RadioGroup).SetGravity(GravityFlags.CenterHorizontal);
            radioButtonGroup.SetBackgroundColor(Color.White);
            mainNonScrolledLayout.AddView(radioButtonGroup);
        }

        /// <summary>
        /// Replaces the content of ul with a scrollable two-column list of text fields bound to
        /// properties named propName plus a number. Row i holds numbers i and i + itemsCount/2, so
        /// for 8 groups the rows pair 1/5, 2/6, 3/7 and 4/8.
        /// </summary>
        private void CreateScrollLayout(int itemsCount, string propName)
        {
            // Clearing first makes switching between groups and zones replace the old list instead
            // of appending to it.
            ul.RemoveAllViews();
            ScrollView scrollView = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out LinearLayout dataLinearLayout);

            for (int i = 1; i <= itemsCount / 2; i++)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 4f);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, "#" + i.ToString(), 0.5f));
                // GetPropValue returns the current value and the matching PropertyInfo. The as
                // string cast yields null for a value that is not a string.
                var val = MainHelper.GetPropValue(model, propName + i.ToString(), out PropertyInfo pi1);
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, val as string, 1.5f, InputTypes.ClassText, 20,
                    (s, e) =>
                    {
                        // pi1 and pi2 are declared inside the loop, so each handler captures the
                        // property of its own row and writes the typed text to it on every change.
                        pi1.SetValue(model, e.Text.ToString(), null);
                    }));
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, "#" + (i + itemsCount / 2).ToString(), 0.5f));
                var val2 = MainHelper.GetPropValue(model, propName + (i + itemsCount / 2).ToString(), out PropertyInfo pi2);
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, val2 as string, 1.5f, InputTypes.ClassText, 20,
                    (s, e) =>
                    {
                        pi2.SetValue(model, e.Text.ToString(), null);
                    }));
                dataLinearLayout.AddView(row);
            }

            ul.AddView(scrollView);
        }

        /// <summary>
        /// Создает разметку для поля данных таблицы [Параметры связи с ПЦН].
        /// </summary>
        /// <returns>Разметка для поля данных таблицы.</returns>
        private View CreateCentralConnTableDataLayout()
        {
            // secureModeLayout is created before the mode spinner so that the spinner's handler
            // can capture it and toggle it. CreateMode9cLayout fills it later.
            LinearLayout main = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            LinearLayout secureModeLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            #region Used Groups

            // The used-groups row is built only when the model reports it visible. Because this
            // layout is rebuilt each time the table opens, the check follows the current device
            // type.
            if (model.VisibleUsedGroups == "Visible")
            {
                LinearLayout rowUsedGroups = UIHelper.CreateRow(MainActivity.Context, 4f);
                rowUsedGroups.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.UsedGroups + ": ", 2f,
                    out View lblUsedGroups));
                (lblUsedGroups as TextView).Gravity = GravityFlags.Right;
                SpinnerAdapter adapter2 = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.UseGroupList);
                View spinnerUseGroup = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter2,
                    model.UseGroupList.IndexOf(model.UseGroup), (sender2, e) =>
                    {
                        // This uses the same guard as the device-type spinner, so only a real
                        // change writes UseGroup.
                        if (e.Position != model.UseGroupList.IndexOf(model.UseGroup))
                        {
                            model.UseGroup = model.UseGroupList[e.Position];
                        }
                    });
                LinearLayout spinnerCellLayout = UIHelper.CreateCellLayout(MainActivity.Context, 2f, spinnerUseGroup);
                spinnerCellLayout.SetGravity(GravityFlags.Left);
                rowUsedGroups.AddView(spinnerCellLayout);
                main.AddView(rowUsedGroups);
            }

            #endregion

            #region Mode 9c

            LinearLayout rowMode9c = UIHelper.CreateRow(MainActivity.Context, 4f);
            rowMode9c.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Mode + ": ", 2f, out View lblMode9c));
            (lblMode9c as TextView).Gravity = GravityFlags.Right;
            SpinnerAdapter adapter3 = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.Mode9сList);
            View spinnerMode9c = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter3,
                model.Mode9сList.IndexOf(model.Mode9с), (sender3, e) =>
                {
                    if (e.Position != model.Mode9сList.IndexOf(model.Mode9с))
                    {
                        model.Mode9с = model.Mode9сList[e.Position];
                        // After a mode change, the extra dial settings are shown only when the new
                        // mode equals the localized Intrusion text. The model's mode strings must
                        // therefore match the Language text.
                        secureModeLayout.Visibility = model.Mode9с == Language.Intrusion ? ViewStates.Visible : ViewStates.Gone;
                        RefreshCategoryEnabled();
                    }
                });
            // The spinner stays disabled when EnableDialMode is false, and Mode9с keeps the value
            // the model holds.
            spinnerMode9c.Enabled = model.EnableDialMode;
            LinearLayout spinnerMode9cCellLayout = UIHelper.CreateCellLayout(MainActivity.Context, 2f, spinnerMode9c);
            spinnerMode9cCellLayout.SetGravity(GravityFlags.Left);
            rowMode9c.AddView(spinnerMode9cCellLayout);
            main.AddView(rowMode9c);

            #endregion

            #region Additional Mode 9c

            // CreateMode9cLayout returns the same secureModeLayout instance it was given, so this
            // places that layout in main below the mode row.
            main.AddView(CreateMode9cLayout(secureModeLayout));
            // The initial visibility follows the current mode, matching what the spinner handler
            // sets on later changes.
            secureModeLayout.Visibility = model.Mode9с == Language.Intrusion ? ViewStates.Visible : ViewStates.Gone;

            #endregion

            return main;
        }

        /// <summary>
        /// Создает разметку для заголовка таблицы [Параметры связи с ПЦН].
        /// </summary>
        /// <returns>Разметка для заголовка таблицы.</returns>
        private View CreateCentralConnTableHeaderLayout()
        {
            // The table receives a null header, so only the data layout carries content.
            return null;
        }

        /// <summary>
        /// Создает интерфейс для режима "Охрана".
        /// </summary>
        /// <returns>Layout.</returns>
        private LinearLayout CreateMode9cLayout(LinearLayout secureModeLayout)
        {
            // Adds the dial settings rows and checkboxes to the given layout and returns it. Each
            // numeric field writes the model only when ValidateHelper.ValidateInterval accepts its
            // text; otherwise the model keeps its previous value.
            View lblHandshakeDelay, lblWaitingDialing;
            // The label and field weights 0.85 + 0.15 + 0.85 + 0.15 sum to the row's 2f, so two
            // label/field pairs sit side by side.
            LinearLayout rowHandShakeDelayWaiting = UIHelper.CreateRow(MainActivity.Context, 2f);
            rowHandShakeDelayWaiting.AddView(UIHelper.CreateTextCell(MainActivity.Context,
                Language.HandshakeDelay + ", " + Language.Seconds, 0.85f, out lblHandshakeDelay));
            (lblHandshakeDelay as TextView).Gravity = GravityFlags.Left;
            rowHandShakeDelayWaiting.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.HandshakeDelay.ToString(), 0.15f,
                InputTypes.ClassNumber, 2, (sender, e) =>
                {
                    EditText editText = sender as EditText;
                    // Handshake delay accepts 1..50 seconds and is stored as a byte. For example,
                    // 30 is stored as 30, while 60 is rejected and HandshakeDelay stays unchanged.
                    if (ValidateHelper.ValidateInterval(editText, 1, 50))
                        model.HandshakeDelay = ConvertorHelper.StringToByte(e.Text.ToString());
                }));
            rowHandShakeDelayWaiting.AddView(UIHelper.CreateTextCell(MainActivity.Context,
                Language.WaitDialing + ", " + Language.Seconds, 0.85f, out lblWaitingDialing));
            (lblWaitingDialing as TextView).Gravity = GravityFlags.Left;
            rowHandShakeDelayWaiting.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.WaitingDialing.ToString(), 0.15f,
                InputTypes.ClassNumber, 2, (sender, e) =>
                {
                    EditText editText = sender as EditText;
                    // Waiting for dialing accepts 0..15 seconds and is stored as a byte.
                    if (ValidateHelper.ValidateInterval(editText, 0, 15))
                        model.WaitingDialing = ConvertorHelper.StringToByte(e.Text.ToString());
                }));
            secureModeLayout.AddView(rowHandShakeDelayWaiting);

            #region Dial Test

            LinearLayout rowDialTest = UIHelper.CreateRow(MainActivity.Context, 2f);
            rowDialTest.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.ControlPanelTestPeriod + ", " + Language.Minutes,
                CELL_WEIGHT085, out View lblDialTest));
            (lblDialTest as TextView).Gravity = GravityFlags.Left;
            rowDialTest.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.DialTestTimeout.ToString(), CELL_WEIGHT015,
                InputTypes.ClassNumber, MAX_LEN04, (sender, e) =>
                {
                    EditText editText = sender as EditText;
                    // The test period accepts minutes from 1 up to HelperVariable.MAX_MINUTES_1439
                    // and is stored as an unsigned int.
                    if (ValidateHelper.ValidateInterval(editText, 1, HelperVariable.MAX_MINUTES_1439))
                        model.DialTestTimeout = ConvertorHelper.StringToUInt(e.Text.ToString());
                }));
            secureModeLayout.AddView(rowDialTest);

            #endregion

            #region Checboxes

            // Checkbox changes write the model directly, with no validation.
            secureModeLayout.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.TelephoneLinePullUp,
                model.DialSwitch24v,
                (sender, e) =>
                {
                    model.DialSwitch24v = e.IsChecked;
                },
                false));
            secureModeLayout.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.ControlPanelTestsMonitoring,
                model.DialSwitchTest,
                (sender, e) =>
                {
                    model.DialSwitchTest = e.IsChecked;
                },
                false));

            #endregion

            return secureModeLayout;
        }

        /// <summary>
        /// Обновляет состояние категорий.
        /// </summary>
        private void RefreshCategoryEnabled()
        {
            // The order matters. The tab model is updated first, then the whole configuration view
            // model, and only then is the category tree redrawn from that configuration. This
            // makes categories enabled or disabled by the new device type or mode appear.
            // MainActivity.Context must implement IMainControllerListener for this call.
            model.Update();
            Workspace.currentConfVM.Update();
            (MainActivity.Context as IMainControllerListener).RefreshCategoryTree(Workspace.currentConfVM);
        }

        /// <summary>
        /// Обработчик события закрытия таблицы с доп. параметрами.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        public void OnTableFragmentClose(View sender)
        {
            // Closing the table runs the same refresh as a spinner change, because edits made in
            // the table, such as the mode, can change which categories apply.
            RefreshCategoryEnabled();
        }

        #endregion
    }
}
