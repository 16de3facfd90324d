/*
 * Builds an Android screen that shows the Lun25 groups as a table and writes edits straight back
 * into each GroupViewModel through cell change listeners. OnCreateView inflates the layout and
 * Init looks up the table container and status label. OnResume then takes the current view model,
 * refreshes it and calls LoadDataFromModel, which draws a header row and one data row per group.
 * Image cells in each row build TableFragment dialogs for the group's keys, mobile phones and
 * extra options. OnTableFragmentClose clears the table and draws it again, so values changed in a
 * dialog, such as the filled key and phone icons, show up in the main table.
 */
namespace Configurator.AndroidMobile
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    using Android.OS;
    using Android.Text;
    using Android.Text.Method;
    using Android.Views;
    using Android.Widget;

    using Configurator.AndroidMobile.Fragments;
    using Configurator.AndroidMobile.Helpers;
    using Configurator.AndroidMobile.Interfaces;
    using Configurator.AndroidMobile.RS232Monitor;
    using Configurator.CommonViewModel;

    using Languages;

    using NorbeRex.Lun25.ViewModel;
    using NorbeRex.SharedResources.Extensions;

    /// <summary>
    /// Implements ITableFragmentListener so the dialogs opened from a row can report their closing
    /// through OnTableFragmentClose. The model is null until OnResume assigns it, so
    /// LoadDataFromModel must not run before that.
    /// </summary>
    public class Lun25GroupsFragment : BaseFragment, ITableFragmentListener
    {
        /// <summary>
        /// Passed to TableFragment and also used as the fragment manager tag when the key dialog is
        /// shown.
        /// </summary>
        private const string GROUP_KEY_TAG = "GroupKeyTag";

        /// <summary>
        /// Passed to TableFragment and also used as the fragment manager tag when the phone dialog
        /// is shown.
        /// </summary>
        private const string GROUP_PHONE_TAG = "GroupPhoneKey";

        /// <summary>
        /// Equals the sum of the nine column weights in the main table: 1 + 2 + 2 + 2 + 2 + 2 + 1 +
        /// 1 + 1 = 14. The header and every data row use the same sum, so their columns line up.
        /// </summary>
        private const float GROUPS_WEIGHT_SUM = 14;

        /// <summary>
        /// Equals the key table weights 1 + 2 + 2 + 2 + 2 = 9, shared by the key header and each
        /// key row.
        /// </summary>
        private const float GROUP_KEY_SUM = 9;

        /// <summary>
        /// Equals the phone table weights 1 + 2 = 3.
        /// </summary>
        private const float GROUP_PHONE_SUM = 3;

        /// <summary>
        /// Lower bound passed to ValidateInterval for both the entry delay and the exit delay
        /// cells.
        /// </summary>
        private const int GROUPS_ENTRANCE_EXIT_MIN = 0;

        /// <summary>
        /// Upper bound for the entry and exit delays. For example, "350" fails validation and the
        /// model keeps its previous value.
        /// </summary>
        private const int GROUPS_ENTRANCE_EXIT_MAX = 300;

        /// <summary>
        /// Used both as the maximum input length of the admin and fire password cells and as the
        /// length checked by ValidateLength.
        /// </summary>
        private const int GROUPS_PASS_LEN = 4;

        /// <summary>
        /// Maximum length and validated length for the user code and the force user code in the key
        /// dialog.
        /// </summary>
        private const int GROUP_CODE_LEN = 4;

        private TextView possibleConnectReaderLabel;

        private LinearLayout groupsTable;

        /// <summary>
        /// Assigned in OnResume by casting the fragment's current view model. It stays null if that
        /// view model is of another type.
        /// </summary>
        private GroupsViewModel model;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inflated root is kept in the base class field v, which Init reads to find the
            // child views.
            this.v = inflater.Inflate(Resource.Layout.lun25_groups_layout, container, false);
            this.Init();

            return this.v;
        }

        public override void OnResume()
        {
            base.OnResume();

            // The "resume" argument makes the model load only once for each created view.
            // Later resumes keep the views as they are. If no value is stored yet, the default
            // true allows the first load.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }

            // The flag is cleared before loading starts, so an exception below still stops later
            // resumes from loading again.
            Arguments.PutBoolean("resume", false);

            // Any exception from the cast, the refresh or the drawing is caught and dropped. The
            // screen then keeps whatever had been drawn up to that point.
            try
            {
                this.model = this.currentViewModel as GroupsViewModel;

                if (this.model != null)
                {
                    ((ViewModelBase)this.model).Update();
                    // Drawing happens after Update, so the rows show the refreshed values.
                    this.LoadDataFromModel();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clearing the header and the scroll layout first is needed, because LoadDataFromModel
        /// only adds views. Without the clear, each closed dialog would append a second copy of the
        /// whole table.
        /// </summary>
        public void OnTableFragmentClose(View sender)
        {
            this.groupsTable.RemoveAllViewsInLayout();
            this.LoadDataFromModel();
        }

        protected override void LoadDataFromModel()
        {
            // The label text depends on BusEnabled. The colour switches to red when the bus is
            // disabled.
            this.possibleConnectReaderLabel.Text = ConvertorHelper.TextForCommentTANConverter(this.model.BusEnabled, "Lun25");
            this.possibleConnectReaderLabel.SetTextColor(this.model.BusEnabled
                                                             ? Constants.MainConstants.TITLE_TEXT_COLOR
                                                             : Constants.MainConstants.RED_TEXT_COLOR);

            // The header has to be added before the rows, because the vertical container shows its
            // children in the order they were added.
            this.CreateDataHeaders();
            this.CreateDataRows(this.model.Groups);
        }

        private void Init()
        {
            this.groupsTable = v.FindViewById<LinearLayout>(Resource.Id.groupsTable);
            this.possibleConnectReaderLabel = v.FindViewById<TextView>(Resource.Id.fragmentLunArmTimer8_Label1);
            // The label size comes from the shared app settings, not from the layout file.
            this.possibleConnectReaderLabel.TextSize = Settings.GetInstance().TextSize;
        }

        private void CreateDataHeaders()
        {
            // Nine cells with weights 1, 2, 2, 2, 2, 2, 1, 1, 1. These match the cells of each
            // data row one for one.
            var headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, GROUPS_WEIGHT_SUM);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.No_, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.On, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.InputFrom, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.OutputFrom, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.AdministratorPassword, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.FirePassword, 2);
            // These three blank headers sit above the key, phone and edit image cells.
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, string.Empty, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, string.Empty, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, string.Empty, 1);

            this.groupsTable.AddView(headerLayout);
        }

        private void CreateDataRows(ObservableCollection<GroupViewModel> groups)
        {
            LinearLayout tableLayout;
            // The helper returns the scroll container and hands back the inner layout through
            // tableLayout. Rows go into the inner layout, and the scroll container goes into
            // groupsTable, below the header and outside the scrolling area.
            var scrollViewLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out tableLayout);

            // Each pass builds fresh lambdas that capture that pass's group, so every cell writes
            // to its own row's model.
            foreach (var group in groups)
            {
                var groupLayout = UIHelper.CreateRow(MainActivity.Context, GROUPS_WEIGHT_SUM);
                groupLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, group.Number.ToString(), 1));
                groupLayout.AddView(
                    UIHelper.CreateCheckboxCell(
                        MainActivity.Context,
                        string.Empty,
                        group.Enabled,
                        2,
                        (sender, e) => { group.Enabled = e.IsChecked; }));
                // The entry delay is stored only when ValidateInterval accepts the text for the
                // range 0 to 300. Rejected text leaves the model value unchanged.
                groupLayout.AddView(
                    UIHelper.CreateEditCell(
                        MainActivity.Context,
                        group.EntryDelay.ToString(),
                        2,
                        InputTypes.ClassNumber,
                        -1,
                        (sender, e) =>
                            {
                                if (ValidateHelper.ValidateInterval(
                                    sender as View,
                                    GROUPS_ENTRANCE_EXIT_MIN,
                                    GROUPS_ENTRANCE_EXIT_MAX))
                                {
                                    group.EntryDelay = ConvertorHelper.StringToUInt(e.Text.ToString());
                                }
                            }));
                // Same rule as the entry delay, applied to ExitDelay.
                groupLayout.AddView(
                    UIHelper.CreateEditCell(
                        MainActivity.Context,
                        group.ExitDelay.ToString(),
                        2,
                        InputTypes.ClassNumber,
                        -1,
                        (sender, e) =>
                            {
                                if (ValidateHelper.ValidateInterval(
                                    sender as View,
                                    GROUPS_ENTRANCE_EXIT_MIN,
                                    GROUPS_ENTRANCE_EXIT_MAX))
                                {
                                    group.ExitDelay = ConvertorHelper.StringToUInt(e.Text.ToString());
                                }
                            }));
                // Input is limited to GROUPS_PASS_LEN characters, and the admin password is stored
                // only when ValidateLength accepts it. Text that fails the check is not written to
                // the model.
                groupLayout.AddView(
                    UIHelper.CreateEditCell(
                        MainActivity.Context, 
                        group.AdminPassword, 
                        2, 
                        InputTypes.ClassNumber, 
                        GROUPS_PASS_LEN, 
                        (sender, e) =>
                            {
                                if (ValidateHelper.ValidateLength(sender as View, GROUPS_PASS_LEN))
                                {
                                    group.AdminPassword = e.Text.ToString();
                                }
                            }));
                // Same length rule as the admin password, applied to FirePassword.
                groupLayout.AddView(
                    UIHelper.CreateEditCell(
                        MainActivity.Context, 
                        group.FirePassword, 
                        2, 
                        InputTypes.ClassNumber,
                        GROUPS_PASS_LEN, 
                        (sender, e) =>
                            {
                                if (ValidateHelper.ValidateLength(sender as View, GROUPS_PASS_LEN))
                                {
                                    group.FirePassword = e.Text.ToString();
                                }
                            }));
                // The icon reflects whether any key data exists. A click builds a new key dialog
                // from the current group.Keys each time, titled with the group number.
                groupLayout.AddView(
                    UIHelper.CreateImageCell(
                        MainActivity.Context, 
                        this.GetKeyImageResourceId(group), 
                        1, 
                        (sender, e) =>
                            {
                                var tableFragment =
                                    new TableFragment(
                                        sender as View, 
                                        string.Format(Language.CodesAndKeysOfGroup, group.Number.ToString()),
                                        GROUP_KEY_TAG, 
                                        this.CreateKeyTableHeaderLayout(), 
                                        this.CreateKeyTableDataLayout(group.Keys));
                                tableFragment.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, GROUP_KEY_TAG);
                            }));
                // The icon reflects whether any phone number is filled in. A click builds the
                // phone dialog from group.UserMobilePhone.
                groupLayout.AddView(
                    UIHelper.CreateImageCell(
                        MainActivity.Context, 
                        this.GetPhoneImageResourceId(group), 
                        1, 
                        (sender, e) =>
                            {
                                var tableFragment =
                                    new TableFragment(
                                        sender as View, 
                                        Language.MobilePhones, 
                                        GROUP_PHONE_TAG,
                                        this.CreatePhoneTableHeaderLayout(), 
                                        this.CreatePhoneTableDataLayout(group.UserMobilePhone));
                                tableFragment.Show(((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, GROUP_PHONE_TAG);
                            }));
                // Opens the extra options dialog. CreateAdditionalTableLayout is passed in the
                // header slot, and the data layout argument is null.
                groupLayout.AddView(
                    UIHelper.CreateImageCell(
                        MainActivity.Context, 
                        Resource.Drawable.editbutton_lun25, 
                        1, 
                        (sender, e) =>
                            {
                                var tableFragment =
                                    new TableFragment(
                                        sender as View,
                                        string.Empty, 
                                        "Lun25GroupsFragment", 
                                        this.CreateAdditionalTableLayout(group), 
                                        null);
                                tableFragment.Show(
                                    ((Android.Support.V4.App.FragmentActivity)MainActivity.Context).SupportFragmentManager, 
                                    "Lun25GroupsFragment");
                            }));

                tableLayout.AddView(groupLayout);
            }

            this.groupsTable.AddView(scrollViewLayout);
        }

        /// <summary>
        /// Returns the filled icon when any key has a non-empty ButtonKey, UserCode or
        /// ForceUserCode. With an empty Keys list, Any is false and the plain icon is used.
        /// </summary>
        private int GetKeyImageResourceId(GroupViewModel group)
        {
            if (group.Keys.Any(
                k => !string.IsNullOrEmpty(k.ButtonKey) || !string.IsNullOrEmpty(k.UserCode)
                     || !string.IsNullOrEmpty(k.ForceUserCode)))
            {
                return Resource.Drawable.keymod15_filled_lun25;
            }

            return Resource.Drawable.keymod15_lun25;
        }

        /// <summary>
        /// Returns the filled icon when at least one entry has a non-empty MobilePhone, and the
        /// plain icon otherwise.
        /// </summary>
        private int GetPhoneImageResourceId(GroupViewModel group)
        {
            if (group.UserMobilePhone.Any(ph => !string.IsNullOrEmpty(ph.MobilePhone)))
            {
                return Resource.Drawable.phonenum_filled_lun25;
            }

            return Resource.Drawable.phonenum_lun25;
        }

        private View CreateKeyTableHeaderLayout()
        {
            var headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, GROUP_KEY_SUM);

            // The blank weight-2 header sits above the Read key button column.
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.No_, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.Key, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, string.Empty, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.Code, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.ForceUserCode, 2);

            return headerLayout;
        }

        private View CreateKeyTableDataLayout(List<KeyViewModel> keys)
        {
            LinearLayout tableLayout;
            // Builds one row per key with these cells: number, hex key field, read button, masked
            // user code and masked force code.
            var scrollViewLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out tableLayout);

            foreach (var key in keys)
            {
                var keyLayout = UIHelper.CreateRow(MainActivity.Context, GROUP_KEY_SUM);

                // These are filled through out parameters while the cells are built. The read
                // button's lambda captures keyEdit, which is already set by the time a click can
                // occur.
                View keyEdit;
                View forceUserCodeEdit;
                View userCodeEdit;
                View readKeyButton;
                
                keyLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, key.Number.ToString(), 1));
                keyLayout.AddView(
                    UIHelper.CreateEditCell(
                        MainActivity.Context, 
                        key.ButtonKey, 
                        2,
                        InputTypes.ClassText, 
                        8, 
                        (sender, e) =>
                            {
                                // Empty text is accepted, so the key can be cleared. Other text is
                                // stored only when HexValueARule accepts it under the current UI
                                // culture. The field allows at most 8 characters.
                                if (string.IsNullOrEmpty(e.Text.ToString())
                                    || ValidateHelper.HexValueARule(sender as EditText, CultureInfo.CurrentUICulture))
                                {
                                    key.ButtonKey = e.Text.ToString();
                                }
                            },
                        out keyEdit));

                View button = UIHelper.CreateButtonCell(
                    MainActivity.Context,
                    Language.ReadKey, 
                    2, 
                    (sender, e) =>
                    {
                        // A key is read only when the edit field exists and
                        // Workspace.IsCanReadImeiOrKey allows it. Otherwise the click does
                        // nothing.
                        if (keyEdit != null && Workspace.IsCanReadImeiOrKey)
                        {
                            // The serial read runs inside a task started by the click handler, and
                            // the result is handled in the continuation.
                            Task<uint>.Factory.StartNew(() => RS232DeviceMonitor.GetInstance(MainActivity.Context).ReadKey())
                            .Continue(
                                (innerTask) =>
                                {
                                    // A missing or faulted task leaves the key field and the model
                                    // untouched.
                                    if (innerTask == null || innerTask.IsFaulted)
                                    {
                                        return;
                                    }

                                    var keyName = innerTask.Result;
                                    // Both 0 and 0xFFFFFFFF are discarded, so the existing
                                    // ButtonKey stays unchanged.
                                    if (keyName == 0 || keyName == 0xFFFFFFFF)
                                    {
                                        return;
                                    }
                                    // The "X" format gives uppercase hex without leading zeros, so
                                    // 0x00A1B2C3 becomes "A1B2C3". The model is set first, and
                                    // then the field is given the same text.
                                    var keyValue = keyName.ToString("X");

                                    key.ButtonKey = keyValue;
                                    (keyEdit as EditText).Text = key.ButtonKey;
                                })
                                .LogExceptions();
                        }
                    },
                    out readKeyButton);
                ((Button)readKeyButton).TextSize = 10f;

                // The button is added after the key field, so it lands under the blank header
                // column.
                keyLayout.AddView(button);

                keyLayout.AddView(UIHelper.CreateEditCell(
                        MainActivity.Context, 
                        key.UserCode, 
                        2, 
                        InputTypes.ClassNumber | InputTypes.NumberVariationPassword, 
                        GROUP_CODE_LEN, 
                        (sender, e) =>
                            {
                                // An empty code is stored, which clears it. Otherwise the code is
                                // stored only when ValidateLength accepts GROUP_CODE_LEN. The
                                // input type is numeric password, and the transformation that
                                // follows masks the digits on screen.
                                if (string.IsNullOrEmpty(e.Text.ToString()) || ValidateHelper.ValidateLength(sender as View, GROUP_CODE_LEN))
                                {
                                    key.UserCode = e.Text.ToString();
                                }
                            },
                        out userCodeEdit));

                (userCodeEdit as EditText).TransformationMethod = new PasswordTransformationMethod();
                // Same masking, clearing and length rules as the user code, applied to
                // ForceUserCode.
                keyLayout.AddView(UIHelper.CreateEditCell(
                    MainActivity.Context, 
                    key.ForceUserCode, 
                    2, 
                    InputTypes.ClassNumber | InputTypes.NumberVariationPassword, 
                    GROUP_CODE_LEN, 
                    (sender, e) =>
                    {
                        if (string.IsNullOrEmpty(e.Text.ToString()) || ValidateHelper.ValidateLength(sender as View, GROUP_CODE_LEN))
                        {
                            key.ForceUserCode = e.Text.ToString();
                        }
                    },
                    out forceUserCodeEdit));

                (forceUserCodeEdit as EditText).TransformationMethod = new PasswordTransformationMethod();

                tableLayout.AddView(keyLayout);
            }

            return scrollViewLayout;
        }

        private View CreatePhoneTableHeaderLayout()
        {
            var headerLayout = UIHelper.CreateHeaderRow(MainActivity.Context, GROUP_PHONE_SUM);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.No_, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerLayout, Language.PhoneNumber, 2);

            return headerLayout;
        }

        /// <summary>
        /// Builds one row per phone entry. The text is copied into MobilePhone on every change
        /// without validation, limited to 15 characters and using the phone input type.
        /// </summary>
        private View CreatePhoneTableDataLayout(List<UserMobilePhoneViewModel> phoneNums)
        {
            LinearLayout tableLayout;
            var scrollViewLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out tableLayout);

            foreach (var phoneNum in phoneNums)
            {
                var phoneLayout = UIHelper.CreateRow(MainActivity.Context, GROUP_PHONE_SUM);
                phoneLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, phoneNum.Number.ToString(), 1));
                phoneLayout.AddView(
                    UIHelper.CreateEditCell(
                        MainActivity.Context,
                        phoneNum.MobilePhone,
                        2,
                        InputTypes.ClassPhone,
                        15,
                        (sender, e) =>
                            {
                                phoneNum.MobilePhone = e.Text.ToString();
                            }));

                tableLayout.AddView(phoneLayout);
            }

            return scrollViewLayout;
        }

        private View CreateAdditionalTableLayout(GroupViewModel group)
        {
            // A vertical layout with two checkbox rows, each with a weight sum of 2. Every
            // checkbox writes its checked state directly to the group.
            var tableLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);

            // first row
            var firstRowLayout = UIHelper.CreateRow(MainActivity.Context, 2);
            // Centres the first row's two checkboxes horizontally.
            firstRowLayout.SetGravity(GravityFlags.CenterHorizontal);
            firstRowLayout.AddView(
                UIHelper.CreateCheckboxCell(
                    MainActivity.Context,
                    ConvertorHelper.RemoveHideSymbols(Language.AllowDisarmingFromCCP),
                    group.PermitDistanseOpen,
                    1,
                    (sender, e) => { group.PermitDistanseOpen = e.IsChecked; }));
            firstRowLayout.AddView(
                UIHelper.CreateCheckboxCell(
                    MainActivity.Context,
                    ConvertorHelper.RemoveHideSymbols(Language.CommonArmDisarm),
                    group.CommonArm,
                    1,
                    (sender, e) => { group.CommonArm = e.IsChecked; }));
            tableLayout.AddView(firstRowLayout);

            // second row
            var thirdRowLayout = UIHelper.CreateRow(MainActivity.Context, 2);
            // The panic button checkbox takes weight 1 when the copy protection box is shown and
            // weight 2 otherwise.
            thirdRowLayout.AddView(
                UIHelper.CreateCheckboxCell(
                    MainActivity.Context,
                    ConvertorHelper.RemoveHideSymbols(Language.UsePanicButtonKeyFob),
                    group.UsePanicButton,
                    (group.IsVisibleEncryptCheckBox) ? 1 : 2,
                    (o, e) => { group.UsePanicButton = e.IsChecked; }));


            View encryptCheckBox = UIHelper.CreateCheckboxCell(
                MainActivity.Context,
                ConvertorHelper.RemoveHideSymbols(Language.KeyProtectCopy),
                group.ChecKeyProtectCopy,
                1,
                (sender, e) =>
                {
                    group.ChecKeyProtectCopy = e.IsChecked;
                });
            // Invisible hides the copy protection box but still keeps its space in the row,
            // because the view is added either way.
            encryptCheckBox.Visibility = (group.IsVisibleEncryptCheckBox) ? ViewStates.Visible : ViewStates.Invisible;


            thirdRowLayout.AddView(encryptCheckBox);
            tableLayout.AddView(thirdRowLayout);

            return tableLayout;
        }
    }
}
