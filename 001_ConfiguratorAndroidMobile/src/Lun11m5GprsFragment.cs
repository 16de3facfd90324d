/*
 * Builds a settings form for a GprsViewModel and keeps the model updated as the user edits it. On
 * the first resume it takes the model from the base fragment, refreshes it, and adds one control
 * per field to ul. Each control's handler writes back to the model, and some fields are written
 * only when their validator accepts the text. A video checkbox shows or hides two address rows. An
 * operator spinner and a button copy a preset's values into the edit fields.
 */
namespace Configurator.AndroidMobile
{
	using System;
	using System.Linq;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Configurator.AndroidMobile.Helpers;
	using Configurator.AndroidMobile.Model;
	using NorbeRex.Lun11Mod5.ViewModel;

	public class Lun11m5GprsFragment : BaseFragment
	{
		/// <summary>
		/// Cast from currentViewModel and is null when that view model is of another type; in that
		/// case OnResume builds no layout.
		/// </summary>
		private GprsViewModel model;

		public override void OnResume()
		{
			base.OnResume();

			// The "resume" argument defaults to true, so only the first OnResume builds the form;
			// clearing it next keeps later resumes from adding a second copy of every row to ul.
			if (!this.Arguments.GetBoolean("resume", true))
			{
				return;
			}

			this.Arguments.PutBoolean("resume", false);

			// Any exception from Update or from building the layout is swallowed, which leaves on
			// screen whatever rows were already added.
			try
			{
				this.model = this.currentViewModel as GprsViewModel;
				this.ul.Tag = "Lun11m5GprsFragment";

				if (this.model is not null)
				{
					this.model.Update();
					this.LoadDataFromModel();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Controls are added to ul in display order and need a non-null model. Views that the
		/// operator button fills in later (FirstIPView, APNView and the rest) are kept through out
		/// parameters or locals, so that button has to be created after all of them.
		/// </summary>
		protected override void LoadDataFromModel()
		{
			View checkEnable = UIHelper.CreateCheckbox(
				MainActivity.Context,
				Languages.Language.Use,
				this.model.Enabled,
				(sender, e) => this.model.Enabled = e.IsChecked,
				false);
			(checkEnable as CheckBox).SetTextColor(Constants.MainConstants.TITLE_TEXT_COLOR);

			this.ul.AddView(checkEnable);

			// ip and port
			LinearLayout ipPortTitleRow = UIHelper.CreateRow(MainActivity.Context);
			ipPortTitleRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.FirstIP));
			ipPortTitleRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Port));
			this.ul.AddView(ipPortTitleRow);

			// ip and port
			LinearLayout ipPortRow = UIHelper.CreateRow(MainActivity.Context);
			ipPortRow.AddView(UIHelper.CreateEditCell(
				MainActivity.Context,
				model.FirstIP,
				0.9f,
				Android.Text.InputTypes.ClassText,
				32,
				(sender, e) =>
				{
					// Text that fails the domain-name check is not written, so FirstIP keeps its
					// last accepted value while the field shows the rejected text.
					if (ValidateHelper.DomainNameValidate((EditText)sender))
					{
						this.model.FirstIP = e.Text.ToString();
					}
				},
				out View FirstIPView));

			ipPortRow.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstIPView, 0.1f));

			// The port is written by property name through DataChangeHelper, so the nameof
			// argument must name a real GprsViewModel property.
			ipPortRow.AddView(UIHelper.CreateEditCell(
				MainActivity.Context,
				model.FirstPort,
				0.9f,
				Android.Text.InputTypes.ClassText,
				0,
				(sender, e) => DataChangeHelper.PortChangeString(sender as EditText, this.model, nameof(GprsViewModel.FirstPort)),
				out View FirstPortView));
			ipPortRow.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstPortView, 0.1f));
			this.ul.AddView(ipPortRow);

			// ip and port
			LinearLayout ipPortTitleRow2 = UIHelper.CreateRow(MainActivity.Context);
			ipPortTitleRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.SecondIP));
			ipPortTitleRow2.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Port));
			this.ul.AddView(ipPortTitleRow2);

			// ip and port
			LinearLayout ipPortRow2 = UIHelper.CreateRow(MainActivity.Context);
			ipPortRow2.AddView(UIHelper.CreateEditCell(
				MainActivity.Context,
				model.SecondIP,
				0.9f,
				Android.Text.InputTypes.ClassText,
				32,
				(sender, e) =>
				{
					if (ValidateHelper.DomainNameValidate((EditText)sender))
					{
						this.model.SecondIP = e.Text.ToString();
					}
				},
				out View SecondIPView));

			ipPortRow2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondIPView, 0.1f));

			ipPortRow2.AddView(UIHelper.CreateEditCell(
				MainActivity.Context,
				model.SecondPort,
				0.9f,
				Android.Text.InputTypes.ClassText,
				0,
				(sender, e) => DataChangeHelper.PortChangeString(sender as EditText, this.model, nameof(GprsViewModel.SecondPort)),
				out View SecondPortView));
			ipPortRow2.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondPortView, 0.1f));
			this.ul.AddView(ipPortRow2);

			// network type
			this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.NetworkType));
			// Each of the two radio buttons drives its own boolean, NetworkType and NetworkType2,
			// through its checked-change handler. Button order matters: the operator button treats
			// child 0 as VPN and child 1 as Internet.
			View NetworkTypeView = UIHelper.CreateRadioGroup(
				MainActivity.Context,
				Orientation.Horizontal,
				new System.Collections.Generic.List<RadioButtonItem>
				{
					new RadioButtonItem(
						"VPN",
						model.NetworkType,
						true,
						Android.Views.GravityFlags.Left,
						(sender, e) => this.model.NetworkType = e.IsChecked),
					new RadioButtonItem(
						"Internet",
						model.NetworkType2,
						true,
						Android.Views.GravityFlags.Left,
						(sender, e) => this.model.NetworkType2 = e.IsChecked),
				});
			this.ul.AddView(NetworkTypeView);

			// apn
			this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.AccessPoint));
			View APNView = UIHelper.CreateDefaultEdit(
				MainActivity.Context,
				model.APN,
				0,
				(sender, e) => this.model.APN = e.Text.ToString());
			this.ul.AddView(APNView);

			// username
			this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.UserName));
			View UserNameView = UIHelper.CreateDefaultEdit(
				MainActivity.Context,
				model.UserName,
				0,
				(sender, e) => this.model.UserName = e.Text.ToString());
			this.ul.AddView(UserNameView);

			// password
			this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.Password));
			View PasswordView = UIHelper.CreateDefaultEdit(
				MainActivity.Context,
				model.Password,
				0,
				(sender, e) => this.model.Password = e.Text.ToString());
			this.ul.AddView(PasswordView);

			// attempts count
			this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.AttemptsNum));
			this.ul.AddView(UIHelper.CreateDefaultEdit(
				MainActivity.Context,
				model.CountAttempts.ToString(),
				0,
				Android.Text.InputTypes.ClassNumber,
				(sender, e) =>
				{
					// Text that the byte-conversion check rejects leaves CountAttempts at its
					// previous value.
					if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
					{
						this.model.CountAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
					}
				}));

			// confim timeout
			this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.WaitingForConfirmation + ", " + Languages.Language.Seconds));
			this.ul.AddView(UIHelper.CreateDefaultEdit(
				MainActivity.Context,
				model.ConfirmationTimeout.ToString(),
				0,
				Android.Text.InputTypes.ClassNumber,
				(sender, e) =>
				{
					// Same rule as the attempts count: only text that passes the byte check
					// reaches ConfirmationTimeout.
					if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
					{
						this.model.ConfirmationTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
					}
				}));

			// use roaming
			this.ul.AddView(UIHelper.CreateCheckbox(
				MainActivity.Context,
				Languages.Language.EnableRoaming,
				model.GPRSRoaming,
				(sender, e) => this.model.GPRSRoaming = e.IsChecked,
				false));

			this.ul.AddView(UIHelper.CreateText(MainActivity.Context, Languages.Language.RemoteUpdate));

			// update apn
			this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.AccessPoint));
			View UpdateAPNView = UIHelper.CreateDefaultEdit(
				MainActivity.Context,
				model.UpdateApn,
				0,
				(sender, e) => this.model.UpdateApn = e.Text.ToString());
			this.ul.AddView(UpdateAPNView);

			// update username
			this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.UserName));
			View UpdateUserNameView = UIHelper.CreateDefaultEdit(
				MainActivity.Context,
				model.UpdateUserName,
				0,
				(sender, e) => this.model.UpdateUserName = e.Text.ToString());
			this.ul.AddView(UpdateUserNameView);

			// update password
			this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.Password));
			View UpdatePassView = UIHelper.CreateDefaultEdit(
				MainActivity.Context,
				model.UpdatePassword,
				0,
				(sender, e) => this.model.UpdatePassword = e.Text.ToString());
			this.ul.AddView(UpdatePassView);

			// Declared as null before the checkbox so its handler can capture them. The null check
			// in the handler covers a change event that fires before both rows are assigned.
			LinearLayout addressMelvavanVideoHeaderRow = null;
			LinearLayout addressMelvavanVideoDataRow = null;

			// allow to send video
			View allowSendVideo = UIHelper.CreateCheckbox(
				MainActivity.Context,
				Languages.Language.AllowToSendImage,
				this.model.EnabledVideo,
				(sender, e) =>
				{
					this.model.EnabledVideo = e.IsChecked;

					if (addressMelvavanVideoHeaderRow is not null && addressMelvavanVideoDataRow is not null)
					{
						addressMelvavanVideoHeaderRow.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
						addressMelvavanVideoDataRow.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
					}
				},
				false);
			(allowSendVideo as CheckBox).SetTextColor(Constants.MainConstants.TITLE_TEXT_COLOR);
			this.ul.AddView(allowSendVideo);

			// addressMelvavanVideo
			addressMelvavanVideoHeaderRow = UIHelper.CreateRow(MainActivity.Context);
			addressMelvavanVideoHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.AddressMelvavanVideo));
			addressMelvavanVideoHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Languages.Language.Port));
			// Initial visibility follows EnabledVideo; Gone also removes the row's space from the
			// layout, unlike Invisible.
			addressMelvavanVideoHeaderRow.Visibility = this.model.EnabledVideo ? ViewStates.Visible : ViewStates.Gone;
			this.ul.AddView(addressMelvavanVideoHeaderRow);

			// video address and port
			addressMelvavanVideoDataRow = UIHelper.CreateRow(MainActivity.Context);
			// Unlike the first two addresses, ThirdIP is stored from the text without any
			// validation call.
			addressMelvavanVideoDataRow.AddView(UIHelper.CreateEditCell(
				MainActivity.Context,
				model.ThirdIP,
				1,
				Android.Text.InputTypes.ClassText,
				32,
				(sender, e) => this.model.ThirdIP = e.Text.ToString()));
			addressMelvavanVideoDataRow.AddView(UIHelper.CreateEditCell(
				MainActivity.Context,
				model.ThirdPort,
				1,
				Android.Text.InputTypes.ClassNumber,
				0,
				(sender, e) => DataChangeHelper.PortChangeString(sender as EditText, this.model, nameof(GprsViewModel.ThirdPort))));
			addressMelvavanVideoDataRow.Visibility = this.model.EnabledVideo ? ViewStates.Visible : ViewStates.Gone;
			this.ul.AddView(addressMelvavanVideoDataRow);

			// shouldSendTest
			View shouldSendTest = UIHelper.CreateCheckbox(
				MainActivity.Context,
				Languages.Language.SendTestWhenSessionStarted,
				this.model.SendTestWhenSessionStarted,
				(sender, e) => this.model.SendTestWhenSessionStarted = e.IsChecked,
				false);
			(shouldSendTest as CheckBox).SetTextColor(Constants.MainConstants.TITLE_TEXT_COLOR);
			this.ul.AddView(shouldSendTest);

			// operators
			this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Languages.Language.CurrentOperator));
			LinearLayout operatorLayout = UIHelper.CreateLayout(MainActivity.Context);
			var spinnerOperatorAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, this.model.OperatorName);
			// The spinner starts at the index of SelectedOperatorName in OperatorName; IndexOf
			// gives -1 when that name is not in the list.
			View sprOperator = UIHelper.CreateDefaultSpinner(MainActivity.Context, spinnerOperatorAdapter, this.model.OperatorName.IndexOf(this.model.SelectedOperatorName), (sender, e) =>
			{
				// Ignores a selection event for the item already selected, so SelectedOperatorName
				// changes only when the user picks a different operator.
				if (e.Position != this.model.OperatorName.IndexOf(this.model.SelectedOperatorName))
				{
					this.model.SelectedOperatorName = this.model.OperatorName[e.Position];
				}
			});
			sprOperator.SetMinimumWidth(200);
			sprOperator.SetPadding(5, 0, 0, 20);
			operatorLayout.AddView(sprOperator);
			operatorLayout.AddView(UIHelper.CreateButton(
				MainActivity.Context,
				Languages.Language.Use,
				(sender, e) =>
				{
					// The preset is matched by exact name in m_Operators; when none matches, the
					// button does nothing.
					var oper = this.model.m_Operators.FirstOrDefault(n => n.Name.Equals(this.model.SelectedOperatorName));
					if (oper is null)
					{
						return;
					}
					try
					{
						// The button sets the text of the edit fields, not the model properties
						// directly. Any exception from the casts or setters is swallowed, so a
						// failure partway leaves the fields set before it unchanged.
						RadioGroup rg = (RadioGroup)NetworkTypeView;
						((EditText)FirstIPView).Text = oper.FirstIP;
						((EditText)SecondIPView).Text = oper.SecondIP;
						((EditText)FirstPortView).Text = oper.FirstPort;
						((EditText)SecondPortView).Text = oper.SecondPort;
						((EditText)APNView).Text = oper.APN;
						((EditText)UserNameView).Text = oper.UserName;
						((EditText)PasswordView).Text = oper.Password;
						((EditText)UpdateAPNView).Text = oper.RemoteUpdateAPN;
						((EditText)UpdateUserNameView).Text = oper.UpdateUserName;
						((EditText)UpdatePassView).Text = oper.UpdatePassword;

						// Only the exact string "Internet" selects the second button; every other
						// value, including null, selects VPN.
						if (oper.NetworkType == "Internet")
						{
							((RadioButton)((ViewGroup)rg).GetChildAt(1)).Checked = true;
						}
						else
						{
							((RadioButton)((ViewGroup)rg).GetChildAt(0)).Checked = true;
						}
					}
					catch (Exception)
					{
					}
				}));
			this.ul.AddView(operatorLayout);

			// Called after all rows have been added to ul.
			base.LoadDataFromModel();
		}
	}
}
