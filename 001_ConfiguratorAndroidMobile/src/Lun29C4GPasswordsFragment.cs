/*
 * Builds the passwords screen for the same panel and writes each change straight into
 * PasswordsViewModel. OnResume uses the same once-only "resume" guard and builds nothing when the
 * current model has another type. The top row holds checkboxes for arming and disarming from the
 * monitoring station and for quick setting. When the model allows, a scrolling list of per-user
 * numeric codes follows, each bound to its own PassGroupsViewModel entry.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Android.Text;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Model;
using Plugin.Clipboard;
using Configurator.AndroidMobile.Interfaces;
using Android.Support.V4.App;
using Android.Text.Method;
using NorbeRex.Lun29C_4G.ViewModel;
using Configurator.CommonViewModel;
using Languages;

namespace Configurator.AndroidMobile
{
    public class Lun29C4GPasswordsFragment : BaseFragment
    {
        private PasswordsViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // The flag defaults to true, so the first resume builds the layout and clearing it
            // stops a repeat from adding duplicate rows.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            try
            {
                // A view model of another type makes the cast null, and the null check then skips
                // building.
                model = currentViewModel as PasswordsViewModel;
                ul.Tag = "Lun29C4GPasswordsFragment";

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
            var row = UIHelper.CreateRow(MainActivity.Context, CELL_WEIGHT15); //1.5

            // Disarming from PCN(Снятие с охраны с ЦСО) Да / Нет
            row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Languages.Language.AllowDisarmingFromCMS, model.EnableDisarmingPcn, CELL_WEIGHT05,
                delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    model.EnableDisarmingPcn = e.IsChecked;
                }));
            // AlarmFromPCN(Взятие на охрану с ЦСО) Да / Нет 
            row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Languages.Language.AllowArmingFromCMS, model.EnableArmingPcn, CELL_WEIGHT05,
                delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    model.EnableArmingPcn = e.IsChecked;
                }));
            // ShorthandSetting(Быстрый режим установки)Да / Нет 
            View quickArm;
            row.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Languages.Language.QuickSetting, model.QuickSet, CELL_WEIGHT05,
                delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    model.QuickSet = e.IsChecked;
                },
                out quickArm));
            // Invisible rather than Gone keeps the quick-setting cell's space, so the two other
            // checkboxes stay in place.
            quickArm.Visibility = (model.VisibleQuickArming == "Visible") ? ViewStates.Visible : ViewStates.Invisible;
            mainNonScrolledLayout.AddView(row);

            // Пользовательские пароли
            if (model.VisibleUserPass == "Visible")
            {
                // The header is added to the non-scrolling layout, so the column titles stay put
                // while the code list scrolls.
                var usrPassHeaderRow = UIHelper.CreateHeaderRow(MainActivity.Context, 2);
                UIHelper.CreateHeaderTextCell(MainActivity.Context, usrPassHeaderRow, Languages.Language.No_, CELL_WEIGHT05);
                UIHelper.CreateHeaderTextCell(MainActivity.Context, usrPassHeaderRow, Languages.Language.Code, CELL_WEIGHT15);
                mainNonScrolledLayout.AddView(usrPassHeaderRow);

                var dataLayout = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out LinearLayout mainDataLayout);
                foreach (PassGroupsViewModel key in model.GroupUserPass)
                {
                    // Each entry is updated before its NumberStr and UserPass are read, so the row
                    // shows current data.
                    key.Update();
                    var usrPassRow = UIHelper.CreateRow(MainActivity.Context, 2);
                    usrPassRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, key.NumberStr, CELL_WEIGHT05)); //0.5
                    // The stored code passes through RplaceHideSymbolsToSpace before it is shown.
                    // Input is limited to MAX_LEN06 digits and typed as a numeric password, and
                    // every keystroke replaces the entry's UserPass.
                    usrPassRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, key.UserPass.RplaceHideSymbolsToSpace(), CELL_WEIGHT15, InputTypes.ClassNumber | InputTypes.NumberVariationPassword,
                        MAX_LEN06, delegate (object sender, TextChangedEventArgs e)
                        {
                            key.UserPass = e.Text.ToString();
                            string command = key["UserPass"];
                        },
                        out View resultView));
                    (resultView as EditText).TransformationMethod = new PasswordTransformationMethod();
                    mainDataLayout.AddView(usrPassRow);
                }

                // The scrolling list goes into the shared container below the fixed rows.
                ul.AddView(dataLayout);
            }

            base.LoadDataFromModel();
        }
    }
}
