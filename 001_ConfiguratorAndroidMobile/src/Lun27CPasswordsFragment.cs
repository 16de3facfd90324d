/*
 * Builds the password settings screen from a PasswordsViewModel, once per "resume" flag as in the
 * outputs screen. Three option checkboxes and a column header go into the fixed layout. A
 * scrolling list follows with one row per user group, holding its number, a masked numeric code
 * and a phone number. Every edit is written straight to the group or screen view model as it
 * happens.
 */
using Android.Graphics;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Configurator.AndroidMobile;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.CommonModel.CustomObjects;
using NorbeRex.Lun27C.ViewModel;
using NorbeRex.Lun27C.CustomObjects;
using Configurator.AndroidMobile.Helpers;

namespace Configurator.AndroidMobile
{
    public class Lun27CPasswordsFragment : BaseFragment
    {
        private PasswordsViewModel model;


        public override void OnResume()
        {
            base.OnResume();

            bool resume = Arguments.GetBoolean("resume", true);
            if (resume == false) return;
            Arguments.PutBoolean("resume", false);
            try
            {
                // A model of any other type leaves model null, and nothing is built.
                model = currentViewModel as PasswordsViewModel;
                ul.Tag = "Lun27CPasswordsFragment";

                if (model != null)
                {
                    model.Update();

                    LoadDataFromModel();
                }
            }
            catch { }
        }


        protected override void LoadDataFromModel()
        {
            // The row's weight sum of 1.5 holds three checkboxes of 0.5 each.
            LinearLayout topLayout = UIHelper.CreateRow(MainActivity.Context, 1.5f);
            topLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.AllowDisarmingFromCMS, model.EnableDisarmingPcn, 0.5f, (sender, e) =>
            {
                model.EnableDisarmingPcn = e.IsChecked;
            }));
            topLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.AllowArmingFromCMS, model.EnableArmingPcn, 0.5f, (sender, e) =>
            {
                model.EnableArmingPcn = e.IsChecked;
            }));
            topLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.QuickSetting, model.QuickSet, 0.5f, (sender, e) =>
            {
                model.QuickSet = e.IsChecked;
            }, out View quickSetCheckbox));
            // The quick-setting box is shown only when VisibleQuickArming is exactly the string
            // "Visible". Otherwise it is Invisible, which still keeps its space in the row.
            quickSetCheckbox.Visibility = model.VisibleQuickArming == "Visible" ? ViewStates.Visible : ViewStates.Invisible;
            mainNonScrolledLayout.AddView(topLayout);

            LinearLayout headerRow = UIHelper.CreateHeaderRow(MainActivity.Context, 4);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.No_, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.Code, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, headerRow, Language.PhoneNumber, 2);
            mainNonScrolledLayout.AddView(headerRow);


            ScrollView scrollView = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1, out LinearLayout adapterLayout);
            // Each group is refreshed with Update before its row reads NumberStr, UserPass and
            // MobilePhone.
            foreach (PassGroupsViewModel itemData in model.GroupUserPass)
            {
                itemData.Update();
                LinearLayout dataRow = UIHelper.CreateRow(MainActivity.Context, 4);
                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, itemData.NumberStr, 1));
                // The code field takes digits with the password variation, and 6 is passed as its
                // length argument; PasswordTransformationMethod then masks the characters on
                // screen.
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, itemData.UserPass, 1, InputTypes.ClassNumber | InputTypes.NumberVariationPassword, 6, (sender, e) =>
                {
                    itemData.UserPass = e.Text.ToString();
                    var v = itemData["UserPass"];
                }, out View passView));
                (passView as EditText).TransformationMethod = new PasswordTransformationMethod();
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, itemData.MobilePhone, 2, InputTypes.ClassNumber, 15, (sender, e) =>
                {
                    // The handler checks the same converter result that sets the field's
                    // visibility, so a hidden phone field never writes MobilePhone.
                    if (ConvertorHelper.PhoneNumbersToVisibilityConverters(itemData.NumberStr) == ViewStates.Visible)
                    {
                        itemData.MobilePhone = e.Text.ToString();
                    }
                }, out View phoneView));
                phoneView.Visibility = ConvertorHelper.PhoneNumbersToVisibilityConverters(itemData.NumberStr);
                adapterLayout.AddView(dataRow);
            }

            // Only the scrolling group rows go into ul; the checkboxes and header were added to
            // mainNonScrolledLayout instead.
            ul.AddView(scrollView);

            base.LoadDataFromModel();
        }

    }
}
