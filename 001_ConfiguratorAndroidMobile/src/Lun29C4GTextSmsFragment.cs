/*
 * Builds the SMS-text table for the Lun29C 4G device, with one row per entry in LstTextsSms
 * showing its number, event description and editable text. Headers are added at once into
 * mainNonScrolledLayout. The rows are built on a background task and attached inside a scroll
 * layout through RunOnUiThread. A loader is shown before the task starts and hidden after the rows
 * are posted.
 */
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun29C_4G.ViewModel;
using System.Threading.Tasks;

namespace Configurator.AndroidMobile
{
    public class Lun29C4GTextSmsFragment : BaseFragment
    {
        private TextsSmsViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            if (!Arguments.GetBoolean("resume", true))
                return;
            Arguments.PutBoolean("resume", false);
            try
            {
                model = currentViewModel as TextsSmsViewModel;
                ul.Tag = "Lun29C4GTextSmsFragment";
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
            CreateHeaders();
            ShowLoader();
            // base.LoadDataFromModel runs right after the task starts, without waiting for the
            // rows.
            Task.Factory.StartNew(() =>
            {
                CreateData();
                // CreateData has already posted the AddView for the rows before this HideLoader is
                // posted, so the rows are attached before the loader is hidden.
                MainActivity.Context.RunOnUiThread(() =>
                {
                    HideLoader();
                });
            });
            base.LoadDataFromModel();
        }

       private void CreateHeaders()
        {              
               // The header weights 0.5 + 1.5 + 1.5 add up to the row's 3.5. Data rows use the
               // same total, so their first two cells line up with the header columns.
               var header1 = UIHelper.CreateHeaderRow(MainActivity.Context, 3.5f);
               UIHelper.CreateHeaderTextCell(MainActivity.Context, header1, Languages.Language.No_, 0.5f);
               UIHelper.CreateHeaderTextCell(MainActivity.Context, header1, Languages.Language.EventDescription, 1.5f);
               UIHelper.CreateHeaderTextCell(MainActivity.Context, header1, Languages.Language.SmsText, 1.5f);
               mainNonScrolledLayout.AddView(header1);
        }
        private void CreateData()
        {
                LinearLayout allSmsLayout;
                var dataScroll = UIHelper.CreateDataScrollLayout(MainActivity.Context, 1f, out allSmsLayout);
                foreach (TextSmsViewModel textSms in model.LstTextsSms)
                {
                    var row = UIHelper.CreateRow(MainActivity.Context, 3.5f);
                    row.AddView(UIHelper.CreateTextCell(MainActivity.Context, textSms.Number.ToString(), 0.5f));
                    View tvEvDescr;
                    row.AddView(UIHelper.CreateTextCell(MainActivity.Context, textSms.NumDescriptionSms.ToString(), 1.5f, out tvEvDescr));
                    (tvEvDescr as TextView).Gravity = Android.Views.GravityFlags.Left;
                    View edTextCellSms;
                    row.AddView(UIHelper.CreateEditCell(MainActivity.Context, textSms.TextSmsMessage, CELL_WEIGHT15, InputTypes.ClassText, MAX_LEN20,
                                                         (sender, e) =>
                                                          {
                                                              // The text is stored only when ValidateEmpty accepts
                                                              // the field. Each handler captures its own textSms,
                                                              // because foreach gives a fresh variable on each
                                                              // iteration.
                                                              if (ValidateHelper.ValidateEmpty(sender as EditText))
                                                                  textSms.TextSmsMessage = e.Text.ToString();
                                                          }, out edTextCellSms));
                    (((edTextCellSms as EditText)) as TextView).Gravity = Android.Views.GravityFlags.Left;
                    allSmsLayout.AddView(row);
                }
                MainActivity.Context.RunOnUiThread(() => { ul.AddView(dataScroll); });
        }
    }
}
