/*
 * Builds an editable table of extenders from an ExtendersViewModel. OnResume fetches and refreshes
 * the model once. LoadDataFromModel decides whether an extra description column is needed, then
 * CreateHeaders adds the header row and LoadData adds one row per extender to the scrolling
 * layout. Each row's controls write straight back to their ExtenderViewModel through event
 * handlers, which also show or hide other cells of the same row.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Languages;
using NorbeRex.Lun11Mod8.ViewModel;
using System;
using System.Linq;

namespace Configurator.AndroidMobile
{
    public class Lun11m8ExtendersFragment : BaseFragment, ITableFragmentListener
    {
        const string ZONES_KEY_TAG = "ZONES_KEY_TAG";

        /// <summary>
        /// Sum of the header weights 1+2+3+2+1; header and rows use 11 when the description column
        /// of weight 2 is added.
        /// </summary>
        const float EXTENDERS_WEIGHT_SUM = 9;

        bool isShowDescription = false;

        ExtendersViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // The "resume" flag defaults to true and is cleared right after, so the table is built
            // on the first resume only; later resumes keep the views already added.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }

            Arguments.PutBoolean("resume", false);

            try
            {
                // If the current view model is not an ExtendersViewModel the cast gives null and
                // nothing is built; any exception while loading is swallowed by the empty catch.
                this.model = this.currentViewModel as ExtendersViewModel;

                this.ul.Tag = "Lun11m8ExtendersFragment";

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

        public void OnTableFragmentClose(View sender)
        {

        }

        protected override void LoadDataFromModel()
        {
            // One extender with IsEnabled false is enough to add the description column to the
            // header and to every row, so all rows share one weight sum.
            foreach (var ext in this.model.Extenders)
            {
                if (!ext.IsEnabled)
                {
                    this.isShowDescription = true;
                    break;
                }
            }
            this.CreateHeaders();

            this.LoadData();

            base.LoadDataFromModel();
        }

        private void CreateHeaders()
        {
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, this.isShowDescription ? EXTENDERS_WEIGHT_SUM + 2 : EXTENDERS_WEIGHT_SUM);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Enable, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ExtenderType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.AKBControlFunction, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Zones, 1);
            if (isShowDescription)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, string.Empty, 2);
            }

            this.mainNonScrolledLayout.AddView(headerRow);
        }

        private void LoadData()
        {
            foreach (ExtenderViewModel extender in this.model.Extenders)
            {
                extender.Update();

                LinearLayout row = UIHelper.CreateRow(MainActivity.Context, this.isShowDescription ? EXTENDERS_WEIGHT_SUM + 2 : EXTENDERS_WEIGHT_SUM);

                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, extender.Number.ToString(), 1));

                // Declared before the handlers so the closures capture the variables and see the
                // views assigned further down; the null checks cover events raised before that.
                View extenderAKBControlEnable = null;
                View extenderInfoView = null;

                View checkboxRowEnable;
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, extender.Enabled, 2, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    extender.Enabled = e.IsChecked;
                    if (extenderInfoView != null)
                        extenderInfoView.Visibility = extender.Enabled ? ViewStates.Visible : ViewStates.Invisible;
                }, out checkboxRowEnable));
                // The checkbox takes its checked state from Enabled but whether the user may
                // change it from IsEnabled.
                checkboxRowEnable.Enabled = extender.IsEnabled;


                SpinnerAdapter spinnerTypesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, extender.Types);
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, spinnerTypesAdapter, extender.Types.IndexOf(extender.Type), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    // A selection equal to the current type is ignored, so Type is written only on
                    // a real change.
                    if (e.Position != extender.Types.IndexOf(extender.Type))
                    {
                        extender.Type = extender.Types[e.Position];
                        if (extenderAKBControlEnable != null)
                        {
                            // H_Extender is read after Type is set, so the AKB control checkbox is
                            // shown and enabled only when the newly chosen type makes that
                            // property true.
                            extenderAKBControlEnable.Enabled = extender.H_Extender;
                            extenderAKBControlEnable.Visibility = extender.H_Extender ? ViewStates.Visible : ViewStates.Gone;
                        }
                    }
                }));

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, extender.ExtenderAKBControlEnable, 2, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    extender.ExtenderAKBControlEnable = e.IsChecked;
                }, out extenderAKBControlEnable));
                extenderAKBControlEnable.Enabled = extender.H_Extender;
                extenderAKBControlEnable.Visibility = extender.H_Extender ? ViewStates.Visible : ViewStates.Gone;


                // The help icon sits under the Zones header and opens a dialog with the extender's
                // zones; ToList hands it a new list rather than the model's collection.
                extenderInfoView = UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.help_icon, 1, delegate (object sender, EventArgs e)
                {
                    Fragments.Lun11m8ZonesInfoFragment f = new Fragments.Lun11m8ZonesInfoFragment(extender.Zones.ToList());
                    f.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, Fragments.Lun11ZonesInfoFragment.TAG);
                });

                // Invisible rather than Gone keeps the icon's cell width, so columns stay aligned
                // with the header while Enabled is off.
                extenderInfoView.Visibility = extender.Enabled ? ViewStates.Visible : ViewStates.Invisible;
                row.AddView(extenderInfoView);


                // Only extenders with IsEnabled false fill the extra column, with their
                // description in red.
                if (!extender.IsEnabled)
                {
                    row.AddView(UIHelper.CreateTextCell(MainActivity.Context, extender.Description, 2, out View description));
                    ((TextView)description).SetTextColor(Constants.MainConstants.RED_TEXT_COLOR);
                }

                this.ul.AddView(row);
            }
        }
    }
}
