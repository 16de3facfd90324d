/*
 * Builds an editable table of outputs from an OutsViewModel when the fragment resumes. It adds one
 * header row and then one row per output to the ul layout, with a number, a type spinner, a zone
 * spinner, two group checkboxes, a key-fob confirmation checkbox and a description field. Each
 * control's handler writes its value straight back into that row's OutViewModel. UpdateRowUI then
 * re-applies which controls are enabled or visible, based on the model's derived flags.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NorbeRex.Lun25.ViewModel;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using Languages;

namespace Configurator.AndroidMobile
{
    public class Lun25OutsFragment : BaseFragment
    {
        #region Constants

        /// <summary>
        /// Equals the sum of the column weights used in the header and in each row: 2+4+2+1+1+2+3 =
        /// 15.
        /// </summary>
        private const float OUTS_WEIGHT_SUM = 15;

        #endregion


        #region Attrs.

        // data model
        private OutsViewModel model;

        #endregion

        #region Service

        public override void OnResume()
        {
            base.OnResume();

            // When the bundle has no "resume" key, this defaults to true. After the first load it
            // is false, so later resumes return here and the rows are not appended to ul again.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }

            // The flag is cleared before the try block, so a failure while building still counts
            // as the one load.
            Arguments.PutBoolean("resume", false);

            try
            {
                // If the current view model is not an OutsViewModel, the cast gives null and no
                // table is built.
                this.model = this.currentViewModel as OutsViewModel;
                this.ul.Tag = "Lun25OutsFragment";

                if (this.model != null)
                {
                    this.model.Update();
                    this.LoadDataFromModel();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Headers must be added to ul before the data rows so they appear first; the base call
        /// comes after both.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            this.CreateDataHeaders();
            this.CreateDataRows();

            base.LoadDataFromModel();
        }

        #endregion

        #region UI

        private void CreateDataHeaders()
        {
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, OUTS_WEIGHT_SUM);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.GroupNum + Environment.NewLine + Language.OutputNum, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.OutputType, 4);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Zone, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, "1", 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, "2", 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ConfirmKeychain, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.OutsDescription, 3);

            this.ul.AddView(headerRow);
        }

        /// <summary>
        /// Each lambda captures that iteration's out_data and the view variables below. The
        /// handlers read those views only when they fire, after the out parameters have set them.
        /// </summary>
        private void CreateDataRows()
        {
            // Dataset
            foreach (OutViewModel out_data in this.model.Outs)
            {
                // ROW
                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, OUTS_WEIGHT_SUM);

                // Cb ref.
                View group1Cb = null, group2Cb = null, keyfobCb = null, zoneView = null;

                // Nr
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.OutNumberConverter(out_data.Number, string.Empty), 2));

                // Type
                SpinnerAdapter typeSpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.Types);
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 4, typeSpinnerAdapter, out_data.Types.IndexOf(out_data.Type), (s, e) =>
                {
                    // Skips the write when the spinner reports the item that is already selected,
                    // such as the event for its initial position.
                    if (e.Position != out_data.Types.IndexOf(out_data.Type))
                    {
                        out_data.Type = out_data.Types[e.Position];

                        // zoneView is assigned only after this handler is created, through the
                        // zone cell's out parameter.
                        if (zoneView != null)
                        {
                            zoneView.Enabled = out_data.IsZoneRepeater;
                        }
                    }
                    // Runs even when the type is unchanged, so the group and key-fob states stay
                    // in line with the model.
                    UpdateRowUI(out_data, group1Cb, group2Cb, keyfobCb);
                }));

                // Zone
                SpinnerAdapter zoneSpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, out_data.ZonesNumbers);
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 2, zoneSpinnerAdapter, out_data.ZonesNumbers.IndexOf(out_data.ZoneNumber), (s, e) =>
                {
                    if (e.Position != out_data.ZonesNumbers.IndexOf(out_data.ZoneNumber))
                    {
                        out_data.ZoneNumber = out_data.ZonesNumbers[e.Position];
                    }
                    UpdateRowUI(out_data, group1Cb, group2Cb, keyfobCb);
                }, out zoneView));
                // The zone spinner is editable only for outputs that act as zone repeaters; the
                // type handler updates this when the type changes.
                zoneView.Enabled = out_data.IsZoneRepeater;

                // Group 1
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, out_data.Group1, 1, (s, e) => { out_data.Group1 = e.IsChecked; }, out group1Cb));

                // Group 2
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, out_data.Group2, 1, (s, e) => { out_data.Group2 = e.IsChecked; }, out group2Cb));

                // Confirm keychain
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, out_data.OutsAsSirenKeyFobAck, 2, (s, e) => { out_data.OutsAsSirenKeyFobAck = e.IsChecked; }, out keyfobCb));

                // Description
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, out_data.TextOut, 3, Android.Text.InputTypes.ClassText, 15, (s, e) =>
                {
                    // Text that fails character validation is not stored, so the model keeps its
                    // previous description.
                    if (ValidateHelper.ValidateCharacters(s as EditText))
                    {
                        out_data.TextOut = e.Text.ToString();
                    }
                }));

                // Must come after all three checkbox cells exist, because UpdateRowUI uses those
                // views without a null check.
                this.UpdateRowUI(out_data, group1Cb, group2Cb, keyfobCb);

                // Add row
                this.ul.AddView(row);
            }
        }

        private void UpdateRowUI(OutViewModel out_data, View group1Cb, View group2Cb, View keyfobCb)
        {
            group1Cb.Enabled = out_data.IsGroupCheckEnabled;
            group2Cb.Enabled = out_data.IsGroupCheckEnabled;
            // Invisible, unlike Gone, keeps the cell's weighted space, so the row's columns stay
            // aligned with the header.
            keyfobCb.Visibility = out_data.OutsAsSirenKeyFobAckVisible ? ViewStates.Visible : ViewStates.Invisible;
        }

        #endregion
    }
}
