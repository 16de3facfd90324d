/*
 * Builds the outputs configuration screen from an OutsViewModel and writes every user edit
 * straight back into that model. On the first resume it refreshes the model, then adds a button
 * area, a column header and one row per output, each with a number, an assigned-number spinner, a
 * type spinner, a description field and an image cell. The image cell and the central button open
 * TableFragment dialogs whose content is built on each tap: per-output group checkboxes, or DSC
 * panel-output checkboxes or Spectra on/off spinners, depending on model flags. Numbered group and
 * panel-output properties are read and written by reflection, so the model must expose one bool
 * property per column shown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Java.Lang;
using Languages;
using NorbeRex.Lun29C.ViewModel;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using Configurator.CommonViewModel;


namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Implements ITableFragmentListener for the TableFragment dialogs it opens, but its close
    /// handler is empty.
    /// </summary>
    public class Lun29COutsFragment : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Equals the header and data-row cell weights 1+1+3+3+1, so each column takes the same
        /// share in every row and the columns line up.
        /// </summary>
        private const float OUTS_WEIGHT_SUM = 9;

        /// <summary>
        /// Holds one assigned-number adapter per data row, in row order, so a change in any row can
        /// push a list to all of them.
        /// </summary>
        private List<SpinnerAdapter> outsNumAdapterList = new List<SpinnerAdapter>();

        /// <summary>
        /// Null until OnResume casts currentViewModel, and every builder below dereferences it, so
        /// building must only happen after a successful cast.
        /// </summary>
        private OutsViewModel model = null;

        #region Methods
        public override void OnResume()
        {
            base.OnResume();

            // A missing "resume" argument counts as true, so the first resume builds the screen.
            // Setting it to false stops later resumes from adding a second copy of all the views.
            if (Arguments.GetBoolean("resume", true))
            {
                Arguments.PutBoolean("resume", false);

                try
                {
                    // The "as" cast yields null for any other view model, and then nothing is
                    // built. Any exception from Update or the builders is swallowed after the flag
                    // is already false, so the partly built screen stays as it is with no retry.
                    model = currentViewModel as OutsViewModel;
                    ul.Tag = "Lun29COutsFragment";
                    if (model != null)
                    {
                        // Runs before LoadDataFromModel so the rows read refreshed values.
                        model.Update();
                        LoadDataFromModel();
                    }
                }
                catch (System.Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Adds the button area, then the title and column header, then the data rows, so they
        /// appear in that order; the base call runs last, after all views exist.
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

            var header = UIHelper.CreateHeaderRow(MainActivity.Context, OUTS_WEIGHT_SUM);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.No_, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.AssignedNumber, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.OutputType, 3f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.OutsDescription, 3f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, string.Empty, 1f);

            mainNonScrolledLayout.AddView(header);
        }

        private void CreateDataRows()
        {
            outsNumAdapterList.Clear();

            // Each OutViewModel gets one row whose event handlers capture that object, so edits go
            // to the matching output.
            foreach (OutViewModel out_data in model.Outs)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, OUTS_WEIGHT_SUM);

                SpinnerAdapter outTypeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.Types);
                SpinnerAdapter outNumAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.NumPmList);
                // The adapter is stored before the row is built so that its position in the list
                // matches the row index.
                outsNumAdapterList.Add(outNumAdapter);

                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.OutNumberConverter(out_data.Number, "OutsLun27C"), 1f));
                // The initial selection is the index of the current NumPm. The handler writes only
                // when the picked position differs from the stored value, so a selection event for
                // the value already set writes nothing. Example: list ["1","2","3"] with NumPm "2"
                // starts at position 1; picking position 2 sets NumPm to "3".
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, outNumAdapter, out_data.NumPmList.IndexOf(out_data.NumPm), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    if (e.Position != out_data.NumPmList.IndexOf(out_data.NumPm))
                    {
                        out_data.NumPm = out_data.NumPmList[e.Position];
                        // Every row's assigned-number adapter, including this one, is handed this
                        // row's NumPmList.
                        UpdateOutsNumAdapters(out_data.NumPmList);
                    }
                }));
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3f, outTypeAdapter, out_data.Types.IndexOf(out_data.Type), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    if (e.Position != out_data.Types.IndexOf(out_data.Type))
                    {
                        out_data.Type = out_data.Types[e.Position];
                        string x = out_data.Type;
                    }
                }));
                // Each text change copies the whole current text into TextOut, with no validation.
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, out_data.TextOut, 3f, InputTypes.ClassText, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
                {
                    out_data.TextOut = e.Text.ToString();
                }));
                row.AddView(UIHelper.CreateImageCell(MainActivity.Context, 2131099763, 1f, delegate (object sender, EventArgs e)
                {
                    // A WidthSatelCol of "0" gives 8 group columns; any other value, including
                    // null, gives 16.
                    int col_cnt = model.WidthSatelCol == "0" ? 8 : 16;

                    // The header and data views are built fresh on every tap from the current
                    // out_data, so the dialog always shows current values.
                    TableFragment fragment = new TableFragment(sender as View, string.Empty, "OUTGROUPS", CreateOutGroupsTableHeaderLayout(out_data, col_cnt), CreateOutGroupsTableDataLayout(out_data, col_cnt));
                    fragment.Show(MainActivity.Context.SupportFragmentManager, "OUTGROUPS");
                }));

                ul.AddView(row);
            }
        }

        /// <summary>
        /// Builds one checkbox per group column, bound to the properties Group1 to Group{col_cnt}
        /// of this output. For example, with col_cnt 8 it reads Group1 to Group8 and enables each
        /// box from IsGroupCheck1 to IsGroupCheck8. The bool casts throw if a property is missing
        /// or isn't a bool.
        /// </summary>
        private View CreateOutGroupsTableDataLayout(OutViewModel out_data, int col_cnt)
        {
            string outType = out_data.Type;

            LinearLayout row = UIHelper.CreateRow(MainActivity.Context, col_cnt);

            for (int i = 1; i <= col_cnt; i++)
            {
                View checkbox;
                // Declared inside the loop so each checkbox handler captures its own PropertyInfo
                // and writes its own Group property.
                PropertyInfo outProperty;
                bool outGroup = (bool)MainHelper.GetPropValue(out_data, "Group" + i, out outProperty);
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, outGroup, 1f, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    outProperty.SetValue(out_data, e.IsChecked, null);
                }, out checkbox));
                checkbox.Enabled = (bool)MainHelper.GetPropValue(out_data, "IsGroupCheck" + i);
            }

            return row;
        }

        /// <summary>
        /// Stacks a title row, a row with the exit delay and exit time fields, and a row numbered 1
        /// to col_cnt that lines up with the checkbox row from CreateOutGroupsTableDataLayout.
        /// </summary>
        private View CreateOutGroupsTableHeaderLayout(OutViewModel out_data, int col_cnt)
        {
            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            LinearLayout textHeaderRow = UIHelper.CreateHeaderRow(MainActivity.Context, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, textHeaderRow, Language.ExitDelayOuts, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, textHeaderRow, Language.ExitTimeOuts, 1f);
            layout.AddView(textHeaderRow);
            View delay, time;
            LinearLayout exitRow = UIHelper.CreateRow(MainActivity.Context, 2);
            // The value is stored only when ValidateInterval accepts the text as 0 to 600;
            // otherwise ExitDelayOuts keeps its previous value.
            exitRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, out_data.ExitDelayOuts.ToString(), 1f, InputTypes.ClassNumber, 3, delegate (object sender, TextChangedEventArgs e)
            {
                if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
                {
                    out_data.ExitDelayOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                }
            }, out delay));
            // Both exit fields can be edited only when IsForbiddenOut is true; otherwise they just
            // show the stored values.
            delay.Enabled = out_data.IsForbiddenOut;
            exitRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, out_data.ExitTimeOuts.ToString(), 1f, InputTypes.ClassNumber, 3, delegate (object sender, TextChangedEventArgs e)
            {
                if (ValidateHelper.ValidateInterval(sender as EditText, 0, 600))
                {
                    out_data.ExitTimeOuts = ConvertorHelper.StringToUShort(e.Text.ToString());
                }
            }, out time));
            time.Enabled = out_data.IsForbiddenOut;
            layout.AddView(exitRow);
            LinearLayout header = UIHelper.CreateHeaderRow(MainActivity.Context, col_cnt);
            for (int i = 1; i <= col_cnt; i++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, header, i.ToString(), 1f);
            }
            layout.AddView(header);
            return layout;
        }

        /// <summary>
        /// Adds a centered button. On tap, DSC takes precedence when IsDscVisible is set, Spectra
        /// is used when only IsSpectraVisible is set, and with neither flag the tap does nothing.
        /// </summary>
        private void CreateCentralOutsUI()
        {
            LinearLayout layout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            layout.SetGravity(GravityFlags.CenterHorizontal);
            layout.AddView(UIHelper.CreateButton(MainActivity.Context, Language.ControlPanelOutputs, delegate (object sender, EventArgs e)
            {
                if (model.IsDscVisible)
                {
                    // Uses the same 8 or 16 column rule as the group dialog.
                    int col_cnt = model.WidthSatelCol == "0" ? 8 : 16;

                    TableFragment fragment = new TableFragment(sender as View, string.Empty, "DSC", CreateDSCTableHeaderLayout(col_cnt), CreateDSCTableDataLayout(col_cnt));
                    fragment.Show(MainActivity.Context.SupportFragmentManager, "DSC");
                    return;
                }

                if (model.IsSpectraVisible)
                {
                    TableFragment fragment = new TableFragment(sender as View, string.Empty, "SPECTRA", CreateSpectraTableHeaderLayout(), CreateSpectraTableDataLayout());
                    fragment.Show(MainActivity.Context.SupportFragmentManager, "SPECTRA");
                }
            }));

            mainNonScrolledLayout.AddView(layout);
        }

        /// <summary>
        /// Returns a scroll view with one row per Spectra/Paradox output. Each row uses a weight
        /// sum of 5 to match the header's 1+2+2 cells.
        /// </summary>
        private View CreateSpectraTableDataLayout()
        {
            LinearLayout layout;
            ScrollView scroll = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out layout);

            foreach (OutViewModelSpectraParadox outs in model.OutsSpectraParadox)
            {
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 5);

                View noView, onView, offView;
                SpinnerAdapter onSpectraAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, outs.NumOnSpectraList);
                SpinnerAdapter offSpectraAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, outs.NumOffSpectraList);

                // The number is shown with plain ToString here, unlike the converter used for the
                // main rows.
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, outs.Number.ToString(), 1f, out noView));
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2f, onSpectraAdapter, outs.NumOnSpectraList.IndexOf(outs.NumOnSpectra), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    // The same compare-before-write guard as the main spinners keeps a selection
                    // of the current value from writing anything.
                    if (e.Position != outs.NumOnSpectraList.IndexOf(outs.NumOnSpectra))
                        outs.NumOnSpectra = outs.NumOnSpectraList[e.Position];
                }, out onView));

                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2f, offSpectraAdapter, outs.NumOffSpectraList.IndexOf(outs.NumOffSpectra), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    if (e.Position != outs.NumOffSpectraList.IndexOf(outs.NumOffSpectra))
                        outs.NumOffSpectra = outs.NumOffSpectraList[e.Position];
                }, out offView));

                // IsEnableNotPgm switches the number and both spinners of the row on or off
                // together.
                noView.Enabled = outs.IsEnableNotPgm;
                onView.Enabled = outs.IsEnableNotPgm;
                offView.Enabled = outs.IsEnableNotPgm;

                layout.AddView(row);
            }

            return scroll;
        }

        private View CreateSpectraTableHeaderLayout()
        {
            LinearLayout header = UIHelper.CreateHeaderRow(MainActivity.Context, 5);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.No_, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.TurningOn, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.TurningOff, 2f);

            return header;
        }

        /// <summary>
        /// The weight sum is col_cnt plus 2: two for the label cell and one per checkbox. With 16
        /// columns that is 18. The checkboxes bind to PanelOut1 to PanelOut{col_cnt} on the model
        /// itself and are enabled from EnablePanelOut{i}.
        /// </summary>
        private View CreateDSCTableDataLayout(int col_cnt)
        {
            LinearLayout floor = UIHelper.CreateRow(MainActivity.Context, col_cnt + 2);
            floor.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.OutputsRemoteControl, 2f));
            for (int i = 1; i <= col_cnt; i++)
            {
                // Declared inside the loop so each handler writes its own PanelOut property.
                PropertyInfo propertyInfo;
                bool panelOut = (bool)MainHelper.GetPropValue(model, "PanelOut" + i, out propertyInfo);
                bool enablePanelOut = (bool)MainHelper.GetPropValue(model, "EnablePanelOut" + i);
                View child;
                floor.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, panelOut, 1f, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    propertyInfo.SetValue(model, e.IsChecked, null);
                }, out child));
                child.Enabled = enablePanelOut;
            }

            return floor;
        }

        /// <summary>
        /// Uses the same col_cnt + 2 weighting and numbering as CreateDSCTableDataLayout so the
        /// headers sit over their checkboxes.
        /// </summary>
        private View CreateDSCTableHeaderLayout(int col_cnt)
        {
            LinearLayout header = UIHelper.CreateHeaderRow(MainActivity.Context, col_cnt + 2);
            header.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Output, 2f));
            for (int i = 1; i <= col_cnt; i++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, header, i.ToString(), 1f);
            }

            return header;
        }

        /// <summary>
        /// Passes one list to every stored adapter, so all assigned-number spinners are refreshed
        /// from the same data.
        /// </summary>
        private void UpdateOutsNumAdapters(List<string> data)
        {
            foreach (SpinnerAdapter adapter in outsNumAdapterList)
            {
                UIHelper.UpdateAdapter(adapter, data);
            }
        }
        #endregion

        #region ITableFragmentListener
        /// <summary>
        /// Nothing happens when a table dialog closes, because its handlers have already written
        /// each edit into the model.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
        }
        #endregion
    }
}
