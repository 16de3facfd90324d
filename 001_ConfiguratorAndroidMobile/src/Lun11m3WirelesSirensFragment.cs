/*
 * Builds a table screen for the wireless sirens of a view model. A fixed area holds an optional
 * red notice, the receiver type, a siren-count spinner and column headers, and below it come rows
 * for the sirens that are rebuilt when the count changes. Each row has an identifier edit, two
 * confirmation checkboxes, an optional repeater-zone spinner and a settings icon. The icon opens a
 * popup of 16 checkboxes bound by reflection to properties Group1 to Group16. When the receiver is
 * a Crow type, a QR button stores its row's edit in currQrEdit and starts a scan activity, and
 * OnActivityResult writes the parsed identifier into that stored edit.
 */
using Android.App;
using Android.Content;
using Android.Gms.Vision.Barcodes;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Configurator.AndroidMobile
{
    public class Lun11m3WirelesSirensFragment : BaseFragment, ITableFragmentListener
    {
        WirelesSirensViewModel model;

        /// <summary>
        /// This field holds the edit from the most recent QR button click, so a scan result always
        /// goes to the row whose button was tapped last.
        /// </summary>
        EditText currQrEdit;
        /// <summary>
        /// The header cells weigh 0.5 + 2 + 1 + 1 + 1 = 5.5. A Crow row has the same total, 0.5 +
        /// 1.5 + 0.5 QR + 1 + 1 + 1, so header and rows line up. The repeater column adds 1.0, for
        /// a total of 6.5.
        /// </summary>
        const float SIRENS_WEIGHT_SUM = 5.5f;
        const float REPEATER_WEIGHT_SUM = 1.0f;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override void OnResume()
        {
            base.OnResume();

            // A missing "resume" key reads as true. Once cleared, later resumes skip the build, so
            // the headers and rows are not appended a second time.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            try
            {
                model = currentViewModel as WirelesSirensViewModel;
                ul.Tag = nameof(Lun11m3WirelesSirensFragment);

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
            // The red notice appears only while CrowOff is false. In that same case the count
            // spinner below is disabled, so the count can be changed only when CrowOff is true.
            if (!model.CrowOff)
            {
                var layoutRow = UIHelper.CreateRow(MainActivity.Context);
                layoutRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, model.SetTextSiren, 1, out View setAllView));
                (setAllView as TextView).SetTextColor(MainConstants.RED_TEXT_COLOR);
                mainNonScrolledLayout.AddView(layoutRow);
            }

            var line1 = UIHelper.CreateRow(MainActivity.Context);
            line1.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, model.StrReceiverType));
            mainNonScrolledLayout.AddView(line1);

            var line2 = UIHelper.CreateRow(MainActivity.Context, 2);
            line2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberOfSirens, 1, out View service));
            (service as TextView).Gravity = GravityFlags.Right;
            var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WirelesSirensNumbers);
            line2.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapter, model.WirelesSirensNumbers.IndexOf(model.WirelesSirensCount),
                (sender, e) =>
                {
                    // The callback is ignored when the chosen position equals the current count's
                    // position. Android reports such a selection when the spinner is first laid
                    // out, so the table is rebuilt only on a real change.
                    if (e.Position != model.WirelesSirensNumbers.IndexOf(model.WirelesSirensCount))
                    {
                        model.WirelesSirensCount = model.WirelesSirensNumbers[e.Position];
                        // Only the data rows are rebuilt; the header row added by
                        // CreateDataHeaders stays as it is.
                        LoadTable();
                    }
                }, out View wirelesSirenSpinner));
            wirelesSirenSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            wirelesSirenSpinner.SetPadding(0, 0, 0, 0);
            wirelesSirenSpinner.Enabled = model.CrowOff;
            (wirelesSirenSpinner as Spinner).SetGravity(GravityFlags.Left);
            mainNonScrolledLayout.AddView(line2);

            CreateDataHeaders();
            LoadTable();

            base.LoadDataFromModel();
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Anything other than a QR request, a cancelled scan or a missing intent is ignored.
            // The edit text is set on the UI thread with the identifier parsed from the barcode's
            // raw value.
            if (requestCode == MainActivity.QR_REQUEST_CODE && resultCode == (int)Result.Ok && data != null)
            {
                Barcode barcode = (Barcode)data.GetParcelableExtra(ScanActivity.BARCODE_KEY);
                ((Activity)MainActivity.Context).RunOnUiThread(() => { currQrEdit.Text = ConvertorHelper.ParseCrowIdFromQR(barcode.RawValue); });
            }
        }

        void LoadTable()
        {
            // The old rows are cleared before CreateDataRows appends new ones, so changing the
            // count never leaves stale rows behind.
            ul.RemoveAllViewsInLayout();
            CreateDataRows();
        }

        void CreateDataHeaders()
        {
            var header = UIHelper.CreateHeaderRow(MainActivity.Context, GetColumnsWeight());
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.Identifier, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.ConfirmKeychain, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.SirenConfirmation, 1f);
            if (model.ShowRieltaRkiСolumn)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, header, Language.Repeater, 1f);
            }
            UIHelper.CreateHeaderTextCell(MainActivity.Context, header, string.Empty, 1f);
            mainNonScrolledLayout.AddView(header);
        }

        void CreateDataRows()
        {
            foreach (var siren in model.WirelesSirens)
            {
                var row = UIHelper.CreateRow(MainActivity.Context, GetColumnsWeight());
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, siren.NumberTxt.ToString(), 0.5f));
                // Crow receivers edit NewWirelesSirenId as a number, with width 1.5 leaving 0.5
                // for the QR button. Other receivers edit WirelesSirenId as text across the full
                // width of 2.
                row.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.IsCrowReciver ?
                    siren.NewWirelesSirenId : siren.WirelesSirenId, model.IsCrowReciver ? 1.5f : 2, model.IsCrowReciver ?
                    InputTypes.ClassNumber : InputTypes.ClassText, 8,
                    (sender, e) =>
                    {
                        // This snapshot holds every siren's number and new identifier. It is
                        // passed with this siren's number to CheckValueExists, which guards the
                        // Crow identifier.
                        var items = model.WirelesSirens.Select(z => new NumValue() { Num = z.Number, Value = z.NewWirelesSirenId }).ToList();
                        // Crow values must pass CheckValueExists. Other values must pass the hex
                        // rule and then a length check of 8 before they are stored. Either
                        // property is assigned only when the text actually differs.
                        if (model.IsCrowReciver && ValidateHelper.CheckValueExists(sender as EditText, items, siren.Number) ||
                            !model.IsCrowReciver && ValidateHelper.HexValueARule(sender as EditText, CultureInfo.CurrentUICulture)
                        )
                        {
                            if (model.IsCrowReciver)
                            {
                                if (siren.NewWirelesSirenId != e.Text.ToString())
                                    siren.NewWirelesSirenId = e.Text.ToString();
                            }
                            else
                            if (ValidateHelper.ValidateLength(sender as EditText, 8) &&
                                siren.WirelesSirenId != e.Text.ToString())
                                siren.WirelesSirenId = e.Text.ToString();
                        }
                    }, out View identifierEdit));
                if (model.IsCrowReciver)
                {
                    row.AddView(UIHelper.CreateButtonCell(MainActivity.Context, "QR", 0.5f, null, out View qrButton));
                    (qrButton as Button).Click += (a, e) =>
                    {
                        var intent = new Intent(MainActivity.Context, typeof(ScanActivity));
                        StartActivityForResult(intent, MainActivity.QR_REQUEST_CODE);
                        // The edit is stored after StartActivityForResult returns, but still
                        // before the result can arrive, because the scan result is delivered later
                        // through OnActivityResult.
                        currQrEdit = (identifierEdit as EditText);
                    };
                }
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, siren.OutsAsSirenKeyFobAck, 1f,
                    (sender, e) => { siren.OutsAsSirenKeyFobAck = e.IsChecked; })
                );
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, siren.SirenConfirmAck, 1f,
                    (sender, e) => { siren.SirenConfirmAck = e.IsChecked; })
                );
                if (model.ShowRieltaRkiСolumn)
                {
                    var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, siren.RepeaterZonesNumbers);
                    // Each siren carries its own zone list. The guard below skips callbacks that
                    // select the zone the siren already has.
                    row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, adapter, siren.RepeaterZonesNumbers.IndexOf(siren.RepeaterZoneNumber),
                    (sender, e) =>
                    {
                        if (e.Position != siren.RepeaterZonesNumbers.IndexOf(siren.RepeaterZoneNumber))
                        {
                            siren.RepeaterZoneNumber = siren.RepeaterZonesNumbers[e.Position];
                        }
                    }, out View repeaterSpinner));
                }
                row.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.set_icon, 1, (sender, e) =>
               {
                    // The popup gets a 16-column header and one row of 16 checkboxes for this
                    // siren, so the checkboxes edit that siren directly.
                    TableFragment fragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateSirensTableHeaderLayout(), CreateSirensTableDataLayout(siren));
                    fragment.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
               }));

                ul.AddView(row);
            }
        }

        float GetColumnsWeight()
        {
            if (!model.ShowRieltaRkiСolumn)
                return SIRENS_WEIGHT_SUM;
            else
                return SIRENS_WEIGHT_SUM + REPEATER_WEIGHT_SUM;
        }

        View CreateSirensTableHeaderLayout()
        {

            // There are 16 cells of weight 1, so the weight sum is 16 and every column has the
            // same width.
            var header = UIHelper.CreateHeaderRow(MainActivity.Context, 16);
            for (int i = 1; i <= 16; i++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, header, i.ToString(), 1f);
            }
            return header;
        }

        View CreateSirensTableDataLayout(WirelesSirenViewModel siren)
        {
            var sv = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out LinearLayout ll);
            var row = UIHelper.CreateRow(MainActivity.Context, 16);
            for (int i = 1; i <= 16; i++)
            {
                // The property is looked up by name, Group1 through Group16, and its value is cast
                // to bool. propInfo is declared inside the loop body, so each checkbox's handler
                // captures its own property.
                var val = MainHelper.GetPropValue(siren, "Group" + i, out PropertyInfo propInfo);
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)val, 1f,
                    (sender, e) => { propInfo.SetValue(siren, e.IsChecked, null); }));
            }
            ll.AddView(row);
            return sv;
        }

        /// <summary>
        /// Closing the popup needs no action, because each group checkbox has already written its
        /// property through reflection.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
        }
    }
}
