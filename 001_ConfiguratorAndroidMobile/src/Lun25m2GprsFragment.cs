/*
 * Builds the GPRS settings form for a GprsViewModel taken from the base fragment: two server
 * address and port pairs with copy buttons, a VPN or Internet choice, access point credentials,
 * attempt and timeout counts, roaming, a second credential group and an operator picker. Views are
 * built once, on the first resume, and each edit handler writes its field back to the model, some
 * only after validation. The operator picker's button fills the edit fields and radio buttons from
 * a stored operator entry, and those values reach the model through the same handlers that serve
 * typing.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Languages;
using NorbeRex.Lun25Mod2.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.AndroidMobile
{
    class Lun25m2GprsFragment : BaseFragment
    {
        /// <summary>
        /// Set on the first resume; the handlers below are created only after the null check in
        /// OnResume, so they use it without checking again.
        /// </summary>
        private GprsViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // The "resume" argument defaults to true when missing and is set to false next, so
            // only the first resume builds the form; later resumes would otherwise append every
            // view a second time.
            if (!this.Arguments.GetBoolean("resume", true))
            {
                return;
            }
            this.Arguments.PutBoolean("resume", false);

            try
            {
                // A view model of any other type gives null here, and the form is then left empty.
                model = currentViewModel as GprsViewModel;
                ul.Tag = "Lun25m2GprsFragment";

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

        protected override void LoadDataFromModel()
        {
            // The top checkbox writes the model's Enabled flag on every check change, and its
            // label takes the title colour set below.
            var useCheckBox = UIHelper.CreateCheckbox(MainActivity.Context, Language.Use, model.Enabled, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.Enabled = e.IsChecked;
            }, false);
            useCheckBox.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(useCheckBox);

            // Each address row has a weight sum of 2: this header row holds two 1F labels, and the
            // edit row below splits each half into a 0.9F field and a 0.1F copy button, so each
            // label sits over its column.
            LinearLayout Layout0 = UIHelper.CreateRow(MainActivity.Context, 2F);

            Layout0.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.FirstIP, 1F));
            Layout0.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1F));

            ul.AddView(Layout0);


            LinearLayout Layout1 = UIHelper.CreateRow(MainActivity.Context, 2F);

            // The address is stored only when DomainNameValidate accepts the field, so an invalid
            // entry leaves the model with the last accepted value; the out view is kept for the
            // copy button and for the operator preset below.
            Layout1.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstIP, 0.9F, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.DomainNameValidate(sender as EditText))
                {
                    model.FirstIP = e.Text.ToString();
                }
            }, out View FirstIPView));
            Layout1.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstIPView, 0.1F));

            // The port is edited as text and passed to PortChangeString together with the model
            // and the property name "FirstPort", instead of being assigned here.
            Layout1.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstPort, 0.9F, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                DataChangeHelper.PortChangeString(sender as EditText, model, "FirstPort");
            }, out View FirstPortView));
            Layout1.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstPortView, 0.1F));

            ul.AddView(Layout1);


            LinearLayout Layout = UIHelper.CreateRow(MainActivity.Context, 2F);

            Layout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SecondIP, 1F));
            Layout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1F));

            ul.AddView(Layout);


            LinearLayout Layout2 = UIHelper.CreateRow(MainActivity.Context, 2F);

            // The second address behaves like the first: it is stored only after
            // DomainNameValidate accepts it, and its view is kept for copying and for the operator
            // preset.
            Layout2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondIP, 0.9F, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.DomainNameValidate(sender as EditText))
                {
                    model.SecondIP = e.Text.ToString();
                }
            }, out View SecondIPView));
            Layout2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondIPView, 0.1F));

            // Same port handling as the first pair, addressed by the name "SecondPort".
            Layout2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondPort, 0.9F, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                DataChangeHelper.PortChangeString(sender as EditText, model, "SecondPort");
            }, out View SecondPortView));
            Layout2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondPortView, 0.1F));

            ul.AddView(Layout2);


            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NetworkType));

            // The list order fixes the child indexes the operator button relies on: VPN is child 0
            // and Internet is child 1. Each button writes its own flag, NetworkType or
            // NetworkType2, on every check change, unchecking included.
            var networkTypeGroup = UIHelper.CreateRadioGroup(MainActivity.Context,
                                                             Orientation.Horizontal,
                                                             new List<RadioButtonItem>
                                                            {
                                                                new RadioButtonItem("VPN",
                                                                                    model.NetworkType,
                                                                                    true, Android.Views.GravityFlags.Left,
                                                                                    delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                                                                {
                                                                    model.NetworkType = e.IsChecked;
                                                                }),
                                                                new RadioButtonItem("Internet",
                                                                                    model.NetworkType2,
                                                                                    true,
                                                                                    Android.Views.GravityFlags.Left,
                                                                                    delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                                                                {
                                                                    model.NetworkType2 = e.IsChecked;
                                                                })
                                                            });

            ul.AddView(networkTypeGroup);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));

            // The access point view is kept in a variable, like the user name and password views
            // below, so the operator button can overwrite its text.
            var APNView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.APN, 31, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.APN = e.Text.ToString();
            });
            ul.AddView(APNView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));

            var UserNameView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UserName, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UserName = e.Text.ToString();
            });
            ul.AddView(UserNameView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));

            var PasswordView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.Password, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.Password = e.Text.ToString();
            });
            ul.AddView(PasswordView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AttemptsNum));

            // The value is accepted only when the text passes the 1 to 255 interval check and
            // converts to a byte: for example 3 is stored, while 0 or 300 fails the interval check
            // and the model keeps its previous count.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.CountAttempts.ToString(), 0, InputTypes.ClassNumber, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.ValidateInterval(sender as EditText, 1, 255)
                    && ValidateHelper.StrToByteConvertValidate(sender as EditText))
                {
                    model.CountAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingForConfirmation + ", " + Language.Seconds));

            // The timeout uses the same 1 to 255 interval and byte checks as the attempt count;
            // text that fails either check keeps the previous value.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ConfirmationTimeout.ToString(), 0, InputTypes.ClassNumber, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.ValidateInterval(sender as EditText, 1, 255)
                    && ValidateHelper.StrToByteConvertValidate(sender as EditText))
                {
                    model.ConfirmationTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));

            // The roaming checkbox writes GPRSRoaming on every change.
            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRoaming, model.GPRSRoaming, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.GPRSRoaming = e.IsChecked;
            }, false));

            // Starts a second access point, user name and password group under the remote update
            // heading; these fields write the Update-prefixed properties.
            ul.AddView(UIHelper.CreateText(MainActivity.Context, Language.RemoteUpdate));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));

            var UpdateAPNView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdateApn, 31, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UpdateApn = e.Text.ToString();
            });
            ul.AddView(UpdateAPNView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));

            var UpdateUserNameView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdateUserName, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UpdateUserName = e.Text.ToString();
            });
            ul.AddView(UpdateUserNameView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));

            var UpdatePassView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdatePassword, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UpdatePassword = e.Text.ToString();
            });
            ul.AddView(UpdatePassView);

            // Coloured like the top checkbox, it toggles SendTestWhenSessionStarted on each
            // change.
            var sendTestWhenSessionStartedCheckBox = UIHelper.CreateCheckbox(MainActivity.Context, Language.SendTestWhenSessionStarted, model.SendTestWhenSessionStarted, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                model.SendTestWhenSessionStarted = e.IsChecked;
            }, false);
            sendTestWhenSessionStartedCheckBox.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(sendTestWhenSessionStartedCheckBox);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));

            var currentOperatorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);

            // The adapter lists the model's OperatorName entries, and the spinner's initial
            // position is the index of SelectedOperatorName in that list.
            var spinAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            var currentOperatorSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, spinAdapter, model.OperatorName.IndexOf(model.SelectedOperatorName), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                // Writes only when the reported position differs from the current selection's
                // index, so the selection event a spinner raises for its initial item leaves the
                // model untouched.
                if (e.Position != model.OperatorName.IndexOf(model.SelectedOperatorName))
                {
                    model.SelectedOperatorName = model.OperatorName[e.Position];
                }
            });
            currentOperatorSpinner.SetMinimumWidth(200);
            currentOperatorSpinner.SetPadding(5, 0, 0, 20);
            currentOperatorLayout.AddView(currentOperatorSpinner);

            currentOperatorLayout.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use, delegate
            {
                // Looks up the operator in m_Operators whose Name equals the spinner's selection;
                // with no match the button does nothing.
                var selectedOperator = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));
                if (selectedOperator == null) return;

                // Any exception while filling the fields is caught, so fields set before it keep
                // their new text.
                try
                {
                    // Setting each EditText's Text raises its TextChanged handler, so the values
                    // reach the model through the same validation as typing: an operator address
                    // that fails DomainNameValidate is shown but not stored.
                    var rg = (RadioGroup)networkTypeGroup;

                    (FirstIPView as EditText).Text = selectedOperator.FirstIP;
                    (SecondIPView as EditText).Text = selectedOperator.SecondIP;
                    (FirstPortView as EditText).Text = selectedOperator.FirstPort;
                    (SecondPortView as EditText).Text = selectedOperator.SecondPort;
                    (APNView as EditText).Text = selectedOperator.APN;
                    (UserNameView as EditText).Text = selectedOperator.UserName;
                    (PasswordView as EditText).Text = selectedOperator.Password;
                    (UpdateAPNView as EditText).Text = selectedOperator.RemoteUpdateAPN;
                    (UpdateUserNameView as EditText).Text = selectedOperator.UpdateUserName;
                    (UpdatePassView as EditText).Text = selectedOperator.UpdatePassword;

                    // Only the exact string "Internet" checks child 1; any other value, null
                    // included, checks child 0 (VPN). Checking a button raises its handler, which
                    // sets the matching model flag.
                    if (selectedOperator.NetworkType == "Internet")
                    {
                        (rg.GetChildAt(1) as RadioButton).Checked = true;
                    }
                    else
                    {
                        (rg.GetChildAt(0) as RadioButton).Checked = true;
                    }
                }
                catch (Exception)
                { }
            }));

            ul.AddView(currentOperatorLayout);

            // Called after the whole form, including the operator row, has been added.
            base.LoadDataFromModel();
        }
    }
}
