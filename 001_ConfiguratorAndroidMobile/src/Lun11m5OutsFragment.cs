/*
 * Shows the outputs of an OutsViewModel as a table, with a radio group that switches between two
 * column sets. The base set has extender and number text, an output-type spinner, a zone spinner
 * and a button that opens a dialog of group checkboxes. The additional set has two acknowledgement
 * checkboxes, two numeric delay fields and a description field. OnResume builds the UI through
 * LoadDataFromModel, which refreshes the model and places the radio group and header container in
 * mainNonScrolledLayout. Each radio switch clears the header and the rows in ul and rebuilds them,
 * and every cell callback writes its value straight back into its OutViewModel.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Model;
using Configurator.AndroidMobile.Helpers;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;
using static Android.Resource;
using Color = Android.Graphics.Color;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Also acts as ITableFragmentListener for the group dialog opened from the base rows.
    /// </summary>
    public class Lun11m5OutsFragment : BaseFragment, ITableFragmentListener
    {
        #region Fields

        /// <summary>
        /// Holds the header row of whichever view is selected; the matching data rows go into ul.
        /// </summary>
        private LinearLayout _headerLayout;
        private OutsViewModel model;

        #endregion

        #region Life Cycle

        public override void OnResume()
        {
            base.OnResume();

            // A missing "resume" argument counts as true, so the UI is built on the first resume.
            // Setting it to false afterwards stops later resumes from adding a second radio group
            // and header to mainNonScrolledLayout.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }

            Arguments.PutBoolean("resume", false);
            try
            {
                // If the current view model is not an OutsViewModel, model stays null and nothing
                // is built. Any exception during the build is caught and ignored.
                model = currentViewModel as OutsViewModel;
                ul.Tag = "Lun11m5OutsFragment";
                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception) { }
        }

        #endregion

        /// <summary>
        /// Expects model to be non-null: it refreshes the model, creates the UI, and only then runs
        /// the base class logic.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            model.Update();
            CreateUI();
            base.LoadDataFromModel();
        }

        #region UI Creation

        private void CreateUI()
        {
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            View radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal,
                new List<RadioButtonItem>()
                {
                    new RadioButtonItem(Languages.Language.Basic, true, true, GravityFlags.CenterVertical, (sender, e) =>
                    {
                        // CheckedChange fires both for the button being unchecked and for the one
                        // being checked, so only the checked one rebuilds. This means one rebuild
                        // per switch.
                        if (_headerLayout != null && e.IsChecked)
                        {
                            ClearLayouts();
                            CreateBaseHeader();
                            CreateBaseData();
                        }
                    }),
                    new RadioButtonItem(Languages.Language.Additional, false, true, GravityFlags.CenterVertical, (sender, e) =>
                    {
                        if (_headerLayout != null && e.IsChecked)
                        {
                            ClearLayouts();
                            CreateAdditionalHeader();
                            CreateAdditionalData();
                        }
                    })
                });
            ((LinearLayout)radioGroup).SetGravity(GravityFlags.CenterHorizontal);
            radioGroup.SetBackgroundColor(Color.White);

            mainNonScrolledLayout.AddView(radioGroup);
            mainNonScrolledLayout.AddView(_headerLayout);
        }

        /// <summary>
        /// Clears both the header and the rows, so columns from the two views never mix.
        /// </summary>
        private void ClearLayouts()
        {
            _headerLayout.RemoveAllViews();
            ul.RemoveAllViews();
        }

        private void CreateBaseHeader()
        {
            // The weight total of 7 equals the cell weights 1+1+3+1+1. It matches the rows built
            // by CreateBaseData, so the headers line up with the cells.
            LinearLayout layout = UIHelper.CreateHeaderRow(MainActivity.Context, 7);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Language.ExtanderNum, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Language.GroupNum + "\n" + Language.ExtanderNum, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Language.OutputType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Language.Zone, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, string.Empty, 1);
            _headerLayout.AddView(layout);
        }

        private void CreateAdditionalHeader()
        {
            // The weight total of 11 equals 2+2+2+2+3, matching the rows of CreateAdditionalData.
            LinearLayout layout = UIHelper.CreateHeaderRow(MainActivity.Context, 11);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Language.ConfirmKeychain, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Language.SirenConfirmation, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Language.ExitDelayOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Language.ExitTimeOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, layout, Language.OutsDescription, 3);
            _headerLayout.AddView(layout);
        }

        private void CreateBaseData()
        {
            foreach (OutViewModel _out in model.Outs)
            {
                // Declared before the type spinner so that its callback can capture it. It is only
                // assigned through the out parameter of the zone cell, which is why the callback
                // checks for null.
                View zoneSpinner = null;

                LinearLayout layout = UIHelper.CreateRow(MainActivity.Context, 7);
                layout.AddView(UIHelper.CreateTextCell(MainActivity.Context, _out.ExtenderNumber, 1));
                layout.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.OutNumberConverter(_out.Number, string.Empty), 1));

                var typesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _out.Types);
                var zonesNumbersAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _out.ZonesNumbers);

                layout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, typesAdapter, _out.Types.IndexOf(_out.Type), (sender, e) =>
                {
                    // Ignores selection events that repeat the stored value, such as the one a
                    // spinner reports for its initial selection. Only a real change writes back to
                    // the model.
                    if (e.Position != _out.Types.IndexOf(_out.Type))
                    {
                        _out.Type = _out.Types[e.Position];
                        if (zoneSpinner != null)
                        {
                            // Changing the type can turn the output into a zone repeater or back.
                            // The zone spinner is enabled only while IsZoneRepeater is true.
                            zoneSpinner.Enabled = _out.IsZoneRepeater;
                        }
                    }
                }));
                layout.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, zonesNumbersAdapter, _out.ZonesNumbers.IndexOf(_out.ZoneNumber), (sender, e) =>
                {
                    if (e.Position != _out.ZonesNumbers.IndexOf(_out.ZoneNumber))
                    {
                        _out.ZoneNumber = _out.ZonesNumbers[e.Position];
                    }
                }, out zoneSpinner));
                // Sets the same enabled state for the initial type.
                zoneSpinner.Enabled = _out.IsZoneRepeater;

                // Opens a TableFragment dialog with a group-checkbox row for this output. The
                // lambda captures the loop's _out, so each row's button edits its own output.
                layout.AddView(UIHelper.CreateImageCell(MainActivity.Context, 2131099763, 1, (sender, e) =>
                {
                    TableFragment fragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG,
                        UIHelper.CreateGroupsTableHeaderLayout(), CreateGroupsTableDataLayout(_out));
                    // The activity's Context is cast to FragmentActivity to reach the support
                    // fragment manager needed to show the dialog.
                    fragment.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
                }));

                ul.AddView(layout);
            }
        }

        private void CreateAdditionalData()
        {
            foreach (OutViewModel _out in model.Outs)
            {
                LinearLayout layout = UIHelper.CreateRow(MainActivity.Context, 11);

                layout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, _out.OutsAsSirenKeyFobAck, 2, (sender, e) =>
                {
                    _out.OutsAsSirenKeyFobAck = e.IsChecked;
                }, out View checkbox));

                checkbox.Visibility = _out.OutsAsSirenKeyFobAckVisible ? ViewStates.Visible : ViewStates.Gone;
                
                layout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, _out.SirenConfirmAck, 2, (sender, e) =>
                {
                    _out.SirenConfirmAck = e.IsChecked;
                }, out View checkbox2));
                // Uses the same visibility flag as the first checkbox, so the two checkboxes
                // appear and hide together.
                checkbox2.Visibility = _out.OutsAsSirenKeyFobAckVisible ? ViewStates.Visible : ViewStates.Gone;

                // The value is stored only when ValidateHelper accepts the 0 to 600 interval. For
                // example, typing 700 leaves ExitDelayOuts at its previous value. The Text is cast
                // to object so that ToString yields the plain string.
                layout.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.ExitDelayOuts.ToString(), 2, InputTypes.ClassNumber | InputTypes.NumberVariationNormal, 3, (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
                    {
                        _out.ExitDelayOuts = ConvertorHelper.StringToUShort(((object)e.Text).ToString());
                    }
                }, out View edit));
                // The field can be edited only while IsOutsForbiddenZones is true. The same rule
                // applies to the exit time field below.
                edit.Enabled = _out.IsOutsForbiddenZones;

                layout.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.ExitTimeOuts.ToString(), 2, InputTypes.ClassNumber | InputTypes.NumberVariationNormal, 3, (sender, e) =>
                {
                    // Same interval check as the exit delay, applied to ExitTimeOuts.
                    if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
                    {
                        _out.ExitTimeOuts = ConvertorHelper.StringToUShort(((object)e.Text).ToString());
                    }
                }, out View edit2));
                edit2.Enabled = _out.IsOutsForbiddenZones;

                // The description is written back only when ValidateCharacters accepts the text;
                // otherwise TextOut keeps its old value.
                layout.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.TextOut, 3, InputTypes.ClassText, 15, (sender, e) =>
                {
                    if (ValidateHelper.ValidateCharacters(sender as EditText))
                    {
                        _out.TextOut = ((object)e.Text).ToString();
                    }
                }));

                ul.AddView(layout);
            }
        }


        /// <summary>
        /// The parameter named model is the output passed in, not the fragment's field. Builds one
        /// row of 16 weight-1 checkboxes bound to the properties Group1 through Group16.
        /// </summary>
        private View CreateGroupsTableDataLayout(OutViewModel model)
        {
            LinearLayout layout = UIHelper.CreateRow(MainActivity.Context, 16);
            for (int i = 1; i <= 16; i++)
            {
                // For i = 3 this reads the property "Group3". The info variable is new on each
                // pass, so each checkbox callback sets its own property through reflection.
                var val = MainHelper.GetPropValue(model, ("Group" + i), out PropertyInfo info);
                layout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)val, 1, (sender, e) =>
                {
                    info.SetValue(model, e.IsChecked);
                }, out View cb));
                // Every checkbox in the row shares the output's IsGroupCheckEnabled state.
                cb.Enabled = model.IsGroupCheckEnabled;
            }
            return layout;
        }

        #endregion

        #region Dialog events

        /// <summary>
        /// Left empty because each group checkbox already writes its value when clicked, so nothing
        /// is left to apply when the dialog closes.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
        }

        #endregion
    }
}
