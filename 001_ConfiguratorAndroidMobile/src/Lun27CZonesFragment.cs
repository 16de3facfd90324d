/*
 * Builds the zones configuration screen from a ZonesViewModel and binds each control back to it.
 * On the first resume for the fragment's arguments, the model is refreshed and LoadDataFromModel
 * lays out three parts in order: a fixed top row with the own-group spinner and description field,
 * a fixed header row, and a scrolling list with one row per zone. Every spinner and edit cell
 * writes its changes straight into the model through callbacks. The base LoadDataFromModel runs
 * last, after all views exist.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NorbeRex.Lun27C.ViewModel;
using Java.Lang;
using Languages;
using Android.Content;
using Configurator.CommonViewModel;
using Android.Graphics;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Adapters;
using Android.Text;

namespace Configurator.AndroidMobile
{
    public partial class Lun27CZonesFragment : BaseFragment
    {
        /// <summary>
        /// Assigned in OnResume from currentViewModel. If the cast fails it is null and nothing is
        /// built.
        /// </summary>
        ZonesViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // A missing "resume" key reads as true. Clearing it afterwards means later resumes
            // return here instead of adding a second copy of every view.
            if (!Arguments.GetBoolean("resume", true)) return;
            Arguments.PutBoolean("resume", false);

            // Any exception from the update or the layout is caught and discarded.
            try
            {
                model = currentViewModel as ZonesViewModel;
                ul.Tag = nameof(Lun27CZonesFragment);
                if (model != null)
                {
                    // The model is refreshed before any control reads its values.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch
            {
            }
        }

        protected override void LoadDataFromModel()
        {
            // The row weight of 4 matches its cells, which add up to 1 + 1 + 0.75 + 1.25.
            var topRightLayout = UIHelper.CreateRow(MainActivity.Context, 4);
            topRightLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.GroupNumOwnZones + ": ", 1, out View ownGroupLabel));
            (ownGroupLabel as TextView).Gravity = GravityFlags.Right;
            // The callback writes only when the chosen position differs from the index of the
            // current value, so the spinner's initial selection does not reassign the model.
            var ownGroup_View = UIHelper.CreateDefaultSpinner(MainActivity.Context, UIHelper.GetSpinnerAdapter(MainActivity.Context, model.NumberGroupZonesList), model.NumberGroupZonesList.IndexOf(model.NumberGroupZones),
                                                              (p, i) => { if (i.Position != model.NumberGroupZonesList.IndexOf(model.NumberGroupZones)) model.NumberGroupZones = model.NumberGroupZonesList[i.Position]; });
            ownGroup_View.Enabled = false;
            LinearLayout ownGroupLayout = UIHelper.CreateCellLayout(MainActivity.Context, 1, ownGroup_View);
            ownGroupLayout.SetGravity(GravityFlags.Left);
            topRightLayout.AddView(ownGroupLayout);

            topRightLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Description + ": ", 0.75f, out View mygroup_View));
            (mygroup_View as TextView).Gravity = GravityFlags.Right;
            
            // Each text change is copied into MyGroupSmsTxt.
            topRightLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.MyGroupSmsTxt, 1.25f, InputTypes.ClassText, 20, (p, i) => { model.MyGroupSmsTxt = i.Text.ToString(); }, out View smsTxt_View));            
            (smsTxt_View as EditText).Gravity = GravityFlags.Left;

            // The top row and the headers go into the non-scrolled layout, so they stay in place
            // while the zone rows scroll.
            mainNonScrolledLayout.AddView(topRightLayout);

            CreateHeaders();
            CreateData();

            base.LoadDataFromModel();
        }

        private void CreateHeaders()
        {
            // The weight of 13 equals 2 + 3 + 5 + 3 and matches the data rows, so the columns line
            // up.
            var headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, 13);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.No_, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.ZoneType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.LineType, 5);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.ZoneDescription, 3);

            mainNonScrolledLayout.AddView(headerLayout);
        }

        private void CreateData()
        {
            // Zone rows are added to dataLayout, and the returned scroll container wrapping it is
            // attached to ul at the end.
            var scroll = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out LinearLayout dataLayout);

            foreach (ZoneViewModel zone in model.Zones)
            {
                var dataRow = UIHelper.CreateRow(MainActivity.Context, 13);

                #region Номер
                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, zone.NumberTxt.ToString(), 2));
                #endregion

                #region Тип зоны
                // Each zone has its own Types and Lines lists, so adapters are created per row.
                var zoneTypesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Types);
                var lineTypesAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, zone.Lines);

                // Uses the same guard as the group spinner: a selection that matches the zone's
                // current Type causes no write.
                dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3, zoneTypesAdapter, zone.Types.IndexOf(zone.Type), (p, i) => { if (i.Position != zone.Types.IndexOf(zone.Type)) zone.Type = zone.Types[i.Position]; }, out View typeSpinner));
                typeSpinner.SetPadding(0, 0, 0, 0);
                dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 5, lineTypesAdapter, zone.Lines.IndexOf(zone.Line), (p, i) => { if (i.Position != zone.Lines.IndexOf(zone.Line)) zone.Line = zone.Lines[i.Position]; }, out View lineSpinner));
                lineSpinner.SetPadding(0, 0, 0, 0);                
                #endregion

                #region Текст
                // Each edit immediately overwrites the zone's TextSms.
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, zone.TextSms, 3, InputTypes.ClassText, 15, (s, e) => { zone.TextSms = e.Text.ToString(); }));
                #endregion

                dataLayout.AddView(dataRow);
            }

            ul.AddView(scroll);
        }
    }
}
