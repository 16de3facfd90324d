/*
 * Builds the GPRS settings screen for a GprsViewModel and keeps each input bound to a model
 * property. OnResume rebuilds the screen once per "resume" flag, refreshes the model and calls
 * LoadDataFromModel. LoadDataFromModel adds rows to ul in order, and each edit, checkbox or radio
 * handler writes its new value back to the model. An operator spinner and a Use button copy an
 * operator preset from model.m_Operators into the input views.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Constants;
using NorbeRex.Lun29C_4G.ViewModel;
using Languages;
using Android.Content.Res;

namespace Configurator.AndroidMobile
{
    public class Lun29C4GGprsFragment : BaseFragment
    {
        /// <summary>
        /// Holds the fragment's currentViewModel, cast on resume; stays null when that view model
        /// is not a GprsViewModel, and then no views are built.
        /// </summary>
        private GprsViewModel model;

        /// <summary>
        /// Rebuilds the screen only while the "resume" argument is true or absent, so returning to
        /// the fragment later does not add a second set of views to ul.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }

            // The flag is cleared before building, so a rebuild that throws part way is not
            // retried on the next resume.
            Arguments.PutBoolean("resume", false);

            try
            {
                // The "as" cast yields null instead of throwing when the view model has another
                // type; the null check below then skips the refresh and the build.
                model = this.currentViewModel as GprsViewModel;

                ul.Tag = "Lun29C4GGprsFragment";

                if (model != null)
                {
                    // Update runs before the views are created, so every field starts from the
                    // refreshed model values.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch { }
        }

        /// <summary>
        /// Views are created and added in screen order, and each handler captures model, so edits
        /// go to whatever model was current when this ran. Calling it twice on the same ul adds
        /// duplicate rows, which the resume flag prevents.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            CheckBox activateGPRS = UIHelper.CreateCheckbox(MainActivity.Context, Language.Use, model.Enabled, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.Enabled = e.IsChecked; }, false);

            (activateGPRS as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            ul.AddView(activateGPRS);

            // Each server pair takes a header row and then an input row; in the input row, each of
            // the two fields has weight 0.9 and a 0.1 clipboard cell after it.
            LinearLayout HeaderIPPortView = UIHelper.CreateRow(MainActivity.Context, 2);
            HeaderIPPortView.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.FirstIP, 1f));
            HeaderIPPortView.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1f));

            ul.AddView(HeaderIPPortView);

            LinearLayout FirstIPPortView = UIHelper.CreateRow(MainActivity.Context, 2);
            // The out parameter hands back the created edit view, which the clipboard cell and the
            // operator Use button both need.
            FirstIPPortView.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstIP, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // The model's IP keeps its old value whenever DomainNameValidate rejects the text,
                // so an invalid entry shows on screen but is not saved.
                if (ValidateHelper.DomainNameValidate(sender as EditText))
                {
                    model.FirstIP = e.Text.ToString();
                }
            }, out View FirstIPView));

            FirstIPPortView.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstIPView, 0.1f));

            FirstIPPortView.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstPort, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // Port text is checked and stored by DataChangeHelper, which is given the property
                // name as a string, so renaming FirstPort in the model needs this literal changed
                // as well.
                DataChangeHelper.PortChangeString(sender as EditText, model, "FirstPort");
            }, out View FirstPortView));

            FirstIPPortView.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstPortView, 0.1f));

            ul.AddView(FirstIPPortView);

            LinearLayout SecondIPPortView = UIHelper.CreateRow(MainActivity.Context, 2);
            SecondIPPortView.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SecondIP, 1f));
            SecondIPPortView.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1f));

            ul.AddView(SecondIPPortView);

            LinearLayout SecondlyIPPortView = UIHelper.CreateRow(MainActivity.Context, 2);
            SecondlyIPPortView.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondIP, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.DomainNameValidate(sender as EditText))
                {
                    model.SecondIP = e.Text.ToString();
                }
            }, out View SecondIPView));

            SecondlyIPPortView.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondIPView, 0.1f));

            SecondlyIPPortView.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondPort, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                DataChangeHelper.PortChangeString(sender as EditText, model, "SecondPort");
            }, out View SecondPortView));

            SecondlyIPPortView.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondPortView, 0.1f));

            ul.AddView(SecondlyIPPortView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NetworkType));
            // Item order fixes the child indexes that the Use button relies on: VPN is child 0 and
            // Internet is child 1. Each button writes its own boolean, NetworkType or
            // NetworkType2.
            View NetworkTypeView = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new System.Collections.Generic.List<Model.RadioButtonItem>
            {
                new Model.RadioButtonItem("VPN", model.NetworkType, true, GravityFlags.Left, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.NetworkType = e.IsChecked; }),
                new Model.RadioButtonItem("Internet", model.NetworkType2, true, GravityFlags.Left, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.NetworkType2 = e.IsChecked; })
            });

            ul.AddView(NetworkTypeView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));
            View APNView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.APN, 31, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.APN = e.Text.ToString();
            });

            ul.AddView(APNView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));
            View UserNameView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UserName, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UserName = e.Text.ToString();
            });

            ul.AddView(UserNameView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));
            View PasswordView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.Password, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.Password = e.Text.ToString();
            });

            ul.AddView(PasswordView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AttemptsNum));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.CountAttempts.ToString(), 0, InputTypes.ClassNumber, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // Only text that passes both checks is stored, so values such as "0", "256" or
                // empty text leave CountAttempts at its last accepted value.
                if (ValidateHelper.ValidateInterval(sender as EditText, 1, 255) && ValidateHelper.StrToByteConvertValidate(sender as EditText))
                {
                    model.CountAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingForConfirmation + ", " + Language.Seconds));
            // This field uses the same 1 to 255 and byte checks as the attempts field; the label
            // joins two localized strings with a comma.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ConfirmationTimeout.ToString(), 0, InputTypes.ClassNumber, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.ValidateInterval(sender as EditText, 1, 255) && ValidateHelper.StrToByteConvertValidate(sender as EditText))
                {
                    model.ConfirmationTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));

            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRoaming, model.GPRSRoaming, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.GPRSRoaming = e.IsChecked; }, false));

            ul.AddView(UIHelper.CreateText(MainActivity.Context, Language.RemoteUpdate));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));
            // The remote-update fields bind to separate UpdateApn, UpdateUserName and
            // UpdatePassword properties, not to the session APN and credentials above.
            View UpdateAPNView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdateApn, 31, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UpdateApn = e.Text.ToString();
            });

            ul.AddView(UpdateAPNView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));
            View UpdateUserNameView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdateUserName, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UpdateUserName = e.Text.ToString();
            });

            ul.AddView(UpdateUserNameView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));
            View UpdatePassView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdatePassword, 15, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                model.UpdatePassword = e.Text.ToString();
            });

            ul.AddView(UpdatePassView);

            CheckBox sendTestWhenSessionStarted = UIHelper.CreateCheckbox(MainActivity.Context, Language.SendTestWhenSessionStarted, model.SendTestWhenSessionStarted, delegate (object sender, CompoundButton.CheckedChangeEventArgs e) { model.SendTestWhenSessionStarted = e.IsChecked; }, false);

            (sendTestWhenSessionStarted as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            ul.AddView(sendTestWhenSessionStarted);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));
            LinearLayout operatorView = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);

            // The spinner lists model.OperatorName, and the handler maps the selected position
            // back into that same list.
            Adapters.SpinnerAdapter adapters = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);

            // The start position is the index of SelectedOperatorName in OperatorName, which is -1
            // when that name is not in the list.
            var spinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapters, model.OperatorName.IndexOf(model.SelectedOperatorName), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                // The model is written only when the position differs from the current selection.
                // For example, with SelectedOperatorName at index 2, a selection event for
                // position 2 changes nothing.
                if (e.Position != model.OperatorName.IndexOf(model.SelectedOperatorName))
                {
                    model.SelectedOperatorName  = model.OperatorName[e.Position];
                }
            });

            spinner.SetMinimumWidth(200);
            spinner.SetPadding(5, 0, 0, 20);
            operatorView.AddView(spinner);
            // The button reads SelectedOperatorName at click time, so it applies whichever
            // operator the spinner last stored.
            operatorView.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use, delegate
            {
                // Looks up the preset by exact, case-sensitive Name match; if no operator has that
                // name, nothing is changed.
                var selectedOperator = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));

                if (selectedOperator == null)
                {
                    return;
                }

                try
                {
                    // Values are written to the views, not to the model. The model picks them up
                    // only through the change handlers passed when each view was built, so invalid
                    // preset IPs or ports are shown but not stored.
                    RadioGroup networkType = (RadioGroup)NetworkTypeView;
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

                    // Any NetworkType other than exactly "Internet", including null, checks the
                    // VPN button at child 0.
                    if (selectedOperator.NetworkType == "Internet")
                    {
                        (networkType.GetChildAt(1) as RadioButton).Checked = true;
                    }
                    else
                    {
                        (networkType.GetChildAt(0) as RadioButton).Checked = true;
                    }
                }
                catch (Exception) { }
            }));

            ul.AddView(operatorView);

            // Runs after every view has been added to ul, so the base step sees the finished
            // screen.
            base.LoadDataFromModel();
        }
    }
}
