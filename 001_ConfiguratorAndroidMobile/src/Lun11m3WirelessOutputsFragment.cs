/*
 * Builds the wireless-outputs screen for a WirelessOutputsViewModel: a fixed control area in
 * mainNonScrolledLayout and per-output rows in ul. OnResume builds once per Arguments bundle,
 * refreshing the model and calling LoadDataFromModel, which adds the status rows and then
 * CreateUI's output-count spinner, Basic/Additional radio group and _headerLayout. Each view is
 * rebuilt by ClearLayouts, then a header method, then the matching data method. Basic shows
 * number, type, identifier and repeater per output; Additional shows exit delay, exit time and
 * description. The eye button in each Basic row opens a dialog with 16 group checkboxes, bound by
 * reflection to the output's Group1 to Group16 properties.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;
using static Android.Widget.RadioGroup;
using System.Collections.Generic;
using System;
using Android.Views.Animations;
using System.Reflection;
using Android.Content;
using Configurator.CommonViewModel;
using System.Globalization;
using Android.Graphics;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// model and _headerLayout are kept in fields because the spinner, radio and edit handlers
    /// created during the build reach them later.
    /// </summary>
    public class Lun11m3WirelessOutputsFragment : BaseFragment
    {
        /// <summary>
        /// Holds the column header of the current view. The radio handlers test it for null, and
        /// ClearLayouts empties it.
        /// </summary>
        LinearLayout _headerLayout;
        WirelessOutputsViewModel model;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override void OnResume()
        {
            base.OnResume();

            // The resume flag defaults to true and is cleared before building, so later resumes
            // skip the build instead of adding a second copy of the controls.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);
            try
            {
                // A model of any other type casts to null, and the screen stays empty.
                model = currentViewModel as WirelessOutputsViewModel;

                ul.Tag = "Lun11m3WirelessOutputsFragment";

                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception ex)
            {

            }
        }
        protected override void LoadDataFromModel()
        {
            // When CrowOff is false, a red notice with SetTextOutputs is shown. The same flag
            // disables the output-count spinner in CreateUI.
            if (!model.CrowOff)
            {
                View text;
                var outputsRow = UIHelper.CreateRow(MainActivity.Context);
                outputsRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, model.SetTextOutputs, 1, out text));
                (text as TextView).SetTextColor(MainConstants.RED_TEXT_COLOR);
                mainNonScrolledLayout.AddView(outputsRow);
            }

            var receiverTypeRow = UIHelper.CreateRow(MainActivity.Context);
            // Shows the receiver type as a centred blue label in the fixed area, above the control
            // row.
            receiverTypeRow.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, model.StrReceiverType));
            mainNonScrolledLayout.AddView(receiverTypeRow);

            CreateUI();

            base.LoadDataFromModel();
        }

        void CreateUI()
        {
            // _headerLayout is created before the radio group, so the handlers' null test passes
            // by the time they fire. It is added below the control row at the end of CreateUI.
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            var outputsLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            outputsLayout.LayoutParameters = new TableRow.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 1.0f);
            outputsLayout.SetGravity(GravityFlags.CenterHorizontal);
            var textViewAdress = UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.NumberOfOutputs);
            textViewAdress.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            outputsLayout.AddView(textViewAdress);
            var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesOutputsNumbers);
            // Changing the count writes the new value and rebuilds the Basic header and rows,
            // whichever radio button is checked. CreateBaseData then enumerates
            // model.WirelesOutputs afresh.
            var spinnerOutputs = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter, model.WirelesOutputsNumbers.IndexOf(model.WirelesOutputsCount), (s, e) =>
            {
                if (e.Position != model.WirelesOutputsNumbers.IndexOf(model.WirelesOutputsCount))
                {
                    model.WirelesOutputsCount = model.WirelesOutputsNumbers[e.Position];
                    ClearLayouts();
                    CreateBaseHeader();
                    CreateBaseData();
                }
            });
            spinnerOutputs.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            spinnerOutputs.SetPadding(40, 0, 0, 0);
            // The count can be changed only when CrowOff is true.
            spinnerOutputs.Enabled = model.CrowOff;
            outputsLayout.AddView(spinnerOutputs);

            var radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>
            {
                new RadioButtonItem(Languages.Language.Basic, true, true, GravityFlags.CenterVertical, (s,e) =>
                {
                    // Each handler acts only for the button becoming checked, so switching views
                    // rebuilds once. The rebuild replaces both the header and the rows.
                    if(_headerLayout != null && e.IsChecked)
                    {
                        ClearLayouts();
                        CreateBaseHeader();
                        CreateBaseData();
                    }
                }),
                new RadioButtonItem(Languages.Language.Additional, false, true, GravityFlags.CenterVertical, (s,e) =>
                {
                    if(_headerLayout != null && e.IsChecked)
                    {
                        ClearLayouts();
                        CreateAdditionalHeader();
                        CreateAdditionalData();
                    }
                })
            });
            // The chained assignment gives the radio group and outputsLayout one shared params
            // object with weight 1, replacing the one set on outputsLayout above. The row's weight
            // sum of 2 splits them evenly.
            radioGroup.LayoutParameters = outputsLayout.LayoutParameters = new TableRow.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 1.0f);
            (radioGroup as LinearLayout).SetGravity(GravityFlags.Center);
            radioGroup.SetBackgroundColor(Color.White);

            var row = UIHelper.CreateRow(MainActivity.Context, 2);
            row.AddView(outputsLayout);
            row.AddView(radioGroup);
            mainNonScrolledLayout.AddView(row);
            
            mainNonScrolledLayout.AddView(_headerLayout);
        }
        void ClearLayouts()
        {
            // Both containers must be cleared together; otherwise a rebuild appends a second
            // header or a second set of rows.
            _headerLayout.RemoveAllViews();
            ul.RemoveAllViews();
        }
        void CreateBaseHeader()
        {
            // The weight sum of 7, split 2, 4 and 1, matches the number, type-spinner and eye
            // cells of CreateBaseData.
            var hr = UIHelper.CreateHeaderRow(MainActivity.Context, 7);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, hr, Languages.Language.GroupNum + System.Environment.NewLine + Languages.Language.OutputNum, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, hr, Languages.Language.OutputType, 4);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, hr, string.Empty, 1);
            _headerLayout.AddView(hr);
        }
        void CreateAdditionalHeader()
        {
            // The weights 2, 2 and 3 match the three edit cells of CreateAdditionalData.
            var hr = UIHelper.CreateHeaderRow(MainActivity.Context, 7);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, hr, Languages.Language.ExitDelayOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, hr, Languages.Language.ExitTimeOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, hr, Languages.Language.OutsDescription, 3);
            _headerLayout.AddView(hr);
        }
        void CreateBaseData()
        {
            // Each output adds four views to ul: the number/type/eye row, an Identifier/Repeater
            // label row, the row holding their edit field and spinner, and a separator.
            foreach (var out_data in model.WirelesOutputs)
            {
                var outRow = UIHelper.CreateRow(MainActivity.Context, 7);
                var typeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.Types);
                var zonesNumbersAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.ZonesNumbers);

                // The number text comes from OutNumberConverter, with the key string passed as is.
                outRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.OutNumberConverter(out_data.Number, "WrlsOutsLun11m3456") , 2));
                outRow.AddView(
                    UIHelper.CreateSpinnerCell(MainActivity.Context, 4, typeAdapter, out_data.Types.IndexOf(out_data.Type), (s, e) =>
                    {
                        // The type is written only when the picked index differs from the current
                        // one.
                        if (e.Position != out_data.Types.IndexOf(out_data.Type))
                        {
                            out_data.Type = out_data.Types[e.Position];
                        }
                    }));
                outRow.AddView(
                    UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.eye, 1, (s, e) =>
                    {
                        // The dialog's header and checkbox views are built at click time, so each
                        // opening reads the output's group values as they are then.
                        var tableDialog = new TableFragment(s as View, string.Empty, TableFragment.TAG, CreateOutputsTableHeaderLayout(), CreateOutputsTableDataLayout(out_data));
                        tableDialog.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
                    }));

                ul.AddView(outRow);

                var headerRow = UIHelper.CreateRow(MainActivity.Context, 2);

                View identifier;
                headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Identifier, 1, out identifier));
                (identifier as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                View repeater;
                headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Repeater, 1, out repeater));
                (repeater as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                ul.AddView(headerRow);
                
                var dataRow = UIHelper.CreateRow(MainActivity.Context, 2);
                dataRow.AddView(
                    UIHelper.CreateEditCell(MainActivity.Context, out_data.WirelessOutputId, 1, Android.Text.InputTypes.ClassText, 8, (s, e) =>
                    {
                        // The identifier is stored only when all four tests pass: CrowRecieverType
                        // is true, the hex rule accepts the text, the length check against 8
                        // passes, and the text differs from the stored value. Otherwise the model
                        // keeps its old identifier. The field takes plain text, up to 8
                        // characters.
                        if (
                        model.CrowRecieverType
                         &&
                        ValidateHelper.HexValueARule(s as EditText, CultureInfo.CurrentUICulture)
                        &&
                        ValidateHelper.ValidateLength(s as View, 8)
                        && out_data.WirelessOutputId != e.Text.ToString())
                        {
                            out_data.WirelessOutputId = e.Text.ToString();
                        }
                    })
                    );
                var repeaterAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.RepeaterZonesNumberList);
                View repeaterZone;
                // repeaterZone is the spinner view handed out by CreateSpinnerCell and receives
                // the padding, enabled state and layout settings. The returned cell is what joins
                // the row.
                var repeaterRZoneSpinner = UIHelper.CreateSpinnerCell(MainActivity.Context, 1,
                        repeaterAdapter, out_data.RepeaterZonesNumberList.IndexOf(out_data.RepeaterZoneNumber), (s, e) =>
                        {
                            if (e.Position != out_data.RepeaterZonesNumberList.IndexOf(out_data.RepeaterZoneNumber))
                            {
                                out_data.RepeaterZoneNumber = out_data.RepeaterZonesNumberList[e.Position];
                            }
                        },out repeaterZone);
                repeaterZone.SetPadding(0,0,0,0);
                // The repeater choice is editable only where IsRepeaterEnabled is true.
                repeaterZone.Enabled = out_data.IsRepeaterEnabled;
                repeaterZone.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
                dataRow.AddView(repeaterRZoneSpinner);

                ul.AddView(dataRow);
                ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            }
        }
        void CreateAdditionalData()
        {
            foreach (var out_data in model.WirelesOutputs)
            {
                var outRow = UIHelper.CreateRow(MainActivity.Context, 7);
                View exitDelay = null;
                outRow.AddView(
                    UIHelper.CreateEditCell(MainActivity.Context, out_data.ExitDelayOuts.ToString(), 2, Android.Text.InputTypes.ClassNumber, 3, (s, e) =>
                    {

                        // Accepts 0 to 600, while the field allows three digits. A value outside
                        // the range is not written; for example, 700 fails and the old delay
                        // stays.
                        if (ValidateHelper.ValidateInterval(s as EditText, 0, 600))
                        {
                            out_data.ExitDelayOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                        }
                    }, out exitDelay));

                // Both exit fields are editable only when IsOutsForbiddenZones is true.
                exitDelay.Enabled = out_data.IsOutsForbiddenZones;

                View exitTime;
                outRow.AddView(
                    UIHelper.CreateEditCell(MainActivity.Context, out_data.ExitTimeOuts.ToString(), 2, Android.Text.InputTypes.ClassNumber, 3, (s, e) =>
                    {
                        if (ValidateHelper.ValidateInterval(s as EditText, 0, 600))
                        {
                            // Uses the same 0 to 600 rule as the exit delay, stored as an unsigned
                            // short.
                            out_data.ExitTimeOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                        }
                    }, out exitTime));

                exitTime.Enabled = out_data.IsOutsForbiddenZones;

                outRow.AddView(
                    UIHelper.CreateEditCell(MainActivity.Context, out_data.TextOut, 3, Android.Text.InputTypes.ClassText, 15, (s, e) =>
                    {
                        // The description is stored on every change without validation, up to 15
                        // characters.
                        out_data.TextOut = e.Text.ToString();
                    }));

                ul.AddView(outRow);
            }
        }
        View CreateOutputsTableHeaderLayout()
        {
            // Sixteen header cells numbered 1 to 16 under a weight sum of 16, one per group
            // checkbox in CreateOutputsTableDataLayout.
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 16);

            for (int i = 1; i <= 16; i++)
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, i.ToString());

            return headerRow;
        }
        View CreateOutputsTableDataLayout(WirelessOutputViewModel output)
        {
            LinearLayout dataContainer;
            ScrollView scrollViewLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out dataContainer);
            var dataRow = UIHelper.CreateRow(MainActivity.Context, 16);

            for (int i = 1; i <= 16; i++)
            {
                // prop is declared inside the loop, so each checkbox handler captures its own
                // PropertyInfo. A single variable outside the loop would make every handler write
                // the last group.
                PropertyInfo prop;
                // Reads Group1 to Group16 by name. The cast below requires each value to be a
                // bool, and the PropertyInfo returned through the out parameter is used to write
                // changes back.
                var gr = MainHelper.GetPropValue(output, string.Format("Group{0}", i), out prop);
                // IsGroupCheckEnabled is read on each pass and enables or disables all sixteen
                // cells alike.
                var chk = MainHelper.GetPropValue(output, "IsGroupCheckEnabled");

                View cell;
                dataRow.AddView(
                    UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)gr, 1, (s, e) =>
                {
                    // Each toggle writes straight to the output's property; the dialog has no
                    // separate confirm step.
                    prop.SetValue(output, e.IsChecked);
                }, out cell));

                cell.Enabled = (bool)chk;
            }

            dataContainer.AddView(dataRow);
            // Returns the scroll view, not the row; the row sits inside dataContainer.
            return scrollViewLayout;
        }
    }
}
