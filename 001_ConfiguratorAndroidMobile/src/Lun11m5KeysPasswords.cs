/*
 * Builds an Android page for editing the key and password entries of a KeysPasswordsViewModel, as
 * a table of rows shown 32 at a time through a page spinner, or all at once when a group other
 * than the first is chosen. OnResume runs the setup once, guarded by a flag in the fragment
 * arguments. LoadDataFromModel then builds the filter row and column headers and starts row
 * creation on a background task. Rows are built off the UI thread and attached through
 * RunOnUiThread. Each row's cells write accepted input straight back into its
 * KeyPasswordViewModel, and a zoom cell opens a dialog of 16 group checkboxes bound by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun11Mod5.ViewModel;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.USBDevice;
using Configurator.CommonViewModel;
using Languages;

namespace Configurator.AndroidMobile
{
    public class Lun11m5KeysPasswords : BaseFragment, ITableFragmentListener
    {
        private const int KEYS_WEIGHT_SUM = 10;
        /// <summary>
        /// Sets the size of the page list: 512 / 32 gives 16 pages, while LoadData still bounds
        /// each page by the model's real entry count.
        /// </summary>
        private const int TOTAL_KEYPASS_CNT = 512;
        private KeysPasswordsViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // The flag defaults to true when absent, so the first resume builds the page; clearing
            // it stops later resumes from adding the filter row and headers a second time.
            if (Arguments.GetBoolean("resume", true) == false)
            {
                return;
            }
            Arguments.PutBoolean("resume", false);
            try
            {
                // If the view model is not a KeysPasswordsViewModel, model stays null and no rows
                // are loaded; any exception during setup is caught and ignored.
                model = currentViewModel as KeysPasswordsViewModel;
                ul.Tag = "KeysPasswordsViewModel";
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

        protected override void LoadDataFromModel()
        {
            // This loader is hidden by the callback of the initial background load started below.
            ShowLoader();
            var displayList = GetDisplayCountList();
            LinearLayout displayRow = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            displayRow.SetPadding(5, 5, 5, 5);

            // Declared before the group spinner so its handler can capture them; they are assigned
            // only after that spinner exists, hence the null check inside the handler.
            View displayText = null;
            View displaySpinner = null;
            // Holds the name of the page currently shown, which both handlers compare against so
            // that selecting the already shown page does nothing.
            string displayCnt = displayList.First().Name;
            View title = UIHelper.CreateText(MainActivity.Context, Language.DisplayForGroup);
            title.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            displayRow.AddView(title);
            SpinnerAdapter sgAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.SelectGroupsList);
            View sgSpinner = UIHelper.CreateSpinner(MainActivity.Context, sgAdapter, model.SelectGroupsList.IndexOf(model.SelectGroup),
                (sender, e) =>
                {
                    // Choosing the group that is already selected does not trigger a reload.
                    if (e.Position != model.SelectGroupsList.IndexOf(model.SelectGroup))
                    {
                        model.SelectGroup = model.SelectGroupsList[e.Position];
                        if (displayText != null && displaySpinner != null)
                        {
                            // The page chooser only applies to the first group; Invisible hides it
                            // but keeps its space in the row.
                            displayText.Visibility = e.Position == 0 ? ViewStates.Visible : ViewStates.Invisible;
                            displaySpinner.Visibility = e.Position == 0 ? ViewStates.Visible : ViewStates.Invisible;
                        }
                        ShowLoader();
                        ul.RemoveAllViews();
                        Task.Factory.StartNew(() =>
                        {
                            // Any group past the first loads every entry with the -1 marker; the
                            // first group resets to the "1-32" page and loads indexes 0 to 31.
                            if (e.Position > 0)
                            {
                                LoadData(-1);
                            }
                            else
                            {
                                // The page spinner's handler then sees page 1 as shown and loads nothing.
                                displayCnt = displayList.First().Name;
                                ((Activity)MainActivity.Context).RunOnUiThread(() => { ((Spinner)displaySpinner).SetSelection(0); });
                                LoadData(0);
                            }
                            ((Activity)MainActivity.Context).RunOnUiThread(() => { HideLoader(); });
                        });
                    }
                });
            sgSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            displayRow.AddView(sgSpinner);

            displayText = UIHelper.CreateText(MainActivity.Context, Language.Display);
            displayText.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            displayRow.AddView(displayText);
            SpinnerAdapter dAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, displayList.Select(d => d.Name).ToList());
            displaySpinner = UIHelper.CreateSpinner(MainActivity.Context, dAdapter, displayList.Select(d => d.Name).ToList().IndexOf(displayCnt),
                (sender, e) =>
                {
                    // Comparing against displayCnt skips the reload when the chosen page is the
                    // one already on screen.
                    if (e.Position != displayList.Select(d => d.Name).ToList().IndexOf(displayCnt))
                    {
                        displayCnt = displayList[e.Position].Name;

                        ul.RemoveAllViews();
                        Task.Factory.StartNew(() =>
                        {
                            // Min is the zero-based start index, so picking the third page
                            // ("65-96") gives Min 64 and shows indexes 64 to 95.
                            LoadData(displayList[e.Position].Min);
                            ((Activity)MainActivity.Context).RunOnUiThread(() => { HideLoader(); });
                        });
                    }
                });
            displaySpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            displayRow.AddView(displaySpinner);
            mainNonScrolledLayout.AddView(displayRow);

            // Header weights add up to 10 (0.5 + 3 + 1.5 + 2 + 2 + 1), the same sum and order as
            // the cells in CreateRowData, so header and data columns line up.
            CreateHeaders();

            Task.Factory.StartNew(() =>
            {
                // The first load always shows the first page, matching the page spinner's initial
                // selection.
                LoadData(displayList.First().Min);
                ((Activity)MainActivity.Context).RunOnUiThread(() => { HideLoader(); });
            });

            base.LoadDataFromModel();
        }
        private void CreateHeaders()
        {
            var headRow = UIHelper.CreateHeaderRow(MainActivity.Context, 10);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headRow, Language.No_, 0.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headRow, Language.Key, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headRow, Language.Code, 1.5f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headRow, Language.ForceUserCode, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headRow, Language.PhoneNumber, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headRow, string.Empty, 1);
            mainNonScrolledLayout.AddView(headRow);
        }
        private void LoadData(int minCnt)
        {
            // -1 means every entry in LstKeysPass, with no page limit.
            if (minCnt == -1)
            {
                foreach (var keysPass in model.LstKeysPass)
                {
                    CreateRowData(keysPass);
                }
            }
            else
            {
                // Indexes past the end of the list are skipped, so with 40 entries and minCnt 32
                // only rows 32 to 39 appear.
                for (int i = minCnt; i < minCnt + 32; i++)
                {
                    if (model.LstKeysPass.Count > i)
                    {
                        KeyPasswordViewModel keysPass = model.LstKeysPass[i];
                        CreateRowData(keysPass);
                    }
                }
            }
        }

        private void CreateRowData(KeyPasswordViewModel keysPass)
        {
            // Runs on a background task: the views are created here but the finished row is
            // attached on the UI thread at the end.
            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 10);
            dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, keysPass.Number.ToString(), 0.5f));
            View keyEdit = null;
            var keyEditLayout = UIHelper.CreateRow(MainActivity.Context, 3);
            // The key accepts up to 8 characters; the model only takes the text when it is empty
            // or passes HexValueARule, so rejected text stays in the box while the model keeps its
            // last value.
            keyEditLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.ButtonKey, 2, InputTypes.ClassText, 8,
                (sender, e) =>
                {
                    if (string.IsNullOrEmpty(e.Text.ToString()) || ValidateHelper.HexValueARule(sender as EditText, CultureInfo.CurrentUICulture))
                    {
                        keysPass.ButtonKey = e.Text.ToString();
                    }
                }, out keyEdit));
            View readButton = null;
            keyEditLayout.AddView(UIHelper.CreateButtonCell(MainActivity.Context, "R", 1,
                (o, e) =>
                {
                    // Reading only starts when the edit box exists and
                    // Workspace.IsCanReadImeiOrKey allows it; the device read itself runs off the
                    // UI thread.
                    if (keyEdit != null && Workspace.IsCanReadImeiOrKey)
                    {
                        Task.Factory.StartNew(async () =>
                        {
                            uint keyRes = await USBDeviceMonitor.GetInstance(MainActivity.Context).ReadKeyAsync();
                            ((Activity)MainActivity.Context).RunOnUiThread(() =>
                            {
                                // Both this result and 0 below leave the key field and model
                                // unchanged.
                                if (keyRes == uint.MaxValue)
                                {
                                    return;
                                }

                                if (keyRes==0)
                                {
                                    return;
                                }

                                // Formats as uppercase hex without leading zeros, so 0x00001A2B
                                // becomes "1A2B".
                                keysPass.ButtonKey = keyRes.ToString("X");
                                ((EditText)keyEdit).Text = keysPass.ButtonKey;
                            });
                        });
                    }
                }, out readButton));

            LinearLayout keyEditLayoutParent =
                UIHelper.CreateCellLayout(MainActivity.Context, 3, keyEditLayout);
            dataRow.AddView(keyEditLayoutParent);

            View userEdit = null;
            // A four-digit numeric code masked as a password; the model updates only when the
            // field is empty or exactly passes the length check of 4.
            dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.UserCode, 1.5f, InputTypes.ClassNumber | InputTypes.NumberVariationPassword, 4,
                (sender, e) =>
                {
                    if (string.IsNullOrEmpty(e.Text.ToString()) || ValidateHelper.ValidateLength(sender as View, 4))
                    {
                        keysPass.UserCode = e.Text.ToString();
                    }
                }, out userEdit));
            ((EditText)userEdit).TransformationMethod = new PasswordTransformationMethod();
            View forceEdit = null;
            dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.ForceUserCode, 2, InputTypes.ClassNumber | InputTypes.NumberVariationPassword, 4,
                (sender, e) =>
                {
                    if (string.IsNullOrEmpty(e.Text.ToString()) || ValidateHelper.ValidateLength(sender as View, 4))
                    {
                        keysPass.ForceUserCode = e.Text.ToString();
                    }
                }, out forceEdit));
            ((EditText)forceEdit).TransformationMethod = new PasswordTransformationMethod();

            // The phone number, up to 15 digits, is stored with no further validation.
            dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.MobilePhone, 2, InputTypes.ClassNumber, 15,
                (sender, e) =>
                {
                    keysPass.MobilePhone = e.Text.ToString();
                }));
            dataRow.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.ic_zoom, 1,
                (sender, e) =>
                {
                    // A new dialog is built on each tap, bound to this row's entry, so its
                    // checkboxes show that entry's current group flags.
                    TableFragment tableFragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateGroupsTableHeaderLayout(),
                        CreateGroupsTableDataLayout(keysPass));
                    tableFragment.Show(((FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);

                }));
            ((Activity)MainActivity.Context).RunOnUiThread(() => { ul.AddView(dataRow); });
        }

        private View CreateGroupsTableDataLayout(KeyPasswordViewModel keysPass)
        {
            LinearLayout dataRow;
            // Groups scroll
            ScrollView scrGroups = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out dataRow);

            // Groups content
            LinearLayout dataRow0 = UIHelper.CreateRow(MainActivity.Context, 16);
            // Reads properties Group1 to Group16 by name; the cast assumes each one is a bool.
            // engPropInfo is declared inside the loop, so each checkbox closure keeps its own
            // property.
            for (int i = 1; i <= 16; i++)
            {
                PropertyInfo engPropInfo;
                var val = MainHelper.GetPropValue(keysPass, $"Group{i}", out engPropInfo);
                dataRow0.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, "", (bool)val, 1,
                    (sender, e) =>
                    {
                        // Each toggle writes straight to the entry, with no separate save step in
                        // the dialog.
                        engPropInfo.SetValue(keysPass, e.IsChecked);

                    }));
            }
            dataRow.AddView(dataRow0);

            return scrGroups;
        }

        private View CreateGroupsTableHeaderLayout()
        {
            LinearLayout headRow = UIHelper.CreateHeaderRow(MainActivity.Context, 16);
            // Sixteen header cells of weight 1 fill the 16-weight row, lining up with the checkbox
            // cells of the same weight.
            for (int i = 1; i <= 16; i++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headRow, i.ToString(), 1);
            }
            return headRow;
        }

        private List<DisplayKeysCount> GetDisplayCountList()
        {
            // 512 / 32 gives 16 pages: i = 0 yields name "1-32" with Min 0, and i = 15 yields
            // "481-512" with Min 480; names count from 1 while Min is a zero-based index.
            var displayCnt = TOTAL_KEYPASS_CNT / 32;
            var dispList = new List<DisplayKeysCount>();
            for (int i = 0; i < displayCnt; i++)
            {
                var name = $"{i * 32 + 1}-{i * 32 + 32}";
                var min = i * 32;
                dispList.Add(new DisplayKeysCount { Name = name, Min = min });
            }
            return dispList;
        }

        /// <summary>
        /// Nothing is needed on close because the checkbox handlers have already written every
        /// change into the entry.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
        }
    }
}
