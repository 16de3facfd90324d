/*
 * Shows a table of key and password entries from a KeysPasswordsViewModel, with a top bar holding
 * a group spinner and a block spinner that picks one of 16 ranges of 32 entries. LoadDataFromModel
 * builds the top bar and header, then LoadData creates rows on a background task and CreateRowData
 * posts each finished row to the scrolling layout on the UI thread; the loader is hidden when the
 * task ends. Choosing a group other than the first hides the block controls and lists every entry,
 * while the first group returns to the first block. Each row writes edits back to its
 * KeyPasswordViewModel, and a help icon opens a 16-column table of group checkboxes.
 */
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.USBDevice;
using Languages;
using NorbeRex.Lun11Mod8.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Configurator.AndroidMobile
{
    public class Lun11m8KeysPasswords : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Sum of the header weights 0.5+3+1.5+2+1, shared by the header and every data row.
        /// </summary>
        const int KEYS_WEIGHT_SUM = 8;

        const int TOTAL_KEYPASS_CNT = 512;

        KeysPasswordsViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // Builds the view on the first resume only: the flag defaults to true and is cleared
            // at once.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }

            Arguments.PutBoolean("resume", false);

            try
            {
                this.model = this.currentViewModel as KeysPasswordsViewModel;

                this.ul.Tag = "KeysPasswordsViewModel";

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

        protected override void LoadDataFromModel()
        {
            this.ShowLoader();

            var displayList = GetDisplayCountList();

            LinearLayout topLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            topLayout.SetPadding(5, 5, 5, 5);
            View displayText = null;
            View displaySpinner = null;
            // Tracks the block shown; both spinner handlers compare against it so a selection of
            // the block already shown does not reload the table.
            string selectDisplayCnt = displayList.First().Name;

            View groupSpinner;
            View groupText = UIHelper.CreateText(MainActivity.Context, Language.DisplayForGroup);
            groupText.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            topLayout.AddView(groupText);
            SpinnerAdapter spinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, this.model.SelectGroupsList);
            // displayText and displaySpinner are still null when this handler is created; they are
            // assigned below and captured by the closure, hence the null check.
            groupSpinner = UIHelper.CreateSpinner(MainActivity.Context, spinnerAdapter, this.model.SelectGroupsList.IndexOf(this.model.SelectGroup), (sender, e) =>
            {
                if (e.Position != this.model.SelectGroupsList.IndexOf(this.model.SelectGroup))
                {
                    this.model.SelectGroup = this.model.SelectGroupsList[e.Position];

                    if (displayText != null && displaySpinner != null)
                    {
                        // Blocks apply to the first group only, so the block label and spinner are
                        // hidden for any other group.
                        displayText.Visibility = e.Position == 0 ? ViewStates.Visible : ViewStates.Invisible;
                        displaySpinner.Visibility = e.Position == 0 ? ViewStates.Visible : ViewStates.Invisible;
                    }

                    this.ShowLoader();
                    // Old rows are removed on the UI thread before the background task queues new
                    // ones, so the two sets do not mix.
                    this.ul.RemoveAllViews();
                    Task.Factory.StartNew(() =>
                    {
                        // A position above 0 lists every entry through LoadData(-1); position 0
                        // goes back to the first block.
                        if (e.Position > 0)
                        {
                            LoadData(-1);
                        }
                        else
                        {
                            // The block spinner's handler then sees the first block as shown and
                            // loads nothing.
                            selectDisplayCnt = displayList.First().Name;
                            ((Android.App.Activity)MainActivity.Context).RunOnUiThread(() =>
                            {
                                ((Spinner)displaySpinner).SetSelection(0);
                            });
                            LoadData(0);
                        }

                        ((Android.App.Activity)MainActivity.Context).RunOnUiThread(() =>
                        {
                            this.HideLoader();
                        });
                    });
                }
            });
            groupSpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            topLayout.AddView(groupSpinner);

            displayText = UIHelper.CreateText(MainActivity.Context, Language.Display);
            displayText.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            topLayout.AddView(displayText);


            SpinnerAdapter displaySpinnerAdapter = UIHelper
                .GetSpinnerAdapter(MainActivity.Context, displayList.Select(d => d.Name).ToList());
            displaySpinner = UIHelper.CreateSpinner(MainActivity.Context, displaySpinnerAdapter,
                displayList.Select(d => d.Name).ToList().IndexOf(selectDisplayCnt),
                (sender, e) =>
                {
                    // As in the group handler, a selection matching selectDisplayCnt is ignored.
                    if (e.Position != displayList.Select(d => d.Name).ToList().IndexOf(selectDisplayCnt))
                    {
                        selectDisplayCnt = displayList[e.Position].Name;

                        this.ul.RemoveAllViews();
                        Task.Factory.StartNew(() =>
                        {
                            // Loads the 32 entries starting at the block's Min, e.g. block "33-64"
                            // has Min 32 and shows indexes 32 to 63.
                            LoadData(displayList[e.Position].Min);
                            ((Android.App.Activity)MainActivity.Context).RunOnUiThread(() =>
                            {
                                this.HideLoader();
                            });
                        });
                    }
                });
            displaySpinner.LayoutParameters = UIHelper.DefaultWrapContentLayoutParam;
            topLayout.AddView(displaySpinner);

            this.mainNonScrolledLayout.AddView(topLayout);

            this.CreateHeaders();
            // The first load shows indexes 0 to 31 off the UI thread; HideLoader is posted back
            // once every row has been queued.
            Task.Factory.StartNew(() =>
            {
                LoadData(displayList.First().Min);
                ((Android.App.Activity)MainActivity.Context).RunOnUiThread(() =>
                {
                    this.HideLoader();
                });
            });

            base.LoadDataFromModel();
        }

        private void CreateHeaders()
        {
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, KEYS_WEIGHT_SUM);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 0.5F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Key, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Code, 1.5F);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ForceUserCode, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, string.Empty, 1);

            this.mainNonScrolledLayout.AddView(headerRow);
        }

        private void LoadData(int minCnt)
        {
            // -1 marks listing every entry regardless of block.
            if (minCnt == -1)
            {
                foreach (var keysPass in this.model.LstKeysPass)
                {
                    this.CreateRowData(keysPass);
                }
            }
            else
            {
                // Indexes past the end of LstKeysPass are skipped, so a short list shows a partial
                // block; with 40 entries, minCnt 32 gives rows for indexes 32 to 39 only.
                for (int i = minCnt; i < minCnt + 32; i++)
                {
                    if (this.model.LstKeysPass.Count > i)
                    {
                        var keysPass = this.model.LstKeysPass[i];
                        this.CreateRowData(keysPass);
                    }
                }
            }
        }

        private void CreateRowData(KeyPasswordViewModel keysPass)
        {
            // Runs on the background task; the finished row is attached to ul only through
            // RunOnUiThread at the end.
            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, KEYS_WEIGHT_SUM);

            dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, keysPass.Number.ToString(), 0.5F));


            View keyEdit = null;

            LinearLayout keyLayout = UIHelper.CreateRow(MainActivity.Context, 3);
            keyLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.ButtonKey, 2, Android.Text.InputTypes.ClassText, 8, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // Empty text clears ButtonKey; non-empty text is stored only when HexValueARule
                // accepts it, otherwise ButtonKey keeps its last accepted value while the field
                // shows the typed text.
                if (string.IsNullOrEmpty(e.Text.ToString()) || ValidateHelper.HexValueARule(sender as EditText, System.Globalization.CultureInfo.CurrentUICulture))
                {
                    keysPass.ButtonKey = e.Text.ToString();
                }
            }, out keyEdit));


            View btnRead;
            keyLayout.AddView(UIHelper.CreateButtonCell(MainActivity.Context, "R", 1, delegate (object o, EventArgs e)
            {
                // The read is attempted only while Workspace.IsCanReadImeiOrKey is true; otherwise
                // the button does nothing.
                if (keyEdit != null && Workspace.IsCanReadImeiOrKey)
                {
                    Task.Factory.StartNew(async () =>
                    {
                        var keyRes = await USBDeviceMonitor.GetInstance(MainActivity.Context).ReadKeyAsync();

                        ((Android.App.Activity)MainActivity.Context).RunOnUiThread(() =>
                        {
                            // uint.MaxValue and 0 count as no key read and leave the field
                            // unchanged.
                            if (keyRes == uint.MaxValue || keyRes == 0)
                            {
                                return;
                            }
                            // Any other value is stored as uppercase hexadecimal, e.g. 255 becomes
                            // "FF"; setting the field's Text then raises the text change handler,
                            // which validates and stores the same value.
                            keysPass.ButtonKey = keyRes.ToString("X");
                            ((EditText)keyEdit).Text = keysPass.ButtonKey;
                        });
                    });
                }
            }, out btnRead));

            dataRow.AddView(UIHelper.CreateCellLayout(MainActivity.Context, 3, keyLayout));


            View edCode;
            dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.UserCode, 1.5F, Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberVariationPassword, 4, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // Empty text clears UserCode; non-empty text is stored only when ValidateLength
                // accepts it against 4, otherwise the previous code is kept.
                if (string.IsNullOrEmpty(e.Text.ToString()) || ValidateHelper.ValidateLength(sender as View, 4))
                {
                    keysPass.UserCode = e.Text.ToString();
                }
            },
            out edCode));
            ((EditText)edCode).TransformationMethod = new Android.Text.Method.PasswordTransformationMethod();

            View edForceCode;
            dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, keysPass.ForceUserCode, 2, Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberVariationPassword, 4, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // Same rule as the user code, applied to ForceUserCode.
                if (string.IsNullOrEmpty(e.Text.ToString()) || ValidateHelper.ValidateLength(sender as View, 4))
                {
                    keysPass.ForceUserCode = e.Text.ToString();
                }
            },
            out edForceCode));
            ((EditText)edForceCode).TransformationMethod = new Android.Text.Method.PasswordTransformationMethod();

            // The table is built anew on each tap, so its checkboxes show the entry's group flags
            // at that moment.
            dataRow.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.help_icon, 1, delegate (object sender, EventArgs e)
            {
                TableFragment f = new TableFragment(sender as View, string.Empty, TableFragment.TAG,
                                                            CreateGroupsTableHeaderLayout(),
                                                            CreateGroupsTableDataLayout(keysPass));
                f.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, TableFragment.TAG);
            }));

            ((Android.App.Activity)MainActivity.Context).RunOnUiThread(() =>
            {
                this.ul.AddView(dataRow);
            });
        }

        private View CreateGroupsTableDataLayout(KeyPasswordViewModel keysPass)
        {
            View scrlView = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out LinearLayout dataLayout);

            LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 16);
            for (int i = 1; i <= 16; i++)
            {
                PropertyInfo prop;
                // Reads the properties Group1 to Group16 by name through reflection; each must
                // exist and hold a bool for the unboxing cast to succeed.
                object gr = MainHelper.GetPropValue(keysPass, "Group" + i.ToString(), out prop);
                dataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)gr, 1,
                    delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                    {
                        // prop is declared inside the loop, so each checkbox's closure keeps its
                        // own PropertyInfo and writes only its own GroupN property.
                        prop.SetValue(keysPass, e.IsChecked);
                    }));
            }
            dataLayout.AddView(dataRow);

            return scrlView;
        }

        private View CreateGroupsTableHeaderLayout()
        {
            // Sixteen header cells of weight 1, numbered 1 to 16 to match the data row's checkbox
            // columns.
            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 16);
            for (int i = 1; i <= 16; i++)
            {
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, i.ToString(), 1);
            }

            return headerRow;
        }

        private List<DisplayKeysCount> GetDisplayCountList()
        {
            int iterationCnt = 16;
            var displayList = new List<DisplayKeysCount>();
            for (int i = 0; i < iterationCnt; i++)
            {
                // Labels use one-based positions while Min stays zero-based: i = 2 gives "65-96"
                // with Min 64, and i = 15 gives "481-512" with Min 480.
                string name = ((i * 32) + 1).ToString() + "-" + ((i * 32) + 32).ToString();
                displayList.Add(new DisplayKeysCount { Name = name, Min = i * 32 });
            }

            return displayList;
        }

        public void OnTableFragmentClose(View sender)
        {

        }
    }
}
