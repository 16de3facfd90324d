/*
 * Builds an Android screen for editing a device's outputs from an OutsViewModel. On the first
 * resume it refreshes the model and adds a radio group above a header layout. The radio group
 * switches between a basic table (extender, output number, output type, zone and a groups button)
 * and an additional table (two confirmation checkboxes, exit delay and time fields, description).
 * Each switch clears the header and the row container `ul` and rebuilds every row from model.Outs.
 * Cell callbacks write edits straight back into each output's view model.
 */
namespace Configurator.AndroidMobile
{
    using Android.Content;
    using Android.Graphics;
    using Android.Widget;
    using Configurator.AndroidMobile.Adapters;
    using Configurator.AndroidMobile.Fragments;
    using Configurator.AndroidMobile.Helpers;
    using Configurator.AndroidMobile.Interfaces;
    using Configurator.AndroidMobile.Model;
    using Android.Views;
    using System;
    using Languages;
    using System.Collections.Generic;
    using System.Reflection;
    using Android.Text;
    using Android.OS;
    using NorbeRex.Lun11Mod3.ViewModel;

    public class Lun11m3OutsFragment : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Holds the header row of the selected table; it stays null until CreateUI runs, and the
        /// radio callbacks check that before rebuilding.
        /// </summary>
        LinearLayout _headerLayout;

        OutsViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // The "resume" argument is a one-shot guard: when missing it reads as true, so the
            // first resume builds the UI. Setting it to false stops later resumes from adding a
            // second radio group to mainNonScrolledLayout.
            if(!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);
            // Any exception from the cast, update or UI build is swallowed, so the screen can be
            // left partly built.
            try
            {
                // currentViewModel comes from BaseFragment; if it is not an OutsViewModel, model
                // stays null and nothing is built.
                model = this.currentViewModel as OutsViewModel;
                this.ul.Tag = "Lun11m3OutsFragment";
                if(model != null)
                {
                    // LoadDataFromModel calls model.Update again, so one build updates the model
                    // twice.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch(Exception)
            {}
        }

        protected override void LoadDataFromModel()
        {
            model.Update();
            CreateUI();
            // The base work runs only after the radio group and header layout have been added.
            base.LoadDataFromModel();
        }

        private void CreateUI()
        {
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            var radio = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem> {
                new RadioButtonItem(Language.Basic, true, true, GravityFlags.CenterVertical, (sender, e) =>
                {
                    // The e.IsChecked test ignores the event from the button being unchecked, so
                    // one switch causes only one rebuild.
                    if(_headerLayout != null && e.IsChecked)
                    { 
                        ClearLayouts();
                        CreateBaseHeader();
                        CreateBaseData();
                    }
                }),
                new RadioButtonItem(Language.Additional, false, true, GravityFlags.CenterVertical, (sender, e) =>
                {
                    if(_headerLayout != null && e.IsChecked)
                    { 
                        ClearLayouts();
                        CreateAdditionalHeader();
                        CreateAdditionalData();
                    }
                })
            });
            ((RadioGroup)radio).SetGravity(GravityFlags.CenterHorizontal);
            radio.SetBackgroundColor(Color.White);
            mainNonScrolledLayout.AddView(radio);
            mainNonScrolledLayout.AddView(_headerLayout);
        }

        private void ClearLayouts()
        {
            // Both the header and the rows are cleared so switching tables does not stack one
            // table under the other.
            _headerLayout.RemoveAllViews();
            this.ul.RemoveAllViews();
        }

        private void CreateBaseHeader()
        {
            // Cell weights 1+1+3+1+1 add up to 7, the same total and column widths that
            // CreateBaseData uses for each row, so headers line up with data.
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 7);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ExtanderNum, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.GroupNum + "\n" + Language.ExtanderNum, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.OutputType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Zone, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, string.Empty, 1);
            this._headerLayout.AddView(headerRow);
        }

        private void CreateAdditionalHeader()
        {
            // Weights 2+2+2+2+3 add up to 11, matching the row width and cells in
            // CreateAdditionalData.
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 11);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ConfirmKeychain, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.SirenConfirmation, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ExitDelayOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ExitTimeOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.OutsDescription, 3);
            this._headerLayout.AddView(headerRow);
        }

        private void CreateBaseData()
        {
            foreach(var _out in model.Outs)
            {
                // Declared before the type spinner so that spinner's callback can reach it; it is
                // null until the zone cell assigns it through the out parameter.
                View zoneSpinner = null;
                var row = UIHelper.CreateRow(MainActivity.Context, 7);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, _out.ExtenderNumber, 1));
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.OutNumberConverter(_out.Number, string.Empty), 1));
                var outTypesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _out.Types);
                var zonesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _out.ZonesNumbers);
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, outTypesAdapter, _out.Types.IndexOf(_out.Type), (sender, e) =>
                {
                    // Comparing with the current index skips selection events for the item already
                    // chosen, so Type is only written on a real change.
                    if(e.Position != _out.Types.IndexOf(_out.Type))
                    {
                        _out.Type = _out.Types[e.Position];
                        if(zoneSpinner != null)
                        {
                            // The new type may change IsZoneRepeater, so the zone spinner is
                            // re-enabled or disabled to match.
                            zoneSpinner.Enabled = _out.IsZoneRepeater;
                        }
                    }
                }));
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, zonesAdapter, _out.ZonesNumbers.IndexOf(_out.ZoneNumber), (sender, e) =>
                {
                    if(e.Position != _out.ZonesNumbers.IndexOf(_out.ZoneNumber))
                    {
                        _out.ZoneNumber = _out.ZonesNumbers[e.Position];
                    }
                }, out zoneSpinner));
                // Sets the starting state, since the type callback only updates it after a change.
                zoneSpinner.Enabled = _out.IsZoneRepeater;
                row.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.Groups, 1, (sender, e) =>
                {
                    // The groups table is built fresh on every tap, so it shows the output's
                    // current group flags.
                    var table = new TableFragment(sender as View, string.Empty, TableFragment.TAG, UIHelper.CreateGroupsTableHeaderLayout(), CreateGroupsTableDataLayout(_out));
                    table.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
                }));
                this.ul.AddView(row);
            }
        }

        private void CreateAdditionalData()
        {
            foreach(var _out in model.Outs)
            {
                var row = UIHelper.CreateRow(MainActivity.Context, 11);
                View keyfobCheck;
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, _out.OutsAsSirenKeyFobAck, 2, (sender, e) =>
                {
                    _out.OutsAsSirenKeyFobAck = e.IsChecked;
                }, out keyfobCheck));

                // Both confirmation checkboxes take their visibility from the same
                // OutsAsSirenKeyFobAckVisible flag; Gone also removes their space from the row.
                keyfobCheck.Visibility = _out.OutsAsSirenKeyFobAckVisible ? ViewStates.Visible : ViewStates.Gone;

                View sirenCheck;
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, _out.SirenConfirmAck, 2, (sender, e) =>
                {
                    _out.SirenConfirmAck = e.IsChecked;
                }, out sirenCheck));

                sirenCheck.Visibility = _out.OutsAsSirenKeyFobAckVisible ? ViewStates.Visible : ViewStates.Gone;

                View exitDelay;
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.ExitDelayOuts.ToString(), 2, InputTypes.ClassNumber, 3, (sender, e) =>
                {
                    // The field takes at most 3 digits and the value is stored only inside 0..600;
                    // typing 650 leaves ExitDelayOuts at its previous value.
                    if((sender as EditText).ValidateInterval(0, 600))
                    {
                        _out.ExitDelayOuts = e.Text.ToString().StringToUShort();
                    }
                }, out exitDelay));
                // Both exit fields can be edited only when IsOutsForbiddenZones is true.
                exitDelay.Enabled = _out.IsOutsForbiddenZones;

                View exitTime;
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.ExitTimeOuts.ToString(), 2, InputTypes.ClassNumber, 3, (sender, e) =>
                {
                    if((sender as EditText).ValidateInterval(0, 600))
                    {
                        _out.ExitTimeOuts = e.Text.ToString().StringToUShort();
                    }
                }, out exitTime));
                exitTime.Enabled = _out.IsOutsForbiddenZones;

                // The description allows up to 15 characters and is stored only when
                // ValidateCharacters passes.
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.TextOut, 3, InputTypes.ClassText, 15, (sender, e) =>
                {
                    if((sender as EditText).ValidateCharacters())
                    {
                        _out.TextOut = e.Text.ToString();
                    }
                }));
                this.ul.AddView(row);
            }
        }

        /// <summary>
        /// Builds one row of 16 checkboxes, each weight 1, bound by reflection to properties Group1
        /// through Group16 of the given output.
        /// </summary>
        View CreateGroupsTableDataLayout(OutViewModel model)
        {
            var row = UIHelper.CreateRow(MainActivity.Context, 16);
            for(int i = 1; i <= 16; i++)
            {
                // Declared inside the loop, so each checkbox callback captures its own property
                // rather than the last one.
                PropertyInfo targetProperty;
                var obj = MainHelper.GetPropValue(model, "Group" + (i.ToString()), out targetProperty);
                // The reflected value is unboxed to bool to set the starting check state.
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)obj, 1, (sender, e) => {
                    targetProperty.SetValue(model, e.IsChecked);
                }, out var check));
                // All 16 checkboxes are enabled or disabled together by IsGroupCheckEnabled.
                check.Enabled = model.IsGroupCheckEnabled;
            }
            return row;
        }

        /// <summary>
        /// Nothing is needed on close, because each checkbox already wrote its value to the model
        /// when clicked.
        /// </summary>
        public void OnTableFragmentClose(View sender) { }
    }
}
