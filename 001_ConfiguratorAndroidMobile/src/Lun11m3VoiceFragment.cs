/*
 * Builds a scrollable form for a voice view model and binds each control to one model property.
 * The fields are an enable checkbox, four phone-number edits, attempt count and confirmation
 * timeout as byte fields, a roaming checkbox, and an operator spinner with a button. OnResume
 * builds the form only once, guarded by a flag in Arguments, and then calls LoadDataFromModel.
 * Each edit writes back to the model only when its validation helper accepts the text. The button
 * copies the chosen operator's preset numbers into the four edit controls.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using Languages;
using NorbeRex.Lun11Mod3.ViewModel;
using System;
using System.Linq;

namespace Configurator.AndroidMobile
{
    public class Lun11m3VoiceFragment : BaseFragment
    {
        VoiceViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // A missing "resume" key reads as true, so the first resume builds the form. Setting
            // the key to false stops later resumes from calling LoadDataFromModel again, which
            // would append a second copy of every control.
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            try
            {
                // A view model of another type gives null, and the form is then left empty.
                model = currentViewModel as VoiceViewModel;
                ul.Tag = nameof(Lun11m3VoiceFragment);

                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (Exception ex)
            {
            }
        }

        protected override void LoadDataFromModel()
        {
            View useCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, Language.Use, model.Enabled, (o, e) => { model.Enabled = e.IsChecked; }, false);
            (useCheckbox as CheckBox).SetTextColor(Constants.MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(useCheckbox);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceFirstPCNOrlan));
            View FirstPCNOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.FirstPCNOrlan, 15, (sender, e) =>
            {
                // If validation fails, the text stays in the edit but the model keeps its previous
                // number.
                if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                    model.FirstPCNOrlan = e.Text.ToString();
            });
            ul.AddView(FirstPCNOrlanView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceSecondPCNOrlan));
            View SecondPCNOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.SecondPCNOrlan, 15, (sender, e) =>
            {
                if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                    model.SecondPCNOrlan = e.Text.ToString();
            });
            ul.AddView(SecondPCNOrlanView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AttemptsNum));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.CountAttempts.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                // The validator runs before the conversion, so StringToByte only sees text that
                // passed it; otherwise CountAttempts is left unchanged.
                if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                    model.CountAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

            // The label joins two localized strings with a comma, so the unit appears beside the
            // caption.
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, $"{Language.WaitingForConfirmation}, {Language.Seconds}"));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.AckTimeout.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                    model.AckTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

            ul.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, Language.RemoteControl));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceFirstQueryOrlan));
            View FirstQueryOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.FirstQueryOrlan, 15, (sender, e) =>
            {
                if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                    model.FirstQueryOrlan = e.Text.ToString();
            });
            ul.AddView(FirstQueryOrlanView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceSecondQueryOrlan));
            View SecondQueryOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.SecondQueryOrlan, 15, (sender, e) =>
            {
                if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                    model.SecondQueryOrlan = e.Text.ToString();
            });
            ul.AddView(SecondQueryOrlanView);

            ul.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, Language.Additionally));

            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRoaming, model.Roaming,
                (o, e) => { model.Roaming = e.IsChecked; }, false));

            // This horizontal row puts the spinner and the button side by side. The caption is
            // added directly above the row, so it sits on its own line.
            var line1 = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));

            var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            // If SelectedOperatorName is not in OperatorName, IndexOf returns -1 and that value is
            // passed on as the initial selection.
            var currentOperatorSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter, model.OperatorName.IndexOf(model.SelectedOperatorName),
                (sender, e) =>
                {
                    // The adapter was built from OperatorName, so e.Position indexes the same
                    // list.
                    model.SelectedOperatorName = model.OperatorName[e.Position];
                });
            currentOperatorSpinner.SetMinimumWidth(200);
            currentOperatorSpinner.SetPadding(5, 0, 0, 20);
            line1.AddView(currentOperatorSpinner);

            line1.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use,
                (o, e) =>
                {
                    // The operator is looked up by name, and the first match wins. If no operator
                    // carries the selected name, the button does nothing.
                    var currentOperator = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));
                    if (currentOperator == null)
                        return;
                    // Only the edit controls are written here, not model properties; the model
                    // changes only through each edit's own handler and its validation.
                    try
                    {
                        (FirstPCNOrlanView as EditText).Text = currentOperator.VoiceFirstPCNOrlan;
                        (SecondPCNOrlanView as EditText).Text = currentOperator.VoiceSecondPCNOrlan;
                        (FirstQueryOrlanView as EditText).Text = currentOperator.VoiceFirstQueryOrlan;
                        (SecondQueryOrlanView as EditText).Text = currentOperator.VoiceSecondQueryOrlan;
                    }
                    catch (Exception ex)
                    {
                    }
                }));
            ul.AddView(line1);

            base.LoadDataFromModel();
        }
    }
}
