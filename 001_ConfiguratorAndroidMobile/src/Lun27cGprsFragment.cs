/*
 * Builds an Android settings form for GPRS connection parameters and binds each widget's change
 * callback straight to a GprsViewModel taken from currentViewModel. OnResume builds the form only
 * once per Arguments bundle, refreshes the model, then fills the container ul. Edits reach the
 * model only through these widget callbacks, and invalid input leaves the previous model value in
 * place. An operator spinner and a "Use" button copy a preset operator's values into the
 * already-built edit fields and radio group, so the views must be created before that button can
 * run.
 */
using System;
using System.Linq;

using Android.Text;
using Android.Views;
using Android.Widget;

using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Configurator.AndroidMobile.ViewModel;

using NorbeRex.Lun27C.ViewModel;

using Languages;

namespace Configurator.AndroidMobile
{
    public class Lun27CGprsFragment : BaseFragment
    {
        /// <summary>
        /// Stays null until OnResume casts currentViewModel; LoadDataFromModel dereferences it
        /// without a check, so it must only run after a successful cast.
        /// </summary>
        GprsViewModel model = null;

        public override void OnResume()
        {
            base.OnResume();

            // A missing flag defaults to true, so the first resume builds the form; later resumes
            // return here, which keeps rows from being appended to ul a second time.
            if (!Arguments.GetBoolean("resume", true)) return;
            else
            {
                // The flag is cleared before building, so even if building throws, the next resume
                // does not try again.
                Arguments.PutBoolean("resume", false);

                try
                {
                    // The as-cast yields null for any other view model type; in that case nothing
                    // is added, although the tag is still set.
                    model = currentViewModel as GprsViewModel;
                    ul.Tag = "Lun27CGprsFragment";
                    if (model != null)
                    {
                        // The model is refreshed before the views read it, so every widget starts
                        // from current values.
                        model.Update();
                        LoadDataFromModel();
                    }
                }
                catch { }
            }
        }

        protected override void LoadDataFromModel()
        {
            // Toggling writes Enabled immediately; no separate save step appears in this method.
            var enblUse = UIHelper.CreateCheckbox(MainActivity.Context, Language.Use, model.Enabled,
                                                            (sender, e) => { model.Enabled = e.IsChecked; }, false);
            enblUse.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(enblUse);

            var ipText = UIHelper.CreateRow(MainActivity.Context, 2);
            ipText.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.FirstIP, 1));
            ipText.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1));
            ul.AddView(ipText);

            var firstIPFull = UIHelper.CreateRow(MainActivity.Context, 2);
            View firstIPView;
            // FirstIP is assigned only when DomainNameValidate accepts the text; otherwise the
            // model keeps its last accepted value. The out view is kept so the "Use" button can
            // overwrite this field later.
            firstIPFull.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstIP, 0.9f, InputTypes.ClassText, 0,
                (sender, e) =>
            {
                if (ValidateHelper.DomainNameValidate((EditText)sender))
                    model.FirstIP = e.Text.ToString();
            }, out firstIPView));

            firstIPFull.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, firstIPView, 0.1f));

            View firstIPPortView;
            // The port stays a string and is written through DataChangeHelper by property name, so
            // a renamed FirstPort must keep nameof in step.
            firstIPFull.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstPort, 0.9f, InputTypes.ClassText, 0,
                (sender, e) => { DataChangeHelper.PortChangeString(sender as EditText, model, nameof(model.FirstPort)); }, out firstIPPortView));

            firstIPFull.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, firstIPPortView, 0.1f));

            ul.AddView(firstIPFull);

            var secondIPText = UIHelper.CreateRow(MainActivity.Context, 2);
            secondIPText.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SecondIP, 1));
            secondIPText.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1));
            ul.AddView(secondIPText);

            var secondIPFull = UIHelper.CreateRow(MainActivity.Context, 2);
            View secondIPView;
            // The second address mirrors the first pair: a validated write to SecondIP, plus a
            // stored view reference for the operator preset.
            secondIPFull.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondIP, 0.9f, InputTypes.ClassText, 0,
                (sender, e) =>
            {
                if (ValidateHelper.DomainNameValidate((EditText)sender))
                    model.SecondIP = e.Text.ToString();
            }, out secondIPView));

            secondIPFull.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, secondIPView, 0.1f));

            View secondIPPortView;
            secondIPFull.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondPort, 0.9f, InputTypes.ClassText, 0,
                (sender, e) => { DataChangeHelper.PortChangeString(sender as EditText, model, nameof(model.SecondPort)); }, out secondIPPortView));

            secondIPFull.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, secondIPPortView, 0.1f));

            ul.AddView(secondIPFull);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NetworkType));
            // The child order is relied on later: index 0 is VPN and index 1 is Internet. Each
            // button writes its own bool, so NetworkType tracks VPN and NetworkType2 tracks
            // Internet.
            View netTypeView = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new System.Collections.Generic.List<RadioButtonItem> {
                                                        new RadioButtonItem("VPN",      model.NetworkType,  true, Android.Views.GravityFlags.Left, (sender, e)=> { model.NetworkType = e.IsChecked; } ),
                                                        new RadioButtonItem("Internet", model.NetworkType2, true, Android.Views.GravityFlags.Left, (sender, e)=> { model.NetworkType2= e.IsChecked; } ),
                                                    });
            ul.AddView(netTypeView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));
            View netAPNView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.APN, 31, (sender, e) => { model.APN = e.Text.ToString(); });
            ul.AddView(netAPNView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));
            View netUserNameView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UserName, 15, (sender, e) => { model.UserName = e.Text.ToString(); });
            ul.AddView(netUserNameView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));
            View netPassView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.Password, 15, (sender, e) => { model.Password = e.Text.ToString(); });
            ul.AddView(netPassView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AttemptsNum));
            // The text is accepted only if it passes the 1 to byte.MaxValue interval check and
            // converts to a byte. For example, "300" exceeds 255 and is rejected, and
            // CountAttempts keeps its old value.
            View countAttempView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.CountAttempts.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                if (ValidateHelper.ValidateInterval(sender as EditText, 1, byte.MaxValue)
                && ValidateHelper.StrToByteConvertValidate(sender as EditText))
                {
                    model.CountAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
                }

            });
            ul.AddView(countAttempView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingForConfirmation + ", " + Language.Seconds));
            // This uses the same byte rule as the attempts field, applied to ConfirmationTimeout;
            // the label joins two localized strings with a comma.
            View confTimeoutView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.ConfirmationTimeout.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
                                                                {
                                                                    if (ValidateHelper.ValidateInterval(sender as EditText, 1, byte.MaxValue)
                                                                     && ValidateHelper.StrToByteConvertValidate(sender as EditText))
                                                                    {
                                                                        model.ConfirmationTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                                                                    }
                                                                });
            ul.AddView(confTimeoutView);

            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRoaming, model.GPRSRoaming, (sender, e) => { model.GPRSRoaming = e.IsChecked; }, false));

            // The remote update section has its own APN and credentials (UpdateApn,
            // UpdateUserName, UpdatePassword), separate from the main connection ones above.
            ul.AddView(UIHelper.CreateText(MainActivity.Context, Language.RemoteUpdate));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));
            var updateAPNView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdateApn, 31, (sender, e) => { model.UpdateApn = e.Text.ToString(); });
            ul.AddView(updateAPNView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));
            var updateUserNameView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdateUserName, 15, (sender, e) => { model.UpdateUserName = e.Text.ToString(); });
            ul.AddView(updateUserNameView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));
            var updatePassView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdatePassword, 15, (sender, e) => { model.UpdatePassword = e.Text.ToString(); });
            ul.AddView(updatePassView);
            var updateSendTest = UIHelper.CreateCheckbox(MainActivity.Context, Language.SendTestWhenSessionStarted, model.SendTestWhenSessionStarted, (sender, e) => { model.SendTestWhenSessionStarted = e.IsChecked; }, false);
            updateSendTest.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(updateSendTest);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));
            var linearLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            
            var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            // The initial position comes from IndexOf on SelectedOperatorName, which is -1 when
            // that name is not in OperatorName.
            var spinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter, model.OperatorName.IndexOf(model.SelectedOperatorName), (sender, e) =>
            {
                // The model is written only when the position differs from the current selection,
                // so re-reporting the same item leaves it untouched.
                if (e.Position != model.OperatorName.IndexOf(model.SelectedOperatorName))
                {
                    model.SelectedOperatorName = model.OperatorName[e.Position];
                }
            });

            spinner.SetMinimumWidth(200);
            spinner.SetPadding(5, 0, 0, 20);
            linearLayout.AddView(spinner);

            linearLayout.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use, (sender, e) =>
            {
                // The preset is found by exact, case-sensitive name match in m_Operators; with no
                // match the button does nothing.
                var selOper = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));
                if (selOper == null) return;
                else
                {
                    try
                    {
                        // The views captured earlier are cast back here; if any cast or child
                        // lookup throws, the catch below stops the remaining assignments, so
                        // fields before the failure keep their new text.
                        var network = (RadioGroup)netTypeView;
                        (firstIPView as EditText).Text = selOper.FirstIP;
                        (secondIPView as EditText).Text = selOper.SecondIP;
                        (firstIPPortView as EditText).Text = selOper.FirstPort;
                        (secondIPPortView as EditText).Text = selOper.SecondPort;
                        (netAPNView as EditText).Text = selOper.APN;
                        (netUserNameView as EditText).Text = selOper.UserName;
                        (netPassView as EditText).Text = selOper.Password;
                        (updateAPNView as EditText).Text = selOper.RemoteUpdateAPN;
                        (updateUserNameView as EditText).Text = selOper.UpdateUserName;
                        (updatePassView as EditText).Text = selOper.UpdatePassword;
                        // Any value other than exactly "Internet" checks the VPN button, which
                        // matches the child order set when the group was built.
                        if (selOper.NetworkType == "Internet") ((RadioButton)network.GetChildAt(1)).Checked = true;
                        else ((RadioButton)network.GetChildAt(0)).Checked = true;
                    }
                    catch (Exception) { }
                }
            }));

            ul.AddView(linearLayout);

            // The base implementation runs only after every row, including the operator controls,
            // has been added to ul.
            base.LoadDataFromModel();
        }
    }
}
