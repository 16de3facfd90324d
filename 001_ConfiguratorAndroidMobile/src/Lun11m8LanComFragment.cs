/*
 * Builds an Android settings screen for a LanComViewModel by appending rows of labels, spinners,
 * edit cells and checkboxes to the container ul, and writes user edits back to the model through
 * per-control change handlers. OnResume fetches the model and, only on the first resume, calls
 * LoadDataFromModel, which adds the work mode, connector and Wi-Fi rows, then CreateLanUI for
 * static addressing and CreateMainUI for server, retry, image and operator settings. Groups of
 * rows are shown or hidden from model flags: WiFiON hides the connector and Wi-Fi rows, DHCP hides
 * the static address rows, EnabledVideo shows the image address rows. Most edit handlers run a
 * validation rule first, so rejected text stays in the field while the model keeps its last
 * accepted value. The view fields captured while building are later read by the operator "Use"
 * button, so the build order matters.
 */
namespace Configurator.AndroidMobile
{
    using Adapters;
    using Android.OS;
    using Android.Runtime;
    using Android.Text;
    using Android.Text.Method;
    using Android.Views;
    using Android.Widget;
    using Configurator.CommonViewModel;
    using Constants;
    using Helpers;
    using Languages;
    using NorbeRex.Lun11Mod8.ViewModel;
    using System;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// LAN/COM fragment
    /// </summary>
    public class Lun11m8LanComFragment : BaseFragment
    {
        /// <summary>
        /// Lower bound given to the length rule for the Wi-Fi password.
        /// </summary>
        private const int PASS_MIN_LEN = 6;

        /// <summary>
        /// Upper bound for the Wi-Fi password, used both by the length rule and as the limit
        /// argument to the password edit cell.
        /// </summary>
        private const int PASS_MAX_LEN = 32;

        /// <summary>
        /// These edit controls are captured through out arguments when their cells are built and
        /// are read back by the operator "Use" button, which casts each to EditText; they stay null
        /// until LoadDataFromModel has run.
        /// </summary>
        private View FirstIPView;

        private View SecondIPView;

        private View FirstPortView;

        private View SecondPortView;

        /// <summary>
        /// Set in LoadDataFromModel to the DHCP checkbox so the operator button can change its
        /// checked state.
        /// </summary>
        private View DHCPView;

        private View SelfIPView;

        private View GateWayView;

        private View SubNetMaskView;

        private View PrimaryDNSView;

        private View SecondaryDNSView;

        /// <summary>
        /// The four static-address rows are assigned in CreateLanUI and toggled together by
        /// SetLanComComponentsVisibility, which therefore must not run before CreateLanUI.
        /// </summary>
        private LinearLayout lancomHeaderRow;

        private LinearLayout lancomDataRow;

        private LinearLayout lancomDNSHeaderRow;

        private LinearLayout lancomDNSDataRow;

        /// <summary>
        /// Taken from currentViewModel in OnResume; it is null when that view model is not a
        /// LanComViewModel, and then no rows are built.
        /// </summary>
        private LanComViewModel model;

        public override void OnResume()
        {
            base.OnResume();
            // A missing "resume" argument counts as true, so the first resume builds the screen;
            // every call to LoadDataFromModel appends new rows to ul, so without this guard each
            // later resume would add another copy.
            if (!Arguments.GetBoolean("resume", true))
            {
                return;
            }

            // Cleared before building, so even a build that throws is not retried on the next
            // resume.
            Arguments.PutBoolean("resume", false);
            // An exception while fetching the model or building rows is caught below with no
            // further action, and rows added before it stay on screen.
            try
            {
                this.model = this.currentViewModel as LanComViewModel;
                this.ul.Tag = "Lun11m8LanComFragment";
                this.ul.SetPadding(10, 10, 10, 10);

                // Both the refresh and the build are skipped when the cast above gave null.
                if (this.model != null)
                {
                    this.model.Update();

                    this.LoadDataFromModel();
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void LoadDataFromModel()
        {
            // Refreshes the model before any widget reads its values, since every cell below is
            // seeded from the model's current properties.
            this.model.Update();

            // Declared before the work mode spinner so its handler can capture them; they are
            // assigned further down, and the handler's null check skips the visibility change
            // while any of them is still unset.
            View connectorText = null;
            View connectorSpinner = null;
            LinearLayout wifiHeaderRow = null;
            LinearLayout wifiDataRow = null;

            // The warning is added only when the model reports alternative testing, placing it
            // above every other row.
            if (!this.model.IsNotAlternativeTesting)
            {
                TextView alternativeTest = (TextView)UIHelper.CreateDefaultText(MainActivity.Context, Language.AlternativeTestWarning);
                alternativeTest.SetTextColor(MainConstants.RED_TEXT_COLOR);
                this.ul.AddView(alternativeTest);
            }

            LinearLayout workModeRow = UIHelper.CreateRow(MainActivity.Context, 2);
            workModeRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.WorkMode));
            // Only in this mode can the work mode be chosen; otherwise the row shows a disabled
            // "unused" text cell in place of the spinner.
            if (this.model.IsSetLanWifiInChannelPriority)
            {
                SpinnerAdapter workModeAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, this.model.WorkModeList);
                workModeRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, workModeAdapter, this.model.WorkModeList.IndexOf(this.model.WorkMode),
                    delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                    {
                        // Spinners usually report their starting selection once; comparing with
                        // the current index turns that callback into a no-op. Example: WorkMode at
                        // index 1 and the user picks 2, so the branch runs.
                        if (e.Position != this.model.WorkModeList.IndexOf(this.model.WorkMode)) // if we've selected new value
                        {
                            // WiFiON is read only after WorkMode is assigned, so the four rows
                            // below follow the model state after the change; when it is true they
                            // become Gone, otherwise Visible.
                            this.model.WorkMode = this.model.WorkModeList[e.Position];

                            if (connectorSpinner != null && connectorText != null && wifiHeaderRow != null && wifiDataRow != null)
                            {
                                connectorSpinner.Visibility = this.model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
                                connectorText.Visibility = this.model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
                                wifiHeaderRow.Visibility = this.model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
                                wifiDataRow.Visibility = this.model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
                            }
                        }
                    }));
            }
            else
            {
                // The out cell is disabled right after creation so the placeholder cannot be
                // edited.
                workModeRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.WirelesZones_Unused, 1, out View zoneCell));
                zoneCell.Enabled = false;
            }
            this.ul.AddView(workModeRow);

            // add Connector spinner
            LinearLayout connectorRow = UIHelper.CreateRow(MainActivity.Context, 2);
            // connectorText is assigned here through out, which is what the work mode handler
            // above relies on.
            connectorRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Connector, 1, out connectorText));
            connectorText.Visibility = this.model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
            SpinnerAdapter connectionAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, this.model.WifiConnectionList);
            connectorRow.AddView(UIHelper.CreateSpinnerCell(MainActivity.Context, 1, connectionAdapter,
                this.model.WifiConnectionList.IndexOf(this.model.WifiOutConnection),
                delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    // Same starting-selection guard as the work mode spinner, so only a real
                    // change writes WifiOutConnection.
                    if (e.Position != this.model.WifiConnectionList.IndexOf(this.model.WifiOutConnection)) // if we've selected new value
                    {
                        this.model.WifiOutConnection = this.model.WifiConnectionList[e.Position];
                    }
                },
            out connectorSpinner));
            // Starting visibility mirrors the rule used in the work mode handler: Gone while
            // WiFiON is true.
            connectorSpinner.Visibility = this.model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
            this.ul.AddView(connectorRow);

            wifiHeaderRow = UIHelper.CreateRow(MainActivity.Context, 2);
            wifiHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AccessPointName));
            wifiHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.PasswordWiFi));
            wifiHeaderRow.Visibility = this.model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
            this.ul.AddView(wifiHeaderRow);

            wifiDataRow = UIHelper.CreateRow(MainActivity.Context, 2);
            // The access point name is stored on every change with no validation.
            wifiDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.WifiAPN, 1, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                this.model.WifiAPN = e.Text.ToString();
            }));

            wifiDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.WifiPassword, 1, InputTypes.ClassText | InputTypes.TextVariationPassword, PASS_MAX_LEN, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // The text reaches the model only when both the length rule, given bounds 6 and
                // 32, and the Wi-Fi password rule accept it; otherwise the model keeps its
                // previous password.
                if (ValidateHelper.LengthCheckRule(sender as EditText, PASS_MIN_LEN, PASS_MAX_LEN) && ValidateHelper.WifiPasswordValidationRule(sender as EditText))
                {
                    this.model.WifiPassword = e.Text.ToString();
                }
            }, out View passwordImgView));

            ((EditText)passwordImgView).TransformationMethod = new PasswordTransformationMethod();
            // The Wi-Fi data row follows the same WiFiON rule as its header row.
            wifiDataRow.Visibility = this.model.WiFiON ? ViewStates.Gone : ViewStates.Visible;
            this.ul.AddView(wifiDataRow);

            // Checking DHCP hides the static address rows and unchecking shows them; the handler
            // writes the model before changing visibility.
            View dhcpCheckbox = UIHelper.CreateCheckbox(MainActivity.Context, Language.UseDHCP, this.model.DHCP, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                this.model.DHCP = e.IsChecked;
                this.SetLanComComponentsVisibility(!e.IsChecked);
            }, false);
            ((CheckBox)dhcpCheckbox).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            // Kept for the operator button, which sets Checked on it.
            this.DHCPView = dhcpCheckbox;
            this.ul.AddView(dhcpCheckbox);

            // CreateLanUI must come before the visibility call two lines down because it assigns
            // the four row fields that call uses.
            this.CreateLanUI();

            this.CreateMainUI();

            // Starting state: the static rows are hidden when the model already uses DHCP.
            this.SetLanComComponentsVisibility(!this.model.DHCP);

            // Called last so the base class sees all rows already added to ul.
            base.LoadDataFromModel();
        }

        /// <summary>
        /// Uses Gone rather than Invisible, so hidden rows free their space in the layout; throws
        /// if CreateLanUI has not yet assigned the rows.
        /// </summary>
        private void SetLanComComponentsVisibility(bool isVisible)
        {
            ViewStates visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
            this.lancomHeaderRow.Visibility = visibility;
            this.lancomDataRow.Visibility = visibility;
            this.lancomDNSHeaderRow.Visibility = visibility;
            this.lancomDNSDataRow.Visibility = visibility;
        }

        /// <summary>
        /// Adds a three-column header and data row for own IP, gateway and subnet mask, then a
        /// two-column pair for the two DNS servers, appending each to ul in that order.
        /// </summary>
        private void CreateLanUI()
        {
            this.lancomHeaderRow = UIHelper.CreateRow(MainActivity.Context, 3);
            this.lancomHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.IPLanCom));
            this.lancomHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.MainGateway));
            this.lancomHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SubnetMask));
            this.ul.AddView(this.lancomHeaderRow);

            this.lancomDataRow = UIHelper.CreateRow(MainActivity.Context, 3);
            this.lancomDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.SelfIP, 1, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // Each address field writes the model only when the IPv4 rule, given the current
                // culture, accepts the text; the created control is also stored in a field through
                // out for the operator button.
                if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                {
                    this.model.SelfIP = e.Text.ToString();
                }
            }, out this.SelfIPView));
            this.lancomDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.GateWay, 1, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                {
                    this.model.GateWay = e.Text.ToString();
                }
            }, out this.GateWayView));
            this.lancomDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.SubNetMask, 1, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                {
                    this.model.SubNetMask = e.Text.ToString();
                }
            }, out this.SubNetMaskView));
            this.ul.AddView(this.lancomDataRow);

            // The DNS rows are separate so they can be hidden along with the address rows under
            // DHCP.
            this.lancomDNSHeaderRow = UIHelper.CreateRow(MainActivity.Context, 2);
            this.lancomDNSHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.PrefferedDNS));
            this.lancomDNSHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AlternateDNS));
            this.ul.AddView(this.lancomDNSHeaderRow);

            this.lancomDNSDataRow = UIHelper.CreateRow(MainActivity.Context, 2);
            this.lancomDNSDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.PrimaryDNS, 1, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                {
                    this.model.PrimaryDNS = e.Text.ToString();
                }
            }, out this.PrimaryDNSView));
            this.lancomDNSDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.SecondaryDNS, 1, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.IPv4ValidationRule(sender as EditText, CultureInfo.CurrentCulture))
                {
                    this.model.SecondaryDNS = e.Text.ToString();
                }
            }, out this.SecondaryDNSView));
            this.ul.AddView(this.lancomDNSDataRow);
        }

        /// <summary>
        /// Appends the connection attempt count, the two reserve server address and port pairs with
        /// copy cells, send attempts and confirmation timeout, the image sending switch with its
        /// address rows, and the operator preset picker, in that order.
        /// </summary>
        private void CreateMainUI()
        {
            // Count of connection attempts
            this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.NumAttemptsConnection));
            // The count is converted with StringToByte only after the byte validation passes, so
            // out-of-range or non-numeric text leaves the model unchanged.
            this.ul.AddView(UIHelper.CreateDefaultEdit(MainActivity.Context, this.model.CountConnectAttempts.ToString(), 0, InputTypes.ClassNumber, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                {
                    this.model.CountConnectAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));

            // IP and ports of reserve servers
            LinearLayout firstIPLayout = UIHelper.CreateRow(MainActivity.Context, 2);
            firstIPLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.FirstIP));
            firstIPLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port));
            this.ul.AddView(firstIPLayout);

            LinearLayout firstIPdataLayout = UIHelper.CreateRow(MainActivity.Context, 2);
            // Server addresses use the domain name rule rather than the IPv4 rule used for LAN
            // fields, so host names are accepted here.
            firstIPdataLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.FirstIP, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.DomainNameValidate((EditText)sender))
                {
                    this.model.FirstIP = e.Text.ToString();
                }
            }, out this.FirstIPView));
            // The copy cell is handed the edit control just captured, so FirstIPView must be
            // assigned before this line.
            firstIPdataLayout.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, this.FirstIPView));
            firstIPdataLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.FirstPort, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                    // The target property is named by the string "FirstPort", which the compiler
                    // does not check against the model.
                    DataChangeHelper.PortChangeString(sender as EditText, this.model, "FirstPort");
            }, out this.FirstPortView));
            firstIPdataLayout.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, this.FirstPortView));
            this.ul.AddView(firstIPdataLayout);

            LinearLayout secondIPLayout = UIHelper.CreateRow(MainActivity.Context, 2);
            secondIPLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.SecondIP));
            secondIPLayout.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port));
            this.ul.AddView(secondIPLayout);

            LinearLayout secondIPdataLayout = UIHelper.CreateRow(MainActivity.Context, 2);
            // Mirrors the first server row for the second address and port.
            secondIPdataLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.SecondIP, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                if (ValidateHelper.DomainNameValidate((EditText)sender))
                {
                    this.model.SecondIP = e.Text.ToString();
                }
            }, out this.SecondIPView));
            secondIPdataLayout.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, this.SecondIPView));
            secondIPdataLayout.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.SecondPort, 0.9f, InputTypes.ClassText, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // As above, the string "SecondPort" must match the model member by hand.
                DataChangeHelper.PortChangeString(sender as EditText, this.model, "SecondPort");
            }, out this.SecondPortView));
            secondIPdataLayout.AddView(UIHelper.CreateCopyClipboardImgCell(MainActivity.Context, this.SecondPortView));
            this.ul.AddView(secondIPdataLayout);

            // Count of attempts of sending and confirmation timeout
            LinearLayout attemptsNumRow = UIHelper.CreateRow(MainActivity.Context, 2);
            attemptsNumRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AttemptsNum));
            attemptsNumRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.WaitingForConfirmation + ", " + Language.Seconds));
            this.ul.AddView(attemptsNumRow);

            LinearLayout attemptsNumDataRow = UIHelper.CreateRow(MainActivity.Context, 2);
            attemptsNumDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.CountSendAttempts.ToString(), 1, InputTypes.ClassNumber, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // Send attempts are accepted only through an interval check with bounds 4 and 255,
                // where 255 is also the largest value StringToByte can return.
                if (ValidateHelper.ValidateInterval(sender as EditText, 4, 255))
                {
                    this.model.CountSendAttempts = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));
            attemptsNumDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.ConfirmationTimeout.ToString(), 1, InputTypes.ClassNumber, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                // The timeout uses the plain byte check, so any value the byte conversion allows
                // is stored.
                if (ValidateHelper.StrToByteConvertValidate(sender as EditText))
                {
                    this.model.ConfirmationTimeout = ConvertorHelper.StringToByte(e.Text.ToString());
                }
            }));
            this.ul.AddView(attemptsNumDataRow);

            // switch on sending orlan-III images
            LinearLayout addressOrlanVideoHeaderRow = null;
            // Declared before the checkbox so its handler can capture them; the null check covers
            // any event raised before both rows are created below.
            LinearLayout addressOrlanVideoDataRow = null;
            // Toggling the checkbox writes EnabledVideo and shows the two address rows when
            // checked or removes them from the layout when unchecked.
            View checkboxOrlan = UIHelper.CreateCheckbox(MainActivity.Context, Language.AllowToSendImage, this.model.EnabledVideo, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                this.model.EnabledVideo = e.IsChecked;
                if (addressOrlanVideoHeaderRow != null && addressOrlanVideoDataRow != null)
                {
                    addressOrlanVideoHeaderRow.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
                    addressOrlanVideoDataRow.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
                }
            }, false);
            ((CheckBox)checkboxOrlan).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            this.ul.AddView(checkboxOrlan);

            addressOrlanVideoHeaderRow = UIHelper.CreateRow(MainActivity.Context, 2);
            addressOrlanVideoHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.AddressOrlanVideo));
            addressOrlanVideoHeaderRow.AddView(UIHelper.CreateTextCell(MainActivity.Context, Language.Port));
            // Starting visibility comes from the model so the rows match the checkbox state.
            addressOrlanVideoHeaderRow.Visibility = this.model.EnabledVideo ? ViewStates.Visible : ViewStates.Gone;
            this.ul.AddView(addressOrlanVideoHeaderRow);

            addressOrlanVideoDataRow = UIHelper.CreateRow(MainActivity.Context, 2);
            // The image server address is stored unvalidated, with 32 passed as the cell's limit.
            addressOrlanVideoDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.VideoIP, 1, InputTypes.ClassText, 32, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                this.model.VideoIP = e.Text.ToString();
            }));
            // The image port goes through the same string-named helper as the server ports, here
            // with "VideoPort".
            addressOrlanVideoDataRow.AddView(UIHelper.CreateEditCell(MainActivity.Context, this.model.VideoPort, 1, InputTypes.ClassNumber, 0, delegate (object sender, Android.Text.TextChangedEventArgs e)
            {
                DataChangeHelper.PortChangeString(sender as EditText, this.model, "VideoPort");
            }));
            addressOrlanVideoDataRow.Visibility = this.model.EnabledVideo ? ViewStates.Visible : ViewStates.Gone;
            this.ul.AddView(addressOrlanVideoDataRow);

            // Operators list
            LinearLayout operatorRow = UIHelper.CreateLayout(MainActivity.Context, Orientation.Horizontal);
            // The label goes straight into ul, above the horizontal row that holds the spinner and
            // button.
            this.ul.AddView(UIHelper.CreateDefaultText(MainActivity.Context, Language.CurrentOperator));
            SpinnerAdapter operatorAdapter = UIHelper.GetSpinnerAdapter(MainActivity.Context, this.model.OperatorName);
            // Unlike the other spinners this handler has no starting-selection guard, so each
            // selection event, the starting one included, writes SelectedOperatorName.
            View operatorSpinner = UIHelper.CreateDefaultSpinner(MainActivity.Context, operatorAdapter,
                this.model.OperatorName.IndexOf(this.model.SelectedOperatorName),
                delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                {
                    this.model.SelectedOperatorName = this.model.OperatorName[e.Position];
                });
            // A minimum width and bottom padding keep the spinner usable beside the button.
            operatorSpinner.SetMinimumWidth(200);
            operatorSpinner.SetPadding(5, 0, 0, 20);
            operatorRow.AddView(operatorSpinner);
            operatorRow.AddView(UIHelper.CreateButton(MainActivity.Context, Language.Use, delegate
            {
                // Looks up the first preset whose Name equals the selected name; without a match
                // the button does nothing.
                var selectedOperator = this.model.m_Operators.FirstOrDefault(n => n.Name.Equals(this.model.SelectedOperatorName));
                if (selectedOperator == null)
                {
                    return;
                }

                // The values are written into the controls, not the model, so they reach the model
                // only through whatever change handlers those controls raise; an exception from a
                // cast is caught below and leaves later fields untouched.
                try
                {
                    ((EditText)this.FirstIPView).Text = selectedOperator.LanComFirstIP;
                    ((EditText)this.SecondIPView).Text = selectedOperator.LanComSecondIP;
                    ((EditText)this.FirstPortView).Text = selectedOperator.LanComFirstPort;
                    ((EditText)this.SecondPortView).Text = selectedOperator.LanComSecondPort;
                    ((CheckBox)this.DHCPView).Checked = selectedOperator.DHCP;
                    // Static address and DNS fields are filled only when the preset turns DHCP
                    // off; with DHCP on they keep their current text.
                    if (!selectedOperator.DHCP)
                    {
                        ((EditText)this.SelfIPView).Text = selectedOperator.LanComIP;
                        ((EditText)this.GateWayView).Text = selectedOperator.LanComGateWay;
                        ((EditText)this.SubNetMaskView).Text = selectedOperator.LanComSubNetMask;
                        ((EditText)this.PrimaryDNSView).Text = selectedOperator.PrimaryDNS;
                        ((EditText)this.SecondaryDNSView).Text = selectedOperator.SecondaryDNS;
                    }
                }
                catch (Exception)
                {
                }
            }));
            this.ul.AddView(operatorRow);
        }

        private string GetDefaultIP(string ip)
        {
            if (!string.IsNullOrEmpty(ip))
            {
                return ip;
            }

            return "127.0.0.1";
        }
    }
}
