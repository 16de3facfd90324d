/*
 * Shows an editable table of alarm groups from a GroupsViewModel: one row per group with its
 * number, type spinner, entry and exit delays, administrator and fire passwords, and an info
 * button. OnResume runs the build only once per Arguments bundle, then LoadDataFromModel adds the
 * bus status text and header on the calling thread. The rows are built on a background task, and
 * each row is posted to the UI thread for adding to ul. Each cell's handler writes an accepted
 * value straight into its group object, and a type change also calls model.Update.
 */
using System;
using System.Threading.Tasks;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod8.ViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun11m8GroupsFragment : BaseFragment
    {
        /// <summary>
        /// Equals the sum of the column weights used by both the header and the rows: 1+3+2+2+2+2+1
        /// = 13.
        /// </summary>
        private float GROUPS_WEIGHT_SUM = 13;

        /// <summary>
        /// Inclusive-looking bounds handed to ValidateHelper.ValidateInterval for both entry and
        /// exit delays; a value is stored only when that check passes.
        /// </summary>
        private const int GROUPS_ENTRANCE_EXIT_MIN = 0;
        private const int GROUPS_ENTRANCE_EXIT_MAX = 300;

        private const int GROUPS_PASS_LEN = 4;
        private const int GROUP_CODE_LEN = 4;

        GroupsViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // The flag defaults to true, so the first resume builds the screen; it is then set
            // false, and later resumes with the same Arguments return here without adding a second
            // set of views.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }
            Arguments.PutBoolean("resume", false);

            // Any exception while updating or building is swallowed, which leaves the screen
            // partly built with no message.
            try
            {
                model = currentViewModel as GroupsViewModel;
                ul.Tag = "Lun11m8GroupsFragment";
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
            // The bus state drives both the text and its colour: title colour when enabled, red
            // when not.
            var busEnabledText = UIHelper.CreateDefaultText(MainActivity.Context, ConvertorHelper.TextForCommentTANConverter(model.BusEnabled, string.Empty));
            ((TextView)busEnabledText).SetTextColor(model.BusEnabled ? MainConstants.TITLE_TEXT_COLOR : MainConstants.RED_TEXT_COLOR);
            ((TextView)busEnabledText).Gravity = GravityFlags.CenterHorizontal;


            mainNonScrolledLayout.AddView(busEnabledText);

            ShowLoader();

            CreateHeader();

            // Rows are built off the UI thread and each is posted back to it by LoadData.
            // HideLoader is posted after the loop has queued every row, while
            // base.LoadDataFromModel runs at once without waiting for the task.
            Task.Factory.StartNew(() =>
            {
                LoadData();
                MainActivity.Context.RunOnUiThread(HideLoader);
            });
            base.LoadDataFromModel();
        }

        private void CreateHeader()
        {
            var dataRow = UIHelper.CreateHeaderRow(MainActivity.Context, GROUPS_WEIGHT_SUM);

            UIHelper.CreateHeaderTextCell(MainActivity.Context, dataRow, Language.No_, 1);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, dataRow, Language.GroupType, 3);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, dataRow, Language.InputFrom, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, dataRow, Language.OutputFrom, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, dataRow, Language.AdministratorPassword, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, dataRow, Language.FirePassword, 2);
            UIHelper.CreateHeaderTextCell(MainActivity.Context, dataRow, string.Empty, 1);

            mainNonScrolledLayout.AddView(dataRow);
        }

        private void LoadData()
        {
            foreach (var group in model.Groups)
            {
                var dataRow = UIHelper.CreateRow(MainActivity.Context, GROUPS_WEIGHT_SUM);

                dataRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, group.Number.ToString(), 1));

                // The spinner starts at the position of the current type in group.Types.
                dataRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 3,
                    UIHelper.GetSpinnerAdapter(MainActivity.Context, group.Types),
                    group.Types.IndexOf(group.Type), (sender, e) =>
                    {
                        // Only a real change of position is applied, so selecting the already
                        // shown type writes nothing and skips model.Update.
                        if (e.Position != group.Types.IndexOf(group.Type))
                        {
                            group.Type = group.Types[e.Position];
                            model.Update();
                        }
                    }, out View spinner));

                spinner.SetPadding(0, 0, 0, 0);

                // The 0 argument here contrasts with the password cells, which pass the password
                // length of 4 in the same position.
                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, group.EntryDelay.ToString(), 2, InputTypes.ClassNumber, 0, (sender, e) =>
                {
                    if(ValidateHelper.ValidateInterval(sender as View, GROUPS_ENTRANCE_EXIT_MIN, GROUPS_ENTRANCE_EXIT_MAX))
                    {
                        group.EntryDelay = e.Text.ToString().StringToUInt();
                    }
                }));

                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, group.ExitDelay.ToString(), 2, InputTypes.ClassNumber, 0, (sender, e) =>
                {
                    if (ValidateHelper.ValidateInterval(sender as View, GROUPS_ENTRANCE_EXIT_MIN, GROUPS_ENTRANCE_EXIT_MAX))
                    {
                        group.ExitDelay = e.Text.ToString().StringToUInt();
                    }
                }));

                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, group.AdminPassword, 2,
                    InputTypes.ClassNumber, GROUPS_PASS_LEN, (sender, e) =>
                    {
                        // The text is stored only when ValidateLength accepts it for a length of
                        // 4; otherwise the group keeps its previous password.
                        if(ValidateHelper.ValidateLength(sender as View, GROUPS_PASS_LEN))
                        {
                            group.AdminPassword = e.Text.ToString();
                        }
                        
                    }));

                dataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, group.FirePassword, 2,
                    InputTypes.ClassNumber, GROUP_CODE_LEN, (sender, e) =>
                    {
                        if (ValidateHelper.ValidateLength(sender as View, GROUPS_PASS_LEN))
                        {
                            group.FirePassword = e.Text.ToString();
                        }
                    }));

                dataRow.AddView(UIHelper.CreateImageCell(MainActivity.Context, Resource.Drawable.info_icon, 1,
                    (sender, e) =>
                    {
                        // Each row's closure captures its own group, so the info dialog opens for
                        // the group of the tapped row.
                        Lun11m8GroupInfoFragment f = new Lun11m8GroupInfoFragment(group);
                        f.Show(MainActivity.Context.SupportFragmentManager, Lun11m8GroupInfoFragment.TAG);
                    }));

                MainActivity.Context.RunOnUiThread(() => ul.AddView(dataRow));
            }
        }
    }
}
