/*
 * Builds an Android screen for editing the wireless outputs of a WirelessOutputsViewModel as a
 * table with two views: basic and additional. On the first resume, OnResume takes the view model,
 * refreshes it, and calls LoadDataFromModel. LoadDataFromModel adds the status rows and then calls
 * CreateUI, which builds the output-count spinner, the Basic/Additional radio group and the header
 * container. Spinner and radio events clear the header and the `ul` body, then rebuild one pair of
 * header and data builders. Each data cell's event handler writes edits straight back to its
 * WirelessOutputViewModel, so the views and the view model share state.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using System;
using System.Globalization;
using Android.Views;
using Configurator.AndroidMobile.Helpers;
using Languages;
using NorbeRex.Lun25Mod2.ViewModel;
using Configurator.AndroidMobile.Model;
using Android.Graphics;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Adapters;

namespace Configurator.AndroidMobile
{
    public class Lun25m2WirelesOutputsFragment : BaseFragment
    {
        /// <summary>
        /// Holds the column header of whichever table is shown. It is created in CreateUI and
        /// emptied and refilled on every switch, while the data rows go into `ul`.
        /// </summary>
        private LinearLayout _headerLayout;
        /// <summary>
        /// Assigned in OnResume. Every builder below dereferences it, so they must only run after a
        /// successful cast.
        /// </summary>
        private WirelessOutputsViewModel model;


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
            // The flag defaults to true when missing, and is set to false right after. The view is
            // loaded only on the first resume for these Arguments, so later resumes do not add the
            // rows a second time.
            if (Arguments.GetBoolean("resume", true))
            {
                Arguments.PutBoolean("resume", false);
                // Any exception during update or layout is swallowed. The screen then stays partly
                // built or empty instead of failing.
                try
                {
                    // If the current view model is not a WirelessOutputsViewModel, the cast gives
                    // null and nothing is loaded.
                    model = currentViewModel as WirelessOutputsViewModel;
                    ul.Tag = "Lun25m2WirelessOutputsFragment";
                    if(model != null)
                    {
                        model.Update();
                        LoadDataFromModel();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void LoadDataFromModel()
        {
            // The red notice row with SetTextOutputs appears only while CrowOff is false. In that
            // same state, CreateUI disables the output-count spinner.
            if (!model.CrowOff)
            {
                LinearLayout txtOutRow = UIHelper.CreateRow(MainActivity.Context, 1.0f);
                txtOutRow.AddView(UIHelper.CreateTextCell(
                    MainActivity.Context,
                    model.SetTextOutputs,
                    1.0f,
                    out View outTxt));
                (outTxt as TextView).SetTextColor(MainConstants.RED_TEXT_COLOR);
                // Rows go into mainNonScrolledLayout in call order, so the notice and
                // receiver-type rows sit above the controls that CreateUI adds.
                mainNonScrolledLayout.AddView(txtOutRow);
            }
            LinearLayout receiverTypeRow = UIHelper.CreateRow(MainActivity.Context, 1.0f);
            receiverTypeRow.AddView(UIHelper.CreateCenterBlueText(
                MainActivity.Context,
                model.StrReceiverType));
            mainNonScrolledLayout.AddView(receiverTypeRow);
            // CreateUI must run before the base call so that the controls row and header container
            // exist and are attached when the base load continues.
            CreateUI();
            base.LoadDataFromModel();
        }

        private void CreateUI()
        {
            // Created before the radio buttons exist. Their handlers check it for null, so no
            // event can rebuild the table before the container is ready.
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            LinearLayout numOutLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            numOutLayout.LayoutParameters = new TableRow.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent,
                1.0f);
            numOutLayout.SetGravity(GravityFlags.CenterHorizontal);

            View numOutText = UIHelper.CreateDefaultText(
                MainActivity.Context,
                Language.NumberOfOutputs);
            numOutText.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            numOutLayout.AddView(numOutText);

            // The spinner lists WirelesOutputsNumbers, and its first selection is the index of the
            // current WirelesOutputsCount in that list.
            SpinnerAdapter spinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesOutputsNumbers);
            View spinnerView = UIHelper.CreateDefaultSpinner(
                MainActivity.Context,
                spinnerAdapter,
                model.WirelesOutputsNumbers.IndexOf(model.WirelesOutputsCount),
                (object sender, AdapterView.ItemSelectedEventArgs e) =>
                {
                    // Android raises ItemSelected for the first selection as well. Comparing the
                    // position with the current count's index skips that event, so the table is
                    // rebuilt only on a real change. Example: with count 4 at index 3, picking
                    // index 5 stores the item at 5 and redraws.
                    if(e.Position != model.WirelesOutputsNumbers.IndexOf(model.WirelesOutputsCount))
                    {
                        model.WirelesOutputsCount = model.WirelesOutputsNumbers[e.Position];
                        // After a count change, the body is redrawn with the basic header and
                        // data, and its rows come from model.WirelesOutputs.
                        ClearLayouts();
                        CreateBaseHeader();
                        CreateBaseData();
                    }
                });
            spinnerView.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            spinnerView.SetPadding(40, 0, 0, 0);
            // The count can be changed only while CrowOff is true.
            spinnerView.Enabled = model.CrowOff;
            numOutLayout.AddView(spinnerView);

            var radioGroup = UIHelper.CreateRadioGroup(
                MainActivity.Context,
                Orientation.Horizontal,
                new List<RadioButtonItem>
                {
                    new RadioButtonItem(
                        Language.Basic,
                        true,
                        true,
                        GravityFlags.CenterVertical,
                        (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                        {
                            // CheckedChange fires for the button that turns off and for the one
                            // that turns on. Acting only when IsChecked is true gives one rebuild
                            // per switch.
                            if(_headerLayout != null && e.IsChecked)
                            {
                                ClearLayouts();
                                CreateBaseHeader();
                                CreateBaseData();
                            }
                        }),
                    new RadioButtonItem(
                        Language.Additional,
                        false,
                        true,
                        GravityFlags.CenterVertical,
                        (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                        {
                            if (_headerLayout != null && e.IsChecked)
                            {
                                ClearLayouts();
                                CreateAdditionalHeader();
                                CreateAdditionalData();
                            }
                        })
                });

            // The chained assignment gives radioGroup and numOutLayout the same new LayoutParams
            // object, which replaces the params set on numOutLayout earlier.
            radioGroup.LayoutParameters = numOutLayout.LayoutParameters = new TableRow.LayoutParams (
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent,
                1.0f);
            (radioGroup as RadioGroup).SetGravity(GravityFlags.Center);
            radioGroup.SetBackgroundColor(Color.White);

            // The row has a weight sum of 2, and its two children each have weight 1, so each
            // fills half the width.
            LinearLayout layout = UIHelper.CreateRow(MainActivity.Context, 2.0f);
            layout.AddView(numOutLayout);
            layout.AddView(radioGroup);

            mainNonScrolledLayout.AddView(layout);
            mainNonScrolledLayout.AddView(_headerLayout);
        }

        /// <summary>
        /// Both containers must be emptied before a rebuild. If they are not, the new header and
        /// rows are appended after the old ones.
        /// </summary>
        private void ClearLayouts()
        {
            _headerLayout.RemoveAllViews();
            // `ul` holds every data row and separator. Removing them does not change the view
            // model values the rows edited.
            ul.RemoveAllViews();
        }

        private void CreateBaseHeader()
        {
            // The weight sum is 8, and the cells below are 2 + 4 + 1 + 1 = 8. That matches the
            // weights of the data rows in CreateBaseData, so the columns line up.
            LinearLayout row = UIHelper.CreateHeaderRow(MainActivity.Context, 8);

            UIHelper.CreateHeaderTextCell(
                    MainActivity.Context,
                    row,
                    Language.GroupNum + System.Environment.NewLine + Language.OutputNum,
                    2.0f);

            UIHelper.CreateHeaderTextCell(
                    MainActivity.Context,
                    row,
                    Language.OutputType,
                    4.0f);

            UIHelper.CreateHeaderTextCell(
                    MainActivity.Context,
                    row,
                    "1",
                    1.0f);

            UIHelper.CreateHeaderTextCell(
                    MainActivity.Context,
                    row,
                    "2",
                    1.0f);

            _headerLayout.AddView(row);
        }

        private void CreateAdditionalHeader()
        {
            // The weight sum is 7, and the cells are 2 + 2 + 3 = 7. That matches the data rows in
            // CreateAdditionalData.
            LinearLayout row = UIHelper.CreateHeaderRow(MainActivity.Context, 7);

            UIHelper.CreateHeaderTextCell(
                    MainActivity.Context,
                    row,
                    Language.ExitDelayOuts,
                    2.0f);

            UIHelper.CreateHeaderTextCell(
                    MainActivity.Context,
                    row,
                    Language.ExitTimeOuts,
                    2.0f);

            UIHelper.CreateHeaderTextCell(
                    MainActivity.Context,
                    row,
                    Language.OutsDescription,
                    3.0f);

            _headerLayout.AddView(row);
        }

        private void CreateBaseData()
        {
            // Each output adds four children to `ul`: a main row, a label row, an
            // identifier/repeater row and a separator.
            foreach(WirelessOutputViewModel out_data in model.WirelesOutputs)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 8);
                // These locals are filled later through `out` arguments. The type handler reads
                // them when it runs, not when it is created, which happens after the checkbox
                // cells exist.
                View group1Cb = null;
                View group2Cb = null;
                View zoneView = null;

                SpinnerAdapter spinnerA1 = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.Types);
                SpinnerAdapter spinnerA2 = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.ZonesNumbers);

                row.AddView(UIHelper.CreateTextCell(
                        MainActivity.Context,
                        ConvertorHelper.OutNumberConverter(out_data.Number, "WrlsOutsLun25m2"),
                        2.0f));

                // The type spinner starts at the index of the output's current Type in its Types
                // list.
                row.AddView(UIHelper.CreateSpinnerCell(
                        MainActivity.Context,
                        4.0f,
                        spinnerA1,
                        out_data.Types.IndexOf(out_data.Type),
                        (object sender, AdapterView.ItemSelectedEventArgs e) =>
                        {
                            // The Type is written only when the position really differs from the
                            // stored one. The group checkbox state below is refreshed on every
                            // selection event, including the first one.
                            if (e.Position != out_data.Types.IndexOf(out_data.Type))
                            {
                                out_data.Type = out_data.Types[e.Position];
                                if(zoneView != null)
                                {
                                    zoneView.Enabled = out_data.IsZoneRepeater;
                                }
                            }
                            // Changing the Type can change IsGroupCheckEnabled, so both group
                            // checkboxes of this row are enabled or disabled again here.
                            UpdateMainRowUI(out_data, group1Cb, group2Cb);
                        }));
                row.AddView(UIHelper.CreateCheckboxCell(
                        MainActivity.Context,
                        string.Empty,
                        out_data.Group1,
                        1.0f,
                        (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                        {
                            // Each checkbox writes its state straight into the view model, with no
                            // extra checks.
                            out_data.Group1 = e.IsChecked;
                        },
                        out group1Cb));
                row.AddView(UIHelper.CreateCheckboxCell(
                        MainActivity.Context,
                        string.Empty,
                        out_data.Group2,
                        1.0f,
                        (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                        {
                            out_data.Group2 = e.IsChecked;
                        },
                        out group2Cb));
                // Sets the first enabled state of the two checkboxes, since the spinner handler
                // may not have run yet.
                UpdateMainRowUI(out_data, group1Cb, group2Cb);
                ul.AddView(row);

                // A weight sum of 2 with two cells of weight 1 gives two equal columns, used for
                // the titles and then for the editors.
                LinearLayout row2 = UIHelper.CreateRow(MainActivity.Context, 2);
                row2.AddView(UIHelper.CreateTextCell(
                        MainActivity.Context,
                        Language.Identifier,
                        1.0f,
                        out View s1));
                ((s1 as TextView)).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
                row2.AddView(UIHelper.CreateTextCell(
                        MainActivity.Context,
                        Language.Repeater,
                        1.0f,
                        out View s2));
                ((s2 as TextView)).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                ul.AddView(row2);

                LinearLayout row3 = UIHelper.CreateRow(MainActivity.Context, 2);
                // The identifier field takes at most 8 characters.
                row3.AddView(UIHelper.CreateEditCell(
                        MainActivity.Context,
                        out_data.WirelessOutputId,
                        1.0f,
                        Android.Text.InputTypes.ClassText,
                        8,
                        (sender, e) =>
                        {
                            // The identifier is saved only when CrowRecieverType is true, the text
                            // passes the hex rule, the length check for 8 succeeds and the value
                            // differs from the stored one. In every other case the typed text
                            // stays only in the view.
                            if (model.CrowRecieverType &&
                                ValidateHelper.HexValueARule(sender as EditText, CultureInfo.CurrentUICulture) &&
                                ValidateHelper.ValidateLength(sender as View, 8) &&
                                out_data.WirelessOutputId != e.Text.ToString())
                            {
                                out_data.WirelessOutputId = e.Text.ToString();
                            }
                        }));

                SpinnerAdapter spinnerA3 = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.RepeaterZonesNumberList);
                View repeaterView;
                // The repeater spinner starts at the index of RepeaterZoneNumber in
                // RepeaterZonesNumberList, and the real spinner view comes back through
                // `repeaterView`.
                var zoneRepeaterView = UIHelper.CreateSpinnerCell(
                        MainActivity.Context,
                        1.0f,
                        spinnerA3,
                        out_data.RepeaterZonesNumberList.IndexOf(out_data.RepeaterZoneNumber),
                        (object sender, AdapterView.ItemSelectedEventArgs e) =>
                        {
                            if (e.Position != out_data.RepeaterZonesNumberList.IndexOf(out_data.RepeaterZoneNumber))
                            {
                                out_data.RepeaterZoneNumber = out_data.RepeaterZonesNumberList[e.Position];
                            }
                        }, out repeaterView);
                repeaterView.SetPadding(0, 0, 0, 0);
                // Whether the repeater can be picked depends on IsRepeaterEnabled at build time.
                // It is set again only when the table is rebuilt.
                repeaterView.Enabled = out_data.IsRepeaterEnabled;
                repeaterView.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
                row3.AddView(zoneRepeaterView);
                ul.AddView(row3);
                ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            }
        }

        private void CreateAdditionalData()
        {
            // The additional view has one row per output, with exit delay, exit time and
            // description columns.
            foreach (WirelessOutputViewModel out_data in model.WirelesOutputs)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 7);
                {
                    View exitDelayView = null;
                    // The field takes numbers only, up to 3 digits, so values up to 999 can be
                    // typed.
                    row.AddView(UIHelper.CreateEditCell(
                        MainActivity.Context,
                        out_data.ExitDelayOuts.ToString(),
                        2.0f,
                        Android.Text.InputTypes.ClassNumber,
                        3,
                        (sender, e) =>
                        {
                            // The value is stored only if it lies in the 0 to 600 interval. For
                            // example, "45" is stored as 45, while "650" leaves ExitDelayOuts at
                            // its previous value.
                            if(ValidateHelper.ValidateInterval(sender as View, 0, 600))
                            {
                                out_data.ExitDelayOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                            }
                        }, out exitDelayView));
                        // The exit delay can be edited only when IsOutsForbiddenZones is true for
                        // this output.
                        exitDelayView.Enabled = out_data.IsOutsForbiddenZones;
                }

                {
                    View exitTimeView = null;
                    row.AddView(UIHelper.CreateEditCell(
                        MainActivity.Context,
                        out_data.ExitTimeOuts.ToString(),
                        2.0f,
                        Android.Text.InputTypes.ClassNumber,
                        3,
                        (sender, e) =>
                        {
                            // The same 0 to 600 rule applies to ExitTimeOuts, and a rejected value
                            // leaves the previous number in place.
                            if (ValidateHelper.ValidateInterval(sender as View, 0, 600))
                            {
                                out_data.ExitTimeOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                            }
                        }, out exitTimeView));
                    // Like the delay, the exit time can be edited only when IsOutsForbiddenZones
                    // is true.
                    exitTimeView.Enabled = out_data.IsOutsForbiddenZones;
                }

                // The description allows up to 15 characters and is copied to TextOut on every
                // text change, without validation.
                row.AddView(UIHelper.CreateEditCell(
                        MainActivity.Context,
                        out_data.TextOut,
                        3.0f,
                        Android.Text.InputTypes.ClassText,
                        15,
                        (sender, e) =>
                        {
                            out_data.TextOut = e.Text.ToString();
                        }));
                ul.AddView(row);
            }
        }

        /// <summary>
        /// Only the enabled state changes here. The checked values and Group1/Group2 in the view
        /// model are left as they are.
        /// </summary>
        private void UpdateMainRowUI(WirelessOutputViewModel out_data, View group1Cb, View group2Cb)
        {
            group1Cb.Enabled = out_data.IsGroupCheckEnabled;
            group2Cb.Enabled = out_data.IsGroupCheckEnabled;
        }
    }
}
