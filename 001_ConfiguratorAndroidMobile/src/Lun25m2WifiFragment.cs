/*
 * Builds the Wi-Fi and LAN settings screen for a WifiViewModel. Each control's change handler
 * writes back to the model, and most handlers write only after a ValidateHelper check passes.
 * OnResume builds the screen once per Arguments bundle by calling LoadDataFromModel, which adds
 * every row to ul. LoadDataFromModel stores the static-address labels and edits in fields, so
 * SetLanComComponentsVisibility can show or hide them when DHCP changes. The operator spinner and
 * the Use button copy a stored operator's addresses, ports and DHCP flag into the edits that are
 * already on screen.
 */
using System.Globalization;
using Android.Views;
using Android.Widget;
using NorbeRex.Lun25Mod2.ViewModel;
using Configurator.AndroidMobile.Helpers;
using NorbeRex.Lun25;
using Configurator.CommonViewModel;
using Languages;
using System;
using System.Linq;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Android.Text;
using Android.Text.Method;
using Android.Content;

namespace Configurator.AndroidMobile
{
    /// <summary>
    /// Fragment whose controls read from and write straight to the WifiViewModel held in model,
    /// with no separate save step in this class.
    /// </summary>
    class Lun25m2WifiFragment : BaseFragment
    {
        /// <summary>
        /// Bounds for a non-empty Wi-Fi password; PASS_MAX_LEN is also passed to the password edit,
        /// where the other edits pass 0.
        /// </summary>
        const int PASS_MIN_LEN = 6;
        const int PASS_MAX_LEN = 32;
        /// <summary>
        /// These are assigned only inside LoadDataFromModel, so SetLanComComponentsVisibility must
        /// not run before the screen has been built.
        /// </summary>
        private View ipLabel, ipEdit, mainGatewayLabel, mainGatewayEdit, subnetMaskLabel, subnetMaskEdit, preferredDNSLabel, preferredDNSEdit, alternativeDNSLabel, alternativeDNSEdit;
        private WifiViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // The "resume" flag is read as true when it is absent, then cleared. A later resume
            // with the same Arguments skips rebuilding, because LoadDataFromModel adds views to ul
            // every time it runs and would add them twice.
            if (Arguments.GetBoolean("resume", true))
            {
                Arguments.PutBoolean("resume", false);
                try
                {
                    // The as-cast gives null when currentViewModel is some other type, and then
                    // nothing is loaded onto the screen.
                    model = currentViewModel as WifiViewModel;
                    ul.Tag = "Lun25m2WifiFragment";
                    ul.SetPadding(10, 10, 10, 10);
                    if (model != null)
                    {
                        // Update runs before LoadDataFromModel, so the controls start from the
                        // values the model holds after updating.
                        model.Update();
                        LoadDataFromModel();
                    }
                }
                catch (Exception ex) { }
            }
        }

        protected override void LoadDataFromModel()
        {
            // The warning goes to mainNonScrolledLayout rather than ul, so it stays outside the
            // scrolled list of settings.
            if (!model.IsNotAlternativeTesting)
            {
                var warning = UIHelper.CreateDefaultText(MainActivity.Context, Language.AlternativeTestWarning);
                (warning as TextView).SetTextColor(MainConstants.RED_TEXT_COLOR);
                (warning as TextView).Gravity = GravityFlags.CenterHorizontal;
                mainNonScrolledLayout.AddView(warning);
            }

            // The two access-point rows are created before the work-mode spinner, because its
            // selection handler captures them to toggle their visibility.
            var wifiPointRow1 = UIHelper.CreateRow(MainActivity.Context, 2f);
            var wifiPointRow2 = UIHelper.CreateRow(MainActivity.Context, 2f);

            var row = UIHelper.CreateRow(MainActivity.Context, 2f);
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.WorkMode));

            #region workMode
            // Without channel priority support, the work mode cannot be chosen and a disabled text
            // cell stands in for the spinner.
            if (model.IsSetLanWifiInChannelPriority)
            {
                var SpinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WorkModeList);
                row.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1.0f, SpinnerAdapter, model.WorkModeList.IndexOf(model.WorkMode), (sender, e) =>
                {
                    // A selection equal to the current mode is ignored. For example, if WorkMode
                    // is at index 1 and index 1 is reported, nothing is written and visibility is
                    // left as it is.
                    if (e.Position != model.WorkModeList.IndexOf(model.WorkMode))
                    {
                        model.WorkMode = model.WorkModeList[e.Position];
                        this.SetWifiPointVisible(wifiPointRow1, wifiPointRow2);
                    }
                }));
            }
            else
            {
                View tv;
                row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.WirelesZones_Unused, 1.0f, out tv));
                tv.Enabled = false;
            }
            #endregion
            ul.AddView(row);

            wifiPointRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AccessPointName));
            wifiPointRow1.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.PasswordWiFi));
            ul.AddView(wifiPointRow1);

            wifiPointRow2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.WifiAPN, 1.0f, InputTypes.ClassText, 0, (sender, e) => { model.WifiAPN = e.Text.ToString(); }));
            View editPassword;
            // The && binds tighter than ||, so the password is stored when the text is empty, or
            // when it passes both the 6-to-32 length rule and the password rule. Typing "abc"
            // fails the length rule and the model keeps its previous password.
            wifiPointRow2.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.WifiPassword, 1.0f, InputTypes.ClassText | InputTypes.TextVariationPassword, PASS_MAX_LEN,
                (sender, e) =>
                {
                    if (string.IsNullOrEmpty(e.Text.ToString()) ||
                            ValidateHelper.LengthCheckRule(sender as EditText, PASS_MIN_LEN, PASS_MAX_LEN) &&
                            ValidateHelper.PasswordValidationRule(sender as EditText))
                    { model.WifiPassword = e.Text.ToString(); }
                }, out editPassword));
            (editPassword as EditText).TransformationMethod = new PasswordTransformationMethod();
            ul.AddView(wifiPointRow2);

            // This sets the initial state. Both access-point rows are shown only while
            // model.WiFiON is false, and the spinner handler repeats this after each mode change.
            SetWifiPointVisible(wifiPointRow1, wifiPointRow2);

            // Checking DHCP hides the static address, gateway, mask and DNS fields, and unchecking
            // shows them again; model.DHCP follows the checkbox either way.
            var useDHCP = UIHelper.CreateCheckbox(MainActivity.Context, Language.UseDHCP, model.DHCP, (sender, e) =>
            {
                model.DHCP = e.IsChecked;
                SetLanComComponentsVisibility(!e.IsChecked);
            }, false);
            useDHCP.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            // Kept as View locals so the Use button's handler can later set the checkbox and the
            // static edits directly.
            View DHCPView = useDHCP;
            ul.AddView(useDHCP);

            ipLabel = UIHelper.CreateDefaultText(MainActivity.Context, Language.IPWifi);
            ul.AddView(this.ipLabel);
            // The model is updated only when the text passes the IPv4 rule. Invalid text stays in
            // the edit while the model keeps its last accepted address, and the gateway, mask and
            // DNS edits below follow the same pattern.
            ipEdit = UIHelper.CreateDefaultEdit(MainActivity.Context, model.SelfIP, 0, (sender, e) =>
            {
                if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                { model.SelfIP = e.Text.ToString(); }
            });
            View SelfIPView = ipEdit;
            ul.AddView(ipEdit);

            mainGatewayLabel = UIHelper.CreateDefaultText(MainActivity.Context, Language.MainGateway);
            ul.AddView(this.mainGatewayLabel);
            mainGatewayEdit = UIHelper.CreateDefaultEdit(MainActivity.Context, model.GateWay, 0,
                (sender, e) =>
                {
                    if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                    { model.GateWay = e.Text.ToString(); }
                });
            View GateWayView = mainGatewayEdit;
            ul.AddView(mainGatewayEdit);

            subnetMaskLabel = UIHelper.CreateDefaultText(MainActivity.Context, Language.SubnetMask);
            ul.AddView(this.subnetMaskLabel);

            subnetMaskEdit = UIHelper.CreateDefaultEdit(MainActivity.Context, model.SubNetMask, 0, (sender, e) =>
            {
                if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                { model.SubNetMask = e.Text.ToString(); }
            });
            View SubNetMaskView = subnetMaskEdit;
            ul.AddView(subnetMaskEdit);

            preferredDNSLabel = UIHelper.CreateDefaultText(MainActivity.Context, Language.PrefferedDNS);
            ul.AddView(this.preferredDNSLabel);

            preferredDNSEdit = UIHelper.CreateDefaultEdit(MainActivity.Context, model.PrimaryDns, 0,
                (sender, e) =>
                {
                    if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                    { model.PrimaryDns = e.Text.ToString(); }
                });
            ul.AddView(preferredDNSEdit);

            alternativeDNSLabel = UIHelper.CreateDefaultText(MainActivity.Context, Language.AlternateDNS);
            ul.AddView(this.alternativeDNSLabel);

            alternativeDNSEdit = UIHelper.CreateDefaultEdit(MainActivity.Context, model.SecondaryDns, 0,
                (sender, e) =>
                {
                    if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                    { model.SecondaryDns = e.Text.ToString(); }
                });
            ul.AddView(alternativeDNSEdit);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NumAttemptsConnection));
            // The text is converted with StringToByte only after StrToByteConvertValidate accepts
            // it, so rejected text never reaches the conversion.
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.CountConnectAttempts.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                { model.CountConnectAttempts = e.Text.ToString().StringToByte(); }
            }));

            row = UIHelper.CreateRow(MainActivity.Context, 2f);
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.FirstIP));
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port));
            ul.AddView(row);

            row = UIHelper.CreateRow(MainActivity.Context, 2f);
            View FirstIPView;
            // The first server address is checked by DomainNameValidate rather than the IPv4 rule,
            // so a host name is accepted here as well as a numeric address.
            row.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstIP, 0.9f, InputTypes.ClassText, 0,
                (sender, e) =>
                {
                    if (ValidateHelper.DomainNameValidate((EditText)sender))
                    { model.FirstIP = e.Text.ToString(); }
                }, out FirstIPView));
            row.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstIPView));
            View FirstPortView;
            // The port handler does no check of its own; validation and the model write are left
            // to DataChangeHelper, which receives the model and the property name as a string.
            row.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.FirstPort, 0.9f, InputTypes.ClassText, 0,
                (sender, e) =>
                { DataChangeHelper.PortChangeString(sender as EditText, model, "FirstPort"); }, out FirstPortView));
            row.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstPortView));
            ul.AddView(row);

            row = UIHelper.CreateRow(MainActivity.Context, 2f);
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SecondIP));
            row.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port));
            ul.AddView(row);

            row = UIHelper.CreateRow(MainActivity.Context, 2f);
            View SecondIPView;
            row.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondIP, 0.9f, InputTypes.ClassText, 0,
                (sender, e) =>
                {
                    if (ValidateHelper.DomainNameValidate((EditText)sender))
                    { model.SecondIP = e.Text.ToString(); }
                }, out SecondIPView));
            row.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondIPView));
            View SecondPortView;
            row.AddView(UIHelper.CreateEditCell(MainActivity.Context, model.SecondPort, 0.9f, InputTypes.ClassText, 0,
                (sender, e) =>
                { DataChangeHelper.PortChangeString(sender as EditText, model, "SecondPort"); }, out SecondPortView));
            row.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondPortView));
            ul.AddView(row);

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.AttemptsNum));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.CountSendAttempts.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                // The send-attempt count is passed to ValidateInterval with bounds 4 and 255. A
                // value such as 3 is below the lower bound, and the model keeps its previous
                // count.
                if (ValidateHelper.ValidateInterval(sender as EditText, 4, 255))
                { model.CountSendAttempts = e.Text.ToString().StringToByte(); }
            }));

            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.WaitingForConfirmation + ", " + Language.Seconds));
            ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, model.ConfirmationTimeout.ToString(), 0, InputTypes.ClassNumber, (sender, e) =>
            {
                if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                { model.ConfirmationTimeout = e.Text.ToString().StringToByte(); }
            }));
            var operatorLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));

            var dataAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            // The spinner starts at the index of SelectedOperatorName in OperatorName. Choosing an
            // entry only records the name; nothing is copied until Use is pressed.
            View operatorSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, dataAdapter, model.OperatorName.IndexOf(model.SelectedOperatorName), (sender, e) =>
            {
                model.SelectedOperatorName = model.OperatorName[e.Position];
            });
            operatorSpinner.SetMinimumWidth(200);
            operatorSpinner.SetPadding(5, 0, 0, 20);
            operatorLayout.AddView(operatorSpinner);
            operatorLayout.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use, (sender, e) =>
            {
                // The first operator in m_Operators whose Name equals the selected name is used;
                // if none matches, the button does nothing.
                var op = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));
                if (op == null) { return; }
                try
                {
                    (FirstIPView as EditText).Text = op.LanComFirstIP;
                    (SecondIPView as EditText).Text = op.LanComSecondIP;
                    (FirstPortView as EditText).Text = op.LanComFirstPort;
                    (SecondPortView as EditText).Text = op.LanComSecondPort;
                    (DHCPView as CheckBox).Checked = op.DHCP;
                    // Static address, gateway and mask are copied only for a non-DHCP operator. A
                    // DHCP operator leaves whatever those edits already held.
                    if (!op.DHCP)
                    {
                        (SelfIPView as EditText).Text = op.LanComIP;
                        (GateWayView as EditText).Text = op.LanComGateWay;
                        (SubNetMaskView as EditText).Text = op.LanComSubNetMask;
                    }
                }
                catch (Exception ex) { }
            }));
            ul.AddView(operatorLayout);

            // This must follow the assignment of all ten fields above, since it sets their
            // Visibility and would hit null references if it ran earlier.
            SetLanComComponentsVisibility(!model.DHCP);

            // The base implementation is called last, after every row has been added to ul.
            base.LoadDataFromModel();
        }

        /// <summary>
        /// Five labels and five edits share one state: Visible when true, and Gone when false so
        /// they take no layout space.
        /// </summary>
        private void SetLanComComponentsVisibility(bool isVisible)
        {
            var visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
            this.ipLabel.Visibility = visibility;
            this.ipEdit.Visibility = visibility;
            this.mainGatewayLabel.Visibility = visibility;
            this.mainGatewayEdit.Visibility = visibility;
            this.subnetMaskLabel.Visibility = visibility;
            this.subnetMaskEdit.Visibility = visibility;
            this.preferredDNSLabel.Visibility = visibility;
            this.preferredDNSEdit.Visibility = visibility;
            this.alternativeDNSLabel.Visibility = visibility;
            this.alternativeDNSEdit.Visibility = visibility;
        }

        /// <summary>
        /// Both rows always get the same state, shown only while WiFiON is false, so the name
        /// heading and its edit row appear and disappear together.
        /// </summary>
        private void SetWifiPointVisible(Android.Views.View row1, Android.Views.View row2)
        {
            row1.Visibility = !model.WiFiON ? ViewStates.Visible : ViewStates.Gone;
            row2.Visibility = !model.WiFiON ? ViewStates.Visible : ViewStates.Gone;
        }

    }
}
