/*
 * Shows a dialog for one group view model, building its settings rows in code and writing each
 * checkbox or field change straight back into that view model. OnCreateView inflates the layout,
 * finds the main layout and OK button, then calls LoadGroupData and LoadMasterData. Both append
 * rows to _mainLayout, so their call order sets the on-screen order. The OK button only closes the
 * dialog because every handler has already updated the group, and a fragment built without a group
 * closes itself as soon as its view is created.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun11Mod5.ViewModel;
using SimpleTimer.Droid.Helpers;
using System.Linq;
using System;
using Java.Util;
using ImageView = Android.Widget.ImageView;
using Languages;
using static Android.Views.View;

namespace Configurator.AndroidMobile.Fragments
{
    public class Lun11GroupInfoFragment : DialogFragment
    {
        public static string TAG = "Lun11GroupInfoFragment";
        private GroupViewModel _group;
        /// <summary>
        /// True only when the parameterless constructor ran; OnCreateView then dismisses instead of
        /// building rows, because _group was never set.
        /// </summary>
        private bool isNeedDismiss;
        private LinearLayout _mainLayout;

        /// <summary>
        /// Android re-creates fragments through the public parameterless constructor, for example
        /// when the activity is rebuilt; that path has no group, so it is flagged to dismiss.
        /// </summary>
        public Lun11GroupInfoFragment()
        {
            isNeedDismiss = true;
        }

        /// <summary>
        /// sender must be a GroupViewModel or the cast throws; isNeedDismiss keeps its default
        /// false here.
        /// </summary>
        public Lun11GroupInfoFragment(object sender)
        {
            _group = (GroupViewModel)sender;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Window features must be requested before the dialog's content is set, so this runs
            // before anything else.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            var rootView = inflater.Inflate(Resource.Layout.dialog_lun11_mod3_group_info_layout, container, false);


            // The inflated view is discarded and null is returned, so no rows are built for a
            // dialog without a group.
            if (isNeedDismiss)
            {
                Dismiss();
                return null;
            }

            _mainLayout = rootView.FindViewById<LinearLayout>(Resource.Id.mainLayout);
            var button = rootView.FindViewById<Button>(Resource.Id.dialogOk);
            // No save step is needed here, since each handler below writes into _group as soon as
            // it fires.
            button.Click += (sender, e) => Dismiss();

            LoadGroupData();
            LoadMasterData();
            return rootView;
        }

        private void LoadGroupData()
        {
            // Declared before the auto-arm checkbox so its handler can capture them;
            // CreateEditCell assigns them only further down, and the handler's null check covers a
            // toggle before then.
            View autoAlarmTimeout = null;
            View enableAutoArming = null;

            LinearLayout groupDataRow = UIHelper.CreateRow(MainActivity.Context, 2);
            groupDataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.AllowDisarmingFromCCP), _group.PermitDistanseOpen, 1,
                               (o, e) => { _group.PermitDistanseOpen = e.IsChecked; }));

            View checkBox_CommonArm;
            var check_commonArmDisarm = UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.CommonArmDisarm), _group.CommonArm, 1,
                                        (o, e) => { _group.CommonArm = e.IsChecked; }, out checkBox_CommonArm);

            // Enabled is read once from the view model; nothing in this fragment updates it later.
            checkBox_CommonArm.Enabled = _group.IsCommonArmEnabled;
            groupDataRow.AddView(check_commonArmDisarm);

            _mainLayout.AddView(groupDataRow);

            var groupAddDataRow = UIHelper.CreateRow(MainActivity.Context, 2);

            View encryptCheckBox;
            var check_protectKeyFobCopy = UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.KeyProtectCopy), _group.ChecKeyProtectCopy, 1,
                                        (o, e) => { _group.ChecKeyProtectCopy = e.IsChecked; }, out encryptCheckBox);

            encryptCheckBox.Enabled = _group.IsVisibleEncryptCheckBox;
            groupAddDataRow.AddView(check_protectKeyFobCopy);

            View autoArmCheckBox;
            
            // Besides storing ChecAutoArm, toggling this also enables or disables both delay edit
            // fields built below.
            groupAddDataRow.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.AutoArming), _group.ChecAutoArm, 1,
                                            (o, e) =>
                                            {
                                                _group.ChecAutoArm = e.IsChecked;
                                                if (enableAutoArming != null && autoAlarmTimeout != null)
                                                {
                                                    ((EditText)enableAutoArming).Enabled = e.IsChecked;
                                                    ((EditText)autoAlarmTimeout).Enabled = e.IsChecked;
                                                }
                                            }, out autoArmCheckBox));

            // The auto-arm box can be changed only while IsGroupOrAnd is true for the group.
            autoArmCheckBox.Enabled = _group.IsGroupOrAnd;

            _mainLayout.AddView(groupAddDataRow);

            var usePanic = UIHelper.CreateRow(MainActivity.Context, 1);
            usePanic.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, ConvertorHelper.RemoveHideSymbols(Language.UsePanicButtonKeyFob), _group.UsePanicButton, 1,
                                                                    (o, e) => { _group.UsePanicButton = e.IsChecked; }));
            _mainLayout.AddView(usePanic);


            // The cell widths passed below, 2, 1, 2 and 1, add up to the 6 given here, just as the
            // two 1-cells add up to 2 in the rows above.
            var adAuto = UIHelper.CreateRow(MainActivity.Context, 6);
            adAuto.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.RplaceHideSymbolsToSpace(Language.AutoDelayArming), 2));

            var editTextTemp = UIHelper.CreateEditCell(MainActivity.Context, _group.DelayArming.ToString(), 1, Android.Text.InputTypes.ClassNumber, 4, (sender, e) =>
            {
                // The model is written only when the text passes the 5 to 1200 interval check, so
                // typing 30 stores 30 while rejected text leaves DelayArming as it was.
                if (ValidateHelper.ValidateInterval(sender as View, 5, 1200))
                {
                    _group.DelayArming = ConvertorHelper.StringToUShort(e.Text.ToString());
                }
            }, out enableAutoArming);

            ((EditText)enableAutoArming).Enabled = _group.EnableAutoArming;

            adAuto.AddView(editTextTemp);
            adAuto.AddView(UIHelper.CreateTextCell(MainActivity.Context, ConvertorHelper.RplaceHideSymbolsToSpace(Language.AutoAlarmTimeout), 2));

            
            // Same rule as the delay field, applied to AlarmTimeout.
            var editTextTemp2 = UIHelper.CreateEditCell(MainActivity.Context, _group.AlarmTimeout.ToString(), 1, Android.Text.InputTypes.ClassNumber, 4, (sender, e) =>
            {
                if (ValidateHelper.ValidateInterval(sender as View, 5, 1200))
                {
                    _group.AlarmTimeout = ConvertorHelper.StringToUShort(e.Text.ToString());
                }
            }, out autoAlarmTimeout);

            ((EditText)autoAlarmTimeout).Enabled = _group.EnableAutoArming;

            adAuto.AddView(editTextTemp2);

            _mainLayout.AddView(adAuto);
        }

        private void LoadMasterData()
        {
            // The master-group section is built only when the converter returns true for the
            // group's Type; otherwise the dialog shows just the group rows.
            if (!ConvertorHelper.GroupTypeToVisibilityConverterLun11m5(_group.Type))
            {
                return;
            }

            var masterGroupText = UIHelper.CreateDefaultText(MainActivity.Context, Language.MasterGroup);
            ((TextView)masterGroupText).Gravity = GravityFlags.CenterHorizontal;
            ((TextView)masterGroupText).SetTypeface(null, TypefaceStyle.Bold);
            _mainLayout.AddView(masterGroupText);

            // Header and data rows are both sized by MasterGroups.Count and walk the list in the
            // same order, so each number sits above its own checkbox.
            var headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, _group.MasterGroups.Count);
            foreach (var item in _group.MasterGroups)
            {
                // The header cell receives headerRow directly; no AddView is called for it here.
                UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, item.Number.ToString(), 1);
            }
            _mainLayout.AddView(headerRow);

            var dataRow = UIHelper.CreateRow(MainActivity.Context, _group.MasterGroups.Count);
            foreach (var masterGroup in _group.MasterGroups)
            {
                // The checkbox is editable only when masterGroup.NotUsed is true, and each handler
                // captures its own masterGroup because a foreach variable is fresh on every pass,
                // so a tick changes only that entry.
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
