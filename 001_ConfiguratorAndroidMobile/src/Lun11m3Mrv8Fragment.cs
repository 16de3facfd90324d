/*
 * Shows the model's outputs, after the first resume, as one of two tables picked with a radio
 * group. The basic table holds number, type, zone and a groups button; the additional table holds
 * acknowledgement checkboxes, exit timings and a text. CreateUI puts the enable checkbox, the
 * radio group and an empty header layout into the fixed layout. The handler of the checked radio
 * item clears the header layout and ul and rebuilds both for its view. Cell handlers write
 * straight into their OutViewModel, and the groups button opens a TableFragment whose sixteen
 * checkboxes reach Group1 to Group16 through reflection.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Model;
using NorbeRex.Lun11Mod3.ViewModel;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Configurator.AndroidMobile
{
    public class Lun11m3Mrv8Fragment : BaseFragment, ITableFragmentListener
    {
        private LinearLayout _headerLayout;
        private MRV8ViewModel model;

        /// <summary>
        /// The "resume" argument, true by default, is cleared on the first pass, so later resumes
        /// return before building anything. A model of another type leaves the screen empty, and
        /// exceptions are caught and not rethrown.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);
            try
            {
                model = currentViewModel as MRV8ViewModel;
                ul.Tag = "Lun11m3Mrv8Fragment";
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

        protected override void LoadDataFromModel()
        {
            // Update runs here as well, so LoadDataFromModel refreshes the model itself before
            // CreateUI reads it.
            model.Update();
            CreateUI();

            base.LoadDataFromModel();
        }

        #region ITableFragmentListener

        public void OnTableFragmentClose(View sender)
        {

        }

        #endregion ITableFragmentListener

        #region Methods

        private void CreateUI()
        {
            // Width 3 splits into the enable checkbox cell (1) and the radio group cell (2).
            var row = UIHelper.CreateRow(MainActivity.Context, 3);

            View enableCheckBox = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.Enable, model.Enabled, (sender, e) =>
            {
                model.Enabled = e.IsChecked;
            }, false);
            ((enableCheckBox as CheckBox) as TextView).SetTextColor(Constants.MainConstants.TITLE_TEXT_COLOR);

            // _headerLayout is created before the radio group whose handlers test it for null, and
            // it is added below the row at the end. CreateUI builds no table itself; a table
            // appears only when a radio item's handler runs with IsChecked true.
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            var fragment = UIHelper.CreateRadioGroup(
                    MainActivity.Context,
                    Orientation.Horizontal,
                    new List<RadioButtonItem>()
                    {
                        new RadioButtonItem(Languages.Language.Basic, true, true, GravityFlags.CenterVertical,
                            (sender, e) =>
                            {
                                // Each handler acts only for the newly checked button, so the
                                // other button's uncheck event does not trigger a second rebuild.
                                // ClearLayouts runs first; otherwise the new header and rows would
                                // be appended after the old ones.
                                if (_headerLayout != null && e.IsChecked)
                                {
                                    ClearLayouts();
                                    CreateBaseHeader();
                                    CreateBaseData();
                                }
                            }
                        ),
                        new RadioButtonItem(Languages.Language.Additional, false, true, GravityFlags.CenterVertical,
                            (sender, e) =>
                            {
                                if (_headerLayout != null && e.IsChecked)
                                {
                                    ClearLayouts();
                                    CreateAdditionalHeader();
                                    CreateAdditionalData();
                                }
                            }
                        ),
                    }
            );
            ((fragment as RadioGroup) as LinearLayout).SetGravity(GravityFlags.CenterHorizontal);
            fragment.SetBackgroundColor(Color.White);

            var checkBoxLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, enableCheckBox);
            var radioLayout = UIHelper.CreateCellLayout(MainActivity.Context, 2, fragment);

            row.AddView(checkBoxLayout);
            row.AddView(radioLayout);

            mainNonScrolledLayout.AddView(row);
            mainNonScrolledLayout.AddView(_headerLayout);
        }

        /// <summary>
        /// Empties both containers that each view rebuilds: the header layout and ul.
        /// </summary>
        private void ClearLayouts()
        {
            _headerLayout.RemoveAllViews();
            ul.RemoveAllViews();
        }

        private void CreateBaseHeader()
        {
            // Widths 2+3+1+1 = 7 match the row cells in CreateBaseData. The last, unlabeled column
            // sits above the groups button.
            var row = UIHelper.CreateHeaderRow(MainActivity.Context, 7);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.OutputNum, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.OutputType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.Zone3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, string.Empty);

            _headerLayout.AddView(row);
        }

        private void CreateAdditionalHeader()
        {
            // Widths 2+2+2+2+3 = 11 match the five cells of CreateAdditionalData.
            var row = UIHelper.CreateHeaderRow(MainActivity.Context, 11);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.ConfirmKeychain, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.SirenConfirmation, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.ExitDelayOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.ExitTimeOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.OutsDescription, 3);

            _headerLayout.AddView(row);
        }

        /// <summary>
        /// zoneSpinner is filled through an out parameter after the type handler is created, so
        /// that handler checks it for null. The zone spinner is enabled only while the out's
        /// IsZoneRepeater is true; this is set when the row is built and again after each type
        /// change.
        /// </summary>
        private void CreateBaseData()
        {
            foreach (var _out in model.Outs)
            {
                var row = UIHelper.CreateRow(MainActivity.Context, 7);
                View zoneSpinner = null;

                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.OutNumberConverter(_out.Number,
                    "mod2_3_4"), 2));

                SpinnerAdapter typesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _out.Types);
                SpinnerAdapter zonesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _out.ZonesNumbers);

                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, typesAdapter, _out.Types.IndexOf(_out.Type),
                    (sender, e) =>
                    {
                        // Skipping the stored type's position ignores selection events that only
                        // report the current value, as when the spinner first shows.
                        if (e.Position != _out.Types.IndexOf(_out.Type))
                        {
                            _out.Type = _out.Types[e.Position];
                            if (zoneSpinner != null)
                            {
                                zoneSpinner.Enabled = _out.IsZoneRepeater;
                            }
                        }
                    })
                );

                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, zonesAdapter, _out.ZonesNumbers.IndexOf(_out.ZoneNumber), (sender, e) =>
                {
                    if (e.Position != _out.ZonesNumbers.IndexOf(_out.ZoneNumber)) _out.ZoneNumber = _out.ZonesNumbers[e.Position];
                }, out zoneSpinner)
                );
                zoneSpinner.Enabled = _out.IsZoneRepeater;

                row.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.besedit, 1,
                    (sender, e) =>
                    {
                        // The dialog's checkbox row comes from CreateGroupsTableDataLayout for
                        // this out, so ticks there write straight into it.
                        var fragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, UIHelper.CreateGroupsTableHeaderLayout(),
                                                CreateGroupsTableDataLayout(_out));
                        fragment.Show(MainActivity.Context.SupportFragmentManager, TableFragment.TAG);
                    }));

                ul.AddView(row);
            }
        }

        private void CreateAdditionalData()
        {
            foreach (var _out in model.Outs)
            {
                var row = UIHelper.CreateRow(MainActivity.Context, 11);

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, _out.OutsAsSirenKeyFobAck, 2,
                    (sender, e) =>
                    {
                        _out.OutsAsSirenKeyFobAck = e.IsChecked;
                    }, out View cb)
                );
                // Both acknowledgement checkboxes are hidden with Gone whenever
                // OutsAsSirenKeyFobAckVisible is false.
                cb.Visibility = (_out.OutsAsSirenKeyFobAckVisible) ? ViewStates.Visible : ViewStates.Gone;

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, _out.SirenConfirmAck, 2,
                    (sender, e) =>
                    {
                        _out.SirenConfirmAck = e.IsChecked;
                    }, out View siren)
                );
                siren.Visibility = (_out.OutsAsSirenKeyFobAckVisible) ? ViewStates.Visible : ViewStates.Gone;

                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.ExitDelayOuts.ToString(), 2, Android.Text.InputTypes.ClassNumber, 3,
                    (sender, e) =>
                    {
                        // The value is stored only when ValidateInterval accepts it against 0 to
                        // 600; otherwise the out keeps its previous value. Example: typing 700
                        // stores nothing, while 45 is stored as 45 through StringToUShort.
                        if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
                        {
                            _out.ExitDelayOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                        }
                    }, out View edit)
                );
                // Exit delay and exit time are editable only when IsOutsForbiddenZones is true,
                // but their values still show otherwise.
                edit.Enabled = _out.IsOutsForbiddenZones;

                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.ExitTimeOuts.ToString(), 2, Android.Text.InputTypes.ClassNumber, 3,
                    (sender, e) =>
                    {
                        if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
                        {
                            _out.ExitTimeOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                        }
                    }, out View t)
                );
                t.Enabled = _out.IsOutsForbiddenZones;

                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.TextOut, 3, Android.Text.InputTypes.ClassText, 15,
                    (sender, e) =>
                    {
                        // The description is written only when ValidateCharacters accepts the
                        // text.
                        if (ValidateHelper.ValidateCharacters(sender as EditText))
                        {
                            _out.TextOut = e.Text.ToString();
                        }
                    }));

                ul.AddView(row);
            }
        }

        /// <summary>
        /// The parameter model hides the fragment's MRV8ViewModel field, so here it means one
        /// OutViewModel. Each of the 16 checkboxes binds to the property named Group plus its
        /// index; for example, i = 3 reads and writes Group3, whose value must unbox to bool. prop
        /// is declared inside the loop body, so each handler keeps its own PropertyInfo rather than
        /// the last one.
        /// </summary>
        private View CreateGroupsTableDataLayout(OutViewModel model)
        {
            var mainLayout = UIHelper.CreateRow(MainActivity.Context, 16);

            for (int i = 1; i <= 16; i++)
            {
                var res = MainHelper.GetPropValue(model, "Group" + i, out PropertyInfo prop);

                mainLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)res, 1,
                                    (sender, e) =>
                                    {
                                        prop.SetValue(model, e.IsChecked, null);
                                    }, out View cb)
                );
                // All 16 checkboxes follow the same IsGroupCheckEnabled of this out.
                cb.Enabled = model.IsGroupCheckEnabled;
            }

            return mainLayout;
        }

        #endregion Methods
    }
}
