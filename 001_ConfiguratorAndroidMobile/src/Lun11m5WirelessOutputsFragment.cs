/*
 * Builds the wireless-outputs screen from a WirelessOutputsViewModel taken on the first resume.
 * LoadDataFromModel adds fixed rows to mainNonScrolledLayout: a warning line when CrowOff is false
 * and the receiver type. CreateUI then adds the output-count spinner, a Basic/Additional radio
 * pair and the shared _headerLayout. The radio buttons and the count spinner redraw the list by
 * calling ClearLayouts, then one header builder and the matching data builder, which fill
 * _headerLayout and ul from model.WirelesOutputs. Every field writes back to its output view
 * model, and a help icon opens a dialog of sixteen group checkboxes bound by reflection.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Languages;
using System;
using System.Collections.Generic;
using NorbeRex.Lun11Mod5.ViewModel;
using System.Linq.Expressions;
using System.Reflection;
using Android.Text;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Android.Graphics;
using Android.Util;
using System.Globalization;
using Android.Graphics.Drawables;
using Configurator.AndroidMobile.Adapters;
using Android.Support.V4.App;
using Configurator.AndroidMobile.Fragments;
using NorbeRex.Lun11Mod5.Model;
using Configurator.AndroidMobile.Constants;

namespace Configurator.AndroidMobile
{
    public class Lun11m5WirelessOutputsFragment : BaseFragment
    {
        /// <summary>
        /// Created in CreateUI and kept so the header builders can refill it after ClearLayouts.
        /// The radio handlers check it for null before redrawing.
        /// </summary>
        private LinearLayout _headerLayout;
        private WirelessOutputsViewModel model;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();

            // The "resume" flag defaults to true and is cleared on the first build, so returning
            // to the fragment does not add a second copy of every row.
            if (Arguments.GetBoolean("resume", true))
            {
                Arguments.PutBoolean("resume", false);
                try
                {
                    model = currentViewModel as WirelessOutputsViewModel;
                    ul.Tag = "Lun11m5WirelessOutputsFragment";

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
        }

        protected override void LoadDataFromModel()
        {
            // When CrowOff is false, a red line with model.SetTextOutputs is shown above the
            // controls, and the count spinner created later is disabled.
            if (!model.CrowOff)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 1);
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, model.SetTextOutputs, 1, out View textView));

                (textView as TextView).SetTextColor(MainConstants.RED_TEXT_COLOR);
                mainNonScrolledLayout.AddView(row);
            }

            LinearLayout layoutTypeReceiver = UIHelper.CreateRow(MainActivity.Context, 1);
            layoutTypeReceiver.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, model.StrReceiverType));
            mainNonScrolledLayout.AddView(layoutTypeReceiver);

            CreateUI();
            base.LoadDataFromModel();
        }

        private void CreateUI()
        {
            //Header layout
            _headerLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            //Controllers layout
            var l1 = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            // Weight 1.0 in a row of total weight 2 gives this block half the row width. The radio
            // group gets the same weight and takes the other half.
            l1.LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 1.0f);
            l1.SetGravity(GravityFlags.CenterHorizontal);
            var tv = UIHelper.CreateDefaultText(MainActivity.Context, Language.NumberOfOutputs);
            tv.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            l1.AddView(tv);

            var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesOutputsNumbers);
            View spin_numberOfZone = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter, model.WirelesOutputsNumbers.IndexOf(model.WirelesOutputsCount),
                                                                   (object sender, AdapterView.ItemSelectedEventArgs e) =>
                                                                   {
                                                                       // Only a real change of count is stored. The list is
                                                                       // then rebuilt with the Basic header and rows for
                                                                       // the new model.WirelesOutputs.
                                                                       if (e.Position != model.WirelesOutputsNumbers.IndexOf(model.WirelesOutputsCount))
                                                                       {
                                                                           model.WirelesOutputsCount = model.WirelesOutputsNumbers[e.Position];

                                                                           ClearLayouts();
                                                                           CreateBaseHeader();
                                                                           CreateBaseData();
                                                                       }
                                                                   });
            spin_numberOfZone.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            spin_numberOfZone.SetPadding(40, 0, 0, 0);
            // The count can be changed only when CrowOff is true.
            spin_numberOfZone.Enabled = model.CrowOff;
            l1.AddView(spin_numberOfZone);

            View radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>()
            {
                new RadioButtonItem(Language.Basic, true, true, GravityFlags.CenterVertical,
                        (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                        {
                            // CheckedChange also fires for the button being unchecked, so only the
                            // newly checked one redraws. The null test skips any redraw while the
                            // header layout does not yet exist.
                            if (_headerLayout != null && e.IsChecked)
                            {
                                ClearLayouts();
                                CreateBaseHeader();
                                CreateBaseData();
                            }
                        }
                ),
                new RadioButtonItem(Language.Additional, false, true, GravityFlags.CenterVertical,
                        (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                        {
                            if (_headerLayout != null && e.IsChecked)
                            {
                                ClearLayouts();
                                CreateAdditionalHeader();
                                CreateAdditionalData();
                            }
                        }
                ),
            });
            (radioGroup as LinearLayout).LayoutParameters = l1.LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 1.0f);
            (radioGroup as RadioGroup).SetGravity(GravityFlags.Center);
            radioGroup.SetBackgroundColor(Color.White);


            var tableRow1 = UIHelper.CreateRow(MainActivity.Context, 2);
            tableRow1.AddView(l1);
            tableRow1.AddView(radioGroup);
            mainNonScrolledLayout.AddView(tableRow1);
            mainNonScrolledLayout.AddView(_headerLayout);
        }

        /// <summary>
        /// Both layouts must be emptied before a header and data builder run again, or the new rows
        /// would be appended below the old ones.
        /// </summary>
        private void ClearLayouts()
        {
            _headerLayout.RemoveAllViews();
            ul.RemoveAllViews();
        }
        
        private void CreateBaseHeader()
        {
            // Total weight 7 matches the cell weights 2 + 4 + 1, here and in each data row of
            // CreateBaseData.
            var l2 = UIHelper.CreateHeaderRow(MainActivity.Context, 2.0f + 3.0f + 2.0f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, l2, Language.GroupNum + System.Environment.NewLine + Language.OutputNum, 2);	
            UIHelper.CreateHeaderTextCell(MainActivity.Context, l2, Language.OutputType, 4);
            // An empty header cell sits above the column of help icons.
            UIHelper.CreateHeaderTextCell(MainActivity.Context, l2, string.Empty, 1);
            _headerLayout.AddView(l2);
        }

        private void CreateAdditionalHeader()
        {
            // Weight 7 again, split 2 + 2 + 3 for the delay, time and description columns.
            var l2 = UIHelper.CreateHeaderRow(MainActivity.Context, 2.0f + 2.0f + 3.0f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, l2, Language.ExitDelayOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, l2, Language.ExitTimeOuts, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, l2, Language.OutsDescription, 3);
            _headerLayout.AddView(l2);
        }

        private void CreateBaseData()
        {
            // Each output adds four rows to ul: number, type and help icon; identifier and
            // repeater captions; the identifier field and repeater spinner; then a separator.
            foreach (var output in model.WirelesOutputs)
            {
                LinearLayout l3 = UIHelper.CreateRow(MainActivity.Context, 2.0f + 3.0f + 2.0f);
                var adapterS = UIHelper.GetSpinnerAdapter(MainActivity.Context, output.Types);
                var adapterR = UIHelper.GetSpinnerAdapter(MainActivity.Context, output.ZonesNumbers);
                // The output number is shown as text formatted by OutNumberConverter with the
                // "WrlsOutsLun11m3456" key.
                l3.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.OutNumberConverter(output.Number, "WrlsOutsLun11m3456"), 2));
                l3.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4, adapterS, output.Types.IndexOf(output.Type),
                                                                 (object sender, AdapterView.ItemSelectedEventArgs e) =>
                                                                 {
                                                                     if (e.Position != output.Types.IndexOf(output.Type))
                                                                         output.Type = output.Types[e.Position];

                                                                 }));
                l3.AddView(
                    UIHelper.CreateImageCell(
                        MainActivity.Context,
                        Resource.Drawable.help_ic,
                        1,
                        (object sender, EventArgs e) =>
                        {
                            // The dialog gets freshly built header and checkbox layouts on each
                            // tap, so it shows the group values the output holds at that moment.
                            TableFragment tableFragment = new TableFragment(sender as View, string.Empty,
                                                                            TableFragment.TAG, CreateOutputsTableHeaderLayout(),
                                                                            CreateOutputsTableDataLayout(output));

                            tableFragment.Show((MainActivity.Context as FragmentActivity).SupportFragmentManager, TableFragment.TAG);
                        }));

                ul.AddView(l3);

                // id - repeater обертка

                LinearLayout l4 = UIHelper.CreateRow(MainActivity.Context, 2.0f);
                l4.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Identifier, 1, out View tv1));
                (tv1 as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
                l4.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Repeater, 1, out View tv2));
                (tv2 as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

                ul.AddView(l4);

                LinearLayout l41 = UIHelper.CreateRow(MainActivity.Context, 2.0f);
                l41.AddView(UIHelper.CreateEditCell(MainActivity.Context, output.WirelessOutputId, 1, InputTypes.ClassText, 8,
                    (object sender, TextChangedEventArgs e) =>
                    {
                        // The identifier is stored only when four checks all pass:
                        // CrowRecieverType is true, the text passes the hex rule, it passes the
                        // length check for 8, and it differs from the stored value. Otherwise the
                        // field can change without touching the model.
                        if (model.CrowRecieverType && ValidateHelper.HexValueARule(sender as EditText, CultureInfo.CurrentUICulture) && ValidateHelper.ValidateLength(sender as EditText, 8) && output.WirelessOutputId != e.Text.ToString())
                        {
                            output.WirelessOutputId = e.Text.ToString();
                        }
                    }));

                var adapter1 = UIHelper.GetSpinnerAdapter(MainActivity.Context, output.RepeaterZonesNumberList);
                var row3LesOutputsFirstBaseSpinner1 = UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapter1, output.RepeaterZonesNumberList.IndexOf(output.RepeaterZoneNumber),
                                                                 (object sender, AdapterView.ItemSelectedEventArgs e) =>
                                                                 {
                                                                     if (e.Position != output.RepeaterZonesNumberList.IndexOf(output.RepeaterZoneNumber))
                                                                         output.RepeaterZoneNumber = output.RepeaterZonesNumberList[e.Position];

                                                                 }, out View row3LesOutputsFirstInnerSpinner1);
                // CreateSpinnerCell returns the cell that goes into the row and outputs the
                // spinner inside it. Padding, layout and the enabled state are set on that inner
                // spinner.
                row3LesOutputsFirstInnerSpinner1.SetPadding(0, 0, 0, 0);
                // The repeater choice is editable only when IsRepeaterEnabled is true for this
                // output.
                row3LesOutputsFirstInnerSpinner1.Enabled = output.IsRepeaterEnabled;
                row3LesOutputsFirstInnerSpinner1.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
                l41.AddView(row3LesOutputsFirstBaseSpinner1);

                ul.AddView(l41);

                ul.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));
            }
        }

        private void CreateAdditionalData()
        {
            foreach (var output in model.WirelesOutputs)
            {
                LinearLayout l3 = UIHelper.CreateRow(MainActivity.Context, 2.0f + 2.0f + 3.0f);
                l3.AddView(UIHelper.CreateEditCell(MainActivity.Context, output.ExitDelayOuts.ToString(), 2, InputTypes.ClassNumber, 3,
                    (object sender, TextChangedEventArgs e) =>
                    {
                        // Only text that ValidateInterval accepts for the range 0 to 600 is
                        // stored, converted to ushort. For example, 700 lies outside it, so
                        // ExitDelayOuts keeps its old value.
                        if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
                            output.ExitDelayOuts = ConvertorHelper.StringToUShort(e.Text.ToString());

                    }, out View inner));

                // Both timing fields are editable only when the output's IsOutsForbiddenZones is
                // true.
                inner.Enabled = output.IsOutsForbiddenZones;

                l3.AddView(UIHelper.CreateEditCell(MainActivity.Context, output.ExitTimeOuts.ToString(), 2, InputTypes.ClassNumber, 3,
                    (object sender, TextChangedEventArgs e) =>
                    {
                        if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
                            output.ExitTimeOuts = ConvertorHelper.StringToUShort(e.Text.ToString());

                    }, out View inner1));

                inner1.Enabled = output.IsOutsForbiddenZones;

                l3.AddView(
                    UIHelper.CreateEditCell(MainActivity.Context, output.TextOut, 3, InputTypes.ClassText, 15,
                    (object sender, TextChangedEventArgs e) =>
                    {
                        // The description is stored on every text change, without validation.
                        output.TextOut = e.Text.ToString();
                    }));

                ul.AddView(l3);
            }
        }

        private View CreateOutputsTableHeaderLayout()
        {
            // Sixteen header cells of weight 1 fill a row of weight 16, numbered 1 to 16 to label
            // the group columns of the dialog.
            var tableHeader = UIHelper.CreateHeaderRow(MainActivity.Context, 16);
            for (int i = 1; i <= 16; i++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, tableHeader, i.ToString(), 1);
            }

            return tableHeader;
        }

        private View CreateOutputsTableDataLayout(WirelessOutputViewModel output)
        {
            var controllersScrollView = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out LinearLayout controllersLayout);

            LinearLayout tableRow = UIHelper.CreateRow(MainActivity.Context, 16);

            for (int i = 1; i <= 16; i++)
            {
                // Reads the property named Group plus the index and returns its PropertyInfo; for
                // example, i = 3 gives Group3. The value is cast to bool, so Group1 to Group16
                // must exist as bool properties.
                object odata = MainHelper.GetPropValue(output, $"Group{i.ToString()}", out PropertyInfo propInfo);
                // IsGroupCheckEnabled is read once per column and gives all sixteen checkboxes the
                // same enabled state.
                object isGroupCheckEnabled = MainHelper.GetPropValue(output, nameof(WirelessOutputViewModel.IsGroupCheckEnabled));

                tableRow.AddView(
                    UIHelper.CreateCheckboxCell(
                        MainActivity.Context,
                        string.Empty,
                        (bool)odata,
                        1,
                        (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                        {
                            // propInfo is declared inside the loop body, so each closure keeps the
                            // property for its own column and writes the new state back to that
                            // group.
                            propInfo.SetValue(output, e.IsChecked);
                        },
                        out View checkView));

                checkView.Enabled = (bool)isGroupCheckEnabled;
            }

            // The single row of checkboxes goes into the scroll layout's inner LinearLayout, and
            // the scroll view is what the dialog receives.
            controllersLayout.AddView(tableRow);

            return controllersScrollView;
        }
    }
}
