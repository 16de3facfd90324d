/*
 * Builds a table of lind groups from a LindsViewModel on the first resume: a bus status line, a
 * header row, then one row per group. Each row has a use checkbox, type and group spinners, a
 * tamper checkbox, a zones icon and, for a group that is not enabled, a red description. Row
 * handlers write each choice straight back into that group's view model and refresh the row's
 * dependent views. The "resume" argument gates the build. LoadDataFromModel sets isShowDescription
 * before headers and rows are made, so both get the same column weights.
 */
using System;
using System.Linq;

using Android.OS;
using Android.Views;
using Android.Widget;

using NorbeRex.Lun11Mod5.ViewModel;
using Configurator.AndroidMobile.Fragments;
using Android.Support.V4.App;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Helpers;
using Java.Lang;

namespace Configurator.AndroidMobile
{
    public class Lun11m5LindsFragment : BaseFragment, ITableFragmentListener
    {
        View busTextView;
        bool isShowDescription;

        private LindsViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // The flag defaults to true when missing, so the first resume builds the views.
            // Storing false stops a later resume from adding a second copy of every row.
            if (!this.Arguments.GetBoolean("resume", true))
            {
                return;
            }

            this.Arguments.PutBoolean("resume", false);

            try
            {
                // The cast gives null for any other view model type, and then nothing is built.
                this.model = this.currentViewModel as LindsViewModel;
                this.ul.Tag = "Lun11m5LindsFragment";
                if (this.model != null)
                {
                    this.model.Update();
                    this.LoadDataFromModel();
                }
            }
            catch (System.Exception)
            {
                
            }
        }

        public void OnTableFragmentClose(View sender)
        {
            
        }

        protected override void LoadDataFromModel()
        {
            busTextView = UIHelper.CreateDefaultText(MainActivity.Context, string.Empty);
            UpdateBusTextView();
            mainNonScrolledLayout.AddView(busTextView);

            // isShowDescription becomes true if any group is not enabled, and it is only ever set
            // to true. It widens every row, including rows that have no description.
            foreach (LindGroupViewModel lind in model.Linds)
            {
                if (!lind.IsEnabled)
                {
                    isShowDescription = true;
                    break;
                }
            }

            CreateDataHeaders();
            CreateDataRows();

            base.LoadDataFromModel();
        }

        private void CreateDataHeaders()
        {
            // The weights of the cells below add up to this total: 1+3+1+1+1 = 7 without the
            // description column, and 7+3 = 10 with it.
            var headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, isShowDescription ? 10 : 7);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.Use, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.Type, 3f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.GroupNum, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.Tampere, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Languages.Language.Zones, 1f);
            if (isShowDescription)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, string.Empty, 3f);
            }

            mainNonScrolledLayout.AddView(headerLayout);
        }

        private void CreateDataRows()
        {
            foreach (LindGroupViewModel lind in model.Linds)
            {
                View groupsSpinner = null;
                View zonesIcon = null;

                // Uses the same total as the header row so that the columns line up.
                var row = UIHelper.CreateRow(MainActivity.Context, isShowDescription ? 10 : 7);

                var typesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, lind.Types);
                var groupsAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, lind.Groups);

                // zonesIcon is assigned further down through an out argument. The closure reads
                // the variable when it runs, so the null check only matters for events raised
                // while the row is still being built.
                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, lind.Enabled, 1f, (sender, e) =>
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
                }, out var useCheckBox));
                // Enabled is the checked value, while IsEnabled decides whether the box can be
                // touched at all.
                useCheckBox.Enabled = lind.IsEnabled;

                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3f, typesAdapter, lind.Types.IndexOf(lind.Type), (sender, e) =>
                {
                    // Ignores a selection that only reports the type already stored, such as the
                    // spinner's first selection event.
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
                        // Reloads the group spinner from lind.Groups as read after the type was
                        // changed.
                        UIHelper.UpdateAdapter(groupsAdapter, lind.Groups);
                    }
                }));

                // The spinner's first selection only shows the start position, which is the first
                // entry when the stored group is not in the list.
                var groupShown = false;
                // Example: Group is 5 and Groups is [1,2,3], so IndexOf gives -1. The first event
                // (position 0) is skipped and sets groupShown. When the user then picks position
                // 1, Group becomes 2.
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1f, groupsAdapter, lind.Groups.IndexOf(lind.Group), (sender, e) =>
                {
                    // If the current Group is not in Groups (IndexOf gives -1), every selection
                    // but the first shown one is written.
                    if (e.Position != lind.Groups.IndexOf(lind.Group) && (groupShown || lind.Groups.IndexOf(lind.Group) != -1))
                    {
                        lind.Group = lind.Groups[e.Position];
                    }
                    groupShown = true;
                }, out groupsSpinner));
                UpdateGroupsVisibility(groupsSpinner, lind.Type);

                row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, lind.TamperEnableTan, 1f, (sender, e) =>
                {
                    lind.TamperEnableTan = e.IsChecked;
                }, out var tamperCheckBox));
                // The tamper checkbox goes through the same type converter, so it starts shown or
                // hidden together with the group spinner.
                UpdateGroupsVisibility(tamperCheckBox, lind.Type);

                row.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Mipmap.ic_extentd, 1f, (sender, e) =>
                {
                    // The zones are copied at tap time, so the dialog shows the zones current when
                    // it is opened.
                    var zonesInfoFragment = new Lun11ZonesInfoFragment(lind.Zones.ToList());
                    zonesInfoFragment.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, Lun11ZonesInfoFragment.TAG);
                }, out zonesIcon));
                // Invisible keeps the cell's space in the row, so the icon column stays aligned
                // when a group has no zones.
                UpdateZonesIconVisibility(lind, zonesIcon);

                // Rows for enabled groups add no cell here and leave the last 3 weight units empty
                // when the total is 10.
                if (!lind.IsEnabled)
                {
                    row.AddView(UIHelper.CreateTextCell(MainActivity.Context, lind.Description, 3f, out var descView));
                    ((TextView)descView).SetTextColor(MainConstants.RED_TEXT_COLOR);
                }

                ul.AddView(row);
            }
        }

        private void UpdateGroupsVisibility(View groupSpinner, string type)
        {
            // Group spinner and tamper checkbox visibility depend only on the type string; null is
            // passed as the converter's second argument.
            groupSpinner.Visibility = ConvertorHelper.GroupNumbersToVisibilityConverters(type, null);
        }

        private void UpdateZonesIconVisibility(LindGroupViewModel lind, View view)
        {
            view.Visibility = lind.HaveZones ? ViewStates.Visible : ViewStates.Invisible;
        }

        /// <summary>
        /// The text and colour both follow model.BusEnabled: title colour when true, red when
        /// false. Every use checkbox change calls this again.
        /// </summary>
        private void UpdateBusTextView()
        {
            ((TextView)busTextView).Text = ConvertorHelper.TextForCommentTANConverter(model.BusEnabled, string.Empty);
            ((TextView)busTextView).SetTextColor(model.BusEnabled ? MainConstants.TITLE_TEXT_COLOR : MainConstants.RED_TEXT_COLOR);
            ((TextView)busTextView).Gravity = GravityFlags.CenterHorizontal;
        }
    }
}
