/*
 * Builds an Android form for GPRS modem settings and binds it to a GprsViewModel taken from
 * currentViewModel. OnResume builds the form only once per Arguments bundle, refreshes the model
 * with Update and then calls LoadDataFromModel. LoadDataFromModel adds every control to the shared
 * container ul and gives each control a handler that writes its changes back into the model. The
 * operator spinner and its button copy a stored operator profile into the visible fields. Those
 * copied values reach the model through the same change handlers the user's edits go through.
 */
using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Configurator.CommonViewModel;
using Java.Lang;
using Languages;
using NorbeRex.Lun29C.ViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun29CGprsFragment : BaseFragment
    {
        /// <summary>
        /// Set in OnResume from currentViewModel. It stays null when that object is not a
        /// GprsViewModel, and in that case no views are built.
        /// </summary>
        GprsViewModel model = null;
        public override void OnResume()
        {
            base.OnResume();

            // The "resume" flag defaults to true, so the first resume builds the form and clears
            // the flag. Later resumes return here, which keeps duplicate controls out of ul.
            // Arguments must be set before the fragment resumes, because this line runs outside
            // the try.
            if (!Arguments.GetBoolean("resume", true)) return;
            Arguments.PutBoolean("resume", false);    
            
            // Any exception from Update or from building the views ends the build here without a
            // message. The screen then keeps only the controls added before the failure.
            try
            {
                model = currentViewModel as GprsViewModel;
                ul.Tag = "Lun29CGprsFragment";

                if (model != null)
                {
                    // Update runs before LoadDataFromModel so that the controls start from the
                    // model's refreshed values.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch
            {
            }
        }

        protected override void LoadDataFromModel()
        {
            //включить модем
            View Enabled = UIHelper.CreateCheckbox(MainActivity.Context, Language.Use, model.Enabled, 
                delegate(object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    model.Enabled = e.IsChecked;
                }, false);
            (Enabled as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(Enabled);

            //заголовок 1 3 4
            LinearLayout firstline = UIHelper.CreateRow(MainActivity.Context, 2f);
            firstline.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.FirstIP, 1f));
            firstline.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1f));
            ul.AddView(firstline);

            //значение 1 3 4
            LinearLayout firstline2 = UIHelper.CreateRow(MainActivity.Context, 2f);
            // The edit view is returned through the out parameter, so the copy-to-clipboard cell
            // must be created after it. The same view is captured later by the operator button.
            firstline2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstIP, 0.9f, Android.Text.InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // The model changes only when validation returns true. Invalid text stays on
                // screen while the model keeps its previous address.
                if (ValidateHelper.DomainNameValidate((EditText)sender))
                    model.FirstIP = e.Text.ToString();
            }, out View FirstIPView));
            firstline2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstIPView, 0.1f)); 
            firstline2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstPort, 0.9f, Android.Text.InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // The property is named as a string. Renaming FirstPort in the view model needs a
                // matching change here.
                DataChangeHelper.PortChangeString(sender as EditText, model, "FirstPort");
            }, out View FirstPortView));
            firstline2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstPortView, 0.1f));
            ul.AddView(firstline2);

            //заголовок 2 5 6
            LinearLayout secondline = UIHelper.CreateRow(MainActivity.Context, 2f);
            secondline.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SecondIP, 1f));
            secondline.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1f));
            ul.AddView(secondline);

            //значение 2 5 6
            LinearLayout secondline2 = UIHelper.CreateRow(MainActivity.Context, 2f);
            secondline2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondIP, 0.9f, Android.Text.InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.DomainNameValidate((EditText)sender))
                    model.SecondIP = e.Text.ToString();
            }, out View SecondIPView));
            secondline2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondIPView, 0.1f));
            secondline2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondPort, 0.9f, Android.Text.InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                DataChangeHelper.PortChangeString(sender as EditText, model, "SecondPort");
            }, out View SecondPortView));
            secondline2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondPortView, 0.1f));
            ul.AddView(secondline2);

            //нетворк тайп
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NetworkType));            
            // Each button updates its own boolean, NetworkType for VPN and NetworkType2 for
            // Internet. In a RadioGroup, checking one button unchecks the other, so both handlers
            // run and the flags stay opposite. The item order matters: the operator button below
            // picks child 1 for Internet and child 0 for VPN.
            View NetworkTypeView = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, 
                new System.Collections.Generic.List<RadioButtonItem>()
                {
                    new RadioButtonItem("VPN", model.NetworkType, true, GravityFlags.Left,
                        delegate (object sender, CompoundButton.CheckedChangeEventArgs e) 
                        {
                            model.NetworkType = e.IsChecked;
                        }),
                    new RadioButtonItem("Internet", model.NetworkType2, true, GravityFlags.Left,
                        delegate (object sender, CompoundButton.CheckedChangeEventArgs e) 
                        {
                            model.NetworkType2 = e.IsChecked;
                        })
                });
            ul.AddView(NetworkTypeView);

            //эксесс поинт
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));
            View APNView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.APN, 31, delegate (object sender, Android.Text.TextChangedEventArgs e)
                {
                    model.APN = e.Text.ToString();
                });
            ul.AddView(APNView);
            //юзернейм
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));
            View UserNameView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UserName, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UserName = e.Text.ToString();
            });
            ul.AddView(UserNameView);
            //пароль
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));
            View PasswordView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.Password, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.Password = e.Text.ToString();
            });
            ul.AddView(PasswordView);
            //число попыток
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AttemptsNum));
            // The attempt count is stored as a byte.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.CountAttempts.ToString(), 0, Android.Text.InputTypes.ClassNumber, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // Both checks must pass, and && skips the byte check when the interval check
                // fails. For example, "0" or "300" fails the 1–255 range, so CountAttempts keeps
                // its old value. "12" passes and is stored as 12.
                if (ValidateHelper.ValidateInterval(sender as EditText, 1, 255) && ValidateHelper.StrToByteConvertValidate(sender as EditText))
                    model.CountAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
            }));
            
            //таймаут подтверждения
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingForConfirmation + ", " + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ConfirmationTimeout.ToString(), 0, Android.Text.InputTypes.ClassNumber, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // Uses the same 1–255 rule as the attempt count. An empty field or one out of
                // range leaves ConfirmationTimeout unchanged.
                if (ValidateHelper.ValidateInterval(sender as EditText, 1, 255) && ValidateHelper.StrToByteConvertValidate(sender as EditText))
                    model.ConfirmationTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

            //включить роуминг
            View EnableRoaming = UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRoaming, model.GPRSRoaming, delegate(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.GPRSRoaming = e.IsChecked;
            }, false);
            ul.AddView(EnableRoaming);

            ul.AddView(UIHelper.CreateText(MainActivity.Context, Language.RemoteUpdate));

            //эксесс поинт
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));
            // The fields below belong to the remote-update session and are kept separately from
            // the main APN and credentials above.
            View UpdateAPNView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdateApn, 31, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UpdateApn = e.Text.ToString();
            });
            ul.AddView(UpdateAPNView);
            //юзернейм
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));
            View UpdateUserNameView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdateUserName, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UpdateUserName = e.Text.ToString();
            });
            ul.AddView(UpdateUserNameView);
            //пароль
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));
            View UpdatePassView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdatePassword, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UpdatePassword = e.Text.ToString();
            });
            ul.AddView(UpdatePassView);

            //тест при начале сессии
            View SendTestWhenSessionStarted = UIHelper.CreateCheckbox(MainActivity.Context, Language.SendTestWhenSessionStarted, model.SendTestWhenSessionStarted, 
                delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    model.SendTestWhenSessionStarted = e.IsChecked;
                }, false);
            (SendTestWhenSessionStarted as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(SendTestWhenSessionStarted);

            //Доступные оператор
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));

            LinearLayout OperatorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            Configurator.AndroidMobile.Adapters.SpinnerAdapter adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            // The first selection is the index of SelectedOperatorName in OperatorName. It is -1
            // when that name is not in the list.
            View OperatorList = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter, model.OperatorName.IndexOf(model.SelectedOperatorName), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                // Android raises an item-selected event when the spinner first lays out, so
                // positions equal to the current selection are ignored. Example: with the list [A,
                // B] and A selected, the initial event at position 0 is skipped. Choosing position
                // 1 sets SelectedOperatorName to B.
                if (e.Position != model.OperatorName.IndexOf(model.SelectedOperatorName))
                {
                    //обработка выбора
                    model.SelectedOperatorName = model.OperatorName[e.Position];
                }
            });
            OperatorList.SetMinimumWidth(200);
            OperatorList.SetPadding(5, 0, 0, 20);
            OperatorLayout.AddView(OperatorList);

            // The button copies the profile of the currently selected operator into the form. It
            // does nothing when no entry in m_Operators has that name.
            OperatorLayout.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use, delegate {

                // The first operator whose Name matches is used, so a duplicate name later in the
                // list is never applied.
                if (!(model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName)) is OperatorViewModel Operator))
                    return;

                // The views are filled through their Text properties rather than by setting the
                // model directly. The change handlers passed above then store the values with the
                // same validation as user input. For example, an invalid operator IP appears in
                // the field but is not written to FirstIP.
                try
                {
                    RadioGroup networkTypeRG = (RadioGroup)NetworkTypeView;
                    ((TextView)(EditText)FirstIPView).Text = Operator.FirstIP;
                    ((TextView)(EditText)SecondIPView).Text = Operator.SecondIP;
                    ((TextView)(EditText)FirstPortView).Text = Operator.FirstPort;
                    ((TextView)(EditText)SecondPortView).Text = Operator.SecondPort;
                    ((TextView)(EditText)APNView).Text = Operator.APN;
                    ((TextView)(EditText)UserNameView).Text = Operator.UserName;
                    ((TextView)(EditText)PasswordView).Text = Operator.Password;
                    ((TextView)(EditText)UpdateAPNView).Text = Operator.RemoteUpdateAPN;
                    ((TextView)(EditText)UpdateUserNameView).Text = Operator.UpdateUserName;
                    ((TextView)(EditText)UpdatePassView).Text = Operator.UpdatePassword;
                    // Only the exact string "Internet" selects the second radio button. Any other
                    // value, including null, selects VPN.
                    if (Operator.NetworkType == "Internet")
                        ((RadioButton)networkTypeRG.GetChildAt(1)).Checked = true;
                    else
                        ((RadioButton)networkTypeRG.GetChildAt(0)).Checked = true;
                }
                catch (System.Exception) { }
            }));

            ul.AddView(OperatorLayout);

            // The base call runs after every control has been added to ul.
            base.LoadDataFromModel();
        }
    }
}
