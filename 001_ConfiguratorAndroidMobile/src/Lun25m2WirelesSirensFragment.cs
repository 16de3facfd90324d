/*
 * Builds the wireless-sirens settings screen from a WirelesSirensViewModel. On the first resume it
 * refreshes the model and adds an optional red notice, the receiver type label, a siren-count
 * spinner, a header row and one row per siren. Each row's edit, checkbox and spinner controls
 * write validated or changed values back to that siren. Changing the count rebuilds only the rows
 * through LoadTable, while the headers stay in place. For Crow receivers a QR button starts
 * ScanActivity and stores the row's edit field in currQrEdit, and OnActivityResult later fills
 * that field with the parsed ID on the UI thread.
 */
using Android.Gms.Vision.Barcodes;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun25Mod2.ViewModel;
using System;
using System.Globalization;
using System.Linq;

namespace Configurator.AndroidMobile
{
    class Lun25m2WirelesSirensFragment : BaseFragment
    {
        /// <summary>
        /// Total of the fixed column weights. The number column is 0.5, the identifier is 2 (or 1.5
        /// plus 0.5 for the QR button), and the two checkboxes are 1 each, which gives 4.5.
        /// </summary>
        private const float SIRENS_WEIGHT_SUM = 4.5f;
        /// <summary>
        /// Weight of the repeater column, added only when the model shows it, which raises the
        /// total to 5.5.
        /// </summary>
        private const float REPEATER_WEIGHT_SUM = 1f;

        WirelesSirensViewModel model;
        /// <summary>
        /// Edit field of the row whose QR button was tapped last. OnActivityResult writes the
        /// scanned ID into it.
        /// </summary>
        private EditText currQrEdit;

        public override void OnResume()
        {
            base.OnResume();
            const string RESUME_KEY = "resume";
            // The flag defaults to true, so the first resume builds the screen. Setting it to
            // false afterwards stops later resumes from adding the same views again.
            bool resume = Arguments.GetBoolean(RESUME_KEY, true);
            if (!resume)
                return;
            Arguments.PutBoolean(RESUME_KEY, false);
            try
            {
                // If currentViewModel is not a WirelesSirensViewModel, model becomes null and
                // nothing is built.
                model = currentViewModel as WirelesSirensViewModel;
                ul.Tag = "Lun25m2WirelesSirensFragment";
                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception e)
            {
            }
        }

        protected override void LoadDataFromModel()
        {
            //Crow off
            if (!model.CrowOff)
            {
                // Shown only when CrowOff is false, in which case the count spinner below is also
                // disabled.
                View textview;
                LinearLayout row3 = UIHelper.CreateRow(MainActivity.Context);
                row3.AddView(UIHelper.CreateTextCell(MainActivity.Context, model.SetTextSiren, 1f, out textview));
                ((TextView)textview).SetTextColor(MainConstants.RED_TEXT_COLOR);
                mainNonScrolledLayout.AddView(row3);
            }
            // Receiver type
            LinearLayout row1 = UIHelper.CreateRow(MainActivity.Context);
            row1.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, model.StrReceiverType));
            mainNonScrolledLayout.AddView(row1);
            // Number Of Sirens
            LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 2f);
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberOfSirens, 1f, out View cell));
            ((TextView)cell).Gravity = GravityFlags.Right;
            SpinnerAdapter zonesSpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesSirensNumbers);
            row.AddView(
                UIHelper.CreateSpinnerCell(MainActivity.Context, 1.0f, zonesSpinnerAdapter, model.WirelesSirensNumbers.IndexOf(model.WirelesSirensCount),
                    (object sender, AdapterView.ItemSelectedEventArgs e) =>
                    {
                        // A selection that matches the current count's index is ignored, so the
                        // table is rebuilt only when the count really changes.
                        if (e.Position != model.WirelesSirensNumbers.IndexOf(model.WirelesSirensCount))
                        {
                            model.WirelesSirensCount = model.WirelesSirensNumbers[e.Position];
                            // The count is stored first, then the rows are rebuilt from
                            // model.WirelesSirens.
                            LoadTable();
                        }
                    },
                    out View spinner));
            spinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            spinner.SetPadding(0, 0, 0, 0);
            spinner.Enabled = model.CrowOff;
            ((Spinner)spinner).SetGravity(GravityFlags.Left);

            mainNonScrolledLayout.AddView(row);
            // Headers go into mainNonScrolledLayout once, while rows go into ul. This lets
            // LoadTable clear and refill the rows without duplicating the headers.
            CreateDataHeaders();
            LoadTable();
            base.LoadDataFromModel();
        }

        public override void OnActivityResult(int requestCode, int resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == MainActivity.QR_REQUEST_CODE)
            {
                // Only an Ok result from the QR request with non-null data is used.
                if ((Android.App.Result)resultCode == Android.App.Result.Ok)
                {
                    if (data != null)
                    {
                        Barcode barcode = (Barcode)data.GetParcelableExtra(ScanActivity.BARCODE_KEY);
                        ((Android.App.Activity)MainActivity.Context).RunOnUiThread(() =>
                        {
                            // The barcode's raw value goes through
                            // ConvertorHelper.ParseCrowIdFromQR before it reaches the remembered
                            // edit field.
                            currQrEdit.Text = ConvertorHelper.ParseCrowIdFromQR(barcode.RawValue);
                        });
                    }
                }
            }
        }

        private void LoadTable()
        {
            // Clears ul's child views so CreateDataRows does not append a second copy of the rows.
            ul.RemoveAllViewsInLayout();
            CreateDataRows();
        }
        private void CreateDataHeaders()
        {
            // The header row uses the same total weight as the data rows, so the columns line up.
            LinearLayout tableHeaderLayout = UIHelper.CreateHeaderRow(MainActivity.Context, GetColumnsWeight());

            UIHelper.CreateHeaderTextCell(MainActivity.Context, tableHeaderLayout, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, tableHeaderLayout, Language.Identifier, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, tableHeaderLayout, Language.ConfirmKeychain, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, tableHeaderLayout, Language.SirenConfirmation, 1f);
            if (model.ShowRieltaRkiСolumn)
                UIHelper.CreateHeaderTextCell(MainActivity.Context, tableHeaderLayout, Language.Repeater, 1f);

            mainNonScrolledLayout.AddView(tableHeaderLayout);
        }
        private void CreateDataRows()
        {
            foreach (var siren in model.WirelesSirens)
            {
                LinearLayout controlsRow = UIHelper.CreateRow(MainActivity.Context, GetColumnsWeight());

                controlsRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, siren.Number.ToString(), 0.5f));
                View identifierEdit;
                // Crow receivers edit NewWirelesSirenId in a numeric 1.5 cell, leaving 0.5 for the
                // QR button. Other receivers edit WirelesSirenId as text in a 2 cell. Both pass 8
                // as the length argument.
                controlsRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.IsCrowReciver ? siren.NewWirelesSirenId : siren.WirelesSirenId,
                    model.IsCrowReciver ? 1.5f : 2f,
                    model.IsCrowReciver ? InputTypes.ClassNumber : InputTypes.ClassText,
                    8,
                    (object sender, TextChangedEventArgs e) => {
                        // Snapshot of every siren's number and new ID, used by the Crow duplicate
                        // check together with this siren's number.
                        var zonesIdsList = model.WirelesSirens.Select(z => new NumValue { Num = z.Number, Value = z.NewWirelesSirenId }).ToList();

                        // Crow IDs must pass CheckValueExists, while other IDs must pass
                        // HexValueARule under the current UI culture. Only then is the value
                        // considered for storing.
                        if (model.IsCrowReciver && ValidateHelper.CheckValueExists(sender as EditText, zonesIdsList, siren.Number)
                        || (!model.IsCrowReciver && ValidateHelper.HexValueARule(sender as EditText, CultureInfo.CurrentUICulture)))
                            if (model.IsCrowReciver)
                            {
                                // Assigns only when the text differs, so an unchanged value does
                                // not set the property again.
                                if (siren.NewWirelesSirenId != e.Text.ToString())
                                    siren.NewWirelesSirenId = e.Text.ToString();

                            }
                            else
                            {
                                // Non-Crow IDs are stored only when ValidateLength with 8
                                // succeeds.
                                if (ValidateHelper.ValidateLength(sender as EditText, 8))
                                {
                                    if (siren.WirelesSirenId != e.Text.ToString())
                                        siren.WirelesSirenId = e.Text.ToString();
                                }
                            }
                    },
                    out identifierEdit));

                if (model.IsCrowReciver)
                {
                    View button;
                    controlsRow.AddView(UIHelper.CreateButtonCell(MainActivity.Context, "QR", 0.5f, null, out button));
                    ((Button)button).Click += async (a, e) => {
                        var intent = new Android.Content.Intent(MainActivity.Context, typeof(ScanActivity));
                        StartActivityForResult(intent, MainActivity.QR_REQUEST_CODE);
                        currQrEdit = identifierEdit as EditText;
                    };

                }

                // Checkbox for OutsAsSirenKeyFobAck under the ConfirmKeychain header. It writes
                // the checked state straight to the siren.
                controlsRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, siren.OutsAsSirenKeyFobAck, 1f, (object sender, CompoundButton.CheckedChangeEventArgs e) => {
                    siren.OutsAsSirenKeyFobAck = e.IsChecked;
                }));
                // Checkbox for SirenConfirmAck under the SirenConfirmation header.
                controlsRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, siren.SirenConfirmAck, 1f, (object sender, CompoundButton.CheckedChangeEventArgs e) => {
                    siren.SirenConfirmAck = e.IsChecked;
                }));
                // Per-siren repeater zone spinner, which exists only when the header row also has
                // the Repeater column.
                if (model.ShowRieltaRkiСolumn)
                {
                    var zonesSpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, siren.RepeaterZonesNumberList);
                    controlsRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1.0f, zonesSpinnerAdapter, siren.RepeaterZonesNumberList.IndexOf(siren.RepeaterZoneNumber),
                    (object sender, AdapterView.ItemSelectedEventArgs e) =>
                    {
                        // As with the count spinner, re-selecting the current zone's index changes
                        // nothing.
                        if (e.Position != siren.RepeaterZonesNumberList.IndexOf(siren.RepeaterZoneNumber))
                        {
                            siren.RepeaterZoneNumber = siren.RepeaterZonesNumberList[e.Position];
                        }
                    },
                    out View spinner));
                }

                ul.AddView(controlsRow);
            }
        }

        /// <summary>
        /// Worked example: with the repeater column this is 4.5 + 1 = 5.5, and without it 4.5.
        /// </summary>
        private float GetColumnsWeight()
        {
            return model.ShowRieltaRkiСolumn ? SIRENS_WEIGHT_SUM + REPEATER_WEIGHT_SUM : SIRENS_WEIGHT_SUM;
        }

    }
}
