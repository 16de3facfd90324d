/*
 * Builds the Android screen for editing a device view model's output settings. It shows a top row
 * with an enable checkbox and a two-choice radio group, and below it a header container plus a
 * table of one row per output. Choosing a radio option clears both containers and rebuilds them as
 * either the basic table (number, type, zone, group picker) or the additional table
 * (acknowledgement checkboxes, exit delay and time, description). Every control's change callback
 * writes straight into the matching output view model, so nothing is copied back later.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Model;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Relies on base-class members: currentViewModel supplies the model, ul holds the data rows,
    /// and mainNonScrolledLayout holds the top row and the headers.
    /// </summary>
    public class Lun11m8Mrv8Fragment : BaseFragment, ITableFragmentListener
    {
        #region Variables

        /// <summary>
        /// Holds the column headers for whichever table is shown. The radio callbacks replace its
        /// contents, and they act only once it exists.
        /// </summary>
        LinearLayout _headerLayout;
        NorbeRex.Lun11Mod8.ViewModel.Mrv8ViewModel model;

        #endregion
        #region Init

        public override void OnResume()
        {
            base.OnResume();
            // A missing "resume" flag counts as true, so the first resume builds the UI. Storing
            // false afterwards makes later resumes return early, which stops CreateUI from adding
            // a second copy of the top row and headers to mainNonScrolledLayout.
            bool v = Arguments.GetBoolean("resume", true);
            if (!v) return;
            Arguments.PutBoolean("resume", false);

            try
            {
                model = currentViewModel as NorbeRex.Lun11Mod8.ViewModel.Mrv8ViewModel;
                ul.Tag = "Lun11m5Mrv8Fragment";
                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Refreshes the model before building the controls, so they start from its current values.
        /// The base method runs only after the UI exists.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            model.Update();
            CreateUI();
            base.LoadDataFromModel();
        }

        public void OnTableFragmentClose(View sender)
        {
        }

        #endregion
        #region UI

        void CreateUI()
        {
            // The checkbox cell takes 1 and the radio cell takes 2 of the 3 passed here.
            LinearLayout mainLayout = UIHelper.CreateRow(MainActivity.Context, 3);
            View checkbox = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.Enable, model.Enabled, (sender, e) => { model.Enabled = e.IsChecked; }, false);
            (checkbox as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            View radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>()
            {
                new RadioButtonItem(Languages.Language.Basic, true, true, Android.Views.GravityFlags.CenterVertical, (sender,e) =>
                    {
                        // The test on e.IsChecked matters because switching options also raises a
                        // change on the button being unchecked. Without it, each switch would
                        // rebuild the tables twice.
                        if (_headerLayout != null && e.IsChecked)
                        {
                            ClearLayouts();
                            CreateBaseHeader();
                            CreateBaseData();
                        }
                    }),
                new RadioButtonItem(Languages.Language.Additional, false, true,Android.Views.GravityFlags.CenterVertical, (sender,e) =>
                    {
                        if (_headerLayout != null && e.IsChecked)
                        {
                            ClearLayouts();
                            CreateAdditionalHeader();
                            CreateAdditionalData();
                        }
                    })
            });
            (radioGroup as LinearLayout).SetGravity(GravityFlags.CenterHorizontal);
            radioGroup.SetBackgroundColor(Android.Graphics.Color.White);
            LinearLayout cell1 = UIHelper.CreateCellLayout(MainActivity.Context, 1, checkbox);
            LinearLayout cell2 = UIHelper.CreateCellLayout(MainActivity.Context, 2, radioGroup);
            mainLayout.AddView(cell1);
            mainLayout.AddView(cell2);
            mainNonScrolledLayout.AddView(mainLayout);
            mainNonScrolledLayout.AddView(_headerLayout);
        }

        /// <summary>
        /// Empties both the header container and the row container, so the next table replaces the
        /// old one rather than being appended to it.
        /// </summary>
        void ClearLayouts()
        {
            _headerLayout.RemoveAllViews();
            ul.RemoveAllViews();
        }

        void CreateBaseHeader()
        {
            // The cell widths 2+3+1+1 add up to the 7 used for each row in CreateBaseData. The
            // blank last cell sits above the search-icon column.
            LinearLayout layout = UIHelper.CreateHeaderRow(MainActivity.Context, 7);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Languages.Language.OutputNum, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Languages.Language.OutputType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Languages.Language.Zone3, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, String.Empty, 1);
            _headerLayout.AddView(layout);
        }

        void CreateAdditionalHeader()
        {
            // The widths 2+2+2+2+3 add up to the 11 used for each row in CreateAdditionalData.
            LinearLayout layout = UIHelper.CreateHeaderRow(MainActivity.Context, 11);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Languages.Language.ConfirmKeychain, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Languages.Language.SirenConfirmation, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Languages.Language.ExitDelayOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Languages.Language.ExitTimeOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Languages.Language.OutsDescription, 3);
            _headerLayout.AddView(layout);
        }

        void CreateBaseData()
        {
            foreach (NorbeRex.Lun11Mod8.ViewModel.MrvOutViewModel _out in model.Outs)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 7);
                // Declared before the type spinner's callback so the lambda captures this
                // variable. It is filled by the out argument further down, and the callback checks
                // for null in case it runs before that.
                View zoneSpinner = null;
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.OutNumberConverter(_out.Number, "mod2_3_4"), 2));
                SpinnerAdapter typeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _out.Types);
                SpinnerAdapter zoneAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _out.ZonesNumbers);
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, typeAdapter, _out.Types.IndexOf(_out.Type), (sender, e) =>
                {
                    // Comparing with the current type's index skips events that only repeat the
                    // existing selection, such as the initial one. A real change stores the new
                    // type and re-enables the zone spinner only when the output is now a zone
                    // repeater.
                    if (e.Position != _out.Types.IndexOf(_out.Type))
                    {
                        _out.Type = _out.Types[e.Position];
                        if (zoneSpinner != null)
                        {
                            zoneSpinner.Enabled = _out.IsZoneRepeater;
                        }
                    }
                }));
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, zoneAdapter, _out.ZonesNumbers.IndexOf(_out.ZoneNumber), (sender, e) =>
                {
                    if (e.Position != _out.ZonesNumbers.IndexOf(_out.ZoneNumber))
                        _out.ZoneNumber = _out.ZonesNumbers[e.Position];
                }, out zoneSpinner));
                // Sets the starting enabled state from the current type. Afterwards only the type
                // callback changes it.
                zoneSpinner.Enabled = _out.IsZoneRepeater;
                row.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.ic_search_black_24dp, 1,(sender,e) =>
                {
                    // Opens a table dialog whose body is the 16 group checkboxes for this output.
                    TableFragment fg = new TableFragment(sender as View, string.Empty, TableFragment.TAG, UIHelper.CreateGroupsTableHeaderLayout(), CreateGroupsTableDataLayout(_out));
                    fg.Show(((Android.Support.V4.App.FragmentActivity)(MainActivity.Context)).SupportFragmentManager, TableFragment.TAG);
                }));
                ul.AddView(row);
            }
        }

        void CreateAdditionalData()
        {
            foreach (NorbeRex.Lun11Mod8.ViewModel.MrvOutViewModel _out in model.Outs)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 11);
                View cb1;
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, _out.OutsAsSirenKeyFobAck, 2, (sender, e) => { _out.OutsAsSirenKeyFobAck = e.IsChecked; }, out cb1));
                // Hidden with Gone rather than Invisible, so the cell keeps its width but shows no
                // checkbox.
                cb1.Visibility = _out.OutsAsSirenKeyFobAckVisible ? ViewStates.Visible : ViewStates.Gone;
                View cb2;
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, _out.SirenConfirmAck, 2, (sender, e) => { _out.SirenConfirmAck = e.IsChecked; }, out cb2));
                cb2.Visibility = _out.OutsAsSirenKeyFobAckVisible ? ViewStates.Visible : ViewStates.Gone;
                View edit1;
                // Text is stored only when ValidateInterval accepts a value in 0 to 600. Otherwise
                // the model keeps its previous value.
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.ExitDelayOuts.ToString(), 2, Android.Text.InputTypes.ClassNumber, 3, (sender, e) => { if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600)) { _out.ExitDelayOuts = ConvertorHelper.StringToUShort(e.Text?.ToString()); } }, out edit1));
                // Both exit fields are editable only when IsOutsForbiddenZones is true, but they
                // are still shown.
                edit1.Enabled = _out.IsOutsForbiddenZones;
                View edit2;
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.ExitTimeOuts.ToString(), 2, Android.Text.InputTypes.ClassNumber, 3, (sender, e) => { if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600)) { _out.ExitTimeOuts = ConvertorHelper.StringToUShort(e.Text?.ToString()); } }, out edit2));
                edit2.Enabled = _out.IsOutsForbiddenZones;
                // The description is saved only when ValidateCharacters accepts the text. A null
                // text stores null.
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.TextOut, 3, Android.Text.InputTypes.ClassText, 15, (sender, e) => { if (ValidateHelper.ValidateCharacters(sender as EditText)) _out.TextOut = e.Text?.ToString(); }));
                ul.AddView(row);
            }
        }

        /// <summary>
        /// The parameter shadows the field, so model in this method is the single output passed in.
        /// Properties Group1 to Group16 are read by name through reflection. Each must exist and
        /// hold a bool, or the cast fails.
        /// </summary>
        View CreateGroupsTableDataLayout(NorbeRex.Lun11Mod8.ViewModel.OutViewModel model)
        {
            LinearLayout topRow = UIHelper.CreateRow(MainActivity.Context, 16);
            for (int i = 1; i <= 16; i++)
            {
                // Declared inside the loop so each checkbox lambda captures its own property. For
                // example, the fifth checkbox always writes Group5.
                PropertyInfo propertyInfo;
                object obj = MainHelper.GetPropValue(model, $"Group{i}", out propertyInfo);
                View cb;
                topRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)obj, 1, (sender, e) => { propertyInfo.SetValue(model, e.IsChecked, null); }, out cb));
                // Every group checkbox shares one enabled flag taken from the output.
                cb.Enabled = model.IsGroupCheckEnabled;
            }
            return topRow;
        }
        #endregion
    }
}
