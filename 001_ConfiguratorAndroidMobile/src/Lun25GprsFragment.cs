/*
 * Builds an editing screen for the GPRS settings held in a GprsViewModel: two server address and
 * port pairs with copy buttons, a VPN or Internet choice, access point credentials, retry and
 * timeout values, roaming, remote update credentials and an operator picker. OnResume takes the
 * view model from the base class's currentViewModel, calls Update on it and then builds the views
 * into mainLayout. Every editor writes its value back to the model from its change callback, in
 * most cases only after a validation check passes. The operator button fills the edit fields that
 * are already built, so each field's own callback carries the new text into the model.
 */
#nullable enable

using System;
using Android.Text;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Languages;
using Configurator.AndroidMobile.Model;
using NorbeRex.Lun25.ViewModel;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Constants;
using System.Linq;
using Configurator.CommonViewModel;

namespace Configurator.AndroidMobile;

public class Lun25GprsFragment : BaseFragment 
{
    /// <summary>
    /// Assigned in OnResume; LoadDataFromModel reads it without a null check, so it must run only
    /// after this field is set.
    /// </summary>
    private GprsViewModel model;

    public override void OnResume()
    {
        base.OnResume();

        // A missing "resume" argument counts as true; it is then set to false, so later resumes
        // skip the build and views are not appended to mainLayout a second time.
        if (!Arguments!.GetBoolean("resume", true)) return;
        Arguments!.PutBoolean("resume", false);

        // Any exception from Update or from building the views is swallowed, and because "resume"
        // is already false the build is not retried on the next resume.
        try
        {
            // The as cast yields null when the current view model is of another type; the ! only
            // quiets the compiler, so the check below is the real guard.
            model = (this.currentViewModel as GprsViewModel)!;
            this.mainLayout!.Tag = "Lun25GprsFragment";
            
            if (model is not null)
            {
                // Runs before the views are built, so the editors start from whatever state Update
                // leaves in the model.
                model.Update();
                LoadDataFromModel();
            }
        }
        catch { }
    }

    /// <summary>
    /// Appends views in a fixed order; the edit and radio views captured in locals here are reused
    /// later by the operator button's handler, and the base method runs last.
    /// </summary>
    protected override void LoadDataFromModel()
    {
        var enabled = UIHelper.CreateCheckbox(
            MainActivity.Context,
            Language.Use,
            model.Enabled,
            (sender, e) => model.Enabled = e.IsChecked);

        // Only this checkbox and the send-test checkbox get the title color; the other controls
        // keep whatever color UIHelper gives them.
        enabled!.SetTextColor(MainConstants.TITLE_TEXT_COLOR);

        this.mainLayout!.AddView(enabled);

        // ip and port header row
        var textrow = UIHelper.CreateRow(MainActivity.Context);
        textrow!.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.FirstIP));
        textrow!.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port));
        this.mainLayout!.AddView(textrow);

        //ip and port row
        var row = UIHelper.CreateRow(MainActivity.Context);

        // The out view is the created edit control, later handed to the clipboard cell and to the
        // operator handler; the model takes the text only when DomainNameValidate accepts it,
        // otherwise FirstIP keeps its old value.
        row!.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstIP, 0.9f, InputTypes.ClassText, 0, (sender, e) =>
        {
            if (ValidateHelper.DomainNameValidate(sender as EditText))
                model.FirstIP = e.Text.ToString();
        },out View? FirstIPView));
        
        row!.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstIPView));

        // The port is handed to DataChangeHelper along with the property name, so that helper
        // decides whether and how FirstPort is written.
        row!.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstPort, 0.9f, InputTypes.ClassText, 0, (sender, e) =>
        {
            DataChangeHelper.PortChangeString(sender as EditText, model, nameof(model.FirstPort));
        }, out View? FirstPortView));

        row!.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstPortView));

        this.mainLayout!.AddView(row);

        var textrow2 = UIHelper.CreateRow(MainActivity.Context);
        textrow2!.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SecondIP));
        textrow2!.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port));
        this.mainLayout!.AddView(textrow2);

        // second
        var rowsecond = UIHelper.CreateRow(MainActivity.Context);

        // Same rule as the first address: rejected text leaves SecondIP unchanged.
        rowsecond!.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondIP, 0.9f, InputTypes.ClassText, 0, (sender, e) =>
        {
            if (ValidateHelper.DomainNameValidate(sender as EditText))
                model.SecondIP = e.Text.ToString();
        }, out View? SecondIPView));

        rowsecond!.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondIPView));

        rowsecond!.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondPort, 0.9f, InputTypes.ClassText, 0, (sender, e) =>
        {
            DataChangeHelper.PortChangeString(sender as EditText, model, nameof(model.SecondPort));
        }, out View? SecondPortView));

        rowsecond!.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondPortView));

        this.mainLayout!.AddView(rowsecond);

        // network type
        this.mainLayout!.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NetworkType));

        // Order matters: VPN is child 0 and Internet is child 1, and the operator handler selects
        // buttons by those indexes; each flag follows the checked state of its own button.
        var NetworkTypeView = UIHelper.CreateRadioGroup(MainActivity.Context, Orientation.Horizontal, new List<RadioButtonItem>
        {
            new RadioButtonItem(
                text: "VPN",
                check: model.NetworkType,
                isVertical: true,
                gravityFlags: GravityFlags.Left,
                onCheckChanged: (sender, e) => model.NetworkType = e.IsChecked),
            new RadioButtonItem(
                text: "Internet",
                check: model.NetworkType2,
                isVertical: true,
                gravityFlags: GravityFlags.Left,
                onCheckChanged: (sender, e) => model.NetworkType2 = e.IsChecked)
        });

        this.mainLayout.AddView(NetworkTypeView);

        // apn
        this.mainLayout!.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));

        // The number passed after the value differs per field: 31 for access points, 15 for user
        // names and the update password, 0 for the main password.
        var APNView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.APN, 31, (sender, e) => model.APN = e.Text.ToString());

        this.mainLayout!.AddView(APNView);

        // username
        this.mainLayout!.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));

        var UserNameView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UserName, 15, (sender, e) => model.UserName = e.Text.ToString());

        this.mainLayout!.AddView(UserNameView);

        //password
        this.mainLayout!.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));

        var PasswordView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.Password, 0, (sender, e) => model.Password = e.Text.ToString());

        this.mainLayout!.AddView(PasswordView);

        this.mainLayout!.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AttemptsNum));

        this.mainLayout!.AddView(UIHelper.CreateDefaultEdit(
            MainActivity.Context, 
            model.CountAttempts.ToString(), 
            0,
            InputTypes.ClassNumber, 
            (sender, e) =>
            {
                // Both checks must pass before CountAttempts is set: the interval check is given 1
                // and 255, and the text must also convert to a byte; if either fails, the model
                // keeps its previous count.
                if (ValidateHelper.ValidateInterval(sender as View, 1, 255) 
                    && ValidateHelper.StrToByteConvertValidate(sender as EditText))

                    model.CountAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
            }));

        this.mainLayout!.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingForConfirmation + ", " + Language.Seconds));

        this.mainLayout!.AddView(UIHelper.CreateDefaultEdit(
            MainActivity.Context, 
            model.ConfirmationTimeout.ToString(), 
            0,
            InputTypes.ClassNumber, 
            (sender, e)=>{

                // Same two checks as the attempts count, applied to the confirmation timeout in
                // seconds.
                if (ValidateHelper.ValidateInterval(sender as View, 1, 255) 
                    && ValidateHelper.StrToByteConvertValidate(sender as EditText))

                    model.ConfirmationTimeout =  ConvertorHelper.StringToByte(e.Text.ToString());
        }));

        // enable roaming

        this.mainLayout!.AddView(UIHelper.CreateCheckbox(
            MainActivity.Context, 
            Language.EnableRoaming, 
            model.GPRSRoaming, 
            (sender,e) => model.GPRSRoaming = e.IsChecked));

        // RemoteUpdate
        this.mainLayout!.AddView(UIHelper.CreateText(MainActivity.Context, Language.RemoteUpdate));

        // RemoteUpdate apn
        this.mainLayout!.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AccessPoint));

        var UpdateAPNView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdateApn, 31, (sender, e) => model.UpdateApn = e.Text.ToString());

        this.mainLayout!.AddView(UpdateAPNView);

        // RemoteUpdate username
        this.mainLayout!.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.UserName));

        var UpdateUserNameView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdateUserName, 15, (sender, e) => model.UpdateUserName = e.Text.ToString());

        this.mainLayout!.AddView(UpdateUserNameView);

        // RemoteUpdate password
        this.mainLayout!.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.Password));

        var UpdatePassView = UIHelper.CreateDefaultEdit(MainActivity.Context, model.UpdatePassword, 15, (sender, e) => model.UpdatePassword = e.Text.ToString());

        this.mainLayout!.AddView(UpdatePassView);

        //SendTestWhenSessionStarted
        var sendtest = UIHelper.CreateCheckbox(
            MainActivity.Context, 
            Language.SendTestWhenSessionStarted, 
            model.SendTestWhenSessionStarted, 
            (sender,e) => model.SendTestWhenSessionStarted  = e.IsChecked);

        sendtest!.SetTextColor(MainConstants.TITLE_TEXT_COLOR);

        this.mainLayout!.AddView(sendtest);

        // CurrentOperator
        this.mainLayout!.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));

        var OperatorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);

        // The spinner lists the names in OperatorName, and its starting position is the index of
        // SelectedOperatorName in that list; IndexOf gives -1 when the name is absent.
        var Adapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName!);

        var spinner = UIHelper.CreateDefaultSpinner(
            MainActivity.Context, 
            Adapter, 
            model.OperatorName.IndexOf(model.SelectedOperatorName!),
            (sender, e) =>
            {
                // The write is skipped when the reported position already matches the selected
                // name, for example on a selection event that repeats the current choice.
                if(e.Position != model.OperatorName.IndexOf(model.SelectedOperatorName!))
                    model.SelectedOperatorName = model.OperatorName[e.Position];
            });

        spinner.SetMinimumWidth(200);
        spinner.SetPadding(5, 0, 0, 20);

        OperatorLayout!.AddView(spinner);

        OperatorLayout!.AddView(UIHelper.CreateButton(
            MainActivity.Context,
            Language.Use,
            (sender, e) =>
            {
                // The preset is found by exact name match; FirstOrDefault takes the first match
                // and gives null when none exists, in which case nothing changes.
                var selectedOperator = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));

                if (selectedOperator is null)
                    return;
                // A failure at any step stops the copy part way, leaving the fields set before it
                // with the new values and the rest unchanged.
                try
                {
                    // Setting Text on each EditText raises its change callback, so preset values
                    // go through the same validation as typed input before reaching the model.
                    var NetworkTypeLayout = NetworkTypeView as RadioGroup;

                    (FirstIPView as EditText)!.Text = selectedOperator.FirstIP;
                    (SecondIPView as EditText)!.Text = selectedOperator.SecondIP;

                    (FirstPortView as EditText)!.Text = selectedOperator.FirstPort;
                    (SecondPortView as EditText)!.Text = selectedOperator.SecondPort;

                    (APNView as EditText)!.Text = selectedOperator.APN;
                    (UserNameView as EditText)!.Text = selectedOperator.UserName;
                    (PasswordView as EditText)!.Text = selectedOperator.Password;

                    (UpdateAPNView as EditText)!.Text = selectedOperator.RemoteUpdateAPN;
                    (UpdateUserNameView as EditText)!.Text = selectedOperator.UpdateUserName;
                    (UpdatePassView as EditText)!.Text = selectedOperator.UpdatePassword;

                    // Only the exact string "Internet" selects the second button; any other value
                    // selects VPN, and checking a button in the group clears the other one.
                    if (selectedOperator.NetworkType == "Internet")
                        (NetworkTypeLayout!.GetChildAt(1) as RadioButton)!.Checked = true;
                    else
                        (NetworkTypeLayout!.GetChildAt(0) as RadioButton)!.Checked = true;

                }
                catch (System.Exception)
                {}

            }));

        this.mainLayout!.AddView(OperatorLayout);
        
        // Called after every view has been added to mainLayout.
        base.LoadDataFromModel();
    }
}
