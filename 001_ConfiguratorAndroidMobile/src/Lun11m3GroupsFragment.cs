/*
 * Builds an editable table of the groups in a GroupsViewModel: a status line and header row, then
 * one row per group with a type spinner, entry and exit delay fields, two password fields and
 * three icon buttons that open dialogs for keys and codes, mobile phones and group settings.
 * OnResume runs the build once per Arguments flag, and LoadDataFromModel creates the header on the
 * calling thread while LoadData builds the rows in a background task and posts each one to the UI
 * thread. Edits are written straight into the group, key and phone view models as they pass
 * validation. When a table dialog reports closing through OnTableFragmentClose, the rows are
 * rebuilt so the icons reflect the new keys and phones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.USBDevice;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Configurator.AndroidMobile
{
    public class Lun11m3GroupsFragment : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Equals the sum of the header and data cell weights: 1 + 3 + 2 + 2 + 2 + 2 + 1 + 1 + 1 =
        /// 15.
        /// </summary>
        private float GROUPS_WEIGHT_SUM = 15f;
        /// <summary>
        /// Lower and upper bounds passed to ValidateInterval for both the entry and exit delay
        /// fields.
        /// </summary>
        private const int GROUPS_ENTRANCE_EXIT_MIN = 0;
        private const int GROUPS_ENTRANCE_EXIT_MAX = 300;
        /// <summary>
        /// Used both as the maximum input length of the password fields and as the length given to
        /// ValidateLength.
        /// </summary>
        private const int GROUPS_PASS_LEN = 4;

        /// <summary>
        /// The key field allows twice this length, 4 * 2 = 8 characters; the user and force codes
        /// use it directly.
        /// </summary>
        private const int GROUP_CODE_LEN = 4;
        /// <summary>
        /// Key dialog weights: 1 + 2 + 2 + 2 + 2 = 9. The phone dialog uses 1 + 2 = 3.
        /// </summary>
        private const float GROUP_KEY_SUM = 9;
        private const float GROUP_PHONE_SUM = 3;

        /// <summary>
        /// Each tag is passed both to the TableFragment constructor and to Show for the same
        /// dialog.
        /// </summary>
        private const string GROUP_KEY_TAG = "GroupKeyTag";
        private const string GROUP_PHONE_TAG = "GroupPhoneKey";

        GroupsViewModel model;


        public override void OnResume()
        {
            base.OnResume();

            // The flag defaults to true when absent, so the first resume builds the screen.
            // Clearing it stops later resumes from appending a second status line and header,
            // because LoadDataFromModel adds to mainNonScrolledLayout without clearing it.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);

            try
            {
                // If the current view model is not a GroupsViewModel, model stays null and nothing
                // is built.
                model = this.currentViewModel as GroupsViewModel;
                ul.Tag = "Lun11M3DeviceViewModel";

                if (model != null)
                {
                    // Refreshes the model before its groups are read for the rows.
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
            // The status text comes from BusEnabled and is colored with the title color when true,
            // red when false.
            View ModemMode = UIHelper.CreateDefaultText(MainActivity.Context, ConvertorHelper.TextForCommentTANConverter(model.BusEnabled, string.Empty));
            ((TextView)ModemMode).SetTextColor(model.BusEnabled ? MainConstants.TITLE_TEXT_COLOR : MainConstants.RED_TEXT_COLOR);
            ((TextView)ModemMode).Gravity = GravityFlags.CenterHorizontal;
            mainNonScrolledLayout.AddView(ModemMode);

            // The loader is shown before the header is built and hidden only after the background
            // LoadData returns.
            ShowLoader();
            CreateHeader();

            Task.Factory.StartNew(() =>
                                       {
                                           LoadData();

                                           MainActivity.Context.RunOnUiThread(() => HideLoader());
                                       });
            // Runs right after the task starts, so it does not wait for the rows to be built.
            base.LoadDataFromModel();
        }

        private void CreateHeader()
        {
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, GROUPS_WEIGHT_SUM);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.GroupType, 3f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.InputFrom, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.OutputFrom, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.AdministratorPassword, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.FirePassword, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, "", 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, "", 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, "", 1f);

            mainNonScrolledLayout.AddView(headerRow);
        }


        private void LoadData()
        {
            // Posted before any row is posted, so old rows are removed before new ones are added.
            // This matters on a rebuild from OnTableFragmentClose.
            MainActivity.Context.RunOnUiThread(() => ul.RemoveAllViews());

            foreach (var group in model.Groups)
            {
                var dataRow = UIHelper.CreateRow(MainActivity.Context, GROUPS_WEIGHT_SUM);

                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, group.Number.ToString(), 1f));

                View groupType;
                var spinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, group.Types);
                // The initial selection is the index of the current Type in Types.
                dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3f, spinnerAdapter, group.Types.IndexOf(group.Type), (sender, e) =>
                {
                    // Ignores a selection equal to the current type, such as the event for the
                    // initial position, so model.Update runs only on a real change.
                    if (e.Position != group.Types.IndexOf(group.Type))
                    {
                        group.Type = group.Types[e.Position];
                        model.Update();
                    }
                }, out groupType));
                groupType.SetPadding(0, 0, 0, 0);

                // Text outside 0..300 is not stored, and the model keeps its previous delay.
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, group.EntryDelay.ToString(), 2f, InputTypes.ClassNumber, 0, (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as View, GROUPS_ENTRANCE_EXIT_MIN, GROUPS_ENTRANCE_EXIT_MAX))
                    {
                        group.EntryDelay = ConvertorHelper.StringToUInt(e.Text.ToString());
                    }
                }));

                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, group.ExitDelay.ToString(), 2f, InputTypes.ClassNumber, 0, (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as View, GROUPS_ENTRANCE_EXIT_MIN, GROUPS_ENTRANCE_EXIT_MAX))
                    {
                        group.ExitDelay = ConvertorHelper.StringToUInt(e.Text.ToString());
                    }
                }));

                // Only text that ValidateLength accepts for length 4 replaces the stored password.
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, group.AdminPassword, 2f, InputTypes.ClassNumber, GROUPS_PASS_LEN, (sender, e) =>
                {
                    if (ValidateHelper.ValidateLength(sender as View, GROUPS_PASS_LEN))
                    {
                        group.AdminPassword = e.Text.ToString();
                    }
                }));

                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, group.FirePassword, 2f, InputTypes.ClassNumber, GROUPS_PASS_LEN, (sender, e) =>
                {
                    if (ValidateHelper.ValidateLength(sender as View, GROUPS_PASS_LEN))
                    {
                        group.FirePassword = e.Text.ToString();
                    }
                }));

                #region Btn

                // The icon is chosen when the row is built, so it changes only when LoadData runs
                // again.
                dataRow.AddView(UIHelper.CreateImageCell(MainActivity.Context, GetKeyImageResourceId(group), 1f, (sender, e) =>
                {

                    // The key table is built from group.Keys at click time, so it shows the
                    // current values each time the dialog opens.
                    DialogFragment groupKeyTableFragment = new TableFragment(sender as View,
                        string.Format(Language.CodesAndKeysOfGroup, group.Number.ToString()),
                        GROUP_KEY_TAG,
                        CreateKeyTableHeaderLayout(),
                        CreateKeyTableDataLayout(group.Keys));
                    groupKeyTableFragment.Show(MainActivity.Context.SupportFragmentManager, GROUP_KEY_TAG);
                }));


                dataRow.AddView(UIHelper.CreateImageCell(MainActivity.Context, GetPhoneImageResourceId(group), 1f, (sender, e) =>
                {
                    DialogFragment groupKeyTableFragment = new TableFragment(sender as View,
                         Language.MobilePhones,
                         GROUP_PHONE_TAG,
                         CreatePhoneTableHeaderLayout(),
                         CreatePhoneTableDataLayout(group.UserMobilePhone));

                    groupKeyTableFragment.Show(MainActivity.Context.SupportFragmentManager, GROUP_PHONE_TAG);
                }));


                // Opens the settings dialog for this group.
                dataRow.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.ICON_settings_out, 1f, (sender, e) =>
                    {
                        var groupInfo = new Lun11m3GroupInfoFragment(group);
                        groupInfo.Show(MainActivity.Context.SupportFragmentManager, Lun11m3GroupInfoFragment.TAG);
                    }));

                #endregion

                // The row is built on the background thread but attached on the UI thread.
                MainActivity.Context.RunOnUiThread(() => ul.AddView(dataRow));
            }
        }

        /// <summary>
        /// Returns the alarm-style icon if at least one key has a non-empty ButtonKey, UserCode or
        /// ForceUserCode. With no keys, or all three fields empty in every key, the default icon is
        /// returned.
        /// </summary>
        private int GetKeyImageResourceId(GroupViewModel group)
        {
            if (group.Keys.Any(k => !string.IsNullOrEmpty(k.ButtonKey) || !string.IsNullOrEmpty(k.UserCode) || !string.IsNullOrEmpty(k.ForceUserCode)))
                return Resource.Drawable.ICON_userslist_alarm;

            return Resource.Drawable.CodesAndKeys;
        }

        /// <summary>
        /// Returns the filled phone icon if any entry has a non-empty MobilePhone, and otherwise
        /// the plain one.
        /// </summary>
        private int GetPhoneImageResourceId(GroupViewModel group)
        {
            if (group.UserMobilePhone.Any(ph => !string.IsNullOrEmpty(ph.MobilePhone)))
            {
                return Resource.Drawable.ICON_userslist_phonenumbers;
            }
            return Resource.Drawable.MobilePhone_black;
        }

        private View CreateKeyTableHeaderLayout()
        {
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, GROUP_KEY_SUM);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Key, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, "", 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Code, 2f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.ForceUserCode, 2f);

            return headerRow;
        }

        /// <summary>
        /// Builds one row per key inside the scroll layout and returns the scroll view for the
        /// dialog. Each edit cell writes to its own KeyViewModel.
        /// </summary>
        private View CreateKeyTableDataLayout(List<KeyViewModel> keys)
        {
            LinearLayout ll;
            var scroll = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out ll);
            foreach (var key in keys)
            {
                var dataRow = UIHelper.CreateRow(MainActivity.Context, GROUP_KEY_SUM);

                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, key.Number.ToString(), 1f));
                View keyEdit;
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, key.ButtonKey, 2f, InputTypes.ClassText, GROUP_CODE_LEN * 2, (sender, e) =>
                {
                    // Empty text is accepted, so the key can be cleared. Other text is stored only
                    // when HexValueARule passes.
                    if (string.IsNullOrEmpty(e.Text.ToString()) || ValidateHelper.HexValueARule(sender as EditText, System.Globalization.CultureInfo.CurrentUICulture))
                    {
                        key.ButtonKey = e.Text.ToString();
                    }
                }, out keyEdit));

                View keyBtnView;
                View keyBtn = UIHelper.CreateButtonCell(MainActivity.Context, Language.ReadKey, 2f, (sender, e) =>
                {
                    // Reading does nothing unless the edit cell exists and
                    // Workspace.IsCanReadImeiOrKey is true.
                    if (keyEdit != null)
                    {
                        if (Workspace.IsCanReadImeiOrKey)
                        {
                            Task.Factory.StartNew(async () =>
                            {
                                // The device read runs off the UI thread. The result is applied
                                // inside RunOnUiThread because it updates an EditText.
                                uint keyRes = await USBDeviceMonitor.GetInstance(MainActivity.Context).ReadKeyAsync();
                                MainActivity.Context.RunOnUiThread(() =>
                                {
                                    // uint.MaxValue and 0 are treated as no key read, so neither
                                    // the model nor the field changes.
                                    if (keyRes != uint.MaxValue && keyRes != 0)
                                    {
                                        // Formats as uppercase hexadecimal without leading zeros;
                                        // for example 6699 becomes "1A2B".
                                        string newKey = keyRes.ToString("X");

                                        key.ButtonKey = newKey;
                                        (keyEdit as EditText).Text = key.ButtonKey;
                                    }
                                });
                            });
                        }
                    }
                }, out keyBtnView);
                ((Button)keyBtnView).TextSize = 10f;
                dataRow.AddView(keyBtn);
                // текст в пароль

                View userCodeEdit;
                // Accepts digits only and limits input to 4 characters. Empty text clears the
                // code; otherwise ValidateLength must pass.
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, key.UserCode, 2f, InputTypes.ClassNumber | InputTypes.NumberVariationPassword, GROUP_CODE_LEN, (sender, e) =>
                {
                    if (string.IsNullOrEmpty(e.Text.ToString()) || ValidateHelper.ValidateLength(sender as View, GROUP_CODE_LEN))
                    {
                        key.UserCode = e.Text.ToString();
                    }
                }, out userCodeEdit));
                (userCodeEdit as EditText).TransformationMethod = new PasswordTransformationMethod();

                View forceUserEdit;
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, key.ForceUserCode, 2f, InputTypes.ClassNumber | InputTypes.NumberVariationPassword, GROUP_CODE_LEN, (sender, e) =>
                {
                    // Uses the same rule as the user code: empty clears the value, and other text
                    // must pass ValidateLength for 4.
                    if (string.IsNullOrEmpty(e.Text.ToString()) || ValidateHelper.ValidateLength(sender as View, GROUP_CODE_LEN))
                    {
                        key.ForceUserCode = e.Text.ToString();
                    }
                }, out forceUserEdit));
                (forceUserEdit as EditText).TransformationMethod = new PasswordTransformationMethod();

                ll.AddView(dataRow);
            }

            return scroll;
        }

        private View CreatePhoneTableHeaderLayout()
        {
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, GROUP_PHONE_SUM);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 1f);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.PhoneNumber, 2f);

            return headerRow;
        }

        /// <summary>
        /// Phone numbers are stored on every text change with no validation beyond the phone input
        /// type and a 15-character limit.
        /// </summary>
        private View CreatePhoneTableDataLayout(List<UserMobilePhoneViewModel> phoneNums)
        {
            LinearLayout ll;
            var scroll = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out ll);
            foreach (var phoneNum in phoneNums)
            {
                var dataRow = UIHelper.CreateRow(MainActivity.Context, GROUP_PHONE_SUM);

                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, phoneNum.Number.ToString(), 1f));

                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, phoneNum.MobilePhone, 2f, InputTypes.ClassPhone, 15, (sender, e) =>
                {
                    phoneNum.MobilePhone = e.Text.ToString();
                }));

                ll.AddView(dataRow);
            }

            return scroll;
        }

        /// <summary>
        /// Rebuilds every group row so the key and phone icons reflect what was edited in the
        /// dialog, and shows the loader until LoadData finishes.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
            ShowLoader();
            Task.Factory.StartNew(() =>
                                       {
                                           LoadData();

                                           MainActivity.Context.RunOnUiThread(() => HideLoader());
                                       });
        }
    }
}
