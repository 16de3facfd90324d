/*
 * Builds the settings screen for the control panel model (CentralViewModel) from code: a fixed top
 * block of inputs plus a lower area rebuilt on demand. OnResume fetches and refreshes the model
 * once per Arguments bundle, then LoadDataFromModel adds rows to mainNonScrolledLayout and wires
 * each input's callback to write straight back to a model property. Changing the panel type
 * re-reads the model's visibility strings, so rows can show or hide without being rebuilt. A radio
 * group switches the area held in ul between group and zone description editors, which are bound
 * to properties looked up by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Configurator.CommonViewModel;
using Java.Lang;
using NorbeRex.Lun27C.ViewModel;
using Orientation = Android.Widget.Orientation;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Fragment whose inputs write edits into the model as the user makes them; no separate save
    /// step appears here.
    /// </summary>
    public class Lun27CCentralFragment : BaseFragment
    {
        CentralViewModel model;

        const int GROUPS_COUNT = 8;
        const int ZONES_COUNT = 64;

        LinearLayout rowUsedGroups, rowStartDisarming;

        public override void OnResume()
        {
            base.OnResume();
            // The "resume" flag defaults to true when absent and is cleared below, so the model is
            // updated and the views built only on the first resume with a given Arguments bundle;
            // later resumes return early rather than add a second set of rows.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }

            Arguments.PutBoolean("resume", false);

            try
            {
                model = currentViewModel as CentralViewModel;
                ul.Tag = "Lun27CCentralFragment";
                if (model != null)
                {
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
            // The cell weights below (1, 1, 0.75 and 1.25) add up to the 4f passed here.
            LinearLayout dataLayout = UIHelper.CreateRow(MainActivity.Context, 4f);

            View typeText;
            dataLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.ControlPanelType + ": ", 1, out typeText));
            ((TextView)typeText).Gravity = GravityFlags.Right;

            SpinnerAdapter spinnerAdapterType = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.TypeCentralList);
            View spinnerType = UIHelper.CreateDefaultSpinner(MainActivity.Context, spinnerAdapterType, model.TypeCentralList.IndexOf(model.TypeCentral), (sender, e) =>
            {
                // Writes only when the chosen position differs from the index of the current
                // TypeCentral, so selecting the value already in place changes nothing.
                if (e.Position != model.TypeCentralList.IndexOf(model.TypeCentral))
                {
                    model.TypeCentral = model.TypeCentralList[e.Position];
                    // A new panel type can change which optional rows apply, so visibility is read
                    // again from the model right after the assignment.
                    SetUIVisibility();
                }
            });

            LinearLayout layoutType = UIHelper.CreateCellLayout(MainActivity.Context, 1, spinnerType);
            layoutType.SetGravity(GravityFlags.Left);
            dataLayout.AddView(layoutType);

            View nameText;
            dataLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Description + ": ", 0.75f, out nameText));
            ((TextView)nameText).Gravity = GravityFlags.Right;

            View editName;
            dataLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.ObjectNameSMS, 1.25f, Android.Text.InputTypes.ClassText, 20, (sender, e) =>
            {
                model.ObjectNameSMS = e.Text.ToString();
            }, out editName));
            ((EditText)editName).Gravity = GravityFlags.Left;

            mainNonScrolledLayout.AddView(dataLayout);

            rowStartDisarming = UIHelper.CreateRow(MainActivity.Context, 1f);
            rowStartDisarming.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Languages.Language.StartDisarming,
                model.StartDisarm, (sender, e) => { model.StartDisarm = e.IsChecked; }, false));
            mainNonScrolledLayout.AddView(rowStartDisarming);

            // The label and the spinner each take weight 1, which matches the 2f given to the row.
            rowUsedGroups = UIHelper.CreateRow(MainActivity.Context, 2f);

            View usedGroupsText;
            rowUsedGroups.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.UsedGroups + ":  ", 1f, out usedGroupsText));
            ((TextView)usedGroupsText).Gravity = GravityFlags.Right;

            View usedGroupCount = UIHelper.CreateDefaultSpinner(MainActivity.Context,
                UIHelper.GetSpinnerAdapter(MainActivity.Context, model.UseGroupList), model.UseGroupList.IndexOf(model.UseGroup), (sender, e) =>
                {
                    if (e.Position != model.UseGroupList.IndexOf(model.UseGroup))
                    {
                        model.UseGroup = model.UseGroupList[e.Position];
                    }
                });

            LinearLayout layoutUsedGroups = UIHelper.CreateCellLayout(MainActivity.Context, 1, usedGroupCount);
            layoutUsedGroups.SetGravity(GravityFlags.Left);

            rowUsedGroups.AddView(layoutUsedGroups);
            mainNonScrolledLayout.AddView(rowUsedGroups);

            // Must run after both rowUsedGroups and rowStartDisarming are assigned above, because
            // it reads them without a null check.
            SetUIVisibility();

            CreateUI();
            base.LoadDataFromModel();
        }

        void SetUIVisibility()
        {
            // Only the exact string "Visible" shows a row; any other value, null included, gives
            // Gone, so the row also takes no space in the layout.
            rowUsedGroups.Visibility = model.VisibleUsedGroups == "Visible" ? ViewStates.Visible : ViewStates.Gone;
            rowStartDisarming.Visibility = model.VisibleStartDisarming == "Visible" ? ViewStates.Visible : ViewStates.Gone;
        }

        void CreateUI()
        {
            Context context = MainActivity.Context;
            Orientation or = Orientation.Horizontal;
            List<RadioButtonItem> items = new List<RadioButtonItem>
            {
                new RadioButtonItem(Languages.Language.GroupsDescription, true, true, GravityFlags.CenterVertical, (sender, e) =>
                {
                    if (e.IsChecked)
                    {
                        // Each time an option becomes checked, the editors in ul are discarded and
                        // rebuilt for that set: 8 group texts or 64 zone texts.
                        CreateScrollLayout(GROUPS_COUNT, "GroupSmsText");
                    }
                }),
                new RadioButtonItem(Languages.Language.ZoneDescriptions, false, true, GravityFlags.CenterVertical, (sender, e) =>
                {
                    if (e.IsChecked)
                    {
                        CreateScrollLayout(ZONES_COUNT, "ZoneSmsText");
                    }
                })
            };

            View radioGroup = UIHelper.CreateRadioGroup(context, or, items);
            ((RadioGroup)radioGroup).SetGravity(GravityFlags.CenterHorizontal);
            radioGroup.SetBackgroundColor(Color.White);
            mainNonScrolledLayout.AddView(radioGroup);
        }

        void CreateScrollLayout(int itemsCount, string propName)
        {
            // Clearing ul first keeps a switch between groups and zones from stacking two editor
            // lists.
            ul.RemoveAllViews();

            ScrollView scrollView = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out LinearLayout myScrolledLayout);

            // Each row holds two entries, item i and item i + itemsCount / 2, so the list forms
            // two columns. With 8 groups there are 4 rows: row 1 pairs #1 with #5 and row 4 pairs
            // #4 with #8. With 64 zones there are 32 rows, pairing #1 with #33 and so on; the
            // weights 0.5, 1.5, 0.5 and 1.5 fill the row's 4f.
            for (int i = 1; i <= itemsCount / 2; i++)
            {
                LinearLayout row1 = UIHelper.CreateRow(MainActivity.Context, 4f);
                row1.AddView(UIHelper.CreateTextCell(MainActivity.Context, "#" + i, 0.5f));

                // The property name is built from the prefix and the number, for example
                // "GroupSmsText3" or "ZoneSmsText40". The cast below requires that property to
                // hold a string.
                object propValue1 = MainHelper.GetPropValue(model, propName + i, out PropertyInfo propInfo1);
                row1.AddView(UIHelper.CreateEditCell(MainActivity.Context, (string)propValue1, 1.5f, Android.Text.InputTypes.ClassText, 20,
                    (sender, e) =>
                    {
                        // propInfo1 and propInfo2 are declared inside the loop body, so each
                        // callback captures the PropertyInfo for its own numbered property.
                        propInfo1.SetValue(model, e.Text.ToString(), null);
                    }));

                row1.AddView(UIHelper.CreateTextCell(MainActivity.Context, "#" + (i + itemsCount / 2), 0.5f));

                object propValue2 = MainHelper.GetPropValue(model, propName + (i + itemsCount / 2), out PropertyInfo propInfo2);
                row1.AddView(UIHelper.CreateEditCell(MainActivity.Context, (string)propValue2, 1.5f, Android.Text.InputTypes.ClassText, 20,
                    (sender, e) =>
                    {
                        propInfo2.SetValue(model, e.Text.ToString(), null);
                    }));
                myScrolledLayout.AddView(row1);
            }

            ul.AddView(scrollView);
        }
    }
}
