/*
 * Builds an Android settings form for a LanComViewModel and writes the user's edits back to that
 * model, mostly only after a validator accepts the text. OnResume picks up the model and calls
 * LoadDataFromModel once. LoadDataFromModel adds the rows to ul in order: the test warning, work
 * mode, Wi-Fi connector and access point, and the DHCP checkbox. It then calls CreateLanUI for the
 * static address rows and CreateMainUI for servers, retries, video and operator presets. The view
 * fields are filled through out parameters while the form is built, so the DHCP checkbox and the
 * operator "Use" button can later hide rows or overwrite field text.
 */
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Helpers;
using Configurator.CommonViewModel;
using Exception = System.Exception;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;
using System;
using System.Globalization;
using System.Linq;

namespace Configurator.AndroidMobile
{
    public class Lun11m5LanComFragment : BaseFragment
    {
        /// <summary>
        /// Bounds for the Wi-Fi password check. PASS_MAX_LEN is also passed as the length argument
        /// of the password and video address edit cells.
        /// </summary>
        private const int PASS_MIN_LEN = 6;
        private const int PASS_MAX_LEN = 32;
        /// <summary>
        /// Filled through the out parameters of CreateEditCell and CreateCheckbox while the form is
        /// built. The operator "Use" button later writes preset values into these views.
        /// </summary>
        private View FirstIPView;
        private View SecondIPView;
        private View FirstPortView;
        private View SecondPortView;
        private View DHCPView;
        private View SelfIPView;
        private View GateWayView;
        private View SubNetMaskView;
        private View PrimaryDNSView;
        private View SecondaryDNSView;
        /// <summary>
        /// Rows for static IP, gateway, mask and DNS. CreateLanUI assigns them and
        /// SetLanComComponentsVisibility shows or hides them, so they must exist before that method
        /// runs.
        /// </summary>
        private LinearLayout lancomHeaderRow;
        private LinearLayout lancomDataRow;
        private LinearLayout lancomDNSHeaderRow;
        private LinearLayout lancomDNSDataRow;

        /// <summary>
        /// Stays null when currentViewModel is not a LanComViewModel, and then no form is built.
        /// </summary>
        private LanComViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // The form is built only while the "resume" argument is true or missing. Setting it to
            // false stops later resumes from appending a second copy of every row to ul.
            if(!Arguments.GetBoolean("resume", true)) return;
            Arguments.PutBoolean("resume", false);
            try {
                model = currentViewModel as LanComViewModel;
                ul.Tag = "Lun11m5LanComFragment";
                ul.SetPadding(10, 10, 10, 10);
                if(model != null)
                {
                    // The model is updated here and LoadDataFromModel calls Update again before it
                    // reads any values.
                    model.Update();
                    LoadDataFromModel();
                }
            } catch( Exception ) {
            }
        }

        /// <summary>
        /// Reads model values into newly created views in a fixed order, then calls the base
        /// implementation after every row has been added.
        /// </summary>
        protected override void LoadDataFromModel()
        {
            model.Update();
            // These are declared null before the work-mode handler that captures them. They are
            // assigned further down, so the handler checks all four for null before it uses them.
            View connectorText = null;
            View connectorSpinner = null;
            LinearLayout wifiHeaderRow = null;
            LinearLayout wifiDataRow = null;
            // When IsNotAlternativeTesting is false, a red warning text goes first in ul, above
            // every other row.
            if (!model.IsNotAlternativeTesting)
            {
                var testWarning = UIHelper.CreateDefaultText(MainActivity.Context, Language.AlternativeTestWarning);
                ((TextView) testWarning).SetTextColor(MainConstants.RED_TEXT_COLOR);
                ul.AddView(testWarning);
            }
            var workModeRow = UIHelper.CreateRow(MainActivity.Context, 2);
            workModeRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.WorkMode, 1));
            // With IsSetLanWifiInChannelPriority the work mode is a spinner over WorkModeList that
            // starts at the index of the current WorkMode. Otherwise the row shows a disabled text
            // cell.
            if (model.IsSetLanWifiInChannelPriority)
            {
                SpinnerAdapter spinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WorkModeList);
                workModeRow.AddView(
                    UIHelper.CreateSpinnerCell(MainActivity.Context, 1, spinnerAdapter, model.WorkModeList.IndexOf(model.WorkMode),
                    (sender, e) =>
                    {
                        // Comparing the new position with the index of the current mode skips the
                        // write when the selection equals the model's value. WiFiON is read only
                        // after WorkMode is assigned, so the four Wi-Fi views follow the value the
                        // model reports for the new mode.
                        if(e.Position != model.WorkModeList.IndexOf(model.WorkMode)) {
                            model.WorkMode = model.WorkModeList[e.Position];
                            if (connectorSpinner != null && connectorText != null && wifiHeaderRow != null && wifiDataRow != null) {
                                connectorSpinner.Visibility = model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
                                connectorText.Visibility = model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
                                wifiHeaderRow.Visibility = model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
                                wifiDataRow.Visibility = model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
                            }
                        }
                    }
                    )
                );
            }
            else
            {
                workModeRow.AddView(
                    UIHelper.CreateTextCell(MainActivity.Context, Language.WirelesZones_Unused, 1, out var wiresText)
                );
                wiresText.Enabled = false;
            }
            ul.AddView(workModeRow);


            var connectorRow = UIHelper.CreateRow(MainActivity.Context, 2);
            connectorRow.AddView(
                UIHelper.CreateTextCell(MainActivity.Context, Language.Connector, 1, out connectorText)
            );
            // Each Wi-Fi related view gets the same rule here and in the work-mode handler. When
            // WiFiON is true it is Gone, and otherwise it is Visible.
            connectorText.Visibility = model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
            SpinnerAdapter connectAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.WifiConnectionList);
            connectorRow.AddView(
                UIHelper.CreateSpinnerCell(MainActivity.Context, 1, connectAdapter, model.WifiConnectionList.IndexOf(model.WifiOutConnection),
                    (sender, e) =>
                    {
                        // The same guard as the work-mode spinner: the model is written only when
                        // the position differs from the index of the current WifiOutConnection.
                        if(e.Position != model.WifiConnectionList.IndexOf(model.WifiOutConnection))
                        {
                            model.WifiOutConnection = model.WifiConnectionList[e.Position];
                        }
                    }
                    , out connectorSpinner
                )
            );
            connectorSpinner.Visibility = model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
            ul.AddView(connectorRow);

            wifiHeaderRow = UIHelper.CreateRow(MainActivity.Context, 2);
            wifiHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AccessPointName, 1));
            wifiHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.PasswordWiFi, 1));
            wifiHeaderRow.Visibility = model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
            ul.AddView(wifiHeaderRow);

            wifiDataRow = UIHelper.CreateRow(MainActivity.Context, 2);
            wifiDataRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.WifiAPN, 1, InputTypes.ClassText,
                    0, (sender, e) =>
                    {
                        {
                            // The access point name goes to the model on each change, with no
                            // validation.
                            model.WifiAPN = e.Text.ToString();
                        }
                    }
                )
            );
            wifiDataRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.WifiPassword, 1, InputTypes.ClassText | InputTypes.TextVariationPassword,
                    PASS_MAX_LEN, (sender, e) =>
                    {
                        // The password reaches the model only when both rules pass. For example,
                        // "abc" has 3 characters, which is below PASS_MIN_LEN of 6, so the model
                        // keeps its last accepted password. An 8-character entry still has to pass
                        // WifiPasswordValidationRule.
                        if (ValidateHelper.LengthCheckRule(sender as EditText, PASS_MIN_LEN, PASS_MAX_LEN) &&
                            ValidateHelper.WifiPasswordValidationRule(sender as EditText))
                        {
                            model.WifiPassword = e.Text.ToString();
                        }
                    },
                    out var passwordTextBox
                )
            );

            (passwordTextBox as EditText).TransformationMethod = new PasswordTransformationMethod();

            wifiDataRow.Visibility = model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
            ul.AddView(wifiDataRow);

            // A checked box means DHCP, so the static address rows are passed !IsChecked and hide
            // when it is checked.
            var DHCPCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, Language.UseDHCP, model.DHCP,
                (sender, e) =>
                {
                    model.DHCP = e.IsChecked;
                    SetLanComComponentsVisibility(!e.IsChecked);

                }
            );
            DHCPCheckbox.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            DHCPView = DHCPCheckbox;
            ul.AddView(DHCPCheckbox);
            // CreateLanUI must run before SetLanComComponentsVisibility because it assigns the
            // four row fields that method uses. The rows then start hidden when model.DHCP is
            // true.
            CreateLanUI();
            CreateMainUI();
            SetLanComComponentsVisibility(!model.DHCP);
            base.LoadDataFromModel();
        }

        /// <summary>
        /// true maps to Visible and false to Gone. A Gone row takes no layout space, so the form
        /// closes up instead of leaving blank rows.
        /// </summary>
        private void SetLanComComponentsVisibility(bool isVisible)
        {
            ViewStates visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;

            lancomHeaderRow.Visibility = visibility;
            lancomDataRow.Visibility = visibility;
            lancomDNSHeaderRow.Visibility = visibility;
            lancomDNSDataRow.Visibility = visibility;
        }

        /// <summary>
        /// Adds a three-column header and data row for IP, gateway and mask, then a two-column
        /// header and data row for the DNS servers. Each edit cell stores its view in a field for
        /// the operator presets.
        /// </summary>
        private void CreateLanUI()
        {
            lancomHeaderRow = UIHelper.CreateRow(MainActivity.Context, 3);

            lancomHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.IPLanCom, 1));
            lancomHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.MainGateway, 1));
            lancomHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SubnetMask, 1));
            ul.AddView(lancomHeaderRow);

            lancomDataRow = UIHelper.CreateRow(MainActivity.Context, 3);
            lancomDataRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.SelfIP, 1, InputTypes.ClassText, 0,
                    (sender, e) =>
                    {
                        // Each address field writes to the model only when IPv4ValidationRule
                        // accepts the text under the current culture. Rejected text stays on
                        // screen while the model keeps its previous value.
                        if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                        {
                            model.SelfIP = e.Text.ToString();
                        }
                    }, out SelfIPView
                )
            );
            lancomDataRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.GateWay, 1, InputTypes.ClassText, 0,
                    (sender, e) =>
                    {
                        if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                        {
                            model.GateWay = e.Text.ToString();
                        }
                    }, out GateWayView
                )
            );
            lancomDataRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.SubNetMask, 1, InputTypes.ClassText, 0,
                    (sender, e) =>
                    {
                        if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                        {
                            model.SubNetMask = e.Text.ToString();
                        }
                    }
                    , out SubNetMaskView
                )
            );
            ul.AddView(lancomDataRow);

            lancomDNSHeaderRow = UIHelper.CreateRow(MainActivity.Context, 2);

            lancomDNSHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.PrefferedDNS, 1));
            lancomDNSHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AlternateDNS, 1));
            ul.AddView(lancomDNSHeaderRow);

            lancomDNSDataRow = UIHelper.CreateRow(MainActivity.Context, 2);
            lancomDNSDataRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.PrimaryDNS, 1, InputTypes.ClassText, 0,
                    (sender, e) =>
                    {
                        if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                        {
                            model.PrimaryDNS = e.Text.ToString();
                        }
                    }
                    , out PrimaryDNSView
                )
            );
            lancomDNSDataRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.SecondaryDNS, 1, InputTypes.ClassText, 0,
                    (sender, e) =>
                    {
                        if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                        {
                            model.SecondaryDNS = e.Text.ToString();
                        }
                    }
                    , out SecondaryDNSView
                )
            );
            ul.AddView(lancomDNSDataRow);
        }

        /// <summary>
        /// Adds the connection-attempt count, two server address and port pairs with copy buttons,
        /// send attempts and confirmation timeout, the optional video endpoint, and the operator
        /// preset picker, in that order.
        /// </summary>
        private void CreateMainUI()
        {
            ul.AddView(
                UIHelper.CreateDefaultText(MainActivity.Context, Language.NumAttemptsConnection)
            );
            ul.AddView(
                UIHelper.CreateDefaultEdit(MainActivity.Context, model.CountConnectAttempts.ToString(), 0, InputTypes.ClassNumber,
                    (sender, e) =>
                    {
                        // The text is converted with StringToByte only after
                        // StrToByteConvertValidate accepts it. The confirmation timeout below
                        // follows the same pattern.
                        if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                        {
                            model.CountConnectAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
                        }
                    }
                )
            );

            var firstIPHeaderRow = UIHelper.CreateRow(MainActivity.Context, 2);
            firstIPHeaderRow.AddView(
                UIHelper.CreateTextCell(MainActivity.Context, Language.FirstIP, 1)
            );
            firstIPHeaderRow.AddView(
                UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1)
            );
            ul.AddView(firstIPHeaderRow);

            var firstIPRow = UIHelper.CreateRow(MainActivity.Context, 2);
            // Each address or port edit has weight 0.9 and its copy button 0.1. Together each pair
            // fills one unit, like the single cells with weight 1 in the other rows.
            firstIPRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.FirstIP, 0.9f, InputTypes.ClassText, 0,
                    (sender, e) =>
                    {
                        // FirstIP is updated only when DomainNameValidate accepts the text. The
                        // cast throws if the sender is not an EditText.
                        if (ValidateHelper.DomainNameValidate((EditText) sender))
                        {
                            model.FirstIP = e.Text.ToString();
                        }
                    }, out FirstIPView
               )
            );
            // FirstIPView was assigned by the out parameter of the call just above. Swapping these
            // two calls would pass the copy cell a null view.
            firstIPRow.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstIPView, 0.1f));
            firstIPRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.FirstPort, 0.9f, InputTypes.ClassText, 0,
                    (sender, e) =>
                    {
                        // The port text goes to DataChangeHelper.PortChangeString with the model
                        // and the name "FirstPort". No check is made here.
                        DataChangeHelper.PortChangeString(sender as EditText, model, "FirstPort");
                    }, out FirstPortView
                )
            );
            firstIPRow.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, FirstPortView, 0.1f));
            ul.AddView(firstIPRow);

            var secondIPHeaderRow = UIHelper.CreateRow(MainActivity.Context, 2);
            secondIPHeaderRow.AddView(
                UIHelper.CreateTextCell(MainActivity.Context, Language.SecondIP, 1)
            );
            secondIPHeaderRow.AddView(
                UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1)
            );
            ul.AddView(secondIPHeaderRow);


            var secondIPRow = UIHelper.CreateRow(MainActivity.Context, 2);
            secondIPRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.SecondIP, 0.9f, InputTypes.ClassText, 0,
                    (sender, e) =>
                    {
                        // Same rule as the first address: SecondIP changes only when
                        // DomainNameValidate accepts the text.
                        if (ValidateHelper.DomainNameValidate((EditText) sender))
                        {
                            model.SecondIP = e.Text.ToString();
                        }
                    }
                    , out SecondIPView
                )
            );
            secondIPRow.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondIPView, 0.1f));
            secondIPRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.SecondPort, 0.9f, InputTypes.ClassText, 0,
                    (sender, e) =>
                    {
                        // Same delegation as the first port, with the name "SecondPort".
                        DataChangeHelper.PortChangeString(sender as EditText, model, "SecondPort");
                    }
                    , out SecondPortView
                )
            );
            secondIPRow.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, SecondPortView, 0.1f));
            ul.AddView(secondIPRow);

            var countAttemptsHeaderRow = UIHelper.CreateRow(MainActivity.Context, 2);

            countAttemptsHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AttemptsNum, 1));
            countAttemptsHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context,
                $"{Language.WaitingForConfirmation}, {Language.Seconds}", 1));
            ul.AddView(countAttemptsHeaderRow);

            var countAttemptsRow = UIHelper.CreateRow(MainActivity.Context, 2);
            countAttemptsRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.CountSendAttempts.ToString(), 1,
                    InputTypes.ClassNumber, 0,
                    (sender, e) =>
                    {
                        // The send-attempt count is stored only after ValidateInterval accepts it
                        // against the bounds 4 and 255. For example, text "10" passes and becomes
                        // byte 10, while "300" fails and the model keeps its old count.
                        if (ValidateHelper.ValidateInterval(sender as View, 4, 255))
                        {
                            model.CountSendAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
                        }
                    }
                )
            );

            countAttemptsRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.ConfirmationTimeout.ToString(), 1,
                    InputTypes.ClassNumber, 0,
                    (sender, e) =>
                    {
                        if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                        {
                            model.ConfirmationTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                        }
                    }
                )
            );
            ul.AddView(countAttemptsRow);

            // Declared null before the checkbox handler that captures them, because the rows are
            // created after the checkbox. The handler skips the visibility change while either one
            // is still null.
            LinearLayout addressOrlanVideoHeaderRow = null;
            LinearLayout addressOrlanVideoDataRow = null;
            var allowToSendVideoCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, Language.AllowToSendImage, model.EnabledVideo,
                (sender, e) =>
                {
                    // EnabledVideo is written first. Then both video rows follow the checkbox:
                    // Visible when it is checked, Gone when it is not.
                    model.EnabledVideo = e.IsChecked;
                    if(addressOrlanVideoHeaderRow != null && addressOrlanVideoDataRow != null)
                    {
                        addressOrlanVideoHeaderRow.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
                        addressOrlanVideoDataRow.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
                    }

                }
            );
            allowToSendVideoCheckbox.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            ul.AddView(allowToSendVideoCheckbox);

            addressOrlanVideoHeaderRow = UIHelper.CreateRow(MainActivity.Context, 2);
            addressOrlanVideoHeaderRow.AddView(
                UIHelper.CreateTextCell(MainActivity.Context, Language.AddressOrlanVideo, 1)
            );
            addressOrlanVideoHeaderRow.AddView(
                UIHelper.CreateTextCell(MainActivity.Context, Language.Port, 1)
            );
            // The rows start visible only if video is already enabled in the model.
            addressOrlanVideoHeaderRow.Visibility = model.EnabledVideo ? ViewStates.Visible : ViewStates.Gone;
            ul.AddView(addressOrlanVideoHeaderRow);

            addressOrlanVideoDataRow = UIHelper.CreateRow(MainActivity.Context, 2);
            addressOrlanVideoDataRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.VideoIP, 1, InputTypes.ClassText, PASS_MAX_LEN,
                    (sender, e) =>
                    {
                        // The video address goes to the model unchecked. The video port uses the
                        // same DataChangeHelper path as the server ports.
                        model.VideoIP = e.Text.ToString();
                    }
                )
            );
            addressOrlanVideoDataRow.AddView(
                UIHelper.CreateEditCell(MainActivity.Context, model.VideoPort, 1, InputTypes.ClassNumber, 0,
                    (sender, e) =>
                    {
                        DataChangeHelper.PortChangeString(sender as EditText, model, "VideoPort");
                    }
                )
            );
            addressOrlanVideoDataRow.Visibility = model.EnabledVideo ? ViewStates.Visible : ViewStates.Gone;
            ul.AddView(addressOrlanVideoDataRow);

            LinearLayout operatorsRow = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));
            // The spinner starts at the index of SelectedOperatorName in OperatorName. Each
            // selection writes the chosen name back, with no comparison against the current value.
            SpinnerAdapter spinnerAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, model.OperatorName);
            View spinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, spinnerAdapter, model.OperatorName.IndexOf(model.SelectedOperatorName),
                (sender, e) =>
                {
                    model.SelectedOperatorName = model.OperatorName[e.Position];
                }
            );
            // Sets a minimum width and bottom padding so the spinner keeps room next to the "Use"
            // button in the horizontal row.
            spinner.SetMinimumWidth(200);
            spinner.SetPadding(5, 0, 0, 20);
            operatorsRow.AddView(spinner);
            operatorsRow.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use,(sender, e) =>
                {
                    // Takes the first operator whose Name equals the selected name and does
                    // nothing when none matches. Its values go into the on-screen fields instead
                    // of into the model, because the field handlers above are what copy field text
                    // into the model.
                    OperatorViewModel target = model.m_Operators.FirstOrDefault(n => n.Name.Equals(model.SelectedOperatorName));
                    if (target == null)
                    {
                        return;
                    }
                    try {
                        ((EditText) FirstIPView).Text = target.LanComFirstIP;
                        ((EditText) SecondIPView).Text = target.LanComSecondIP;
                        ((EditText) FirstPortView).Text = target.LanComFirstPort;
                        ((EditText) SecondPortView).Text = target.LanComSecondPort;
                        ((CheckBox) DHCPView).Checked = target.DHCP;
                        // The static address fields get the operator's values only when the
                        // operator does not use DHCP. Otherwise they keep their current text, and
                        // the DHCP checkbox that was just set governs their visibility.
                        if (!target.DHCP)
                        {
                            ((EditText) SelfIPView).Text = target.LanComIP;
                            ((EditText) GateWayView).Text = target.LanComGateWay;
                            ((EditText) SubNetMaskView).Text = target.LanComSubNetMask;
                            ((EditText) PrimaryDNSView).Text = target.PrimaryDNS;
                            ((EditText) SecondaryDNSView).Text = target.SecondaryDNS;
                        }
                    } catch(Exception) {
                    }
                }
                )
            );

            ul.AddView(operatorsRow);
        }

        private string GetDefaultIP(string ip)
        {
            if (!string.IsNullOrEmpty(ip))
            {
                return ip;
            }
            else
            {
                return "127.0.0.1";
            }
        }
    }
}
