/*
 * Builds an editing screen for a voice-call view model, with an enable checkbox, four phone-number
 * fields, an attempts count, a confirmation timeout, a roaming checkbox and an operator picker.
 * OnResume builds the screen only while the "resume" flag in Arguments is unset or true, then
 * clears the flag. When the model casts successfully, it calls model.Update and LoadDataFromModel,
 * which appends every view to the inherited layout ul. Edit handlers write to the model only when
 * their validator accepts the text. The operator button fills the four phone fields from a preset.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using NorbeRex.Lun25Mod2.ViewModel;
using Languages;
using System;
using System.Linq;

namespace Configurator.AndroidMobile
{
    class Lun25m2VoiceFragment : BaseFragment
    {
        /// <summary>
        /// Set in OnResume by casting currentViewModel; when that cast fails it stays null and no
        /// views are built.
        /// </summary>
        VoiceViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // GetBoolean defaults to true, so the first resume builds the screen; clearing the
            // flag next stops later resumes with the same Arguments from appending a second copy
            // of the views.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            // Any exception from the update or the build is swallowed, which can leave the layout
            // partly filled.
            try
            {
                model = currentViewModel as VoiceViewModel;
                ul.Tag = "Lun25m2VoiceFragment";

                if (model != null)
                {
                    // Update runs before LoadDataFromModel so it precedes every model value read
                    // into the views.
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception) { }
        }

        protected override void LoadDataFromModel()
        {
            #region Вызов шаблона 2
            // The handler writes Enabled straight to the model on every toggle, with no
            // validation.
            View enableParam = UIHelper.CreateCheckbox(MainActivity.Context, Language.Use, model.Enabled, (sender, e) => model.Enabled = e.IsChecked);

            (enableParam as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);

            ul.AddView(enableParam);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceFirstPCNOrlan));

            // These phone-field views are kept in locals because the operator button below
            // rewrites their text.
            View FirstPCNOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context,
                model.FirstPCNOrlan, 15, (sender, e) =>
                {
                    // The value is stored only when CellPhoneValidationRule accepts the field, so
                    // rejected input leaves the previous model value in place.
                    if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                    {
                        model.FirstPCNOrlan = e.Text.ToString();
                    }
                });
            ul.AddView(FirstPCNOrlanView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceSecondPCNOrlan));

            View SecondPCNOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context,
                model.SecondPCNOrlan, 15, (sender, e) =>
                {
                    if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                    {
                        model.SecondPCNOrlan = e.Text.ToString();
                    }
                });
            ul.AddView(SecondPCNOrlanView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AttemptsNum));

            // The text is converted with StringToByte only after StrToByteConvertValidate accepts
            // it; otherwise CountAttempts keeps its old value.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context,
                model.CountAttempts.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                {
                    model.CountAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));

            // The label joins two localized strings, for example the confirmation text followed by
            // ", " and the seconds unit.
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingForConfirmation + ", " + Language.Seconds));

            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context,
                model.AckTimeout.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
                {
                    if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                    {
                        model.AckTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                    }
                }));


            #endregion

            ul.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, Language.RemoteControl));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceFirstQueryOrlan));

            View FirstQueryOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context,
                model.FirstQueryOrlan, 15, (sender, e) =>
                {
                    if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                    {
                        model.FirstQueryOrlan = e.Text.ToString();
                    }
                });
            ul.AddView(FirstQueryOrlanView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceSecondQueryOrlan));

            View SecondQueryOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context,
                model.SecondQueryOrlan, 15, (sender, e) =>
                {
                    if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                    {
                        model.SecondQueryOrlan = e.Text.ToString();
                    }
                });
            ul.AddView(SecondQueryOrlanView);

            ul.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, Language.Additionally));
            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRoaming, model.Roaming,
                (sender, e) => model.Roaming = e.IsChecked));

            // Holds the spinner and the Use button side by side; it is added to ul only after both
            // are in it.
            LinearLayout operatorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));
            var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            // The initial selection is the position of SelectedOperatorName within OperatorName,
            // and the handler stores the entry at the chosen position, so the selected name always
            // comes from that list.
            var operatorSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter,
                model.OperatorName.IndexOf(model.SelectedOperatorName),
                (sender, e) =>
                {
                    model.SelectedOperatorName = model.OperatorName[e.Position];
                });
            operatorSpinner.SetMinimumWidth(200);
            operatorSpinner.SetPadding(5, 0, 0, 20);

            operatorLayout.AddView(operatorSpinner);

            Button btn = (Button)UIHelper.CreateButton(MainActivity.Context, Language.Use, (sender, e) =>
            {
                // Looks up the first operator whose Name equals the selected name; when none
                // matches, the button does nothing.
                OperatorViewModel item = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));
                if (item == null) return;

                // The presets go through the EditText views rather than the model directly, and
                // any failure while setting them is swallowed.
                try
                {
                    ((EditText)FirstPCNOrlanView).Text = item.VoiceFirstPCNOrlan;
                    ((EditText)SecondPCNOrlanView).Text = item.VoiceSecondPCNOrlan;
                    ((EditText)FirstQueryOrlanView).Text = item.VoiceFirstQueryOrlan;
                    ((EditText)SecondQueryOrlanView).Text = item.VoiceSecondQueryOrlan;
                }
                catch (Exception) { }
            });

            operatorLayout.AddView(btn);

            ul.AddView(operatorLayout);

            // Called only after all views have been added to ul.
            base.LoadDataFromModel();
        }
    }
}
