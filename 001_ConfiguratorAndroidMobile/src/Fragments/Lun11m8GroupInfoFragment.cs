/*
 * Shows one Lun11Mod8 GroupViewModel in a dialog: group option check boxes, two numeric timeout
 * fields, and, for some group types, a table of master groups. OnCreateView inflates the shared
 * template, wires the close button, then calls LoadGroupData and LoadMasterData in that order, so
 * the master table sits below the group options. Every control writes straight back to the view
 * model. Each control's initial Enabled state comes from a flag on the group. The auto arming
 * check box also turns both timeout fields on or off while the dialog is open.
 */
namespace Configurator.AndroidMobile.Fragments
{
    using System;
    using System.Linq;

    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Text;
    using Android.Views;
    using Android.Widget;

    using Configurator.AndroidMobile.Helpers;

    using Languages;

    using NorbeRex.Lun11Mod8.ViewModel;

    using Button = Android.Widget.Button;
    using GroupViewModel = NorbeRex.Lun11Mod8.ViewModel.GroupViewModel;

    public class Lun11m8GroupInfoFragment : Android.Support.V4.App.DialogFragment
    {
        public static string TAG = "Lun11m8GroupInfoFragment";

        private GroupViewModel _group;
        /// <summary>
        /// Set only by the parameterless constructor, which leaves _group null; OnCreateView then
        /// dismisses instead of building rows.
        /// </summary>
        private bool isNeedDismiss;
        private LinearLayout _mainLayout;

        public Lun11m8GroupInfoFragment()
        {
            this.isNeedDismiss = true;
        }

        /// <summary>
        /// A sender that is not a GroupViewModel makes the cast throw.
        /// </summary>
        public Lun11m8GroupInfoFragment(object sender)
        {
            this._group = (GroupViewModel)sender;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            View view = inflater.Inflate(Resource.Layout.dialog_template, container, false);

            // Must run before LoadGroupData and LoadMasterData, which both read _group.
            if (this.isNeedDismiss)
            {
                this.Dismiss();
                return null;
            }

            this._mainLayout = view.FindViewById<LinearLayout>(Resource.Id.mainLayout);

            Button closeButton = view.FindViewById<Button>(Resource.Id.closeButton);
            closeButton.Click += (sender, e) =>
            {
                this.Dismiss();
            };
            this.LoadGroupData();
            this.LoadMasterData();

            return view;
        }

        /// <summary>
        /// Fills _mainLayout with three check box rows and one row of two numeric fields bound to
        /// DelayArming and AlarmTimeout.
        /// </summary>
        private void LoadGroupData()
        {
            string passType = this._group.Type;

            Android.Widget.LinearLayout row1 = UIHelper.CreateRow(MainActivity.Context, 2);
            row1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.AllowDisarmingFromCCP),
                this._group.PermitDistanseOpen, 1, (o, e) => { this._group.PermitDistanseOpen = e.IsChecked; }));
            View commonArmView;
            // The out parameter returns the check box itself, so it can be disabled when
            // IsCommonArmEnabled is false while the cell is still added.
            View row1Cell2 = UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.CommonArmDisarm),
                this._group.CommonArm, 1, (o, e) => { this._group.CommonArm = e.IsChecked; }, out commonArmView);
            commonArmView.Enabled = this._group.IsCommonArmEnabled;
            row1.AddView(row1Cell2);
            this._mainLayout.AddView(row1);

            Android.Widget.LinearLayout row1_3 = UIHelper.CreateRow(MainActivity.Context, 2);
            View row1_3Cell1View;
            View row1_3Cell1 = UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.KeyProtectCopy),
                this._group.ChecKeyProtectCopy, 1, (o, e) => { this._group.ChecKeyProtectCopy = e.IsChecked; }, out row1_3Cell1View);
            row1_3Cell1View.Enabled = this._group.IsVisibleEncryptCheckBox;
            // Declared before the auto arming handler so its lambda captures these variables; the
            // out arguments of the two edit cells below assign them later, and the handler then
            // sees those views.
            View autoAlarmTimeout = null;
            View enableAutoArming = null;

            row1_3.AddView(row1_3Cell1);
            View row1_3Cell2View;
            row1_3.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.AutoArming),
                this._group.ChecAutoArm, 1, (o, e) => { this._group.ChecAutoArm = e.IsChecked;
                    // Guards the case where the handler runs before both edit cells have been
                    // assigned; after that, checking auto arming enables both fields and
                    // unchecking disables them.
                    if (enableAutoArming != null && autoAlarmTimeout != null)
                    {
                        enableAutoArming.Enabled = e.IsChecked;
                        autoAlarmTimeout.Enabled = e.IsChecked;
                    }
                }, out row1_3Cell2View));

            row1_3Cell2View.Enabled = this._group.IsGroupOrAnd;

            this._mainLayout.AddView(row1_3);

            LinearLayout row1_4 = UIHelper.CreateRow(MainActivity.Context, 1);
            row1_4.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.UsePanicButtonKeyFob),
                this._group.UsePanicButton, 1, (o, e) => { this._group.UsePanicButton = e.IsChecked; }));
            this._mainLayout.AddView(row1_4);

            // Text cell 2 + edit cell 1 + text cell 2 + edit cell 1 = 6.
            Android.Widget.LinearLayout row2 = UIHelper.CreateRow(MainActivity.Context, 6);

            string descrAutoDelayArming = ConvertorHelper.RplaceHideSymbolsToSpace(Language.AutoDelayArming);
            row2.AddView(UIHelper.CreateTextCell(MainActivity.Context, descrAutoDelayArming, 2));

            // Numeric-class input; enableAutoArming receives the EditText for the delay, which
            // starts enabled only when EnableAutoArming is true.
            View delayArming = UIHelper.CreateEditCell(MainActivity.Context, this._group.DelayArming.ToString(), 1, InputTypes.ClassNumber,
                4, (sender, e) =>
                {
                    // Only text that ValidateInterval accepts for the range 5 to 1200 is written
                    // back; for example "30" sets DelayArming to 30, while "3" leaves it
                    // unchanged.
                    if (ValidateHelper.ValidateInterval(sender as View, 5, 1200))
                    {
                        this._group.DelayArming = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }
                }, out enableAutoArming);

            ((EditText)enableAutoArming).Enabled = this._group.EnableAutoArming;
            row2.AddView(delayArming);

            string desrAutoAlarmTimeout = ConvertorHelper.RplaceHideSymbolsToSpace(Language.AutoAlarmTimeout);
            row2.AddView(UIHelper.CreateTextCell(MainActivity.Context, desrAutoAlarmTimeout, 2));

            // Same validation and range as the delay field, but writes AlarmTimeout and hands its
            // EditText to autoAlarmTimeout.
            View AlarmTimeout = UIHelper.CreateEditCell(MainActivity.Context, this._group.AlarmTimeout.ToString(), 1, InputTypes.ClassNumber,
                4, (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as View, 5, 1200))
                    {
                        this._group.AlarmTimeout = ConvertorHelper.StringToUShort(e.Text.ToString());
                    }
                }, out autoAlarmTimeout);

            ((EditText)autoAlarmTimeout).Enabled = this._group.EnableAutoArming;
            row2.AddView(AlarmTimeout);

            this._mainLayout.AddView(row2);
        }

        /// <summary>
        /// Adds a master group header row and a check box row with one column per entry in
        /// MasterGroups.
        /// </summary>
        private void LoadMasterData()
        {
            // The method returns early when the converter gives false for the group type, so the
            // master section appears only for types it reports as true.
            bool isVisibleMaster = !ConvertorHelper.GroupTypeToVisibilityConverterLun11m5(this._group.Type);
            if (isVisibleMaster)
            {
                return;
            }

            View headerMaster = UIHelper.CreateDefaultText(MainActivity.Context, Language.MasterGroup);
            ((TextView)headerMaster).Gravity = GravityFlags.Center;
            ((TextView)headerMaster).SetTypeface(null, TypefaceStyle.Bold);
            this._mainLayout.AddView(headerMaster);

            // Sized to the number of master groups, so each group gets one equal-weight column.
            LinearLayout row1_1 = UIHelper.CreateHeaderRow(MainActivity.Context, this._group.MasterGroups.Count);

            foreach (MasterGroupViewModel master in this._group.MasterGroups)
            {
                // The row is passed in and the return value is ignored, so the helper attaches
                // each number cell to row1_1 itself.
                UIHelper.CreateHeaderTextCell(MainActivity.Context, row1_1, master.Number.ToString(), 1);
            }

            this._mainLayout.AddView(row1_1);

            LinearLayout row1_2 = UIHelper.CreateRow(MainActivity.Context, this._group.MasterGroups.Count);

            // Each foreach pass has its own masterGroup variable, so each check box handler
            // updates its own master group.
            foreach (MasterGroupViewModel masterGroup in this._group.MasterGroups)
            {
                View viewMasterGroup;
                row1_2.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, masterGroup.Enabled, 1, (sender, e) => { masterGroup.Enabled = e.IsChecked; }, out viewMasterGroup));
                // A master group's check box is enabled only when its NotUsed flag is true.
                viewMasterGroup.Enabled = masterGroup.NotUsed;
            }

            this._mainLayout.AddView(row1_2);
        }
    }
}
