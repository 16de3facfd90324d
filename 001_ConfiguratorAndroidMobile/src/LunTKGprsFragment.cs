/*
 * Builds the GPRS settings form bound to a GprsViewModel and fills it from an operator preset on
 * request. OnResume uses the same one-shot "resume" flag as the other settings fragments: it
 * refreshes the model and builds the views once. LoadDataFromModel appends labels, edits,
 * checkboxes, a radio group and a spinner to ul, and each handler writes its value back into the
 * model, some only after validation. The operator "Use" button needs the edit and radio views to
 * exist, so it keeps references to them and overwrites their contents instead of touching the
 * model directly.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.LunTK.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.AndroidMobile
{
	public class LunTKGprsFragment : BaseFragment
	{
		private GprsViewModel model;

		public override void OnResume()
		{
			base.OnResume();
			// A missing key reads as true, so only the first resume for these Arguments builds the
			// form; later resumes return before anything is appended to ul again.
			if (!base.Arguments.GetBoolean("resume", true))
			{
				return;
			}
			base.Arguments.PutBoolean("resume", false);
			try
			{
				model = (currentViewModel as GprsViewModel);
				ul.Tag = "LunTKGprsFragment";
				if (model != null)
				{
					// The model is refreshed before the views read its properties, so the initial
					// texts and check states come from the updated values.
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
			// These four locals are filled through the out parameters of CreateEditCell and
			// captured by the operator button's closure, which later overwrites their text.
			View FirstIPView;
			View SecondIPView;
			View FirstPortView;
			View SecondPortView;
			View view = UIHelper.CreateCheckbox(MainActivity.Context, Language.Use, model.Enabled, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
			{
				model.Enabled = e.IsChecked;
			}, false);
			(view as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
			ul.AddView(view);
			LinearLayout item = UIHelper.CreateRow(MainActivity.Context, 2f);
			item.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.FirstIP, 1f));
			item.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1f));
			ul.AddView(item);
			LinearLayout item2 = UIHelper.CreateRow(MainActivity.Context, 2f);
			// FirstIP is stored only when DomainNameValidate accepts the edit; otherwise the model
			// keeps its last accepted value while the edit shows the new text.
			item2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstIP, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
			{
				if (ValidateHelper.DomainNameValidate((EditText)sender))
				{
					model.FirstIP = e.Text.ToString();
				}
			}, out FirstIPView));
			item2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstIPView, 0.1f));
			// Ports stay strings here, and PortChangeString receives the model together with the
			// property name "FirstPort" to store.
			item2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstPort, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
			{
				DataChangeHelper.PortChangeString(sender as EditText, model, "FirstPort");
			}, out FirstPortView));
			item2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstPortView, 0.1f));
			ul.AddView(item2);
			LinearLayout item3 = UIHelper.CreateRow(MainActivity.Context, 2f);
			item3.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SecondIP, 1f));
			item3.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1f));
			ul.AddView(item3);
			LinearLayout item4 = UIHelper.CreateRow(MainActivity.Context, 2f);
			item4.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondIP, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
			{
				if (ValidateHelper.DomainNameValidate((EditText)sender))
				{
					model.SecondIP = e.Text.ToString();
				}
			}, out SecondIPView));
			// The second address and port are enabled from SecondIpPortEnabled, read once at build
			// time, so a later change to that flag is not shown until the form is built again.
			SecondIPView.Enabled = model.SecondIpPortEnabled;
			item4.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondIPView, 0.1f));
			item4.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondPort, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
			{
				DataChangeHelper.PortChangeString(sender as EditText, model, "SecondPort");
			}, out SecondPortView));
			SecondPortView.Enabled = model.SecondIpPortEnabled;
			item4.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondPortView, 0.1f));
			ul.AddView(item4);
			ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NetworkType));
			// Item order matters: VPN becomes child 0 and Internet child 1, and the operator
			// button picks children by those indexes.
			View NetworkTypeView = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>
			{
				new RadioButtonItem("VPN", model.NetworkType, true, GravityFlags.Left, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
				{
					model.NetworkType = e.IsChecked;
				}),
				new RadioButtonItem("Internet", model.NetworkType2, true, GravityFlags.Left, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
				{
					model.NetworkType2 = e.IsChecked;
				})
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
				// The count is stored only when the text lies in 1..255 and converts to a byte;
				// for example, "5" stores 5, while "0", "300" or empty text leaves the previous
				// value.
				if (ValidateHelper.ValidateInterval((sender as EditText), 1, 255) && ValidateHelper.StrToByteConvertValidate(sender as EditText))
				{
					model.CountAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
				}
			}));
			ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingForConfirmation + ", " + Language.Seconds));
			ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ConfirmationTimeout.ToString(), 0, InputTypes.ClassNumber, delegate (object sender, Android.Text.TextChangedEventArgs e)
			{
					// This uses the same 1..255 byte rule as the attempt count, so a timeout of
					// "60" is stored and "256" is not.
					if (ValidateHelper.ValidateInterval((sender as EditText), 1, 255) && ValidateHelper.StrToByteConvertValidate(sender as EditText))
					{
						model.ConfirmationTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
					}
			}));

			// The roaming checkbox still gets a handler, but it is created with enabled: false.
			ul.AddView(UIHelper.CreateCheckbox(MainActivity.Context, Language.EnableRoaming, model.GPRSRoaming, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
			{
				model.GPRSRoaming = e.IsChecked;
			}, enabled: false));
			ul.AddView(UIHelper.CreateText(MainActivity.Context, Language.RemoteUpdate));
			ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));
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
			View view2 = UIHelper.CreateCheckbox(MainActivity.Context, Language.SendTestWhenSessionStarted, model.SendTestWhenSessionStarted, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
			{
				model.SendTestWhenSessionStarted = e.IsChecked;
			}, false);
			(view2 as CheckBox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
			ul.AddView(view2);
			ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));
			LinearLayout item5 = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
			// The spinner starts at the index of the selected operator name; if that name is not
			// in OperatorName, IndexOf returns -1.
			Adapters.SpinnerAdapter spinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
			View spinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, spinnerAdapter, model.OperatorName.IndexOf(model.SelectedOperatorName), delegate (object sender, AdapterView.ItemSelectedEventArgs e)
			{
				// A selection equal to the current operator's index is ignored, so only a real
				// change writes SelectedOperatorName, taken from OperatorName at the chosen
				// position.
				if (e.Position != model.OperatorName.IndexOf(model.SelectedOperatorName))
				{
					model.SelectedOperatorName = model.OperatorName[e.Position];
				}
			});
			spinner.SetMinimumWidth(200);
			spinner.SetPadding(5, 0, 0, 20);
			item5.AddView(spinner);
			item5.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use, delegate
			{
				// The preset is the first entry in m_Operators whose Name equals the selected
				// name; if no entry matches, the button does nothing.
				OperatorViewModel operatorViewModel = model.m_Operators.FirstOrDefault((OperatorViewModel n) => n.Name.Equals(model.SelectedOperatorName));
				if (operatorViewModel != null)
				{
					try
					{
						// The button never sets model properties itself. Values reach the model
						// only through the change handlers of these edits, so, for example, a
						// preset IP that fails DomainNameValidate is displayed but not stored. If
						// a cast throws partway, the fields already set keep their new text.
						RadioGroup radioGroup = (RadioGroup)NetworkTypeView;
						(FirstIPView as EditText).Text = operatorViewModel.FirstIP;
						(SecondIPView as EditText).Text = operatorViewModel.SecondIP;
						(FirstPortView as EditText).Text = operatorViewModel.FirstPort;
						(SecondPortView as EditText).Text = operatorViewModel.SecondPort;
						(APNView as EditText).Text = operatorViewModel.APN;
						(UserNameView as EditText).Text = operatorViewModel.UserName;
						(PasswordView as EditText).Text = operatorViewModel.Password;
						(UpdateAPNView as EditText).Text = operatorViewModel.RemoteUpdateAPN;
						(UpdateUserNameView as EditText).Text = operatorViewModel.UpdateUserName;
						(UpdatePassView as EditText).Text = operatorViewModel.UpdatePassword;
						// Only the exact string "Internet" checks child 1; any other value, null
						// included, checks child 0, the VPN button.
						if (operatorViewModel.NetworkType == "Internet")
						{
							((RadioButton)radioGroup.GetChildAt(1) as Android.Widget.CompoundButton).Checked = true;
						}
						else
						{
							((RadioButton)radioGroup.GetChildAt(0) as Android.Widget.CompoundButton).Checked = true;
						}
					}
					catch (Exception)
					{
					}
				}
			}));
			// The operator row is the last thing added before the base class finishes layout.
			ul.AddView(item5);
			base.LoadDataFromModel();
		}
	}
}
