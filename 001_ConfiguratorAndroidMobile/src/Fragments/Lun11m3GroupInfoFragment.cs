/*
 * Builds a dialog for one group view model in code. OnCreateView inflates the layout, then
 * LoadGroupData adds two rows of checkboxes and LoadMasterData may add a master-group table, all
 * appended to _mainLayout in that order. Each checkbox writes its state straight into _group when
 * toggled, so the OK button only closes the dialog. A fragment created without a group dismisses
 * itself before any row is built.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun11Mod3.ViewModel;
using SimpleTimer.Droid.Helpers;
using System.Linq;
using System;
using ImageView = Android.Widget.ImageView;
using Languages;

namespace Configurator.AndroidMobile.Fragments
{
    public class Lun11m3GroupInfoFragment : DialogFragment
    {

        public static string TAG = "Lun11m3GroupInfoFragment";
        private GroupViewModel _group;
        /// <summary>
        /// Set only by the parameterless constructor, which leaves _group unset, so OnCreateView
        /// closes the dialog instead of using it.
        /// </summary>
        private bool isNeedDismiss;
        private LinearLayout _mainLayout;

        /// <summary>
        /// Android re-creates fragments through this public parameterless constructor, so a rebuilt
        /// dialog has no group and must dismiss.
        /// </summary>
        public Lun11m3GroupInfoFragment()
        {
            isNeedDismiss = true;
        }

        /// <summary>
        /// sender must be a GroupViewModel or the cast throws.
        /// </summary>
        public Lun11m3GroupInfoFragment(object sender)
        {
            _group = (GroupViewModel)sender;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Must come before the dialog's content is set.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            var rootView = inflater.Inflate(Resource.Layout.dialog_lun11_mod3_group_info_layout, container, false);


            // Returning null drops the inflated view, so no rows are built without a group.
            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            _mainLayout = rootView.FindViewById<LinearLayout>(Resource.Id.mainLayout);
            var button = rootView.FindViewById<Button>(Resource.Id.dialogOk);
            button.Click += (sender, e) => Dismiss();

            // Both loaders need _mainLayout, which is found just above.
            LoadGroupData();
            LoadMasterData();
            return rootView;
        }

        private void LoadGroupData()
        {
            LinearLayout groupDataRow = UIHelper.CreateRow(MainActivity.Context, 2);
            groupDataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.AllowDisarmingFromCCP), _group.PermitDistanseOpen, 1,
                               (o, e) => { _group.PermitDistanseOpen = e.IsChecked; }));

            View checkBox_CommonArm;
            var check_commonArmDisarm = UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.CommonArmDisarm), _group.CommonArm, 1,
                                        (o, e) => { _group.CommonArm = e.IsChecked; }, out checkBox_CommonArm);

            // Enabled is read once from the view model and not updated later in this fragment.
            checkBox_CommonArm.Enabled = _group.IsCommonArmEnabled;
            groupDataRow.AddView(check_commonArmDisarm);

            _mainLayout.AddView(groupDataRow);

            var groupAddDataRow = UIHelper.CreateRow(MainActivity.Context, 2);

            View encryptCheckBox;
            var check_protectKeyFobCopy = UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.KeyProtectCopy), _group.ChecKeyProtectCopy, 1,
                                        (o, e) => { _group.ChecKeyProtectCopy = e.IsChecked; }, out encryptCheckBox);

            encryptCheckBox.Enabled = _group.IsVisibleEncryptCheckBox;
            groupAddDataRow.AddView(check_protectKeyFobCopy);
            // The panic-button box shares the second row with key-copy protection, giving two
            // 1-cells for a row of 2.
            groupAddDataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.UsePanicButtonKeyFob), _group.UsePanicButton, 1,
                                             (o, e) => { _group.UsePanicButton = e.IsChecked; }));
            _mainLayout.AddView(groupAddDataRow);
        }

        private void LoadMasterData()
        {
            // The master-group table appears only when the converter returns true for the group's
            // Type.
            if (!ConvertorHelper.GroupTypeToVisibilityConverterLun11m5(_group.Type))
            {
                return;
            }

            var masterGroupText = UIHelper.CreateDefaultText(MainActivity.Context, Language.MasterGroup);
            ((TextView)masterGroupText).Gravity = GravityFlags.CenterHorizontal;
            ((TextView)masterGroupText).SetTypeface(null, TypefaceStyle.Bold);
            _mainLayout.AddView(masterGroupText);

            // Header and data rows use the same count and order, so each number lines up with its
            // checkbox.
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, _group.MasterGroups.Count);
            foreach (var item in _group.MasterGroups)
            {
                // headerRow is passed in; no AddView is called for this cell here.
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, item.Number.ToString(), 1);
            }
            _mainLayout.AddView(headerRow);

            var dataRow = UIHelper.CreateRow(MainActivity.Context, _group.MasterGroups.Count);
            foreach (var masterGroup in _group.MasterGroups)
            {
                // Each handler captures its own masterGroup, a fresh foreach variable per pass,
                // and the box is editable only when NotUsed is true.
                View defaultView;
                dataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, string.Empty, masterGroup.Enabled, 1, (sender, e) =>
                {
                    masterGroup.Enabled = e.IsChecked; ;
                }, out defaultView));
                ((CheckBox)defaultView).Enabled = masterGroup.NotUsed;
            }

            _mainLayout.AddView(dataRow);
        }
    }
}
