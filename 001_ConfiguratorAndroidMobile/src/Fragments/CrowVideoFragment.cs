/*
 * Builds a dialog that shows one CrowVideoViewModel as rows of check boxes, spinners and a groups
 * table, and writes every user change straight back to that view model. OnCreateView inflates the
 * shared dialog template, wires the close button, and calls CreateUI, which ends by calling
 * CreateAlarmInZonesUI, so the rows appear in that fixed order. An instance built without a view
 * model dismisses itself instead of drawing anything. Each spinner writes back only when the
 * chosen position differs from the index of the model's current value.
 */
namespace Configurator.AndroidMobile.Fragments
{
    using Android.App;
    using Android.OS;
    using Android.Text;
    using Android.Views;
    using Android.Widget;

    using Configurator.AndroidMobile.Adapters;
    using Configurator.AndroidMobile.Helpers;

    using Languages;

    using NorbeRex.Lun11Mod5.ViewModel;

    /// <summary>
    /// Each row's cell weights add up to the column count passed to UIHelper.CreateRow, so the
    /// cells divide the row width in that ratio.
    /// </summary>
    public class CrowVideoFragment : Android.Support.V4.App.DialogFragment
    {
        public static string TAG = "CrowVideoFragment";

        private LinearLayout _mainLayout;

        private CrowVideoViewModel _zone;

        /// <summary>
        /// True only for an instance made by the parameterless constructor, which has no view model
        /// to draw; OnCreateView uses it to close such a dialog at once.
        /// </summary>
        private bool isNeedDismiss;

        /// <summary>
        /// Android re-creates fragments through their public parameterless constructor, and such a
        /// copy has no _zone, so it is marked to be dismissed.
        /// </summary>
        public CrowVideoFragment()
        {
            this.isNeedDismiss = true;
        }

        /// <summary>
        /// The sender is cast directly, so anything other than a CrowVideoViewModel throws here;
        /// isNeedDismiss keeps its default of false.
        /// </summary>
        public CrowVideoFragment(object sender)
        {
            this._zone = (CrowVideoViewModel)sender;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            View view = inflater.Inflate(Resource.Layout.dialog_template, container, false);
            // -1 is MatchParent, so the inflated root fills the dialog window in both directions.
            view.LayoutParameters = new ViewGroup.LayoutParams(-1, -1);

            // This check must come before CreateUI, which reads _zone on every row and would fail
            // on a null view model.
            if (this.isNeedDismiss)
            {
                this.Dismiss();
                return null;
            }

            this._mainLayout = view.FindViewById<LinearLayout>(Resource.Id.mainLayout);

            Button closeButton = view.FindViewById<Button>(Resource.Id.closeButton);

            this.CreateUI();

            closeButton.Click += (sender, e) =>
            {
                this.Dismiss();
            };

            return view;
        }

        /// <summary>
        /// Appends three rows to _mainLayout: three fixed check boxes, then resolution with picture
        /// rate, then quality with picture count.
        /// </summary>
        private void CreateUI()
        {
            // Three check boxes of weight 1 fill a row of 3; each one still gets a handler that
            // copies its state into the view model.
            LinearLayout row1 = UIHelper.CreateRow(MainActivity.Context, 3);
            row1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.ImprovedSharpness, this._zone.Sharpness, 1, (sender, e) => { this._zone.Sharpness = e.IsChecked; }, out View sharpnessView));
            sharpnessView.Enabled = false; // Must be false
            row1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.BetterContrast, this._zone.Contrast, 1, (sender, e) => { this._zone.Contrast = e.IsChecked; }, out View contrastView));
            contrastView.Enabled = false; // Must be false
            row1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.PetFilter, this._zone.PetFilter, 1, (sender, e) => { this._zone.PetFilter = e.IsChecked; }, out View petFilterView));
            petFilterView.Enabled = false; // Must be false
            this._mainLayout.AddView(row1);

            // Text cell weight 2 + spinner 1 + text cell 2 + spinner 1 = 6, which matches the row
            // size.
            LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 6);

            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Permission, 2, out View permissionView));
            SpinnerAdapter typesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, this._zone.Types);
            // The initial selection is the index of Resolution in Types; for Types [A, B, C] with
            // Resolution B the spinner opens on position 1.
            row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, typesAdapter, this._zone.Types.IndexOf(this._zone.Resolution), (sender, e) =>
            {
                // Writes only on a real change: a selection event at the current index leaves
                // Resolution as it is, while choosing position 2 in the example sets Resolution to
                // C.
                if (e.Position != this._zone.Types.IndexOf(this._zone.Resolution))
                {
                    this._zone.Resolution = this._zone.Types[e.Position];
                }
            }, out View resolutionView));
            resolutionView.Enabled = false; // Values are ready only
            ((Spinner)resolutionView).SetGravity(GravityFlags.Start);
            resolutionView.SetPadding(0, 0, 0, 0);

            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.PictureRate, 2, out View pictureView));
            SpinnerAdapter Rates = UIHelper.GetSpinnerAdapter(MainActivity.Context, this._zone.Rates);
            row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, (SpinnerAdapter)Rates, this._zone.Rates.IndexOf(this._zone.PictureRate), (sender, e) =>
            {
                if (e.Position != this._zone.Rates.IndexOf(this._zone.PictureRate))
                {
                    this._zone.PictureRate = this._zone.Rates[e.Position];
                }
            }, out View pictureRateView));
            pictureRateView.Enabled = false; // Values are ready only
            ((Spinner)pictureRateView).SetGravity(GravityFlags.Start);
            pictureRateView.SetPadding(0, 0, 0, 0);

            this._mainLayout.AddView(row);

            // Same 2+1+2+1 layout as the row above, for quality and the number of pictures per
            // set, using the same write-only-on-change check.
            LinearLayout row2 = UIHelper.CreateRow(MainActivity.Context, 6);
            row2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.PictureRate, 2, out View pictureView1));
            SpinnerAdapter Quality = UIHelper.GetSpinnerAdapter(MainActivity.Context, this._zone.Quality);
            row2.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, Quality, this._zone.Quality.IndexOf(this._zone.PicQuality), (sender, e) =>
            {
                if (e.Position != this._zone.Quality.IndexOf(this._zone.PicQuality))
                {
                    this._zone.PicQuality = this._zone.Quality[e.Position];
                }
            }, out View pictureQualityView));
            pictureQualityView.Enabled = false; // Values are ready only
            ((Spinner)pictureQualityView).SetGravity(GravityFlags.Start);
            pictureQualityView.SetPadding(0, 0, 0, 0);

            row2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.NumberOfPictures, 2, out View pictureView2));
            SpinnerAdapter pictireCounts = UIHelper.GetSpinnerAdapter(MainActivity.Context, this._zone.PictureCounts);
            row2.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, pictireCounts, this._zone.PictureCounts.IndexOf(this._zone.CountPicturesInSet), (sender, e) =>
            {
                if (e.Position != this._zone.PictureCounts.IndexOf(this._zone.CountPicturesInSet))
                {
                    this._zone.CountPicturesInSet = this._zone.PictureCounts[e.Position];
                }
            }, out View pictureCountView));
            pictureCountView.Enabled = false; // Values are ready only
            ((Spinner)pictureCountView).SetGravity(GravityFlags.Start);
            pictureCountView.SetPadding(0, 0, 0, 0);
            this._mainLayout.AddView(row2);

            // Runs last, so the zone alarm row, separator, group check boxes and groups table
            // appear below the picture settings.
            this.CreateAlarmInZonesUI();
        }

        /// <summary>
        /// Builds the editable alarm part: a zone alarm check box with four zone spinners, a
        /// separator, four group check boxes, and then the group table header and data from
        /// UIHelper.
        /// </summary>
        private void CreateAlarmInZonesUI()
        {
            // Check box weight 2 + four pairs of (text 1 + spinner 1) = 10, the row size.
            LinearLayout row = UIHelper.CreateRow(MainActivity.Context, 10);
            row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.AlarmInZones, this._zone.ZoneAlarm, 2, (sender, e) =>
            {
                this._zone.ZoneAlarm = e.IsChecked;
            }));

            // One adapter over ZonesNumbers serves all four spinners, so they offer the same list;
            // each handler writes only to its own Zone1 to Zone4 property.
            SpinnerAdapter zones = UIHelper.GetSpinnerAdapter(MainActivity.Context, this._zone.ZonesNumbers);
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            // Initial position is the index of Zone1 in ZonesNumbers, and the handler maps a new
            // position back to that list's entry.
            row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, (SpinnerAdapter)zones, this._zone.ZonesNumbers.IndexOf(this._zone.Zone1), (sender, e) =>
            {
                if (e.Position != this._zone.ZonesNumbers.IndexOf(this._zone.Zone1))
                {
                    this._zone.Zone1 = this._zone.ZonesNumbers[e.Position];
                }
            }));

            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, (SpinnerAdapter)zones, this._zone.ZonesNumbers.IndexOf(this._zone.Zone2), (sender, e) =>
            {
                if (e.Position != this._zone.ZonesNumbers.IndexOf(this._zone.Zone2))
                {
                    this._zone.Zone2 = this._zone.ZonesNumbers[e.Position];
                }
            }));
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, (SpinnerAdapter)zones, this._zone.ZonesNumbers.IndexOf(this._zone.Zone3), (sender, e) =>
            {
                if (e.Position != this._zone.ZonesNumbers.IndexOf(this._zone.Zone3))
                {
                    this._zone.Zone3 = this._zone.ZonesNumbers[e.Position];
                }
            }));
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Zone3, 1));
            row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, (SpinnerAdapter)zones, this._zone.ZonesNumbers.IndexOf(this._zone.Zone4), (sender, e) =>
            {
                if (e.Position != this._zone.ZonesNumbers.IndexOf(this._zone.Zone4))
                {
                    this._zone.Zone4 = this._zone.ZonesNumbers[e.Position];
                }
            }));

            this._mainLayout.AddView(row);

            this._mainLayout.AddView(UIHelper.CreateRowSeparator(MainActivity.Context));

            // Four check boxes of weight 1 fill the 4-column row; unlike the first row these stay
            // enabled, so the user can change each group flag.
            LinearLayout row2 = UIHelper.CreateRow(MainActivity.Context, 4);
            row2.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupAlarm, this._zone.GroupAlarm, 1, (sender, e) =>
            {
                this._zone.GroupAlarm = e.IsChecked;
            }));
            row2.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsArmed, this._zone.GroupArmed, 1, (sender, e) =>
            {
                this._zone.GroupArmed = e.IsChecked;
            }));
            row2.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsOpen, this._zone.GroupOpen, 1, (sender, e) =>
            {
                this._zone.GroupOpen = e.IsChecked;
            }));
            row2.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.GroupsFire, this._zone.GroupFire, 1, (sender, e) =>
            {
                this._zone.GroupFire = e.IsChecked;
            }));
            // The table header and data rows are added after this row, and the data layout is
            // built from the same _zone.
            this._mainLayout.AddView(row2);

            // Headers
            this._mainLayout.AddView(UIHelper.CreateGroupsTableHeaderLayout());

            // Data
            this._mainLayout.AddView(UIHelper.CreateGroupsTableDataLayout(this._zone));
        }
    }
}
