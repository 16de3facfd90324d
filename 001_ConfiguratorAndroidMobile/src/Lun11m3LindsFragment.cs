/*
 * Builds an editable table of the view model's lines on the first resume. A bus status text and a
 * header go into the fixed layout, then one row per line goes into ul. Each row binds its controls
 * straight to its line object through handlers, so edits reach the model at once, and some
 * handlers refresh sibling controls in the same row. LoadDataFromModel scans the lines before
 * building anything. The description column widens the header and every row only when at least one
 * line has IsEnabled false.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using NorbeRex.Lun11Mod3.ViewModel;
using System;
using System.Linq;

namespace Configurator.AndroidMobile
{
    public class Lun11m3LindsFragment : BaseFragment, ITableFragmentListener
    {
        private View busTextView;
        private bool isShowDescription;
        private LindsViewModel model;

        /// <summary>
        /// The "resume" argument defaults to true and is set to false on the first pass. Later
        /// resumes therefore return at once and build nothing, so rows are not added twice.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);
            // If currentViewModel is not a LindsViewModel, model stays null and nothing is built.
            // Any exception during the load is caught and not rethrown.
            try
            {
                model = currentViewModel as LindsViewModel;
                ul.Tag = "Lun11m3LindsFragment";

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

        #region ITableFragmentListener

        public void OnTableFragmentClose(View sender)
        {

        }

        #endregion ITableFragmentListener

        #region Methods

        protected override void LoadDataFromModel()
        {
            // The bus text view exists before any row is built, so the enable checkbox handlers
            // that refresh it find it set.
            busTextView = UIHelper.CreateDefaultText(MainActivity.Context, string.Empty);
            UpdateBusTextView();
            mainNonScrolledLayout.AddView(busTextView);

            // if at least one line is disabled set isShowDescription to TRUE => Add description column to headers and rows.
            foreach (var lind in model.Linds)
            {
                if (!lind.IsEnabled)
                {
                    isShowDescription = true;
                    break;
                }
            }

            // Headers and rows come after the scan because both read isShowDescription to choose a
            // total width of 7 or 10.
            CreateDataHeaders();
            CreateDataRows();

            base.LoadDataFromModel();
        }

        private void CreateDataHeaders()
        {
            // Header widths mirror the row cells built in CreateDataRows: 1+3+1+1+1 = 7, plus 3
            // for the unlabeled description column = 10.
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, (isShowDescription) ? 10 : 7);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Use);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Type, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.GroupNum);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Tampere);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Languages.Language.Zones);
            if (isShowDescription)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, string.Empty, 3);
            }

            mainNonScrolledLayout.AddView(headerRow);
        }

        /// <summary>
        /// groupsSpinner and zonesIcon are declared before the handlers but are only filled later
        /// through out parameters, so each handler checks them for null. Every row's handlers
        /// capture their own line and views.
        /// </summary>
        private void CreateDataRows()
        {
            foreach (var lind in model.Linds)
            {
                View groupsSpinner = null;
                View zonesIcon = null;

                var row = UIHelper.CreateRow(MainActivity.Context, (isShowDescription) ? 10 : 7);
                SpinnerAdapter typesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, lind.Types);
                SpinnerAdapter groupsAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, lind.Groups);

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, lind.Enabled, 1,
                    (sender, e) =>
                    {
                        lind.Enabled = e.IsChecked;
                        if (zonesIcon != null)
                        {
                            UpdateZonesIconVisibility(lind, zonesIcon);
                        }

                        if (busTextView != null)
                        {
                            UpdateBusTextView();
                        }
                    }, out View cb)
                );
                // IsEnabled, not the Enabled value shown, decides whether this checkbox can be
                // toggled. Lines with IsEnabled false also get the red description cell below.
                cb.Enabled = lind.IsEnabled;

                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, typesAdapter, lind.Types.IndexOf(lind.Type),
                    (sender, e) =>
                    {
                        // Comparing with the stored type's index skips selection events that only
                        // report the current value, such as the one Android raises when the
                        // spinner first shows. A real change stores the type, reapplies group and
                        // zones-icon visibility, and reloads the groups adapter from lind.Groups
                        // read after the new type is set.
                        if (e.Position != lind.Types.IndexOf(lind.Type))
                        {
                            lind.Type = lind.Types[e.Position];
                            if (groupsSpinner != null)
                            {
                                UpdateGroupsVisibility(groupsSpinner, lind.Type);
                            }

                            if (zonesIcon != null)
                            {
                                UpdateZonesIconVisibility(lind, zonesIcon);
                            }
                            UIHelper.UpdateAdapter(groupsAdapter, lind.Groups);
                        }
                    })
                );

                // The spinner's first selection only shows the start position, which is the first
                // entry when the stored group is not in the list.
                var groupShown = false;
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, groupsAdapter, lind.Groups.IndexOf(lind.Group),
                    (sender, e) =>
                    {
                        // An index of -1 means the list does not hold the current group; then
                        // every selection but the first shown one is written.
                        if (e.Position != lind.Groups.IndexOf(lind.Group) && (groupShown || lind.Groups.IndexOf(lind.Group) != -1)) lind.Group = lind.Groups[e.Position];
                        // Example: with Groups ["1","2"] and a stored Group of "5", IndexOf gives
                        // -1. The first event at position 0 is skipped because groupShown is
                        // false, and any later pick of 0 or 1 is stored.
                        groupShown = true;
                    }, out groupsSpinner)
                );
                UpdateGroupsVisibility(groupsSpinner, lind.Type);

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, lind.TamperEnableTan, 1,
                    (sender, e) =>
                    {
                        lind.TamperEnableTan = e.IsChecked;
                    }, out View checkBox)
                );
                // The tamper checkbox follows the same type-based visibility as the groups
                // spinner.
                UpdateGroupsVisibility(checkBox, lind.Type);

                row.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.visibility_white, 1,
                    (sender, e) =>
                    {
                        // The dialog gets a new list built from lind.Zones by ToList.
                        var fragment = new Lun11m3ZonesInfoFragment(lind.Zones.ToList());
                        fragment.Show(MainActivity.Context.SupportFragmentManager, Lun11m3ZonesInfoFragment.TAG);
                    }, out zonesIcon)
                );
                // Invisible rather than Gone keeps the icon's width-1 slot, so the cells after it
                // stay under their headers.
                UpdateZonesIconVisibility(lind, zonesIcon);

                // Only lines with IsEnabled false get a description cell. When the column is
                // shown, rows of enabled lines leave the last 3 of their 10 width units empty.
                if (!lind.IsEnabled)
                {
                    row.AddView(UIHelper.CreateTextCell(MainActivity.Context, lind.Description, 3, out View text));
                    ((TextView)text).SetTextColor(MainConstants.RED_TEXT_COLOR);
                }

                ul.AddView(row);
            }
        }

        private void UpdateGroupsVisibility(View groupSpinner, string type)
        {
            groupSpinner.Visibility = ConvertorHelper.GroupNumbersToVisibilityConverters(type);
        }

        private void UpdateZonesIconVisibility(LindGroupViewModel lind, View view)
        {
            view.Visibility = lind.HaveZones ? ViewStates.Visible : ViewStates.Invisible;
        }

        /// <summary>
        /// Text and colour both follow model.BusEnabled: title colour when it is true, red
        /// otherwise.
        /// </summary>
        private void UpdateBusTextView()
        {
            ((TextView)busTextView).Text = ConvertorHelper.TextForCommentTANConverter(model.BusEnabled, string.Empty);
            ((TextView)busTextView).SetTextColor((model.BusEnabled) ? MainConstants.TITLE_TEXT_COLOR : MainConstants.RED_TEXT_COLOR);
            ((TextView)busTextView).Gravity = GravityFlags.CenterHorizontal;
        }

        #endregion Methods
    }
}
