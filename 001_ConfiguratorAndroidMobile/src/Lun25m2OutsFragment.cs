/*
 * Builds an editing screen for a list of outputs held by an OutsViewModel, with a horizontal radio
 * group that switches between a basic and an additional table. Each switch empties the header
 * container and the row container ul, then rebuilds one header row plus one table row per entry of
 * model.Outs. Every cell's change handler writes straight back to its entry, so the view model is
 * updated as the user edits. Some cells are enabled or shown according to flags on the entry, such
 * as IsZoneRepeater, IsGroupCheckEnabled, IsOutsForbiddenZones and OutsAsSirenKeyFobAckVisible.
 */
using Android.Widget;
using NorbeRex.Lun25Mod2.ViewModel;
using Configurator.AndroidMobile.Helpers;
using Android.Views;
using System;
using System.Collections.Generic;
using Configurator.AndroidMobile.Model;
using Configurator.AndroidMobile.Adapters;
using Android.Graphics;

namespace Configurator.AndroidMobile
{
    class Lun25m2OutsFragment : BaseFragment
    {
        #region Constants
        private const float OUTS_WEIGHT_SUM = 15.0f;
        #endregion

        #region Private properties
        private LinearLayout _headerLayout;
        private OutsViewModel model;
        #endregion

        /// <summary>
        /// The "resume" argument defaults to true, so the first resume builds the screen and then
        /// clears the flag. Later resumes return early. Without this, CreateUI would add a second
        /// radio group and header container to mainNonScrolledLayout.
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
                // If the current view model is not an OutsViewModel, the cast yields null and
                // nothing is loaded.
                model = currentViewModel as OutsViewModel;
                ul.Tag = "Lun25m2OutsFragment";

                if (model != null)
                {
                    // Update runs before the UI is built, so the rows read refreshed Outs values.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception)
            {
            }
        }

        #region Base fragment
        protected override void LoadDataFromModel()
        {
            CreateUI();

            base.LoadDataFromModel();
        }
        #endregion

        #region Private methods
        private void CreateUI()
        {
            // Create layout
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            // Each handler acts only when its button becomes checked. The group also reports the
            // other button being unchecked, and rebuilding on that event too would build the table
            // twice.
            var radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>
            {
                new RadioButtonItem(Languages.Language.Basic, true, true, GravityFlags.CenterVertical, (sender, e) =>
                {
                    if (_headerLayout == null)
                    {
                        return;
                    }

                    if (e.IsChecked)
                    {
                        ClearLayouts();
                        CreateBaseHeader();
                        CreateBaseData();
                    }
                }),
                new RadioButtonItem(Languages.Language.Additional, false, true, GravityFlags.CenterVertical, (sender, e) =>
                {
                    if (_headerLayout == null)
                    {
                        return;
                    }

                    if (e.IsChecked)
                    {
                        ClearLayouts();
                        CreateAdditionalHeader();
                        CreateAdditionalData();
                    }
                })
            });
            ((RadioGroup)radioGroup).SetGravity(GravityFlags.CenterHorizontal);
            radioGroup.SetBackgroundColor(Color.White);

            // The selector and header stay in the non-scrolled area, while the data rows go into
            // ul.
            mainNonScrolledLayout.AddView(radioGroup);
            mainNonScrolledLayout.AddView(_headerLayout);
        }

        /// <summary>
        /// Both containers must be emptied, otherwise switching tabs would stack one table's header
        /// and rows under the other's.
        /// </summary>
        private void ClearLayouts()
        {
            _headerLayout.RemoveAllViews();
            ul.RemoveAllViews();
        }

        private void CreateBaseHeader()
        {
            // The cell weights 2+4+2+1+1 add up to 10, matching the 10f row weight in
            // CreateBaseData, so header cells line up with the data columns.
            var row = UIHelper.CreateHeaderRow(MainActivity.Context, 10f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.GroupNum + Environment.NewLine + Languages.Language.OutputNum, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.OutputType, 4f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.Zone, 2f);
            // The columns "1" and "2" sit over the Group1 and Group2 checkboxes.
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, "1", 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, "2", 1f);

            _headerLayout.AddView(row);
        }

        private void CreateAdditionalHeader()
        {
            // The weights 2+2+2+2+3 add up to 11, matching the 11f rows built by
            // CreateAdditionalData.
            var row = UIHelper.CreateHeaderRow(MainActivity.Context, 11f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.ConfirmKeychain, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.SirenConfirmation, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.ExitDelayOuts, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.ExitTimeOuts, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, row, Languages.Language.OutsDescription, 3f);

            _headerLayout.AddView(row);
        }

        private void CreateBaseData()
        {
            foreach (var out_data in model.Outs)
            {
                var table_row = UIHelper.CreateRow(MainActivity.Context, 10f);
                // These locals are captured by the handlers below as variables, not values, so the
                // handlers see the views assigned later through the out parameters.
                View group1Cb = null;
                View group2Cb = null;
                View zoneView = null;

                var typeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.Types);
                var zonesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.ZonesNumbers);

                table_row.AddView(UIHelper.CreateTextCell(MainActivity.Context,
                    ConvertorHelper.OutNumberConverter(out_data.Number, string.Empty), 2f));
                table_row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4f, typeAdapter,
                    out_data.Types.IndexOf(out_data.Type), (sender, e) =>
                    {
                        // The handler compares the new position with the current type's index, so
                        // an event for the already selected item does not rewrite Type. For
                        // example, with Type at index 2, position 2 changes nothing, but the group
                        // checkboxes are still refreshed.
                        if (e.Position != out_data.Types.IndexOf(out_data.Type))
                        {
                            // A new type can change IsZoneRepeater, so the zone spinner's enabled
                            // state is recalculated here.
                            out_data.Type = out_data.Types[e.Position];
                            if (zoneView != null)
                            {
                                zoneView.Enabled = out_data.IsZoneRepeater;
                            }
                        }
                        UpdateMainRowUI(out_data, group1Cb, group2Cb);
                    }));
                table_row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2f, zonesAdapter,
                    out_data.ZonesNumbers.IndexOf(out_data.ZoneNumber), (sender, e) =>
                    {
                        if (e.Position != out_data.ZonesNumbers.IndexOf(out_data.ZoneNumber))
                        {
                            out_data.ZoneNumber = out_data.ZonesNumbers[e.Position];
                        }
                        UpdateMainRowUI(out_data, group1Cb, group2Cb);
                    },out zoneView));
                // This sets the initial enabled state, since zoneView is only assigned once
                // CreateSpinnerCell returns.
                zoneView.Enabled = out_data.IsZoneRepeater;
                table_row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, out_data.Group1, 1f,
                    (sender, e) =>
                    {
                        out_data.Group1 = e.IsChecked;
                    }, out group1Cb));
                table_row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, out_data.Group2, 1f,
                    (sender, e) =>
                    {
                        out_data.Group2 = e.IsChecked;
                    }, out group2Cb));

                // This applies the initial group checkbox state, now that both checkbox views have
                // been assigned.
                UpdateMainRowUI(out_data, group1Cb, group2Cb);

                ul.AddView(table_row);
            }
        }

        private void CreateAdditionalData()
        {
            foreach (var out_data in model.Outs)
            {
                var table_row = UIHelper.CreateRow(MainActivity.Context, 11f);
                View keyfobCb = null;
                // No initializer is needed here, because no handler captures these two and the out
                // arguments assign them before use.
                View exitDelayOutsEt;
                View exitTimeOutsEt;

                table_row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                    string.Empty, out_data.OutsAsSirenKeyFobAck, 2f, (sender, e) =>
                    {
                        out_data.OutsAsSirenKeyFobAck = e.IsChecked;
                    }, out keyfobCb));
                table_row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context,
                    string.Empty, out_data.SirenConfirmAck, 2f, (sender, e) =>
                    {
                        out_data.SirenConfirmAck = e.IsChecked;
                    }));
                table_row.AddView(UIHelper.CreateEditCell(MainActivity.Context,
                    out_data.ExitDelayOuts.ToString(), 2f, Android.Text.InputTypes.ClassNumber, 3, (sender, e) =>
                    {
                        var et = sender as EditText;
                        // The text is converted and stored only when ValidateInterval accepts it
                        // against 0 and 600. Otherwise ExitDelayOuts keeps its previous value.
                        if (ValidateHelper.ValidateInterval(et, 0, 600))
                        {
                            out_data.ExitDelayOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                        }
                    }, out exitDelayOutsEt));
                // The two exit fields are editable only when IsOutsForbiddenZones is set. This
                // state is read once when the row is built and no handler in this row refreshes
                // it.
                exitDelayOutsEt.Enabled = out_data.IsOutsForbiddenZones;
                table_row.AddView(UIHelper.CreateEditCell(MainActivity.Context,
                    out_data.ExitTimeOuts.ToString(), 2f, Android.Text.InputTypes.ClassNumber, 3, (sender, e) =>
                    {
                        var et = sender as EditText;
                        // The same 0 to 600 check as the exit delay field applies, and rejected
                        // text leaves ExitTimeOuts unchanged.
                        if (ValidateHelper.ValidateInterval(et, 0, 600))
                        {
                            out_data.ExitTimeOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                        }
                    }, out exitTimeOutsEt));
                exitTimeOutsEt.Enabled = out_data.IsOutsForbiddenZones;
                table_row.AddView(UIHelper.CreateEditCell(MainActivity.Context,
                    out_data.TextOut, 3f, Android.Text.InputTypes.ClassText, 15, (sender, e) =>
                    {
                        // The description is stored on every text change, with no validation.
                        out_data.TextOut = e.Text.ToString();
                    }));

                // The key fob checkbox is hidden with Invisible rather than Gone, so its column
                // keeps its width and the row stays aligned with the header.
                UpdateAdditionalRowUI(out_data, keyfobCb);

                ul.AddView(table_row);
            }
        }

        /// <summary>
        /// Both group checkboxes follow the single IsGroupCheckEnabled flag. This runs after every
        /// type or zone selection, since either can change that flag.
        /// </summary>
        private void UpdateMainRowUI(OutViewModel out_data, View group1Cb, View group2Cb)
        {
            group1Cb.Enabled = out_data.IsGroupCheckEnabled;
            group2Cb.Enabled = out_data.IsGroupCheckEnabled;
        }

        private void UpdateAdditionalRowUI(OutViewModel out_data, View keyfobCb)
        {
            keyfobCb.Visibility = out_data.OutsAsSirenKeyFobAckVisible ? ViewStates.Visible : ViewStates.Invisible;
        }
        #endregion
    }
}
