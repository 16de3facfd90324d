/*
 * Builds a form for a telephone-line channel's settings: an enable flag, busy and answer signal
 * detection, dialing mode, two phone numbers, timing and attempt counts, and a carrier preset.
 * OnResume runs only once per set of fragment arguments; it takes the current TK17ViewModel,
 * refreshes it and calls LoadDataFromModel, which appends each control to the base-class layout
 * ul. Every control writes its value back into the model from its change handler, and numeric and
 * phone fields do so only when validation passes. The Use button copies a chosen operator's
 * numbers into the two phone fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Configurator.CommonViewModel;
using Java.Lang;
using Language = Languages.Language;
using OperatorViewModel = Configurator.CommonViewModel.OperatorViewModel;
using R = Android.Resource;
using NorbeRex.Lun11Mod3.ViewModel;

namespace Configurator.AndroidMobile
{
    public class Lun11m3Tk17Fragment : BaseFragment
    {
        TK17ViewModel model;

        public override void OnResume()
        {
            base.OnResume();

            // The "resume" argument defaults to true and is cleared right after, so a later resume
            // does not add a second copy of all the controls to ul.
            bool isResume = Arguments.GetBoolean("resume", true);
            if (!isResume)
            {
                return;
            }

            Arguments.PutBoolean("resume", false);
            try
            {
                model = currentViewModel as TK17ViewModel;

                // Unlike the stage groups page, ul is used without a null check; if it throws, the
                // empty catch below swallows it and nothing is loaded.
                ul.Tag = new Java.Lang.String("Lun11m3TK17Fragment");

                ul.SetPadding(10, 10, 10, 10);


                if (model != null)
                {
                    model.Update();
                    LoadDataFromModel();
                }
            }
            catch (System.Exception)
            {

            }
        }

        protected override void LoadDataFromModel()
        {
            // The warning appears only when IsNotAlternativeTesting is false, shown in red above
            // the other settings.
            if (!model.IsNotAlternativeTesting)
            {
                View NotAlternativeTestingTextView = UIHelper.CreateDefaultText(MainActivity.Context, Language.NotAlternativeTesting);
                ((TextView)NotAlternativeTestingTextView).SetTextColor(MainConstants.RED_TEXT_COLOR);
                ul.AddView(NotAlternativeTestingTextView);
            }

            View tkOnView = UIHelper.CreateCheckbox(MainActivity.Context, Language.Enable, model.Enabled, (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                model.Enabled = e.IsChecked;
            });
            // The checkbox is disabled, so it displays model.Enabled but the user cannot change
            // it.
            tkOnView.Enabled = false;
            ((TextView)(tkOnView as CheckBox)).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(tkOnView);

            // Weight sum 2 with two cells of weight 1 splits the row into equal halves for the two
            // signal options.
            LinearLayout tkBusyWeit425Layout = UIHelper.CreateRow(MainActivity.Context, 2);
            tkBusyWeit425Layout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.RecognizeBusySignal, model.LineBusy, 1, (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                model.LineBusy = e.IsChecked;
            }));
            tkBusyWeit425Layout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.RecognizeAnswerSignal, model.Wait425, 1, (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                model.Wait425 = e.IsChecked;
            }));

            ul.AddView(tkBusyWeit425Layout);

            LinearLayout dialingModeLayout = UIHelper.CreateRow(MainActivity.Context, 1);
            // Each radio button writes only its own flag; when the selection changes, both flags
            // are updated through their own checked-change callbacks.
            View dialingModeView = UIHelper.CreateRadioGroup(MainActivity.Context, Android.Widget.Orientation.Horizontal, new List<RadioButtonItem>
            {
                new RadioButtonItem(Language.Touchtone, model.DTMFDial, true, Android.Views.GravityFlags.CenterVertical, (sender, e) => model.DTMFDial = e.IsChecked),
                new RadioButtonItem(Language.PulseDialing, model.PulseDial, true, Android.Views.GravityFlags.CenterVertical, (sender, e) => model.PulseDial = e.IsChecked),
            });
            
            dialingModeLayout.AddView(dialingModeView);
            ul.AddView(dialingModeLayout);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceFirstPCNOrlan));
            View FirstPCNOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.FirstPCNOrlan, 15, InputTypes.ClassNumber, (sender, e) =>
            {
                // An invalid number is left in the field but not copied to the model, so the model
                // keeps its last valid value.
                bool isValid = ValidateHelper.CellPhoneValidationRule(sender as EditText);
                if (isValid)
                    model.FirstPCNOrlan = e.Text.ToString();
            });
            ul.AddView(FirstPCNOrlanView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceSecondPCNOrlan));
            View SecondPCNOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.SecondPCNOrlan, 15, InputTypes.ClassNumber, (sender, e) =>
            {
                bool isValid = ValidateHelper.CellPhoneValidationRule(sender as EditText);
                if (isValid)
                    model.SecondPCNOrlan = e.Text.ToString();
            });
            ul.AddView(SecondPCNOrlanView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeoutBeforeDialing + ", " + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitPreDial.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                // The same pattern holds for all four numeric fields: text that fails the byte
                // check is not stored, and text that passes is converted with StringToByte.
                bool isValid = ValidateHelper.StrToByteConvertValidate(sender as EditText);
                if (isValid)
                    model.WaitPreDial = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.HandshakeTimeout + ", " + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitHandshake.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                bool isValid = ValidateHelper.StrToByteConvertValidate(sender as EditText);
                if (isValid)
                    model.WaitHandshake = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NumberAttemptsToDial));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.DialAttempt.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                bool isValid = ValidateHelper.StrToByteConvertValidate(sender as EditText);
                if (isValid)
                    model.DialAttempt = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NumberAttemptsSendMessage));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.KissOffAttempt.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                bool isValid = ValidateHelper.StrToByteConvertValidate(sender as EditText);
                if (isValid)
                    model.KissOffAttempt = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

            var operatorLayout = UIHelper.CreateLayout(MainActivity.Context, Android.Widget.Orientation.Horizontal);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));
            var spinneradapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            // The spinner starts at the position of the saved operator name in OperatorName, and a
            // new selection stores the name at the picked position.
            var operatorListSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, spinneradapter, model.OperatorName.IndexOf(model.SelectedOperatorName), (sender, e) =>
            {
                model.SelectedOperatorName = model.OperatorName[e.Position];
            });
            
            operatorListSpinner.SetMinimumWidth(200);
            operatorListSpinner.SetPadding(5, 0, 0, 20);
            operatorLayout.AddView(operatorListSpinner);

            operatorLayout.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use, (sender, e) =>
            {
                // Operators are matched by exact name, and the first match wins; if no operator
                // matches, the click does nothing.
                var selectedOperator = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));
                if (selectedOperator == null)
                {
                    return;
                }

                // The numbers are written into the edit fields instead of the model, so they
                // follow the same path as typed text and reach the model through those fields'
                // change handlers; any exception here is ignored.
                try
                {
                    (FirstPCNOrlanView as EditText).Text = selectedOperator.TKFirstPCNOrlan;
                    (SecondPCNOrlanView as EditText).Text = selectedOperator.TKSecondPCNOrlan;
                }
                catch (System.Exception)
                {

                }
            }));

            ul.AddView(operatorLayout);
            // Called only after every control has been added to ul.
            base.LoadDataFromModel();
        }
    }
}
