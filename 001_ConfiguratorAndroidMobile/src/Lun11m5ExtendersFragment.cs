/*
 * Shows one table row per extender in an ExtendersViewModel, under a header row with matching
 * column weights. LoadDataFromModel first scans the extenders to decide whether an extra
 * description column is needed. It then builds the headers and the rows with that same choice, so
 * header and row widths agree. Each row binds the enable flag, the type and the AKB control flag
 * back to its extender, updates dependent controls when those change, and opens a zones dialog
 * from an image cell.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;
using System;
using System.Linq;
using Android.Content;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;

namespace Configurator.AndroidMobile
{
    public class Lun11m5ExtendersFragment : BaseFragment, ITableFragmentListener
    {
        private const string ZONES_KEY_TAG = "ZONES_KEY_TAG";
        /// <summary>
        /// This is the sum of the column weights 1 + 2 + 3 + 2 + 1 for number, enable, type, AKB
        /// control and zones. Rows and headers add 2 when the description column is shown, which
        /// gives 11.
        /// </summary>
        private const float EXTENDERS_WEIGHT_SUM = 9;

        /// <summary>
        /// True when at least one extender has IsEnabled false. CreateHeaders and LoadData both
        /// read it, so it must be set before either runs.
        /// </summary>
        private bool isShowDescription;
        private ExtendersViewModel model;
        public override void OnResume()
        {
            base.OnResume();
            // Only the first resume builds the table; "resume" is then set to false, so later
            // resumes do not append a second copy.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);
            try
            {
                model = currentViewModel as ExtendersViewModel;
                ul.Tag = "Lun11m5ExtendersFragment";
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


        public void OnTableFragmentClose(View sender)
        {

        }

        protected override void LoadDataFromModel()
        {
            // Stops at the first extender with IsEnabled false, because one such extender is
            // enough to widen every row by the description column.
            foreach (var extender in model.Extenders)
            {
                if (!extender.IsEnabled)
                {
                    isShowDescription = true;
                    break;
                }
            }

            // The flag above is computed first, then the headers go into mainNonScrolledLayout and
            // the rows into ul, and the base implementation runs last.
            CreateHeaders();
            LoadData();
            base.LoadDataFromModel();
        }

        private void CreateHeaders()
        {
            var headers
                = UIHelper.CreateHeaderRow(MainActivity.Context, isShowDescription ? EXTENDERS_WEIGHT_SUM + 2 : EXTENDERS_WEIGHT_SUM);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headers, Language.No_, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headers, Language.Enable, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headers, Language.ExtenderType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headers, Language.AKBControlFunction, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headers, Language.Zones, 1);

            // The extra header is blank and weighs 2, matching the description cell added to rows
            // of extenders with IsEnabled false.
            if (isShowDescription)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headers, string.Empty, 2);
            }

            mainNonScrolledLayout.AddView(headers);
        }

        private void LoadData()
        {
            foreach (ExtenderViewModel extender in model.Extenders)
            {
                // Each extender is updated before its values seed the controls of its row.
                extender.Update();
                var row1 = UIHelper.CreateRow(MainActivity.Context, isShowDescription ? EXTENDERS_WEIGHT_SUM + 2 : EXTENDERS_WEIGHT_SUM);
                row1.AddView(UIHelper.CreateTextCell(MainActivity.Context, extender.Number.ToString(), 1));

                // Both views are declared before the handlers that use them and are assigned
                // later, through out or a return value, so the handlers null-check them for events
                // fired before assignment.
                View extenderAKBControlEnable = null;
                View extenderInfoView = null;
                row1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, extender.Enabled, 2, (sender, e) =>
                {
                    extender.Enabled = e.IsChecked;
                    if(extenderInfoView != null)
                    {
                        extenderInfoView.Visibility = extender.Enabled ? ViewStates.Visible : ViewStates.Invisible;
                    }
                }, out View cbLayout));

                // The enable checkbox accepts input only when extender.IsEnabled is true.
                cbLayout.Enabled = extender.IsEnabled;

                SpinnerAdapter spinnerModeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, extender.Types);

                // On a real type change, the AKB control checkbox is enabled and visible only if
                // extender.H_Extender is true after the new Type is stored; otherwise it is
                // disabled and Gone.
                row1.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, spinnerModeAdapter,
                                                    extender.Types.IndexOf(extender.Type),
                                                    (sender, e) =>
                                                    {
                                                        if (e.Position != extender.Types.IndexOf(extender.Type))
                                                        {
                                                            extender.Type = extender.Types[e.Position];
                                                            if (extenderAKBControlEnable != null)
                                                            {
                                                                extenderAKBControlEnable.Enabled = extender.H_Extender;
                                                                extenderAKBControlEnable.Visibility = extender.H_Extender ? ViewStates.Visible : ViewStates.Gone;
                                                            }
                                                        }
                                                    }));

                row1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, extender.ExtenderAKBControlEnable, 2, (sender, e) =>
                {
                    extender.ExtenderAKBControlEnable = e.IsChecked;
                }, out extenderAKBControlEnable));

                // The initial AKB state uses the same rule as the type handler, so a freshly built
                // row and a type change give the same result.
                extenderAKBControlEnable.Enabled = extender.H_Extender;
                extenderAKBControlEnable.Visibility = extender.H_Extender ? ViewStates.Visible : ViewStates.Gone;
                
                // Tapping opens Lun11ZonesInfoFragment as a dialog with a list copied from
                // extender.Zones at tap time. Visibility follows extender.Enabled, and Invisible
                // rather than Gone keeps the cell's weight-1 slot, so the cells after it stay
                // under their headers.
                extenderInfoView = UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.descripton27c, 1, (sender, e) =>
                {
                    Lun11ZonesInfoFragment fragmentEditor = new Lun11ZonesInfoFragment(extender.Zones.ToList());

                    fragmentEditor.Show((MainActivity.Context as Android.Support.V4.App.FragmentActivity).SupportFragmentManager,
                                       Lun11ZonesInfoFragment.TAG);
                });

                extenderInfoView.Visibility = extender.Enabled ? ViewStates.Visible : ViewStates.Invisible;
                row1.AddView(extenderInfoView);

                // Only extenders with IsEnabled false get the red description cell; other rows
                // leave the 2-weight column empty.
                if (!extender.IsEnabled)
                {
                    row1.AddView(UIHelper.CreateTextCell(MainActivity.Context, extender.Description, 2, out View descriptionCell));
                    (descriptionCell as TextView).SetTextColor(MainConstants.RED_TEXT_COLOR);
                }

                ul.AddView(row1);
            }
        }
    }
}
