/*
 * Builds a paged, editable table of key and password entries from a KeysPasswordsViewModel and
 * writes each edit straight back into that model. OnResume fetches the model and calls
 * LoadDataFromModel. That method builds a toolbar with a group selector and a range selector, adds
 * the column headers, then fills rows on background tasks through LoadData and CreateRowData. Row
 * views are built off the UI thread, and only the final AddView is posted back to it. A settings
 * icon on each row opens a dialog built by the two CreateGroupsTable methods to edit that entry's
 * group flags and description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;

using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;

using Languages;

using NorbeRex.Lun25Mod2.ViewModel;

namespace Configurator.AndroidMobile
{
    class Lun25m2KeysPasswordsFragment : BaseFragment, Interfaces.ITableFragmentListener
    {
        /// <summary>
        /// Total layout weight of one row; the header cells and the row cells both split these 10
        /// units the same way so the columns line up.
        /// </summary>
        private const int KEYS_WEIGHT_SUM = 10;
        /// <summary>
        /// Number of entries the range selector covers; divided by the page size of 32 this gives 8
        /// ranges.
        /// </summary>
        private const int TOTAL_KEYPASS_CNT = 256;

        /// <summary>
        /// Set in OnResume from currentViewModel; every row closure writes back into the entries of
        /// its LstKeysPass.
        /// </summary>
        private KeysPasswordsViewModel model;
        
        /// <summary>
        /// Builds the screen only on the first resume: the "resume" argument defaults to true, is
        /// then stored as false, and later resumes return early so existing rows are not
        /// duplicated.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);
            // Any exception during update or loading is swallowed, leaving the screen as far as it
            // got.
            try
            {
                model = currentViewModel as KeysPasswordsViewModel;
                ul.Tag = "Lun25m2KeysPasswordsFragment";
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
            // The loader stays visible until the first background load posts HideLoader.
            ShowLoader();
         
            List<DisplayKeysCount> displayList = GetDisplayCountList();

            LinearLayout t = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            t.SetPadding(5, 5, 5, 5);

            // Declared before the group spinner so its listener can capture them; they are
            // assigned only after that spinner exists, hence the null check inside the listener.
            Android.Views.View displayText = null;
            Android.Views.View displaySpinner = null;

            Android.Views.View dG = UIHelper.CreateText(MainActivity.Context, Language.DisplayForGroup);
            dG.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            t.AddView(dG);
            SpinnerAdapter adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.SelectGroupsList);
            View spinner = UIHelper.CreateSpinner(MainActivity.Context, adapter, model.SelectGroupsList.IndexOf(model.SelectGroup), (s, e) =>
            {
                // Acts only when the chosen group differs from the current one, so a selection
                // event for the current group does not rebuild the table.
                if (e.Position != model.SelectGroupsList.IndexOf(model.SelectGroup))
                {
                    model.SelectGroup = model.SelectGroupsList[e.Position];

                    if (displayText != null && displaySpinner != null)
                    {
                        // Index 0 of the group list keeps the range selector visible and paged;
                        // any other group hides it because every entry is shown at once.
                        displayText.Visibility = e.Position == 0 ? ViewStates.Visible : ViewStates.Invisible;
                        displaySpinner.Visibility = e.Position == 0 ? ViewStates.Visible : ViewStates.Invisible;
                    }
                    
                    ShowLoader();
                    ul.RemoveAllViews();
                    Task.Factory.StartNew(() =>
                    {
                        // A non-first group loads every entry (-1); the first group resets the
                        // range selector to its first item and loads the first page from index 0.
                        if (e.Position > 0)
                        {
                            LoadData(-1);
                        }
                        else
                        {
                            (MainActivity.Context as Android.App.Activity).RunOnUiThread(() => (displaySpinner as Spinner).SetSelection(0));
                            LoadData(0);
                        }
                        (MainActivity.Context as Android.App.Activity).RunOnUiThread(() =>
                        {
                            HideLoader();
                        });
                    });
                }
            });
            spinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            t.AddView(spinner);
            displayText = UIHelper.CreateText(MainActivity.Context, Language.Display);
            displayText.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            t.AddView(displayText);
            // Tracks the currently shown range by name so the range listener can skip re-selecting
            // the same page.
            string displayCnt = displayList.First().Name;
            SpinnerAdapter cntAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, displayList.Select(d => d.Name).ToList());
            displaySpinner = UIHelper.CreateSpinner(MainActivity.Context, cntAdapter, displayList.Select(d => d.Name).ToList().IndexOf(displayCnt), (s, e) =>
            {
                if (e.Position != displayList.Select(d => d.Name).ToList().IndexOf(displayCnt))
                {
                    // Records the new range and reloads only its 32 rows, starting at that range's
                    // zero-based Min.
                    displayCnt = displayList[e.Position].Name;
                    ul.RemoveAllViews();
                    Task.Factory.StartNew(() =>
                    {
                        LoadData(displayList[e.Position].Min);
                        (MainActivity.Context as Android.App.Activity).RunOnUiThread(() =>
                        {
                            HideLoader();
                        });
                    });
                }
            });
            displaySpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            t.AddView(displaySpinner);
            mainNonScrolledLayout.AddView(t);

            // Headers go into the non-scrolling layout above ul, so they stay fixed while rows are
            // added and removed below.
            CreateHeaders();
            Task.Factory.StartNew(() => 
            {
                LoadData(displayList.First().Min);
                (MainActivity.Context as Android.App.Activity).RunOnUiThread(() =>
                {
                    HideLoader();
                });
            });

            base.LoadDataFromModel();
        }

        private void CreateHeaders()
        {
            // Weights out of 10: No 0.5, Key 3, Code 1.5, Force code 2, Phone 2, settings icon 1,
            // which totals 10.
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, KEYS_WEIGHT_SUM);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, KEYS_WEIGHT_SUM / 20.0f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Key, KEYS_WEIGHT_SUM * 3 / 10.0f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Code, KEYS_WEIGHT_SUM * 15 / 100.0f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ForceUserCode, KEYS_WEIGHT_SUM * 2 / 10.0f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.PhoneNumber, KEYS_WEIGHT_SUM * 2 / 10.0f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, string.Empty, KEYS_WEIGHT_SUM / 10.0f);

            mainNonScrolledLayout.AddView(headerRow);
        }

        /// <summary>
        /// minCnt -1 means all entries; otherwise it is the zero-based start of a 32-entry window.
        /// </summary>
        private void LoadData(int minCnt)
        {
            if (minCnt == -1)
            {
                foreach (KeyPasswordViewModel keysPass in model.LstKeysPass)
                {
                    CreateRowData(keysPass);
                }
            }
            else
            {
                // The window is [minCnt, minCnt+32), and indexes past the list end are skipped.
                // For example, minCnt 96 with 100 entries creates rows 96 to 99 only.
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
            // Runs on a background thread; the finished row is attached to ul through
            // RunOnUiThread at the end.
            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, KEYS_WEIGHT_SUM);

            dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, keysPass.Number.ToString(), KEYS_WEIGHT_SUM / 20.0f));
            View keyEdit = null;
            // Nested row taking the Key column's weight of 3, split into a text field of weight 2
            // and a read button of weight 1.
            LinearLayout kR = UIHelper.CreateRow(MainActivity.Context, KEYS_WEIGHT_SUM * 3 / 10);
            kR.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.ButtonKey, KEYS_WEIGHT_SUM * 2 / 10.0f, InputTypes.ClassText, 8, (sender, e) =>
            {
                // The key field allows up to 8 characters; an empty value or one passing the hex
                // check is stored, and anything else leaves the model unchanged.
                if (string.IsNullOrEmpty(e.Text?.ToString()) || ValidateHelper.HexValueARule(sender as EditText, System.Globalization.CultureInfo.CurrentUICulture))
                {
                    keysPass.ButtonKey = e.Text.ToString();
                }
            }, out keyEdit));
            kR.AddView(UIHelper.CreateButtonCell(MainActivity.Context, "R", 1, (o, e) =>
            {
                // Reads a key from the USB device only when Workspace.IsCanReadImeiOrKey is set.
                if (keyEdit != null && Workspace.IsCanReadImeiOrKey)
                {
                    Task.Factory.StartNew(async () =>
                    {
                        uint keyRes = await USBDevice.USBDeviceMonitor.GetInstance(MainActivity.Context).ReadKeyAsync();
                        (MainActivity.Context as Android.App.Activity).RunOnUiThread(() =>
                        {
                            // uint.MaxValue and 0 are treated as no key read; any other value is
                            // stored as uppercase hex, e.g. 6699 becomes "1A2B".
                            if (keyRes == uint.MaxValue || keyRes == 0) return;
                            keysPass.ButtonKey = keyRes.ToString("X");
                            (keyEdit as EditText).Text = keysPass.ButtonKey;
                        });
                    });
                }
            }, out View reRKB));
            LinearLayout kRC = UIHelper.CreateCellLayout(
                MainActivity.Context,
                KEYS_WEIGHT_SUM * 3 / 10,
                kR);
            dataRow.AddView(kRC);
            Android.Views.View userCodeE = null;
            dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.UserCode, KEYS_WEIGHT_SUM * 15 / 100.0f, InputTypes.ClassNumber | InputTypes.NumberVariationPassword, 4, (sender, e) =>
            {
                // User code is a masked numeric field of up to 4 characters; it is stored when
                // empty or when ValidateLength with 4 passes.
                if (string.IsNullOrEmpty(e.Text?.ToString()) || ValidateHelper.ValidateLength(sender as View, 4))
                {
                    keysPass.UserCode = e.Text.ToString();
                }
            }, out userCodeE));
            (userCodeE as EditText).TransformationMethod = new PasswordTransformationMethod();
            Android.Views.View forceUserCodeE = null;
            dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.ForceUserCode, KEYS_WEIGHT_SUM * 2 / 10.0f, InputTypes.ClassNumber | InputTypes.NumberVariationPassword, 4, (sender, e) =>
            {
                // Same rule as the user code: empty, or a value passing the 4-character length
                // check.
                if (string.IsNullOrEmpty(e.Text?.ToString()) || ValidateHelper.ValidateLength(sender as View, 4))
                {
                    keysPass.ForceUserCode = e.Text.ToString();
                }
            }, out forceUserCodeE));
            (forceUserCodeE as EditText).TransformationMethod = new PasswordTransformationMethod();
            // Phone number is numeric, up to 15 characters, and stored on every change with no
            // further check.
            dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.MobilePhone, KEYS_WEIGHT_SUM * 2 / 10.0f, InputTypes.ClassNumber, 15, (sender, e) =>
            {
                keysPass.MobilePhone = e.Text.ToString();
            }));
            dataRow.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.settings, KEYS_WEIGHT_SUM / 10.0f, (sender, e) =>
            {
                // Opens a dialog holding this entry's group checkboxes and description, built
                // fresh on each tap.
                TableFragment fragment = new TableFragment(sender as View, string.Empty, TableFragment.TAG, CreateGroupsTableHeaderLayout(), CreateGroupsTableDataLayout(keysPass));
                fragment.Show((MainActivity.Context as Android.Support.V4.App.FragmentActivity).SupportFragmentManager, TableFragment.TAG);
            }));
            (MainActivity.Context as Android.App.Activity).RunOnUiThread(() =>
            {
                ul.AddView(dataRow);
            });

        }

        private View CreateGroupsTableHeaderLayout()
        {
            // Weight sum 4: columns "1" and "2" take 1 each and the description takes 2, matching
            // CreateGroupsTableDataLayout.
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 4);

            for (int i = 1; i <= 2; i++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, i.ToString(), 1);
            }
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.UserDescription, 2);

            return headerRow;
        }

        private View CreateGroupsTableDataLayout(KeyPasswordViewModel keysPass)
        {
            ScrollView scrollView = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out LinearLayout scrollInternalLayout);

            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 4);

            // Reads Group1 and Group2 by reflection and casts them to bool, so both properties
            // must exist and be bool.
            for (int i = 1; i <= 2; i++)
            {
                object value = MainHelper.GetPropValue(keysPass, $"Group{i}", out PropertyInfo p);
                dataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)value, 1, (sender, e) =>
                {
                    // Each iteration declares its own p, so each checkbox sets its own GroupN
                    // property on the entry.
                    p.SetValue(keysPass, e.IsChecked, null);
                }, out View checkbox));

                // IfGroupNEnable decides whether that group's checkbox can be changed; its current
                // value is still shown.
                object gEnableValue = MainHelper.GetPropValue(keysPass, $"IfGroup{i}Enable");
                checkbox.Enabled = (bool)gEnableValue;
            }
            // Description allows up to 15 characters and is written back on every change.
            dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.TextUserDescription, 2, InputTypes.ClassText, 15, (sender, e) =>
            {
                keysPass.TextUserDescription = e.Text.ToString();
            }));

            scrollInternalLayout.AddView(dataRow);
            return scrollView;
        }

        /// <summary>
        /// Builds the range choices. For example, i=0 gives "1-32" with Min 0 and i=7 gives
        /// "225-256" with Min 224; names are one-based while Min is a zero-based list index.
        /// </summary>
        private List<DisplayKeysCount> GetDisplayCountList()
        {
            int totalCntPerDisplay = 32;
            int totalDisplays = TOTAL_KEYPASS_CNT / totalCntPerDisplay;

            List<DisplayKeysCount> displayKeysCounts = new List<DisplayKeysCount>();
            for (int i = 0; i < totalDisplays; i++)
            {
                string key = $"{i * totalCntPerDisplay + 1}-{i * totalCntPerDisplay + totalCntPerDisplay}";
                displayKeysCounts.Add(new DisplayKeysCount { Name = key, Min = i * totalCntPerDisplay });
            }

            return displayKeysCounts;
        }

        #region ITableFragmentListener realization

        /// <summary>
        /// Nothing to do on close, because the dialog's checkboxes and field already wrote their
        /// values into the entry.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
        }

        #endregion
    }
}
