/*
 * Builds a settings form for a Tk17ViewModel inside the fragment's layout ul and binds every
 * control back to that model. OnResume picks up the view model from currentViewModel, refreshes it
 * with Update and then calls LoadDataFromModel, which appends the controls in a fixed
 * top-to-bottom order. Each change handler writes straight to the model, and numeric and phone
 * fields write only when their validator accepts the text. The operator spinner and its button
 * share the two phone-number EditText views, so a chosen operator can fill both fields.
 */
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Configurator.CommonViewModel;
using Java.Util;
using Languages;
using NorbeRex.Lun11Mod8.Model;
using NorbeRex.Lun11Mod8.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.AndroidMobile
{
    public class Lun11m8Tk17Fragment : BaseFragment
    {
        /// <summary>
        /// Null when currentViewModel is not a Tk17ViewModel, and then no controls are built.
        /// </summary>
        Tk17ViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // The flag defaults to true when absent. It is cleared below before building, so a
            // later resume returns here instead of appending a second copy of every control to ul.
            if (!Arguments.GetBoolean("resume", true))
                return;
            Arguments.PutBoolean("resume", false);
            try
            {
                // "as" yields null rather than throwing for another view model type, which the
                // null check below relies on.
                model = currentViewModel as Tk17ViewModel;                
                ul.Tag = "Lun11m8Tk17Fragment";
                ul.SetPadding(10, 10, 10, 10);
                if (model != null)
                {
                    // Update runs before the controls are built so that they show the refreshed
                    // values.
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
            // The red warning appears only when IsNotAlternativeTesting is false.
            if (!model.IsNotAlternativeTesting)
            {
                View tvNotAlternativeTesting = UIHelper.CreateDefaultText(MainActivity.Context, Language.NotAlternativeTesting);
                ((TextView)tvNotAlternativeTesting).SetTextColor(MainConstants.RED_TEXT_COLOR);
                ul.AddView(tvNotAlternativeTesting);
            }
            // The checkbox is disabled right after creation, so it only displays Enabled and the
            // user cannot toggle it.
            View chbxEnable = UIHelper.CreateCheckbox(MainActivity.Context, Language.Enable, model.Enabled, (sender, e) =>
            {
                model.Enabled = e.IsChecked;
            }, false);
            chbxEnable.Enabled = false;
            ((TextView)(chbxEnable as CheckBox)).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(chbxEnable);

            LinearLayout bsLayout = UIHelper.CreateRow(MainActivity.Context, 2);
            bsLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.RecognizeBusySignal, model.LineBusy, 1,
                (sender, e) =>
                {
                    model.LineBusy = e.IsChecked;
                }));
            bsLayout.AddView(UIHelper.CreateCheckboxCell(MainActivity.Context, Language.RecognizeAnswerSignal, model.Wait425, 1,
                (sender, e) =>
                {
                    model.Wait425 = e.IsChecked;
                }));
            ul.AddView(bsLayout);

            LinearLayout dialMethod = UIHelper.CreateRow(MainActivity.Context, 1);
            // Each radio button's handler writes only its own flag, DTMFDial or PulseDial, from
            // that button's IsChecked state.
            var dialEvent = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal,
                new List<RadioButtonItem>
                {
                    new RadioButtonItem(Language.Touchtone, model.DTMFDial, true, GravityFlags.CenterVertical,
                    (sender, e) =>
                    {
                        model.DTMFDial = e.IsChecked;
                    }),
                    new RadioButtonItem(Language.PulseDialing, model.PulseDial, true, GravityFlags.CenterVertical,
                    (sender, e) =>
                    {
                        model.PulseDial = e.IsChecked;
                    })
                });
            dialMethod.AddView(dialEvent);
            ul.AddView(dialMethod);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceFirstPCNOrlan));
            // Kept in a variable because the "Use" button handler below overwrites its text. The
            // model gets the text only when CellPhoneValidationRule accepts it; rejected input
            // leaves the previous FirstPCNOrlan.
            var FirstPCNOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.FirstPCNOrlan, 15, Android.Text.InputTypes.ClassNumber,
                (sender, e) =>
                {
                    if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                        model.FirstPCNOrlan = e.Text.ToString();
                });
            ul.AddView(FirstPCNOrlanView);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceSecondPCNOrlan));
            // Same pattern as the first number. The button handler also writes to this view, and
            // rejected text leaves SecondPCNOrlan unchanged.
            var SecondPCNOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.SecondPCNOrlan, 15, Android.Text.InputTypes.ClassNumber,
                (sender, e) =>
                {
                    if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                        model.SecondPCNOrlan = e.Text.ToString();
                });
            ul.AddView(SecondPCNOrlanView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.TimeoutBeforeDialing + ", " + Language.Seconds));
            // The byte value is shown as text. The model is updated only when
            // StrToByteConvertValidate passes, so text it rejects keeps the old WaitPreDial. The
            // same pattern is used for the next three fields.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitPreDial.ToString(), 0, Android.Text.InputTypes.ClassNumber,
                (sender, e) =>
                {
                    if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                        model.WaitPreDial = ConvertorHelper.StringToByte(e.Text.ToString());
                }));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.HandshakeTimeout + ", " + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.WaitHandshake.ToString(), 0, Android.Text.InputTypes.ClassNumber,
                (sender, e) =>
                {
                    if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                        model.WaitHandshake = ConvertorHelper.StringToByte(e.Text.ToString());
                }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NumberAttemptsToDial));
            // DialAttempt and, below, KissOffAttempt use the same validate-then-convert step to a
            // byte.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.DialAttempt.ToString(), 0, Android.Text.InputTypes.ClassNumber,
                (sender, e) =>
                {
                    if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                        model.DialAttempt = ConvertorHelper.StringToByte(e.Text.ToString());
                }));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NumberAttemptsSendMessage));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.KissOffAttempt.ToString(), 0, Android.Text.InputTypes.ClassNumber,
                (sender, e) =>
                {
                    if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                        model.KissOffAttempt = ConvertorHelper.StringToByte(e.Text.ToString());
                }));

            LinearLayout llOperator = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));
            // The adapter is built from OperatorName. The initial selection is that list's index
            // of SelectedOperatorName, which is -1 when the name is not in the list.
            var o = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            var view = UIHelper.CreateDefaultSpinner(MainActivity.Context, o, model.OperatorName.IndexOf(model.SelectedOperatorName),
                (sender, e) =>
                {
                    // e.Position indexes OperatorName, the same list the adapter was built from,
                    // so position and name stay aligned.
                    model.SelectedOperatorName = model.OperatorName[e.Position];
                }
            );
            view.SetMinimumWidth(200);
            view.SetPadding(5, 0, 0, 20);
            llOperator.AddView(view);
            llOperator.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use,
                (sender, e) =>
                {
                    // The first operator whose Name equals the spinner's selection is used. When
                    // none matches, for example with an empty operator list, the button does
                    // nothing.
                    var op = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));
                    if (op == null)
                        return;
                    try
                    {
                        ((EditText)FirstPCNOrlanView).Text = op.TKFirstPCNOrlan;
                        ((EditText)SecondPCNOrlanView).Text = op.TKSecondPCNOrlan;
                    }
                    catch (Exception ex)
                    {

                    }
                }
            ));
            ul.AddView(llOperator);
            // The base call comes after all controls have been appended to ul.
            base.LoadDataFromModel();
        }
    }
}
