/*
 * Builds and binds the editing screen for the outputs held in an OutsViewModel. On a permitted
 * resume it refreshes the model and then lays out, in order, a centred button, a label with a
 * header row, and one data row per output. Each cell's handler writes straight back to that
 * output's view model. The table-icon cells and the top button open TableFragment pop-ups whose
 * header and data views are built here. These are either checkbox grids bound by reflection to
 * numbered properties, or a Spectra on/off list. Every row's assigned-number spinner adapter is
 * kept in outsNumAdapterList, so a change in one row refreshes them all.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using NorbeRex.Lun27C.ViewModel;
using NorbeRex.Lun27C.CustomObjects;
using Configurator.AndroidMobile.Helpers;
using Languages;
using System;
using System.Collections.Generic;
using Configurator.CommonViewModel;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Adapters;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Implements ITableFragmentListener only through an empty close callback, because the pop-up
    /// checkboxes and spinners have already written their values into the model by the time a table
    /// closes.
    /// </summary>
    public class Lun27COutsFragment : BaseFragment, Interfaces.ITableFragmentListener
    {
        /// <summary>
        /// Holds each row's assigned-number spinner adapter in the order the rows are built.
        /// CreateDataRows clears it first, so a rebuild does not keep adapters from discarded rows.
        /// </summary>
        private List<SpinnerAdapter> outsNumAdapterList = new List<SpinnerAdapter>();
        /// <summary>
        /// Equals the column weights used for the header and data rows: 1 + 1 + 3 + 3 + 1 = 9.
        /// </summary>
        private const float OUTS_WEIGHT_SUM = 9;

        private OutsViewModel model;


        public override void OnResume()
        {
            base.OnResume();

            // The flag defaults to true, so the first resume builds the view. Storing false
            // afterwards makes later resumes return here instead of adding a second set of rows.
            bool resume = Arguments.GetBoolean("resume", true);
            if (resume == false) return;
            Arguments.PutBoolean("resume", false);

            try
            {
                // If currentViewModel is not an OutsViewModel, model stays null and nothing is
                // built.
                model = currentViewModel as OutsViewModel;
                ul.Tag = "Lun27COutsFragment";

                if (model != null)
                {
                    model.Update();

                    LoadDataFromModel();
                }
            }
            catch (Exception ex) { }
        }


        /// <summary>
        /// The order fixes the on-screen layout. The button row, label and header go into
        /// mainNonScrolledLayout, the data rows go into ul, and the base implementation runs only
        /// after all of these views exist.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            CreateCentralOutsUI();
            CreateDataHeaders();
            CreateDataRows();

            base.LoadDataFromModel();
        }



        private void CreateDataHeaders()
        {
            mainNonScrolledLayout.AddView(UIHelper.CreateText(MainActivity.Context, Language.OwnOutputs));

            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, OUTS_WEIGHT_SUM);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.AssignedNumber, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.OutputType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.OutsDescription, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, string.Empty, 1);
            mainNonScrolledLayout.AddView(headerRow);
        }

        /// <summary>
        /// Each output gets five cells whose weights match the header columns: number,
        /// assigned-number spinner, type spinner, description and table icon.
        /// </summary>
        private void CreateDataRows()
        {
            outsNumAdapterList.Clear();

            foreach (var out_data in model.Outs)
            {
                LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, OUTS_WEIGHT_SUM);

                var typesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.Types);
                var numAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.NumPmList);
                outsNumAdapterList.Add(numAdapter);

                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.OutNumberConverter(out_data.Number, "OutsLun27C"), 1));
                // A spinner fires a selection event for its initial position; comparing that
                // position with the index of the current value lets that event leave NumPm
                // unchanged. A real change stores the new value and then pushes this row's
                // NumPmList into every row's number adapter.
                dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, numAdapter, out_data.NumPmList.IndexOf(out_data.NumPm), (sender, e) =>
                {
                    if (e.Position != out_data.NumPmList.IndexOf(out_data.NumPm)) // Для предотвращения первоначального вызова
                    {
                        out_data.NumPm = out_data.NumPmList[e.Position];
                        UpdateOutsNumAdapters(out_data.NumPmList);
                    }
                }));
                dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, typesAdapter, out_data.Types.IndexOf(out_data.Type), (sender, e) =>
                {
                    if (e.Position != out_data.Types.IndexOf(out_data.Type)) // Для предотвращения первоначального вызова
                    {
                        out_data.Type = out_data.Types[e.Position];
                    }
                }));
                // Every text change copies the full current text into TextOut at once; 15 is
                // passed to CreateEditCell together with ClassText input.
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, out_data.TextOut, 3, Android.Text.InputTypes.ClassText, 15, (sender, e) =>
                {
                    out_data.TextOut = e.Text.ToString();
                }));
                dataRow.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.table, 1, (sender, e) =>
                {
                    // A WidthSatelCol of "0" gives 8 group columns, and any other value gives 16.
                    // The header and checkbox views are rebuilt on every tap, bound to this row's
                    // out_data.
                    int col_cnt = model.WidthSatelCol == "0" ? 8 : 16;
                    TableFragment tableFragment = new TableFragment(sender as View, string.Empty, "OUTGROUPS", CreateOutGroupsTableHeaderLayout(col_cnt), CreateOutGroupsTableDataLayout(out_data, col_cnt));
                    tableFragment.Show(MainActivity.Context.SupportFragmentManager, "OUTGROUPS");
                }));
                ul.AddView(dataRow);
            }
        }


        /// <summary>
        /// Builds a single row of col_cnt checkboxes for n = 1..col_cnt. Each one reads and writes
        /// out_data's "Group{n}" property by reflection and is enabled from "IsGroupCheck{n}"; the
        /// bool casts require both lookups to yield boolean values. groupProperty is declared
        /// inside the loop, so each handler captures the PropertyInfo for its own column.
        /// </summary>
        private View CreateOutGroupsTableDataLayout(OutViewModel out_data, int col_cnt)
        {
            LinearLayout satelRow = UIHelper.CreateRow(MainActivity.Context, col_cnt);
            for (int n = 1; n <= col_cnt; n++)
            {
                View checkbox;
                satelRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)MainHelper.GetPropValue(out_data, "Group" + n, out var groupProperty), 1, (sender, e) => 
                {
                    groupProperty.SetValue(out_data, e.IsChecked, null);
                }, out checkbox));
                checkbox.Enabled = (bool)MainHelper.GetPropValue(out_data, "IsGroupCheck" + n);
            }

            return satelRow;
        }

        private View CreateOutGroupsTableHeaderLayout(int col_cnt)
        {
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, col_cnt);
            for (int n = 1; n <= col_cnt; n++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, n.ToString(), 1);
            }

            return headerRow;
        }


        /// <summary>
        /// A tap opens at most one table. DSC wins when IsDscVisible is true, Spectra is used only
        /// otherwise, and with neither flag set the tap does nothing.
        /// </summary>
        private void CreateCentralOutsUI()
        {
            LinearLayout topLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            topLayout.SetGravity(GravityFlags.CenterHorizontal);

            topLayout.AddView(UIHelper.CreateButton(MainActivity.Context, Language.ControlPanelOutputs, (sender, e) =>
            {
                if (model.IsDscVisible)
                {
                    int col_cnt = model.WidthSatelCol == "0" ? 8 : 16;
                    TableFragment dscFragment = new TableFragment(sender as View,string.Empty, "DSC", CreateDSCTableHeaderLayout(col_cnt), CreateDSCTableDataLayout(col_cnt));
                    dscFragment.Show(MainActivity.Context.SupportFragmentManager, "DSC");
                }
                else if (model.IsSpectraVisible)
                {
                    TableFragment spectraFragment = new TableFragment(sender as View, string.Empty, "SPECTRA", CreateSpectraTableHeaderLayout(), CreateSpectraTableDataLayout());
                    spectraFragment.Show(MainActivity.Context.SupportFragmentManager, "SPECTRA");
                }                
            }));

            mainNonScrolledLayout.AddView(topLayout);
        }

        /// <summary>
        /// Unlike the single-row checkbox grids, this returns a ScrollView holding one row per
        /// OutsSpectraParadox entry. Each row has a number cell and turn-on and turn-off spinners,
        /// weighted 1 + 2 + 2 = 5.
        /// </summary>
        private View CreateSpectraTableDataLayout()
        {
            ScrollView scrollView = UIHelper.CreateDataScrollLayout(MainActivity.Context,1, out LinearLayout spectraTableLayout);

            foreach (OutViewModelSpectraParadox outs in model.OutsSpectraParadox)
            {
                LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 5);
                var numOnAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, outs.NumOnSpectraList);
                var numOffAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, outs.NumOffSpectraList);

                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, outs.Number.ToString(), 1, out View textView));
                dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, numOnAdapter, outs.NumOnSpectraList.IndexOf(outs.NumOnSpectra), (sender, e) =>
                { 
                    // Like the main table's spinners, the position is compared with the current
                    // value's index, so the initial selection event does not rewrite the model.
                    if (e.Position != outs.NumOnSpectraList.IndexOf(outs.NumOnSpectra))
                    {
                        outs.NumOnSpectra = outs.NumOnSpectraList[e.Position];
                    }
                }, out View spinnerOn));
                dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, numOffAdapter, outs.NumOffSpectraList.IndexOf(outs.NumOffSpectra), (sender, e) =>
                {
                    if (e.Position != outs.NumOffSpectraList.IndexOf(outs.NumOffSpectra)) 
                    {
                        outs.NumOffSpectra = outs.NumOffSpectraList[e.Position];
                    }
                }, out View spinnerOff));
                // The whole row is greyed out together when IsEnableNotPgm is false; the values
                // are still shown.
                textView.Enabled = outs.IsEnableNotPgm;
                spinnerOn.Enabled = outs.IsEnableNotPgm;
                spinnerOff.Enabled = outs.IsEnableNotPgm;

                spectraTableLayout.AddView(dataRow);
            }


            return scrollView;
        }

        private View CreateSpectraTableHeaderLayout()
        {
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 5);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.TurningOn, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.TurningOff, 2);

            return headerRow;
        }

        /// <summary>
        /// The row is a weight-2 label followed by col_cnt checkboxes, so its weight sum is col_cnt
        /// + 2: 10 for 8 columns, 18 for 16. Checkbox n is bound by reflection to the model's
        /// "PanelOut{n}" and enabled from "EnablePanelOut{n}".
        /// </summary>
        private View CreateDSCTableDataLayout(int col_cnt)
        {
            LinearLayout dscRow = UIHelper.CreateRow(MainActivity.Context, col_cnt + 2);
            dscRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.OutputsRemoteControl, 2));

            for (int n = 1; n <= col_cnt; n++)
            {
                var out_data = MainHelper.GetPropValue(model, "PanelOut" + n, out var propertyInfo);
                object enablePanelOut = MainHelper.GetPropValue(model, "EnablePanelOut" + n);

                dscRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)out_data, 1, (sender, e) =>
                {
                    propertyInfo.SetValue(model, e.IsChecked, null);
                }, out View checkbox));
                checkbox.Enabled = (bool)enablePanelOut;
            }

            return dscRow;
        }

        private View CreateDSCTableHeaderLayout(int col_cnt)
        {
            // Mirrors the data row: a weight-2 cell above the label column, then the numbers
            // 1..col_cnt above the checkboxes.
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, col_cnt + 2);
            headerRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Output, 2));
            for (int n = 1; n <= col_cnt; n++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, n.ToString(), 1);
            }

            return headerRow;
        }


        /// <summary>
        /// Loads the same list into every stored number adapter, so all rows' assigned-number
        /// spinners offer identical choices after a change.
        /// </summary>
        private void UpdateOutsNumAdapters(List<string> data)
        {
            foreach (var adapter in outsNumAdapterList)
            {
                UIHelper.UpdateAdapter(adapter, data);
            }
        }


        public void OnTableFragmentClose(View sender)
        {
        }
    }
}
