/*
 * Builds a GPRS settings form for a GprsViewModel. It has an enable checkbox, two server
 * address/port pairs with copy-to-clipboard cells, and a VPN/Internet choice. It also has the
 * access point, login, retry-count, timeout and roaming fields, plus a second set of access point
 * credentials for remote update. A video address section is shown or hidden by its own checkbox.
 * Each widget's change handler writes straight into the model, some only after validation. An
 * operator spinner and a Use button copy a stored operator's settings into the edits, and those
 * edits then feed the model through their usual handlers. OnResume builds the form once, after
 * refreshing the model.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.AndroidMobile
{
    public class Lun11m3GprsFragment : BaseFragment
    {
        private GprsViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // GetBoolean defaults to true when "resume" is absent, so the first resume builds the
            // form. The flag is then cleared, so returning to the fragment does not append
            // duplicate views to ul.
            if (Arguments.GetBoolean("resume", true) == false)
            {
                return;
            }

            Arguments.PutBoolean("resume", false);

            try
            {
                // Null here, when the current view model is not a GprsViewModel, means nothing is
                // built.
                model = currentViewModel as GprsViewModel;
                ul.Tag = "Lun11m3GprsFragment";

                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Requires a non-null model. The order of the AddView calls is the top-to-bottom order on
        /// screen.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            // These edits are captured through out parameters so the operator Use button can later
            // overwrite their text.
            View FirstIPView;
            View SecondIPView;
            View FirstPortView;
            View SecondPortView;
            //Использовать
            View control = UIHelper.CreateCheckbox(MainActivity.Context, Language.Use, model.Enabled, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.Enabled = e.IsChecked;
            });
            (control as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(control);
            //Заголовок для первого IP/Port
            LinearLayout headerRow1 = UIHelper.CreateRow(MainActivity.Context);
            headerRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.FirstIP));
            headerRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port));
            ul.AddView(headerRow1);
            //Первый IP/Port
            LinearLayout dataRow1 = UIHelper.CreateRow(MainActivity.Context);
            // The address edit takes 0.9 of the row's weight and its copy cell 0.1. The model is
            // updated only when DomainNameValidate accepts the text; otherwise the edit keeps the
            // typed text and the model keeps its previous address.
            dataRow1.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstIP, 0.9f, InputTypes.ClassText, 0, delegate (object sender, TextChangedEventArgs e)
            {
                if (ValidateHelper.DomainNameValidate((EditText)sender))
                {
                    model.FirstIP = e.Text.ToString();
                }
            }, out FirstIPView));
            // The copy cell is given the edit view itself, so it refers to that edit's text.
            dataRow1.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstIPView, 0.1f));
            // The port is kept as a string, so it uses a text input type. PortChangeString
            // receives the property name "FirstPort" and does the storing.
            dataRow1.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstPort, 0.9f, InputTypes.ClassText, 0, delegate (object sender, TextChangedEventArgs e)
            {
                DataChangeHelper.PortChangeString(sender as EditText, model, "FirstPort");
            }, out FirstPortView));
            dataRow1.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstPortView, 0.1f));
            ul.AddView(dataRow1);
            //Заголовок для второго IP/Port
            LinearLayout headerRow2 = UIHelper.CreateRow(MainActivity.Context);
            headerRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SecondIP));
            headerRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port));
            ul.AddView(headerRow2);
            //Второй IP/Port
            LinearLayout dataRow2 = UIHelper.CreateRow(MainActivity.Context);
            // The second address follows the same rule as the first: it is written to the model
            // only when domain-name validation passes.
            dataRow2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondIP, 0.9f, InputTypes.ClassText, 0, delegate (object sender, TextChangedEventArgs e)
            {
                if (ValidateHelper.DomainNameValidate((EditText)sender))
                {
                    model.SecondIP = e.Text.ToString();
                }
            }, out SecondIPView));
            dataRow2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondIPView, 0.1f));
            dataRow2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondPort, 0.9f, InputTypes.ClassText, 0, delegate (object sender, TextChangedEventArgs e)
            {
                DataChangeHelper.PortChangeString(sender as EditText, model, "SecondPort");
            }, out SecondPortView));
            dataRow2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondPortView, 0.1f));
            ul.AddView(dataRow2);
            //Тип подключения
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NetworkType));
            // The two buttons are bound to separate booleans: VPN to NetworkType and Internet to
            // NetworkType2. When one is checked, the RadioGroup unchecks the other, so both
            // handlers fire and both flags are updated.
            View networkTypeView = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>
            {
                new RadioButtonItem("VPN", model.NetworkType, true, GravityFlags.Left, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.NetworkType = e.IsChecked; }),
                new RadioButtonItem("Internet", model.NetworkType2, true, GravityFlags.Left, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.NetworkType2 = e.IsChecked; })
            });
            ul.AddView(networkTypeView);
            //Точка доступа
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));
            View APNView = UIHelper.CreateDefaultEdit
            (
                MainActivity.Context,
                model.APN,
                0,
                delegate (object sender, Android.Text.TextChangedEventArgs e)
                {
                    // The access point, user name and password fields are stored exactly as typed,
                    // with no validation.
                    model.APN = e.Text.ToString();
                }
            );
            ul.AddView(APNView);
            //Имя пользователя
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));
            View UserNameView = UIHelper.CreateDefaultEdit
            (
                MainActivity.Context,
                model.UserName,
                0,
                delegate (object sender, Android.Text.TextChangedEventArgs e)
                {
                    model.UserName = e.Text.ToString();
                }
            );
            ul.AddView(UserNameView);
            //Пароль
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));
            View PasswordView = UIHelper.CreateDefaultEdit
            (
                MainActivity.Context,
                model.Password,
                0,
                delegate (object sender, Android.Text.TextChangedEventArgs e)
                {
                    model.Password = e.Text.ToString();
                }
            );
            ul.AddView(PasswordView);
            //Попытки подключения
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AttemptsNum));
            ul.AddView
                (UIHelper.CreateDefaultEdit
                    (
                        MainActivity.Context,
                        model.CountAttempts.ToString(),
                        0,
                        InputTypes.ClassNumber,
                        delegate (object sender, Android.Text.TextChangedEventArgs e)
                        {
                            // The value is stored only if it lies within 1 to 255 and converts to
                            // a byte. For example, "300" or "0" fails the interval check and the
                            // model keeps its old count.
                            if (ValidateHelper.ValidateInterval(sender as View, 1, 255) && ValidateHelper.StrToByteConvertValidate(sender as EditText))
                            {
                                model.CountAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
                            }
                        }
                    )
                );
            //Таймаут подтверждения
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingForConfirmation + ", " + Language.Seconds));
            ul.AddView
                (UIHelper.CreateDefaultEdit
                    (
                        MainActivity.Context,
                        model.ConfirmationTimeout.ToString(),
                        0,
                        InputTypes.ClassNumber,
                        delegate (object sender, Android.Text.TextChangedEventArgs e)
                        {
                            // The timeout in seconds has the same 1 to 255 and byte-conversion
                            // rule as the attempt count.
                            if (ValidateHelper.ValidateInterval(sender as View, 1, 255) && ValidateHelper.StrToByteConvertValidate(sender as EditText))
                            {
                                model.ConfirmationTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                            }
                        }
                    )
                );
            //Включить роуминг
            View control2 = UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRoaming, model.GPRSRoaming, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.GPRSRoaming = e.IsChecked;
            });
            ul.AddView(control2);
            //Подключение для удаленного обновления
            ul.AddView(UIHelper.CreateText(MainActivity.Context, Language.RemoteUpdate));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));
            // This second access point and its credentials, under the remote update heading, are
            // bound to separate model properties from the main connection's.
            View UpdateAPNView = UIHelper.CreateDefaultEdit
            (
                MainActivity.Context,
                model.UpdateApn,
                0,
                delegate (object sender, Android.Text.TextChangedEventArgs e)
                {
                    model.UpdateApn = e.Text.ToString();
                }
            );
            ul.AddView(UpdateAPNView);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));
            View UpdateUserNameView = UIHelper.CreateDefaultEdit
            (
                MainActivity.Context,
                model.UpdateUserName,
                0,
                delegate (object sender, Android.Text.TextChangedEventArgs e)
                {
                    model.UpdateUserName = e.Text.ToString();
                }
            );
            ul.AddView(UpdateUserNameView);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));
            View UpdatePassView = UIHelper.CreateDefaultEdit
            (
                MainActivity.Context,
                model.UpdatePassword,
                0,
                delegate (object sender, Android.Text.TextChangedEventArgs e)
                {
                    model.UpdatePassword = e.Text.ToString();
                }
            );
            ul.AddView(UpdatePassView);
            //Включение видео
            LinearLayout addressOrlanVideoHeaderRow = null;
            LinearLayout addressOrlanVideoDataRow = null;
            View control3 = UIHelper.CreateCheckbox(MainActivity.Context, Language.AllowToSendImage, model.EnabledVideo, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.EnabledVideo = e.IsChecked;
                if (addressOrlanVideoHeaderRow != null && addressOrlanVideoDataRow != null)
                {
                    // Gone removes the rows from the layout entirely, so hidden rows take no
                    // space.
                    addressOrlanVideoHeaderRow.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
                    addressOrlanVideoDataRow.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
                }
            });
            (control3 as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(control3);
            //Заголовок для третьего IP/Port
            addressOrlanVideoHeaderRow = UIHelper.CreateRow(MainActivity.Context);
            addressOrlanVideoHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AddressOrlanVideo));
            addressOrlanVideoHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port));
            // Initial visibility follows model.EnabledVideo, which matches the state the checkbox
            // starts in.
            addressOrlanVideoHeaderRow.Visibility = model.EnabledVideo ? ViewStates.Visible : ViewStates.Gone;
            ul.AddView(addressOrlanVideoHeaderRow);
            //Третий IP/Port
            addressOrlanVideoDataRow = UIHelper.CreateRow(MainActivity.Context);
            // Unlike the first two addresses, the video address is stored without domain-name
            // validation. It is not captured, so the operator Use button leaves it unchanged.
            addressOrlanVideoDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.ThirdIP, 1f, InputTypes.ClassText, 32, delegate (object sender, TextChangedEventArgs e)
            {
                model.ThirdIP = e.Text.ToString();
            }));
            // This port uses a numeric input type and is stored through PortChangeString under the
            // name "ThirdPort".
            addressOrlanVideoDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.ThirdPort, 1f, InputTypes.ClassNumber, 0, delegate (object sender, TextChangedEventArgs e)
            {
                DataChangeHelper.PortChangeString(sender as EditText, model, "ThirdPort");
            }));
            addressOrlanVideoDataRow.Visibility = model.EnabledVideo ? ViewStates.Visible : ViewStates.Gone;
            ul.AddView(addressOrlanVideoDataRow);
            //Отправить тест при начале сеанса
            View control4 = UIHelper.CreateCheckbox(MainActivity.Context, Language.SendTestWhenSessionStarted, model.SendTestWhenSessionStarted, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.SendTestWhenSessionStarted = e.IsChecked;
            });
            (control4 as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(control4);
            //Текущий оператор
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));
            LinearLayout layout2 = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);

            // The spinner lists model.OperatorName and starts at the index of
            // SelectedOperatorName, which is -1 if that name is not in the list.
            SpinnerAdapter myAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            View spinner = UIHelper.CreateDefaultSpinner(
                MainActivity.Context,
                myAdapter,
                model.OperatorName.IndexOf(model.SelectedOperatorName),
                delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    // Writes only when the position differs from the current selection's index, so
                    // the spinner's initial selection event does not rewrite the model. For
                    // example, with [A, B] and B selected, a report of 1 is ignored, while picking
                    // 0 sets SelectedOperatorName to A.
                    if (e.Position != model.OperatorName.IndexOf(model.SelectedOperatorName))
                    {
                        model.SelectedOperatorName = model.OperatorName[e.Position];
                    }
                });
            spinner.SetMinimumWidth(200);
            spinner.SetPadding(5, 0, 0, 20);
            layout2.AddView(spinner);
            layout2.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use, delegate
            {
                // Looks up the first stored operator whose Name equals the selected name. If none
                // matches, the button does nothing.
                OperatorViewModel viewModel = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));
                if (viewModel == null) { return; }
                try
                {
                    // Writing Text into the captured edits raises their change handlers, so the
                    // operator's values reach the model through the same validation paths as typed
                    // input.
                    RadioGroup nwType = (RadioGroup)networkTypeView;

                    (FirstIPView as EditText).Text = viewModel.FirstIP;
                    (SecondIPView as EditText).Text = viewModel.SecondIP;
                    (FirstPortView as EditText).Text = viewModel.FirstPort;
                    (SecondPortView as EditText).Text = viewModel.SecondPort;
                    (APNView as EditText).Text = viewModel.APN;
                    (UserNameView as EditText).Text = viewModel.UserName;
                    (PasswordView as EditText).Text = viewModel.Password;
                    (UpdateAPNView as EditText).Text = viewModel.RemoteUpdateAPN;
                    (UpdateUserNameView as EditText).Text = viewModel.UpdateUserName;
                    (UpdatePassView as EditText).Text = viewModel.UpdatePassword;
                    // Child 1 is the Internet button and child 0 is the VPN button, following the
                    // order of the RadioButtonItem list above. Any value other than "Internet"
                    // selects VPN.
                    if (viewModel.NetworkType == "Internet")
                        (nwType.GetChildAt(1) as RadioButton).Checked = true;
                    else
                        (nwType.GetChildAt(0) as RadioButton).Checked = true;
                } catch { }
            }));
            ul.AddView(layout2);

            // The base implementation runs only after the whole form has been added to ul.
            base.LoadDataFromModel();
        }
    }
}
