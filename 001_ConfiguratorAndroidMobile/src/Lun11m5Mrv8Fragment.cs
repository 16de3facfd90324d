/*
 * Builds an editor for the outputs of an Mrv8ViewModel, with the same once-per-"resume"-flag build
 * as the lind fragment. The top row holds an enable checkbox and a radio group that switches
 * between a Basic tab and an Additional tab. Switching clears _headerLayout and ul, then rebuilds
 * the matching header and one row per output. Basic rows carry a type spinner, a zone spinner that
 * works only for zone repeaters, and an icon that opens a 16-column group table bound through
 * reflection. Additional rows carry confirmation checkboxes and edit fields whose values are
 * written only after validation.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Android.OS;
using Android.Text;
using Android.Views;

using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun11Mod5.ViewModel;
using Java.Lang;

using Configurator.AndroidMobile.Model;

using Android;
using Android.Widget;
using Configurator.AndroidMobile.Interfaces;
using Android.Support.V4.App;
using Configurator.AndroidMobile.Fragments;

namespace Configurator.AndroidMobile
{
    public class Lun11m5Mrv8Fragment : BaseFragment, ITableFragmentListener
    {
        LinearLayout _headerLayout;

        private Mrv8ViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // The missing flag counts as true; once it is stored false, later resumes return
            // without adding views again.
            if (!this.Arguments.GetBoolean("resume", true))
            {
                return;
            }

            this.Arguments.PutBoolean("resume", false);

            try
            {
                // A view model of another type gives null, and then the UI is not built.
                this.model = this.currentViewModel as Mrv8ViewModel;
                this.ul.Tag = "Lun11m5Mrv8Fragment";
                if (this.model != null)
                {
                    this.model.Update();
                    this.LoadDataFromModel();
                }
            }
            catch (System.Exception)
            {

            }
        }

        protected override void LoadDataFromModel()
        {
            // Update has already run in OnResume, so each build calls it twice.
            this.model.Update();
            this.CreateUI();

            base.LoadDataFromModel();
        }

        public void OnTableFragmentClose(View sender)
        {
            
        }

        /// <summary>
        /// Builds only the top row and an empty _headerLayout. Table content appears only when a
        /// tab's radio handler runs.
        /// </summary>
        private void CreateUI()
        {
            LinearLayout mainHeaderLayout = UIHelper.CreateRow(MainActivity.Context, 3);
            View checkBox = UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.Enable, this.model.Enabled, delegate(object sender, CompoundButton.CheckedChangeEventArgs e)
			{
				this.model.Enabled = e.IsChecked;
			}, false);
            (checkBox as CheckBox).SetTextColor(Constants.MainConstants.TITLE_TEXT_COLOR);

            // Assigned before the radio group is built, because both tab handlers do nothing while
            // _headerLayout is null.
            this._headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            View radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>
			{
				new RadioButtonItem(Languages.Language.Basic, true, true, GravityFlags.CenterVertical, delegate(object sender, CompoundButton.CheckedChangeEventArgs e)
				{
					// Only the newly checked button acts. The button being unchecked reports
					// IsChecked false and is ignored, so a tab switch rebuilds once.
					if (this._headerLayout != null && e.IsChecked)
					{
						this.ClearLayouts();
						this.CreateBaseHeader();
						this.CreateBaseData();
					}
				}),
				new RadioButtonItem(Languages.Language.Additional, false, true, GravityFlags.CenterVertical, delegate(object sender, CompoundButton.CheckedChangeEventArgs e)
				{
					if (this._headerLayout != null && e.IsChecked)
					{
						this.ClearLayouts();
						this.CreateAdditionalHeader();
						this.CreateAdditionalData();
					}
				})
			});
            (radioGroup as RadioGroup).SetGravity(GravityFlags.CenterHorizontal);
            radioGroup.SetBackgroundColor(Android.Graphics.Color.White);

            // The weights 1 and 2 fill the total of 3 given to CreateRow above.
            LinearLayout enableCell = UIHelper.CreateCellLayout(MainActivity.Context, 1f, checkBox);
            LinearLayout tabCell = UIHelper.CreateCellLayout(MainActivity.Context, 2f, radioGroup);
            mainHeaderLayout.AddView(enableCell);
            mainHeaderLayout.AddView(tabCell);
            this.mainNonScrolledLayout.AddView(mainHeaderLayout);
            this.mainNonScrolledLayout.AddView(this._headerLayout);
        }

        /// <summary>
        /// Both containers are emptied so that switching tabs replaces the rows instead of stacking
        /// them.
        /// </summary>
        private void ClearLayouts()
        {
            this._headerLayout.RemoveAllViews();
            this.ul.RemoveAllViews();
        }

        private void CreateBaseHeader()
        {
            // Weights 2+3+1+1 = 7, matching the 7 used by CreateBaseData rows.
            var headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 7);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.OutputNum, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.OutputType, 3f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.Zone3, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, string.Empty, 1f);

            _headerLayout.AddView(headerLayout);
        }

        private void CreateAdditionalHeader()
        {
            // Weights 2+2+2+2+3 = 11, matching the 11 used by CreateAdditionalData rows.
            var headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 11);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.ConfirmKeychain, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.SirenConfirmation, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.ExitDelayOuts, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.ExitTimeOuts, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.OutsDescription, 3f);

            _headerLayout.AddView(headerLayout);
        }

        private void CreateBaseData()
        {
            foreach (MrvOutViewModel _out in model.Outs)
            {
                // Assigned through the out argument further down and captured by the type handler,
                // which reads it when a type is picked.
                View zoneSpinner = null;
                var row = UIHelper.CreateRow(MainActivity.Context, 7);

                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.OutNumberConverter(_out.Number, "mod2_3_4"), 2f));

                var typesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _out.Types);
                var zonesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, _out.ZonesNumbers);

                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3f, typesAdapter, _out.Types.IndexOf(_out.Type), (sender, e) =>
                {
                    // Skips events that only report the stored type, such as the initial
                    // selection.
                    if (e.Position != _out.Types.IndexOf(_out.Type))
                    {
                        _out.Type = _out.Types[e.Position];
                        if (zoneSpinner != null)
                        {
                            // After a type change, the zone spinner is usable only while the
                            // output counts as a zone repeater.
                            zoneSpinner.Enabled = _out.IsZoneRepeater;
                        }
                    }
                }));

                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, zonesAdapter, _out.ZonesNumbers.IndexOf(_out.ZoneNumber), (sender, e) =>
                {
                    if (e.Position != _out.ZonesNumbers.IndexOf(_out.ZoneNumber))
                    {
                        _out.ZoneNumber = _out.ZonesNumbers[e.Position];
                    }
                }, out zoneSpinner));
 
                // Sets the starting state; the type handler keeps it up to date afterwards.
                zoneSpinner.Enabled = _out.IsZoneRepeater;

                row.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Mipmap.ic_groups, 1f, (sender, e) =>
                {
                    // The table is built anew on every tap from the output's current group flags.
                    var groupsTableFragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, UIHelper.CreateGroupsTableHeaderLayout(), CreateGroupsTableDataLayout(_out));
                    groupsTableFragment.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
                }));

                ul.AddView(row);
            }
        }

        private void CreateAdditionalData()
        {
            foreach (MrvOutViewModel _out in model.Outs)
            {
                var row = UIHelper.CreateRow(MainActivity.Context, 11);

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, _out.OutsAsSirenKeyFobAck, 2f, (sender, e) =>
                {
                    _out.OutsAsSirenKeyFobAck = e.IsChecked;
                }, out var _confirmKeychainCb));
                // Both confirmation checkboxes use OutsAsSirenKeyFobAckVisible, so they appear and
                // vanish together.
                _confirmKeychainCb.Visibility = _out.OutsAsSirenKeyFobAckVisible ? ViewStates.Visible : ViewStates.Gone;

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, _out.SirenConfirmAck, 2f, (sender, e) =>
                {
                    _out.SirenConfirmAck = e.IsChecked;
                }, out var _confirmSirenCb));
                _confirmSirenCb.Visibility = _out.OutsAsSirenKeyFobAckVisible ? ViewStates.Visible : ViewStates.Gone;


                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.ExitDelayOuts.ToString(), 2f, InputTypes.ClassNumber, 3, (sender, e) =>
                {
                    // A value is written only when ValidateInterval accepts 0 to 600. For example,
                    // 75 is stored and 700 is not, so the model keeps the last accepted value.
                    if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
                    {
                        _out.ExitDelayOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }
                }, out var _edOutsEditText));
                // Both exit fields can be edited only when IsOutsForbiddenZones is true, and this
                // is read once when the row is built.
                _edOutsEditText.Enabled = _out.IsOutsForbiddenZones;

                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.ExitTimeOuts.ToString(), 2f, InputTypes.ClassNumber, 3, (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
                    {
                        _out.ExitTimeOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }
                }, out var _etOutsEditText));
                _etOutsEditText.Enabled = _out.IsOutsForbiddenZones;

                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, _out.TextOut, 3f, InputTypes.ClassText, 15, (sender, e) =>
                {
                    // Text that fails ValidateCharacters is not written, so TextOut keeps its
                    // previous value.
                    if (ValidateHelper.ValidateCharacters(sender as EditText))
                    {
                        _out.TextOut = e.Text.ToString();
                    }
                }));

                ul.AddView(row);
            }
        }

        /// <summary>
        /// The model parameter is the output, not the fragment's model field. For k = 1..16 the row
        /// reads the properties Group1..Group16 by name. propInfo is declared inside the loop, so
        /// each checkbox handler captures its own property and sets only that flag.
        /// </summary>
        private View CreateGroupsTableDataLayout(OutViewModel model)
        {
            LinearLayout groupsTableDataLayout = UIHelper.CreateRow(MainActivity.Context, 16);
            for (int k = 1; k <= 16; k++)
            {
                PropertyInfo propInfo;
                var propValue = MainHelper.GetPropValue(model, $"Group{k}", out propInfo);
                groupsTableDataLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)propValue, 1f, (sender, e) =>
                {
                    propInfo.SetValue(model, e.IsChecked, null);
                }, out var groupCheckBox));

                // Every checkbox is enabled or disabled together, from the output's
                // IsGroupCheckEnabled as read when the table is built.
                groupCheckBox.Enabled = model.IsGroupCheckEnabled;
            }

            return groupsTableDataLayout;
        }
    }
}
