/*
 * Edits the telephone-dialling settings of a Tk17ViewModel. It builds the widgets once on the
 * first resume, and each widget writes its value back to the model. Number and count fields change
 * the model only when their validators accept the text, so rejected text stays on screen while the
 * model keeps its old value. An operator spinner with a Use button copies the chosen operator's
 * two numbers into the number fields.
 */
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.AndroidMobile
{
    public class Lun11m5Tk17Fragment : BaseFragment
    {
        Tk17ViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            if (!Arguments.GetBoolean("resume", true))
                return;

            Arguments.PutBoolean("resume", false);

            try
            {
                model = currentViewModel as Tk17ViewModel;
                ul.Tag = "Lun11m5Tk17Fragment";
                // Padding is applied before the model check, so it is set even when no model
                // loads.
                ul.SetPadding(10, 10, 10, 10);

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

        public Lun11m5Tk17Fragment()
		{
            }

		protected override void LoadDataFromModel()
        {
            // A red warning is added when IsNotAlternativeTesting is false.
            if (!model.IsNotAlternativeTesting)
            {
                var text = UIHelper.CreateDefaultText(MainActivity.Context, Language.NotAlternativeTesting);
                (text as TextView).SetTextColor(MainConstants.RED_TEXT_COLOR);
                ul.AddView(text);
            }

            var check = UIHelper.CreateCheckbox(MainActivity.Context, Language.Enable, model.Enabled, (s, e) =>
            {
                model.Enabled = e.IsChecked;
            }, false);
            // The checkbox is shown disabled, so it displays model.Enabled without offering it for
            // editing.
            check.Enabled = false;
                check.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
                ul.AddView(check);

            // With a row weight sum of 2 and cells of weight 1, each checkbox takes half the row.
            var row1 = UIHelper.CreateRow(MainActivity.Context, 2);
            row1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.RecognizeBusySignal, model.LineBusy, 1, (s, e) =>
            {
                model.LineBusy = e.IsChecked;
            }));
            row1.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.RecognizeAnswerSignal, model.Wait425, 1, (s, e) =>
            {
                model.Wait425 = e.IsChecked;
            }));

            ul.AddView(row1);
            
            var RadioGroup = UIHelper.CreateRow(MainActivity.Context, 1);
            // Each radio button writes its own checked state to its own flag, DTMFDial or
            // PulseDial.
            var radioGroup = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem> { new RadioButtonItem(Language.Touchtone, model.DTMFDial, true, GravityFlags.CenterVertical, (s, e) =>
            {
                model.DTMFDial = e.IsChecked;
            }),
           new RadioButtonItem(Language.PulseDialing, model.PulseDial, true, GravityFlags.CenterVertical, (s, e) =>
            {
                model.PulseDial = e.IsChecked;
            }) });
            RadioGroup.AddView(radioGroup);
            ul.AddView(RadioGroup);

		  	ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceFirstPCNOrlan));
		  	var FirstPCNOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.FirstPCNOrlan, 15, InputTypes.ClassNumber, (s, e) =>
            {
                 // FirstPCNOrlan changes only when CellPhoneValidationRule accepts the edit box's
                 // content.
                 if (ValidateHelper.CellPhoneValidationRule(
                            s as EditText))
                    model.FirstPCNOrlan = e.Text.ToString();

            });
            ul.AddView
		 	(FirstPCNOrlanView);

		  	ul.AddView
			(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceSecondPCNOrlan));

		  	var SecondPCNOrlanView =
			 	UIHelper.CreateDefaultEdit(MainActivity.Context, model.SecondPCNOrlan, 15, InputTypes.ClassNumber, (s, e) =>
            {

				if (ValidateHelper.CellPhoneValidationRule(
					s as EditText))
					model.SecondPCNOrlan = e.Text.ToString();
			});
            ul.AddView(SecondPCNOrlanView);

		  	ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeoutBeforeDialing + ", " + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitPreDial.ToString(), 0, InputTypes.ClassNumber, (s, e) =>
            {
                    // The text is converted with StringToByte only after StrToByteConvertValidate
                    // passes; the three fields below follow the same rule.
                    if (ValidateHelper.StrToByteConvertValidate(s as EditText))
                        model.WaitPreDial = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.HandshakeTimeout + ", " + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitHandshake.ToString(), 0, InputTypes.ClassNumber, (s, e) =>
            {
                    if (ValidateHelper.StrToByteConvertValidate(s as EditText))
                        model.WaitHandshake = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NumberAttemptsToDial));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.DialAttempt.ToString(), 0, InputTypes.ClassNumber, (s, e) =>
            {
                    if (ValidateHelper.StrToByteConvertValidate(s as EditText))
                        model.DialAttempt = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NumberAttemptsSendMessage));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.KissOffAttempt.ToString(), 0, InputTypes.ClassNumber, (s, e) =>
            {
                    if (ValidateHelper.StrToByteConvertValidate(s as EditText))
                        model.KissOffAttempt = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

            var evTable = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));
            var adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            // The initial position is found by looking up SelectedOperatorName in OperatorName.
            // Each later selection stores the name at the chosen position.
            var spinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, adapter,
                model.OperatorName.IndexOf(model.SelectedOperatorName),
                (s, e) => { model.SelectedOperatorName = model.OperatorName[e.Position]; });
            spinner.SetMinimumWidth(200);
            spinner.SetPadding(5, 0, 0, 20);
            evTable.AddView(spinner);

            // The button fills the two number edit boxes, not the model, with the numbers of the
            // first operator whose Name matches the selected name. Nothing happens when no
            // operator matches.
            evTable.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use, (s, e) =>
            {
                var selectOperator = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));
                if (selectOperator == null)
                    return;
                try
                {
                    (FirstPCNOrlanView as EditText).Text = selectOperator.TKFirstPCNOrlan;
                    (SecondPCNOrlanView as EditText).Text = selectOperator.TKSecondPCNOrlan;
                }
                catch (Exception)
                {

                }
            }));
            ul.AddView(evTable);

            // The base call comes after all the views have been added to ul.
            base.LoadDataFromModel();
        }
    }
}
