/*
 * Builds the voice-channel settings screen from a VoiceViewModel: on the first resume it refreshes
 * the model and adds to ul an enable checkbox, four phone-number edits, two byte-valued numeric
 * edits, a roaming checkbox and an operator picker. Every control writes back to the model in its
 * own change handler, and validated fields do so only when the matching ValidateHelper rule
 * accepts the text. The Use button beside the operator spinner copies the chosen operator's four
 * numbers into the phone edits.
 */
using System.Linq;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun11Mod5.ViewModel;
using SimpleTimer.Droid;
using Android.Text;
using Android.Views;
using Android.Widget;
using Languages;
using Android.Util;

namespace Configurator.AndroidMobile
{
    public class Lun11m5VoiceFragment : BaseFragment
    {
        /// <summary>
        /// Set from currentViewModel on the first resume and read by every change handler built in
        /// LoadDataFromModel; the build only runs after the null check, so those handlers see a
        /// non-null model.
        /// </summary>
        private VoiceViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // A missing "resume" argument counts as true, so the first resume builds the screen
            // and clears the flag; later resumes return here, because LoadDataFromModel only adds
            // views to ul and a second pass would append a duplicate set.
            if (!Arguments.GetBoolean("resume", true))
                return;
            Arguments.PutBoolean("resume", false);
            // Any exception from Update or from building the views is swallowed, so a failure
            // leaves whatever controls were already added on screen.
            try
            {
                // The as-cast gives null for any other view model type; the tag is still set but
                // no controls are built.
                model = currentViewModel as VoiceViewModel;
                ul.Tag = "Lun11m5VoiceFragment";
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
            var enableCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, Language.Use, model.Enabled, (sender, e) => {
                model.Enabled = e.IsChecked;
            }, false);

            enableCheckbox.SetTextColor(Configurator.AndroidMobile.Constants.MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(enableCheckbox);


            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceFirstPCNOrlan));
            var FirstPCNOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.FirstPCNOrlan, 15, (sender, e) =>
            {
                // Rejected text stays visible in the field while the model keeps its previous
                // value; the same holds for every validated edit below.
                if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                {
                    model.FirstPCNOrlan = e.Text.ToString();
                }
            });
            ul.AddView(FirstPCNOrlanView);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceSecondPCNOrlan));
            var SecondPCNOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.SecondPCNOrlan, 15, (sender, e) =>
            {
                if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                {
                    model.SecondPCNOrlan = e.Text.ToString();
                }
            });
            ul.AddView(SecondPCNOrlanView);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AttemptsNum));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.CountAttempts.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                // StringToByte runs only after StrToByteConvertValidate accepts the text, so a
                // rejected entry never reaches the byte property.
                if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                {
                    model.CountAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingForConfirmation + ", " + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.AckTimeout.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                {
                    model.AckTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));

            ul.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, Language.RemoteControl));
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceFirstQueryOrlan));
            var FirstQueryOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.FirstQueryOrlan, 15, (sender, e) =>
            {
                if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                {
                    model.FirstQueryOrlan = e.Text.ToString();
                }
            });
            ul.AddView(FirstQueryOrlanView);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.VoiceSecondQueryOrlan));
            var SecondQueryOrlanView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.SecondQueryOrlan, 15, (sender, e) =>
            {
                if (ValidateHelper.CellPhoneValidationRule(sender as EditText))
                {
                    model.SecondQueryOrlan = e.Text.ToString();
                }
            });
            ul.AddView(SecondQueryOrlanView);

            ul.AddView(UIHelper.CreateCenterBlueText(MainActivity.Context, Language.Additionally));
            ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRoaming, model.Roaming, (sender, e) =>
            {
                model.Roaming = e.IsChecked;
            }, false));

            var opLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));
            var spinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            // The adapter and the selection handler both use the OperatorName list, so a spinner
            // position maps back to the same name; if SelectedOperatorName isn't in the list,
            // IndexOf passes -1 as the initial position.
            var opSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, spinnerAdapter, model.OperatorName.IndexOf(model.SelectedOperatorName), (sender, e) =>
            {
                model.SelectedOperatorName = model.OperatorName[e.Position];
            });
            opSpinner.SetMinimumWidth(200);
            opSpinner.SetPadding(5, 0, 0, 20);
            opLayout.AddView(opSpinner);
            opLayout.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use, (sender, e) =>
            {
                // The operator is looked up in m_Operators by an ordinal, case-sensitive match on
                // the selected name; with no match the button does nothing.
                var op = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));
                if (op != null)
                {
                    // The casts run in order, so if one throws, the fields before it keep their
                    // new text and the rest stay as they were, with no error shown.
                    try
                    {
                        ((EditText)FirstPCNOrlanView).Text = op.VoiceFirstPCNOrlan;
                        ((EditText)SecondPCNOrlanView).Text = op.VoiceSecondPCNOrlan;
                        ((EditText)FirstQueryOrlanView).Text = op.VoiceFirstQueryOrlan;
                        ((EditText)SecondQueryOrlanView).Text = op.VoiceSecondQueryOrlan;
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }));
            ul.AddView(opLayout);
            // Called only after every control has been added to ul.
            base.LoadDataFromModel();
        }
    }
}
