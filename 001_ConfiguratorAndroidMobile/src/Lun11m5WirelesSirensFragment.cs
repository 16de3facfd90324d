/*
 * Builds the wireless sirens screen from a WirelesSirensViewModel: fixed rows and column headers
 * go into mainNonScrolledLayout once, and one editable row per siren goes into ul. Changing the
 * siren count updates the model and rebuilds only the ul rows through LoadTable. When
 * IsCrowReciver is true each row also gets a QR button that starts ScanActivity; OnActivityResult
 * later puts the parsed ID into the edit stored in currQrEdit by that button. Each row's expand
 * image opens a TableFragment whose 16 checkboxes are bound by reflection to the siren's Group1 to
 * Group16 properties.
 */
using System.Linq;
using Java.Lang;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;
using SimpleTimer.Droid;
using Android.App;
using Android.Content;
using Android.Gms.Vision.Barcodes;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.CommonViewModel;
using System;
using Android.Support.V4.App;
using System.Globalization;

namespace Configurator.AndroidMobile
{
    public class Lun11m5WirelesSirensFragment : BaseFragment, ITableFragmentListener
    {
        private WirelesSirensViewModel model;
        /// <summary>
        /// Remembers which row's identifier edit the last pressed QR button belongs to, so
        /// OnActivityResult knows where to put the scanned ID; it stays null until a QR button is
        /// pressed and each press overwrites it.
        /// </summary>
        private EditText currQrEdit = null;

        /// <summary>
        /// Row cells add up to this sum: 0.5 number + 2 identifier + 1 + 1 checkboxes + 1 expand
        /// image; when IsCrowReciver is true the identifier drops to 1.5 and the QR button takes
        /// 0.5, still giving 5.5.
        /// </summary>
        private const float SIRENS_WEIGHT_SUM = 5.5f;
        /// <summary>
        /// Extra weight for the repeater column, added by GetColumnsWeight only when
        /// ShowRieltaRkiСolumn is true.
        /// </summary>
        private const float REPEATER_WEIGHT_SUM = 1f;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Same one-time build guard: a missing "resume" argument counts as true and is then
            // cleared, so a later resume doesn't add the fixed rows and headers to
            // mainNonScrolledLayout again.
            if (!Arguments.GetBoolean("resume", true))
                return;
            Arguments.PutBoolean("resume", false);
            try
            {
                model = currentViewModel as WirelesSirensViewModel;
                ul.Tag = "Lun11m5WirelesSirensFragment";
                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (System.Exception)
            {
            }
        }

        protected override void LoadDataFromModel()
        {
            // The red notice row appears only when CrowOff is false, the same case in which the
            // siren-count spinner below is disabled.
            if (!model.CrowOff)
            {
                LinearLayout attentionLayout= UIHelper.CreateRow(MainActivity.Context, 1f);
                attentionLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, model.SetTextSiren, 1f, out View tv));
                ((TextView)tv).SetTextColor(MainConstants.RED_TEXT_COLOR);
                mainNonScrolledLayout.AddView(attentionLayout);
            }

            LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 1f);
            row.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, model.StrReceiverType));
            mainNonScrolledLayout.AddView(row);

            row= UIHelper.CreateRow(MainActivity.Context, 2f);
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberOfSirens, 1f, out View n1));
            ((TextView)n1).Gravity = GravityFlags.Right;
            var numberOfSirensAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesSirensNumbers);
            row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, numberOfSirensAdapter, model.WirelesSirensNumbers.IndexOf(model.WirelesSirensCount), (sender, e) =>
            {
                // Comparing with the current count's index means a selection event for the value
                // already shown, such as when the spinner is first set, doesn't rebuild the table;
                // only a real change updates WirelesSirensCount and reloads the rows.
                if (e.Position != model.WirelesSirensNumbers.IndexOf(model.WirelesSirensCount))
                {
                    model.WirelesSirensCount = model.WirelesSirensNumbers[e.Position];
                    LoadTable();
                }
            }, out View view));
            view.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            view.SetPadding(0, 0, 0, 0);
            view.Enabled = model.CrowOff;
            ((Spinner)view).SetGravity(GravityFlags.Left);
            mainNonScrolledLayout.AddView(row);
     

            // Headers go into mainNonScrolledLayout once, while LoadTable clears and refills only
            // ul, so a count change keeps the headers and replaces the rows.
            CreateDataHeaders();
            LoadTable();

            base.LoadDataFromModel();
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only a successful scan with data for the QR request code is handled; a cancelled
            // scan leaves the edit unchanged.
            if (requestCode == MainActivity.QR_REQUEST_CODE && resultCode == (int)Result.Ok && data != null)
            {
                Barcode barcodeQr = (Barcode)data.GetParcelableExtra(ScanActivity.BARCODE_KEY);
                ((Activity)MainActivity.Context).RunOnUiThread(() =>
                {
                    // Writes into the edit recorded by the last QR button press; ParseCrowIdFromQR
                    // turns the barcode's raw value into the identifier text.
                    currQrEdit.Text = ConvertorHelper.ParseCrowIdFromQR(barcodeQr.RawValue);
                });
            }
        }

        private void LoadTable()
        {
            // Removes every siren row from ul before CreateDataRows rebuilds them from the model.
            ul.RemoveAllViewsInLayout();
            CreateDataRows();
        }

        private void CreateDataHeaders()
        {
            LinearLayout header = UIHelper.CreateHeaderRow(MainActivity.Context, GetColumnsWeight());
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.Identifier, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.ConfirmKeychain, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.SirenConfirmation, 1f);
            // This column must appear under the same condition as the repeater spinner in
            // CreateDataRows and the extra weight in GetColumnsWeight, or headers and cells fall
            // out of alignment.
            if(model.ShowRieltaRkiСolumn)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.Repeater, 1f);
            }
            // Blank header over the expand-image column.
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, string.Empty, 1f);
            mainNonScrolledLayout.AddView(header);
        }

        private void CreateDataRows()
        {
            foreach(var siren in model.WirelesSirens)
            {
                var row = UIHelper.CreateRow(MainActivity.Context, GetColumnsWeight());

                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, siren.NumberTxt.ToString(), 0.5f));

                // When IsCrowReciver is true the cell edits NewWirelesSirenId as numeric input;
                // otherwise it edits WirelesSirenId as text that is checked as hex.
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.IsCrowReciver ? siren.NewWirelesSirenId : siren.WirelesSirenId,
                    model.IsCrowReciver ? 1.5f : 2f, model.IsCrowReciver ? InputTypes.ClassNumber : InputTypes.ClassText, 8, (sender, e) =>
                {
                    // Rebuilt on every text change from current model values, so IDs typed into
                    // other rows take part in the duplicate check.
                    var allValuesOther = model.WirelesSirens.Select(z => new NumValue { Num = z.Number, Value = z.NewWirelesSirenId }).ToList();

                    // With IsCrowReciver the ID is stored once CheckValueExists accepts it;
                    // otherwise it must pass HexValueARule with the current UI culture and then
                    // ValidateLength with 8 before being stored.
                    if ((model.IsCrowReciver && ValidateHelper.CheckValueExists(sender as EditText, allValuesOther, siren.Number)) ||
                        (!model.IsCrowReciver && ValidateHelper.HexValueARule(sender as EditText, CultureInfo.CurrentUICulture)))
                    {
                        if (model.IsCrowReciver)
                        {
                            // Assigning only on a real change avoids calling the property setter
                            // with an identical value.
                            if (siren.NewWirelesSirenId != e.Text.ToString())
                            {
                                siren.NewWirelesSirenId = e.Text.ToString();
                            }
                        }
                        else if(ValidateHelper.ValidateLength(sender as EditText, 8))
                        {
                            if (siren.WirelesSirenId != e.Text.ToString())
                            {
                                siren.WirelesSirenId = e.Text.ToString();
                            }
                        }
                    }
                }, out View identifierEdit));

                if (model.IsCrowReciver)
                {
                    row.AddView(UIHelper.CreateButtonCell(MainActivity.Context, "QR", 0.5f, null, out View id3Button));
                    (id3Button as Button).Click += async (a, e) =>
                    {
                        Intent qrIntent = new Intent(MainActivity.Context, typeof(ScanActivity));
                        StartActivityForResult(qrIntent, MainActivity.QR_REQUEST_CODE);
                        // The scanner result comes back later through OnActivityResult, so setting
                        // the target edit right after starting the activity is early enough.
                        currQrEdit = identifierEdit as EditText;
                    };
                }

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, siren.OutsAsSirenKeyFobAck, 1f, (sender, e) =>
                {
                    siren.OutsAsSirenKeyFobAck = e.IsChecked;
                }));
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, siren.SirenConfirmAck, 1f, (sender, e) =>
                {
                    siren.SirenConfirmAck = e.IsChecked;
                }));

                if (model.ShowRieltaRkiСolumn)
                {
                    var spinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, siren.RepeaterZonesNumbers);
                    row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, spinnerAdapter,
                        siren.RepeaterZonesNumbers.IndexOf(siren.RepeaterZoneNumber), (sender, e) =>
                    {
                        // Same guard as the siren-count spinner: only a different position changes
                        // RepeaterZoneNumber.
                        if (e.Position != siren.RepeaterZonesNumbers.IndexOf(siren.RepeaterZoneNumber))
                        {
                            siren.RepeaterZoneNumber = siren.RepeaterZonesNumbers[e.Position];
                        }
                    }, out View spinner));
                }

                row.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.expand_items, 1f, (sender, e) =>
                {
                    // Each tap builds a new dialog from a 16-column header and this siren's group
                    // checkboxes.
                    TableFragment tableFragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG,
                        CreateSirensTableHeaderLayout(), CreateSirensTableDataLayout(siren));
                    tableFragment.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
                }));

                ul.AddView(row);
            }
        }

        /// <summary>
        /// Returns 6.5 when the repeater column is shown, otherwise 5.5, matching the cell weights
        /// each row and header adds.
        /// </summary>
        private float GetColumnsWeight()
        {
            if (model.ShowRieltaRkiСolumn)
            {
                return SIRENS_WEIGHT_SUM + REPEATER_WEIGHT_SUM;
            }
            return SIRENS_WEIGHT_SUM;
        }

        private View CreateSirensTableHeaderLayout()
        {
            LinearLayout header = UIHelper.CreateHeaderRow(MainActivity.Context, 16f);
            for (int i = 1; i <= 16; i++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, header, i.ToString(), 1f);
            }
            return header;
        }

        private View CreateSirensTableDataLayout(WirelesSirenViewModel siren)
        {
            ScrollView scroll = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out LinearLayout scrollLayout);
            LinearLayout existRow = UIHelper.CreateRow(MainActivity.Context, 16f);

            for (int i = 1; i <= 16; i++)
            {
                // Reads the property named Group1 to Group16 by reflection; the unboxing cast
                // needs each to hold a bool, and prop is captured per iteration so each checkbox
                // writes back to its own property.
                bool value = (bool)MainHelper.GetPropValue(siren, "Group" + i.ToString(), out var prop);
                existRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, value, 1f, (sender, e) =>
                {
                    prop.SetValue(siren, e.IsChecked);
                }));
            }

            scrollLayout.AddView(existRow);
            return scroll;
        }

        /// <summary>
        /// Nothing to do on close, since the dialog's checkboxes have already updated the siren.
        /// </summary>
        public void OnTableFragmentClose(View sender) { }
    }
}
